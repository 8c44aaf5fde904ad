/*
 * Offers to install a named update package for a connected device. The constructor shows the
 * device name, falling back to a resource text carrying the device ID, and the package's display
 * name. The online update button starts the updater through UpdateManager with an install argument
 * for the package, closes this window and then closes the main window; OK, Return and Escape only
 * close this window. The scale waits in Tag until the first activation, which applies it and
 * places the window over its owner.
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
    /// Interaction logic for PackageInstallForDeviceWindow.xaml
    /// </summary>
    public partial class PackageInstallForDeviceWindow : Window
    {
        private DriveContentControl contentControl;
        /// <summary>
        /// Its Name is shown in the dialog and its PackageName is passed to the updater.
        /// </summary>
        private OnlineUpdate.PackageDefinition package;
        public PackageInstallForDeviceWindow(ResourceDictionary dict, double scale, Launcher.Device.DeviceType device, VersionMessage deviceInfo, OnlineUpdate.PackageDefinition package, DriveContentControl contentControl)
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(dict);
            this.contentControl = contentControl;
            this.package = package;
            new NoBorderWindowMoveHandler(this, new UIElement[] { header, headerIcon });

            Tag = scale;

            // A null or empty name is replaced by the resource text with #ID# swapped for the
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
            packageName.Content = package.Name;

            this.KeyDown += new KeyEventHandler(OnKeyDown);
        }

        private static String getDeviceSerialStringDisplay(VersionMessage version)
        {
            // Hex digits grouped in pairs: inserting at 6, then 4, then 2 keeps each index
            // pointing into the unspaced prefix.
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
            // Three parts at 65535 give "empty", a patch of 65535 alone gives "Testing
            // major.minor", otherwise all three parts are printed.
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
            // The placeholder "-" needs all five fields at their listed values; otherwise fields
            // are zero-padded to two digits and the year to four.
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
                // The instance argument is added only for a non-empty InstanceName: PackageName
                // "pkg" with instance "b" gives "-install=pkg -instance=b", with no instance just
                // "-install=pkg".
                if (ApplicationData.InstanceName != "")
                    instanceparm = " -instance=" + ApplicationData.InstanceName;
                // app_dir and locale come from the content control's data dictionary; a missing
                // key throws inside the try, so no updater starts, but both windows still close
                // below.
                UpdateManager update = new UpdateManager(contentControl.getData()["app_dir"], contentControl.getData()["locale"]);
                update.startUpdater("-install=" + package.PackageName + instanceparm);
            }
            catch (Exception)
            {
            }
            Close();
            // The main window's Close is queued so it runs after this dialog's own Close has
            // returned.
            Dispatcher.BeginInvoke(new Action(() =>
                {
                    contentControl.getMainWindow().Close();
                }));
        }
        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void OnActivated(object sender, EventArgs e)
        {
            // Applied once per window: Tag is nulled afterwards, and a failed cast or resize is
            // swallowed.
            if (Tag != null)
            {
                //scale
                try
                {
                    double dScale = (double)Tag;
                    ScaleTransform scale = new ScaleTransform(dScale, dScale, 0, 0);
                    windowGrid.RenderTransform = scale;
                    Width = ActualWidth * dScale;
                    Height = ActualHeight * dScale;
                    UpdateLayout();
                }
                catch (Exception)
                {
                }
                Tag = null;
            }
            Point scaling = UITool.getDisplayScaling(Owner);
            Point offset = Owner.PointToScreen(new Point(0, 0));
            // Horizontally centred on the owner and 150 units below its top, using the owner's
            // screen origin divided by the reported display scaling.
            Left = offset.X / scaling.X + Owner.ActualWidth / 2 - ActualWidth / 2;
            Top = offset.Y / scaling.Y + 150;
        }
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                Close();
            }
        }
    }
}
