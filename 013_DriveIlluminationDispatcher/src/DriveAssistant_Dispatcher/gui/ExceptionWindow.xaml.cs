/*
 * Shows a borderless dialog with the name and software version of a device whose handling failed.
 * The OK, online-update and firmware-update buttons all close the window. The update buttons first
 * set the matching flag, which the caller reads after ShowDialog returns. The copy button puts a
 * plain-text error report on the clipboard, made of the device details and the stored exception
 * chain. On activation, the window applies a one-time scale factor passed in Tag and then places
 * itself over its Owner.
 */
using System;
using System.Text;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FenroNor.util;
using DriveIllumination_Dispatcher.communication.messages;
using DriveIllumination_Dispatcher.util;

namespace DriveAssistant_Dispatcher.gui
{
    /// <summary>
    /// Interaction logic for ExceptionWindow.xaml
    /// </summary>
    public partial class ExceptionWindow : Window
    {
        /// <summary>
        /// Kept so the clipboard report can repeat the device name, software version and serial
        /// shown in the dialog.
        /// </summary>
        private BootloaderVersionMessage deviceVersion;
        private Exception exception;
        
        public ExceptionWindow(BootloaderVersionMessage deviceVersion, Exception ex)
        {
            InitializeComponent();
            new NoBorderWindowMoveHandler(this, new UIElement[] { this.header, this.headerIcon });
            // The window is built into the dispatcher and into the Drive Assistant plug-in, so the
            // picture is taken from the assembly that builds it.
            btnCopy.ButtonImage = new BitmapImage(UITool.getResourceURI(this, "res/copy.png"));

            this.exception = ex;
            this.deviceVersion = deviceVersion;

            this.deviceName.Content = VersionHelper.getDeviceNameString(deviceVersion);
            this.software.Content = VersionHelper.getSoftwareVersionString(deviceVersion) + ",   " + VersionHelper.getSoftwareDateString(deviceVersion);

            // Both flags start false, so closing through OK or any path other than the two update
            // buttons reads as neither choice.
            this.FirmwareUpdate = false;
            this.OnlineUpdate = false;
        }

        public bool FirmwareUpdate {
            get;
            set;
        }

        public bool OnlineUpdate {
            get;
            set;
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnOnlineUpdateClick(object sender, RoutedEventArgs e)
        {
            this.OnlineUpdate = true;
            this.Close();
        }

        private void OnFirmwareUpdateClick(object sender, RoutedEventArgs e)
        {
            this.FirmwareUpdate = true;
            this.Close();
        }
        
        private void OnCopyToClipboardPressed(object sender, EventArgs e)
        {
            StringBuilder b = new StringBuilder();

            b.AppendLine("Error report");
            b.AppendLine("");
            b.AppendLine("Device:    " + VersionHelper.getDeviceNameString(deviceVersion));
            b.AppendLine("Software:  " + VersionHelper.getSoftwareVersionString(deviceVersion) + ",   " + VersionHelper.getSoftwareDateString(deviceVersion));
            b.AppendLine("Serial:    " + VersionHelper.getDeviceSerialStringDisplay(deviceVersion));
            b.AppendLine("Error:");

            // Walks the chain outermost first, following InnerException until it is null. A null
            // exception leaves only the header lines and "Error:".
            Exception ex = exception;

            while(ex != null)
            {
                b.AppendLine(ex.ToString());
                ex = ex.InnerException;
            }

            Clipboard.SetText(b.ToString());
        }

        private void OnActivated(object sender, EventArgs e)
        {
            // Tag carries a scale factor that is applied once and then cleared, so later
            // activations do not scale again. For example, Tag 1.25 with ActualWidth 400 gives
            // Width 500. If Tag is not a boxed double, the cast throws and the exception is
            // swallowed. Tag is still cleared.
            if (this.Tag != null)
            {
                try
                {
                    double scale = (double)this.Tag;

                    ScaleTransform transform = new ScaleTransform(scale, scale, 0.0, 0.0);
                    this.windowGrid.RenderTransform = transform;

                    this.Width = this.ActualWidth * scale;
                    this.Height = this.ActualHeight * scale;

                    this.UpdateLayout();

                }
                catch (Exception)
                {
                }
                this.Tag = null;
            }

            // Divides the owner's top-left screen point by UITool's display scaling, then centres
            // the window horizontally on the owner, 150 units below its top. For example, x 300
            // with scaling 1.5 gives 200; owner width 800 and window width 400 give Left 200 + 400
            // - 200 = 400.
            Point scaling = UITool.getDisplayScaling(Owner);
            Point coordinate = Owner.PointToScreen(new Point(0, 0));

            this.Left = coordinate.X / scaling.X + Owner.ActualWidth / 2 - this.ActualWidth / 2;
            this.Top = coordinate.Y / scaling.Y + 150;
        }
    }
}
