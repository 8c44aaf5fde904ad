/*
 * Shows a borderless dialog with the name and software version of a device whose firmware has no
 * matching handler. The user can dismiss it, ask for an online update or ask for a firmware
 * update. DeviceDispatcher shows it modally on the launcher's main window and reads FirmwareUpdate
 * and OnlineUpdate after ShowDialog returns. On activation it scales itself once by the factor in
 * Tag and positions itself over its Owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FenroNor.util;
using DriveIllumination_Dispatcher.communication.messages;
using DriveIllumination_Dispatcher.util;

namespace DriveAssistant_Dispatcher.gui
{
    /// <summary>
    /// Interaction logic for UnsupportedFirmwareWindow.xaml
    /// </summary>
    public partial class UnsupportedFirmwareWindow : Window
    {
        public UnsupportedFirmwareWindow(BootloaderVersionMessage deviceVersion)
        {
            InitializeComponent();

            new NoBorderWindowMoveHandler(this, new UIElement[] { this.header, this.headerIcon });

            this.deviceName.Content = VersionHelper.getDeviceNameString(deviceVersion);
            this.software.Content = VersionHelper.getSoftwareVersionString(deviceVersion) + ",   " + VersionHelper.getSoftwareDateString(deviceVersion);

            // Both start false, so OK or any other way of closing means cancel to
            // DeviceDispatcher, which then throws HandlerResultCancelException.
            this.FirmwareUpdate = false;
            this.OnlineUpdate = false;
        }

        public bool FirmwareUpdate
        {
            get;
            set;
        }

        public bool OnlineUpdate
        {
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
            // Makes DeviceDispatcher restart the device into its bootloader and keep it for the
            // firmware update page.
            this.FirmwareUpdate = true;
            this.Close();
        }

        private void OnActivated(object sender, EventArgs e)
        {
            // Tag holds a one-time scale factor. A Tag that is not a double makes the cast throw,
            // which is swallowed. Tag is cleared either way.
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


            Point scaling = UITool.getDisplayScaling(Owner);
            Point coordinate = Owner.PointToScreen(new Point(0, 0));

            // Horizontally centred on the owner and 150 units below its top, after dividing the
            // owner's screen origin by the display scaling.
            this.Left = coordinate.X / scaling.X + Owner.ActualWidth / 2 - this.ActualWidth / 2;
            this.Top = coordinate.Y / scaling.Y + 150;
        }
    }
}
