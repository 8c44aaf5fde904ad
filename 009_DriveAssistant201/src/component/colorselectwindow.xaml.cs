/*
 * Dialog for choosing an RGB colour in three ways: typing into the red, green and blue fields,
 * clicking a palette rectangle, or clicking a pixel of the picker image. The three fields hold the
 * chosen colour, and setColor keeps them and the colour swatch in step. Hovering over the picker
 * only previews the pixel under the mouse in the swatch, and leaving the picker restores the
 * swatch from the fields. WasOk tells a caller, once the window has closed, whether it ended
 * through OK.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using DriveAssistant_2_0_1.util;

namespace DriveAssistant_2_0_1.component
{
    /// <summary>
    /// Interaction logic for ColorSelectWindow.xaml
    /// </summary>
    public partial class ColorSelectWindow : Window
    {
        public ColorSelectWindow()
        {
            InitializeComponent();

            // Move the window by its header.
            NoBorderWindowMoveHandler DragHandler = new NoBorderWindowMoveHandler(this, header);

            // Load control resources.
            this.Resources.MergedDictionaries.Add(VALLATECControlManager.RESOURCES);

            // Init tooltips.
            red.setToolTip(FindResource("COLORPICKER_COLOR_RED_TOOLTIP").ToString(), "", "");
            green.setToolTip(FindResource("COLORPICKER_COLOR_GREEN_TOOLTIP").ToString(), "", "");
            blue.setToolTip(FindResource("COLORPICKER_COLOR_BLUE_TOOLTIP").ToString(), "", "");

            // An edit to any one field rebuilds the colour from all three fields.
            red.ValueChange += OnTextColorChange;
            green.ValueChange += OnTextColorChange;
            blue.ValueChange += OnTextColorChange;

            picker.MouseMove += OnPickerMouseMove;
            picker.MouseLeave += OnPickerMouseLeave;
            picker.MouseDown += OnPickerMouseDown;

            // This starts false, so any close other than through OK leaves it false.
            WasOk = false;
        }

        void OnPickerMouseDown(object sender, MouseButtonEventArgs e)
        {
            byte red, green, blue;

            // A click commits the pixel to the fields and the swatch. When the pointer is outside
            // the rendered area, nothing changes.
            if (getPixelColorUnderMouse(picker, out red, out green, out blue))
            {
                this.setColor(red, green, blue);
            }
        }

        void OnPickerMouseLeave(object sender, MouseEventArgs e)
        {
            byte red, green, blue;
            // Hover previews only changed the swatch, so writing the field values back undoes the
            // preview.
            getColor(out red, out green, out blue);
            this.setColor(red, green, blue);
        }

        void OnPickerMouseMove(object sender, MouseEventArgs e)
        {
            byte red, green, blue;

            if (getPixelColorUnderMouse(picker, out red, out green, out blue))
            {
                // This is a preview only. The fields stay as they were until a click.
                color.Fill = new SolidColorBrush(Color.FromRgb(red, green, blue));
            }
        }

        /// <summary>
        /// Renders the element at 96 DPI into a bitmap of its actual size, crops the 1x1 pixel at
        /// the mouse position and copies its 4 bytes. For example, on a 200x100 element a mouse at
        /// (50.7, 20.2) reads pixel (50, 20). It returns false, with all three outputs set to 0,
        /// when the pointer is at or beyond the right or bottom edge.
        /// </summary>
        bool getPixelColorUnderMouse(System.Windows.FrameworkElement element, out byte red, out byte green, out byte blue)
        {
            red = 0;
            green = 0;
            blue = 0;

            Point pos = Mouse.GetPosition(element);

            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)(element.ActualWidth),
                                                                           (int)(element.ActualHeight),
                                                                           96,
                                                                           96,
                                                                           PixelFormats.Default);

            renderTargetBitmap.Render(element);

            if (pos.X < renderTargetBitmap.PixelWidth && pos.Y < renderTargetBitmap.PixelHeight)
            {
                CroppedBitmap crop = new CroppedBitmap(renderTargetBitmap, new Int32Rect((int)(pos.X), (int)(pos.Y), 1, 1));

                byte[] PixelColor = new byte[4];
                crop.CopyPixels(PixelColor, 4, 0);

                // The default render-target format stores each pixel as blue, green, red, alpha,
                // so the bytes are read in reverse order and alpha is dropped.
                red = PixelColor[2];
                green = PixelColor[1];
                blue = PixelColor[0];

                return true;
            }

            return false;
        }

        void OnTextColorChange(object sender, EventArgs e)
        {
            // The field values are cast to byte before being applied back through setColor.
            setColor((byte)red.getValue(), (byte)green.getValue(), (byte)blue.getValue());
        }

        void OnPaletteColorClick(object sender, MouseButtonEventArgs e)
        {
            // The sender must be a Rectangle whose Fill is a SolidColorBrush; any other sender
            // throws an InvalidCastException here.
            SolidColorBrush brush = (SolidColorBrush)((System.Windows.Shapes.Rectangle)sender).Fill;
            setColor(brush.Color.R, brush.Color.G, brush.Color.B);
        }

        void OnOKClick(object sender, RoutedEventArgs e)
        {
            // This is the only place that sets WasOk to true.
            WasOk = true;
            Close();
        }

        void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void OnActivated(object sender, EventArgs e)
        {
            // This runs on every activation, so the dialog is re-placed each time it regains
            // focus. It is centred horizontally on the owner and placed 150 units below the
            // owner's top. The owner's screen point is divided by the display scaling to get WPF
            // units. For example, at scaling 1.5 a screen x of 300 becomes 200, and with an owner
            // width of 800 and a dialog width of 400, Left becomes 200 + 400 - 200 = 400.
            if (Owner != null)
            {
                Point scaling = UITool.getDisplayScaling(Owner);
                Point ownerPoint = Owner.PointToScreen(new Point(0, 0));

                this.Left = ownerPoint.X / scaling.X + Owner.ActualWidth / 2 - this.ActualWidth / 2;
                this.Top  = ownerPoint.Y / scaling.Y + 150;
            }
        }

        public void setColor(byte red, byte green, byte blue)
        {
            this.red.setValue(red);
            this.green.setValue(green);
            this.blue.setValue(blue);
            color.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
        }

        public void getColor(out byte red, out byte green, out byte blue)
        {
            red = (byte)this.red.getValue();
            green = (byte)this.green.getValue();
            blue = (byte)this.blue.getValue();
        }

        public string Header
        {
            get
            {
                return header.Content.ToString();
            }
            set
            {
                header.Content = value;
            }
        }

        public bool WasOk
        {
            get;
            set;
        }
    }
}
