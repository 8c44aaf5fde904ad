/*
 * Tells the user a connected device is not supported and shows its name, hardware, bootloader and
 * software versions. Static helpers format the VersionMessage fields, printing placeholder text
 * when the software fields are 65535 or the timestamp fields hold their listed values. The online
 * update button starts the updater with -startupdate, plus the instance name when one is set, then
 * closes this window and the main window. The scale waits in Tag until the first activation, which
 * applies it and places the window over its owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DriveManager.communication;
using DriveManager.gui.content;
using OnlineUpdate;
using FenroNor.util;

namespace DriveManager.gui
{
    /// <summary>
    /// Interaction logic for UnsupportedDeviceWindow.xaml
    /// </summary>
    public partial class UnsupportedDeviceWindow : Window
    {
        private DriveContentControl contentControl;
        public UnsupportedDeviceWindow(ResourceDictionary dict, double scale, Launcher.Device.DeviceType device, VersionMessage deviceInfo, DriveContentControl contentControl)
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(dict);
            this.contentControl = contentControl;
            new NoBorderWindowMoveHandler(this, new UIElement[] { header, headerIcon });

            Tag = scale;

            // Without a usable name the dialog shows the resource text with #ID# replaced by the
            // device ID.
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
            // Hardware and bootloader lines print as major.minor, e.g. 3 and 1 give 3.1.
            hardware.Content = getHardwareVersionString(deviceInfo);
            bootloader.Content = getBootloaderVersionString(deviceInfo);
            software.Content = getSoftwareVersionString(deviceInfo) + ",   " + getSoftwareDateString(deviceInfo);

            this.KeyDown += new KeyEventHandler(OnKeyDown);
        }

        private static String getDeviceSerialStringDisplay(VersionMessage version)
        {
            // Zero-padded to eight uppercase hex digits, then split into pairs: 1A2B3C4D becomes
            // 1A 2B 3C 4D.
            return version.serialnumber.ToString("X08").Insert(6, " ").Insert(4, " ").Insert(2, " ");
        }

        private static String getHardwareVersionString(VersionMessage version)
        {
            return version.hardware_major.ToString() + "." + version.hardware_minor.ToString();
        }

        private static String getBootloaderVersionString(VersionMessage version)
        {
             return version.bootloader_major.ToString() + "." + version.bootloader_minor.ToString();
        }

        private static String getSoftwareVersionString(VersionMessage version)
        {
            String output = "";
            // All parts at 65535 give "empty"; a patch of 65535 alone gives "Testing 2.5" for
            // 2.5.65535; otherwise major.minor.patch.
            if (version.major == 65535 && version.minor == 65535 && version.patch == 65535)
            {
                output = "empty";
            } else if(version.patch == 65535)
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
            // "-" only when year is 65535 and the other four fields are 255; a partial match still
            // prints the formatted timestamp.
            if (version.timestamp_year == 65535 && version.timestamp_month == 255 && version.timestamp_minute == 255 && version.timestamp_hour == 255 && version.timestamp_day == 255)
            {
                return "-";
            }
            return version.timestamp_day.ToString("D2") + "." + version.timestamp_month.ToString("D2") + "." + version.timestamp_year.ToString("D4") + ", " + version.timestamp_hour.ToString("D2") + ":" + version.timestamp_minute.ToString("D2");
        }

        private void OnOnlineUpdateClick(object sender, RoutedEventArgs e)
        {
            // launch onlineupdate
            try
            {
                String instanceparm = "";
                // With instance "b" the updater gets "-startupdate -instance=b"; with an empty
                // InstanceName just "-startupdate".
                if(ApplicationData.InstanceName != "")
                    instanceparm = " -instance=" + ApplicationData.InstanceName;
                // A missing app_dir or locale key throws inside the try, so the updater is skipped
                // while the windows still close.
                UpdateManager update = new UpdateManager(contentControl.getData()["app_dir"], contentControl.getData()["locale"]);
                update.startUpdater("-startupdate" + instanceparm);
            }
            catch (Exception)
            {
            }
            Close();
            // Queued so the main window closes after this dialog has finished closing.
            Dispatcher.BeginInvoke(new Action(() =>
                {
                    contentControl.getMainWindow().Close();
                }));
        }
        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void OnActivated(object sender, EventArgs e)
        {
            // Scaling happens on the first activation only; clearing Tag stops later activations
            // from enlarging the window again.
            if (this.Tag != null)
            {
                //scale
                try
                {
                    double dScale = (double) this.Tag;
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
            Point scaling = UITool.getDisplayScaling(this.Owner);
            Point offset = this.Owner.PointToScreen(new Point(0,0));
            // Centred horizontally over the owner and fixed 150 units below its top, after
            // dividing the owner's screen origin by the scaling UITool reports.
            this.Left = offset.X / scaling.X + this.Owner.ActualWidth / 2 - this.ActualWidth / 2;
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
