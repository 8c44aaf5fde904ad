/*
 * A color chooser window that keeps the chosen color in three numeric boxes named red, green and
 * blue, and shows it in the swatch `color`. Moving over the picker image previews the pixel under
 * the pointer without touching the boxes. A click on the picker commits that pixel, and leaving
 * the picker restores the swatch from the boxes. Palette rectangles and edits in the boxes commit
 * through setColor. OK sets WasOk before closing, so a caller reads WasOk and getColor after the
 * window closes.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using FenroNor.util;

namespace FenroNor.component
{
    /// <summary>
    /// Interaction logic for ColorSelectWindow.xaml
    /// </summary>
    public partial class ColorSelectWindow : Window
    {
        public ColorSelectWindow()
        {
            InitializeComponent();
            new NoBorderWindowMoveHandler(this, header);

            // The merged dictionary must be added before the FindResource calls below, because
            // FindResource throws when a key cannot be found.
            Resources.MergedDictionaries.Add(VALLATECControlManager.RESOURCES);
            red.setToolTip(FindResource("COLORPICKER_COLOR_RED_TOOLTIP").ToString());
            green.setToolTip(FindResource("COLORPICKER_COLOR_GREEN_TOOLTIP").ToString());
            blue.setToolTip(FindResource("COLORPICKER_COLOR_BLUE_TOOLTIP").ToString());

            red.ValueChange += OnTextColorChange;
            green.ValueChange += OnTextColorChange;
            blue.ValueChange += OnTextColorChange;
            picker.MouseMove += OnPickerMouseMove;
            picker.MouseLeave += OnPickerMouseLeave;
            picker.MouseDown += OnPickerMouseDown;

            // Starts false so that any close other than through OK reads as a cancel.
            WasOk = false;
        }

        public string Header { 
            get { return header.Content.ToString(); }
            set { header.Content = value; }
        }

        public bool WasOk { get; set; }

        private void OnPickerMouseDown(object sender, MouseButtonEventArgs e)
        {
            byte red;
            byte green;
            byte blue;
            if (getPixelColorUnderMouse(picker, out red, out green, out blue))
            {
                setColor(red, green, blue);                
            }
        }

        /// <summary>
        /// Re-applies the committed box values, so a hover preview left in the swatch reverts to
        /// the last committed color.
        /// </summary>
        private void OnPickerMouseLeave(object sender, MouseEventArgs e)
        {
            byte red;
            byte green;
            byte blue;
            getColor(out red, out green, out blue);
            setColor(red, green, blue);
        }

        /// <summary>
        /// Preview only: the boxes keep the committed color until a click.
        /// </summary>
        private void OnPickerMouseMove(object sender, MouseEventArgs e)
        {
            byte red;
            byte green;
            byte blue;
            if (getPixelColorUnderMouse(picker, out red, out green, out blue))
            {
                color.Fill = new SolidColorBrush(Color.FromRgb(red, green, blue));
            }
        }

        /// <summary>
        /// Renders the whole element into a fresh 96 dpi bitmap on each call and reads the single
        /// pixel at the mouse position. All outputs stay 0 when the method returns false.
        /// </summary>
        private bool getPixelColorUnderMouse(FrameworkElement element, out byte red, out byte green, out byte blue)
        {
            red = 0;
            green = 0;
            blue = 0;
            Point pos = Mouse.GetPosition(element);
            RenderTargetBitmap rtb = new RenderTargetBitmap(
                  (int)element.ActualWidth, //width 
                  (int)element.ActualHeight, //height 
                  96, //dpi x 
                  96, //dpi y 
                  PixelFormats.Default // pixelformat 
                  );
            rtb.Render(element);

            // The position is rejected when it lies at or beyond the rendered size, e.g. a 200x100
            // picker with the mouse at (250, 10) returns false.
            if (pos.X < rtb.PixelWidth && pos.Y < rtb.PixelHeight)
            {
                //
                // Gets the pixel value for a point 
                //
                CroppedBitmap cb = new CroppedBitmap(rtb, new Int32Rect((int)pos.X, (int)pos.Y, 1, 1));

                // get screen color
                byte[] bytes = new byte[4];
                // A stride of 4 fits exactly one pixel of four bytes, read with blue first and red
                // third.
                cb.CopyPixels(bytes, 4, 0);
                red = bytes[2];
                green = bytes[1];
                blue = bytes[0];

                return true;
            }
            return false;
        }

        private void OnTextColorChange(object sender, System.EventArgs e)
        {
            setColor((byte)red.getValue(), (byte)green.getValue(), (byte)blue.getValue());
        }

        /// <summary>
        /// Every palette rectangle wired to this handler must be filled with a SolidColorBrush, or
        /// the cast throws.
        /// </summary>
        private void OnPaletteColorClick(object sender, MouseButtonEventArgs e)
        {
            Rectangle rect = (Rectangle)sender;
            SolidColorBrush brush = (SolidColorBrush)rect.Fill;
            setColor(brush.Color.R, brush.Color.G, brush.Color.B);
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            WasOk = true;
            Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs on every activation, so the window is re-placed each time. PointToScreen gives
        /// device pixels, so they are divided by the display scaling: an owner at screen x 300 with
        /// scaling 1.5 gives 200 units. The window is then centered horizontally on the owner, 150
        /// units below its top.
        /// </summary>
        private void OnActivated(object sender, System.EventArgs e)
        {
            if (Owner!=null)
            {
                Point scale = UITool.getDisplayScaling(Owner);
                Point pos = Owner.PointToScreen(new Point(0,0));
                Left = pos.X / scale.X + Owner.ActualWidth / 2.0 - ActualWidth / 2.0;
                Top = pos.Y / scale.Y + 150;
            }            
        }

        /// <summary>
        /// FloatingNumberBox.setValue only rewrites the text and raises no ValueChange, so this
        /// does not loop back into OnTextColorChange.
        /// </summary>
        public void setColor(byte red, byte green, byte blue)
        {
            this.red.setValue(red);
            this.green.setValue(green);
            this.blue.setValue(blue);
            color.Fill = new SolidColorBrush(Color.FromRgb(red, green, blue));
        }

        public void getColor(out byte red, out byte green, out byte blue)
        {
            red = (byte)this.red.getValue();
            green = (byte)this.green.getValue();
            blue = (byte)this.blue.getValue();
        }
    }

    
}
