/*
 * Shows details of an exception raised for a device and lets the user close the dialog, ask for an
 * online update or copy an error report to the clipboard. The constructor fills the device name
 * and software line from the VersionMessage and keeps the device info and exception for the
 * report. The scale passed in waits in Tag until the first activation, which applies it and places
 * the window over its owner. OnlineUpdate records how the dialog was left: true only after the
 * online update button, false after OK, Return or Escape.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DriveManager.communication;
using DriveManager.gui.content;
using FenroNor.util;

namespace DriveManager.gui
{
    /// <summary>
    /// Interaction logic for ExceptionWindow.xaml
    /// </summary>
    public partial class ExceptionWindow : Window
    {
        private DriveContentControl contentControl;
        /// <summary>
        /// Kept so the clipboard report can rebuild the software and serial lines.
        /// </summary>
        private VersionMessage deviceVersion;
        /// <summary>
        /// Outermost exception of the chain written into the report.
        /// </summary>
        private Exception exception;
        public ExceptionWindow(ResourceDictionary dict, double scale, Launcher.Device.DeviceType device, VersionMessage deviceInfo, Exception ex, DriveContentControl contentControl)
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(dict);
            this.contentControl = contentControl;
            this.deviceVersion = deviceInfo;
            this.exception = ex;
            new NoBorderWindowMoveHandler(this, new UIElement[] { header, headerIcon });

            Tag = scale;

            // An empty or null device name falls back to the DEVICE_UNSUPPORTED_NAME_UNKNOWN
            // resource with its #ID# placeholder replaced by the device ID.
            if (device.Name != null && device.Name != "")
            {
                deviceName.Content = device.Name;
            }
            else
            {
                String s = this.FindResource("DEVICE_UNSUPPORTED_NAME_UNKNOWN").ToString();
                s = s.Replace("#ID#", device.ID.ToString());
                deviceName.Content = s;
            }
            software.Content = getSoftwareVersionString(deviceInfo) + ",   " + getSoftwareDateString(deviceInfo);
            this.OnlineUpdate = false;

            this.KeyDown += new KeyEventHandler(OnKeyDown);
        }

        private static String getDeviceSerialStringDisplay(VersionMessage version)
        {
            // Eight uppercase hex digits, then spaces inserted from right to left so the earlier
            // indices stay valid: 1A2B3C4D becomes 1A 2B 3C 4D.
            return version.serialnumber.ToString("X08").Insert(6, " ").Insert(4, " ").Insert(2, " ");
        }

        private static String getHardwareVersionString(VersionMessage version)
        {
            // Printed as major.minor, e.g. 3 and 1 give 3.1.
            return version.hardware_major.ToString() + "." + version.hardware_minor.ToString();
        }

        private static String getBootloaderVersionString(VersionMessage version)
        {
            return version.bootloader_major.ToString() + "." + version.bootloader_minor.ToString();
        }

        private static String getSoftwareVersionString(VersionMessage version)
        {
            String output = "";
            // All three parts at 65535 print "empty"; only patch at 65535 prints a testing label
            // without the patch, so 2.5.65535 gives "Testing 2.5"; anything else prints
            // major.minor.patch.
            if (version.major == 65535 && version.minor == 65535 && version.patch == 65535)
            {
                output = "empty";
            }
            else if (version.patch == 65535)
            {
                output = "Testing " + version.major.ToString() + "." + version.minor.ToString();
            }
            else
            {
                output = version.major.ToString() + "." + version.minor.ToString() + "." + version.patch.ToString();
            }
            return output;
        }

        private static String getSoftwareDateString(VersionMessage version)
        {
            // When the year is 65535 and month, day, hour and minute are all 255, "-" is printed;
            // otherwise day.month.year, hour:minute with two-digit fields and a four-digit year.
            if (version.timestamp_year == 65535 && version.timestamp_month == 255 && version.timestamp_minute == 255 && version.timestamp_hour == 255 && version.timestamp_day == 255)
            {
                return "-";
            }
            return version.timestamp_day.ToString("D2") + "." + version.timestamp_month.ToString("D2") + "." + version.timestamp_year.ToString("D4") + ", " + version.timestamp_hour.ToString("D2") + ":" + version.timestamp_minute.ToString("D2");
        }


        public Boolean OnlineUpdate{ get; set; }

        private void OnOnlineUpdateClick(object sender, RoutedEventArgs e)
        {
            // Set before closing so the value stays readable once the window is closed.
            OnlineUpdate = true;
            this.Close();
        }
        private void OnCopyToClipboardPressed(object sender, EventArgs e)
        {
            StringBuilder errorReport = new StringBuilder();
            errorReport.AppendLine("Error report");
            errorReport.AppendLine("");
            errorReport.AppendLine("Device:    " + deviceName.Content.ToString());
            errorReport.AppendLine("Software:  " + getSoftwareVersionString(deviceVersion) + ",   " + getSoftwareDateString(deviceVersion));
            errorReport.AppendLine("Serial:    " + getDeviceSerialStringDisplay(deviceVersion));
            errorReport.AppendLine("Error:");
            // Walks the InnerException chain from the outermost exception, appending each one's
            // ToString until the chain ends in null.
            Exception ex = exception;
            while (ex != null)
            {
                errorReport.AppendLine(ex.ToString());
                ex = ex.InnerException;
            }
            Clipboard.SetText(errorReport.ToString());
        }
        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void OnActivated(object sender, EventArgs e)
        {
            // Scaling runs once: Tag is cleared after the first activation so later activations
            // don't multiply the size again; a Tag that isn't a double makes the cast throw, which
            // is swallowed, and Tag is still cleared.
            if (this.Tag != null)
            {
                //scale
                try
                {
                    double dScale = (double)this.Tag;
                    ScaleTransform scale = new ScaleTransform(dScale, dScale, 0, 0);
                    windowGrid.RenderTransform = scale;
                    this.Width = this.ActualWidth * dScale;
                    this.Height = this.ActualHeight * dScale;
                    this.UpdateLayout();
                }
                catch (Exception)
                {
                }
                this.Tag = null;
            }
            Point scaling = UITool.getDisplayScaling(Owner);
            Point offset = Owner.PointToScreen(new Point(0, 0));
            // Centred horizontally over the owner and placed 150 units below its top, after
            // dividing the owner's screen origin by the scaling UITool reports for it.
            this.Left = offset.X / scaling.X + Owner.ActualWidth / 2 - this.ActualWidth / 2;
            this.Top = offset.Y / scaling.Y + 150;
        }
        void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                this.Close();
            }
        }
    }
}
