/*
 * Lists installable firmware versions and starts a firmware update. On load it scans the version
 * directories under the app folder. It keeps those holding both a firmware.info file and the
 * firmware file that matches the connected device, adds one FirmwareItem for each, and selects the
 * first. Selection events keep only one item selected. When an item's install button is clicked,
 * the update is refused if there is unsaved configuration. Otherwise, after optional confirmation,
 * it backs up the configuration, hands the chosen version to the launcher and restarts the device
 * into its bootloader.
 */
using DriveAssistant_2_0_1.util;
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.IO;
using DriveAssistant_2_0_1.communication.messages;
using System.Windows;
using FenroNor.component;
using DriveAssistant_2_0_1.communication;
using FirmwareInfoFile = DriveIllumination_Dispatcher.util.FirmwareInfoFile;

namespace DriveAssistant_2_0_1.pages.firmwareupdate
{
    public partial class FirmwareUpdate : UserControl
    {
        private StackPanel firmwareList;

        public FirmwareUpdate()
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Dictionary<String, String> data = DeviceInterface.launcher.getData();
            firmwareList = rootExpander.getChild<StackPanel>("FIRMWARELIST");

            // The launcher data must contain "app_dir" (and "locale" further down), because the
            // dictionary indexer throws on a missing key. Each subdirectory name is a version, and
            // the list is ordered by VersionHelper.DirectorySort.
            List<String> firmwareDirectories = new List<String>(Directory.EnumerateDirectories(Path.Combine(data["app_dir"], "driveassistant")));
            firmwareDirectories.Sort(new VersionHelper.DirectorySort());

            String firmwareType = VersionHelper.getDeviceFirmwareFileString(DriveAssistantDevice.getInstance().versionInfo);
            firmwareList.Children.Clear();

            foreach (String directory in firmwareDirectories)
            {
                if (File.Exists(directory + "\\firmware.info") && File.Exists(directory + "\\" + firmwareType))
                {
                    FirmwareInfoFile info = new FirmwareInfoFile(directory + "\\firmware.info");
                    FirmwareItem item = new FirmwareItem();
                    // Takes the last path segment, so "...\driveassistant\2.1.0" gives the version
                    // "2.1.0".
                    item.Version = directory.Substring(directory.LastIndexOf("\\") + 1);
                    item.Date = info.get("date", "---");
                    // The changelog is the info entry named by the current locale, falling back to
                    // the UPDATE_NO_INFO text.
                    item.Changelog = info.get(DeviceInterface.launcher.getData()["locale"], (String)FindResource("UPDATE_NO_INFO"));
                    item.SelectionChanged += new EventHandler(OnFirmwareItemSelection);
                    item.Clicked += new EventHandler(OnFirmwareUpdateClicked);
                    firmwareList.Children.Add(item);

                }
            }
            // Setting Selected directly does not raise SelectionChanged, so no other item is
            // cleared here; none is selected at this point anyway.
            if (firmwareList.Children.Count > 0)
                ((FirmwareItem)firmwareList.Children[0]).Selected = true;
            rootExpander.Expand = true;
        }


        private void OnFirmwareUpdateClicked(object sender, EventArgs e)
        {
            String firmwareString = ((FirmwareItem)sender).Version;
            // With unsaved configuration changes the update does not start; only the hint is
            // shown.
            if (DriveAssistantDevice.getInstance().isSystemConfigChanged())
            {
                new HintWindow()
                {
                    Header = (String)FindResource("UPDATE_CONFIRM_UNSAVED_TITLE"),
                    Content = (String)FindResource("UPDATE_CONFIRM_UNSAVED_TEXT"),
                    Owner = Window.GetWindow(this)
                }.ShowDialog();
            }
            else
            {
                if (DeviceInterface.remoteControlWindow != null)
                    DeviceInterface.remoteControlWindow.stop = true;
                                
                bool dontAsk = false;
                // Skips the confirmation only when the launcher value is exactly "true".
                if (DeviceInterface.launcher.getData().ContainsKey("disable_ack_firmwareupdate") &&
                    DeviceInterface.launcher.getData()["disable_ack_firmwareupdate"] == "true")
                    dontAsk = true;

                bool okButtonClicked = false;
                if (!dontAsk)
                {
                    QuestionWindow dialog = new QuestionWindow();
                    // Places the dialog 160 units to the right of and below the window's top-left
                    // corner on screen.
                    Point p = Window.GetWindow(this).PointToScreen(new Point(0, 0));
                    dialog.Left = p.X + 160;
                    dialog.Top = p.Y + 160;
                    dialog.Header = (String)FindResource("UPDATE_CONFIRM_TITLE");
                    dialog.Content = ((String)FindResource("UPDATE_CONFIRM_TEXT")).Replace("$VERSION$", firmwareString);
                    dialog.Owner = Window.GetWindow(this);
                    dialog.ShowDialog();
                    okButtonClicked = dialog.WasOK;
                }
                if (okButtonClicked || dontAsk)
                {
                    //store current system configuration for later restore
                    VersionMessage version = DriveAssistantDevice.getInstance().versionInfo;
                    Configuration systemConfig = DriveAssistantDevice.getInstance().systemConfig;
                    // A backup is written only when both the version and the configuration are
                    // known. In the file name template, $FROM$ becomes the current software
                    // version and $TO$ the target, for example "1.0" and "2.1.0".
                    if (version != null && systemConfig != null)
                    {
                        String filename = FindResource("UPDATE_AUTOFILENAME").ToString();
                        filename = filename.Replace("$FROM$", VersionHelper.getSoftwareVersionString(version));
                        filename = filename.Replace("$TO$", firmwareString);
                        DriveAssistantDevice.getInstance().saveSystemConfigToFile(ConfigurationDatabase.getDeviceDatabaseFilename(filename, true) + ".daconf",
                            DeviceInterface.regkey.GetValue("Username", "").ToString(), "");
                    }

                    //enable firmwareupdate in launcher
                    DeviceInterface.statusupdate_enabled = false;
                    // The target version and the reconnect request are stored in the launcher
                    // before the bootloader message is sent and the connection is closed.
                    DeviceInterface.launcher.setData("driveassistant_firmwareupdate", firmwareString);
                    DeviceInterface.launcher.setData("reconnect", "true");
                    //Boot in Bootloader mode
                    DriveAssistantDevice.getInstance().sendMessage(DeviceModeMessage.START_BOOTLOADER, null);
                    DriveAssistantDevice.getInstance().close();
                }
            }
        }

        private void OnFirmwareItemSelection(object sender, EventArgs e)
        {
            // Deselects every other item. The sender has already marked itself before raising the
            // event.
            foreach (UIElement other in firmwareList.Children)
            {
                if (other != sender)
                    ((FirmwareItem)other).Selected = false;
            }
        }

        private void btnSwitchFirmwareType_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the install path, this stores no target version or reconnect flag and closes
            // the main window rather than only the connection.
            DriveAssistantDevice.getInstance().sendMessage(DeviceModeMessage.START_BOOTLOADER, null);
            DeviceInterface.window.Close();
        }
    }
}
