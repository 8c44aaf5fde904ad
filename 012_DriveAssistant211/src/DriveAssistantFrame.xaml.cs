/*
 * Hosts the device configuration screen: a toolbar of pages, a collapsible sidebar column and a
 * content panel, all driven by the DriveAssistantDevice singleton. connect must run after
 * construction. It builds the pages and launcher menu entries, then starts connectThread on a new
 * thread. That thread reads version, configuration and device info, subscribes to device events,
 * and polls status, RC input, error log and debug text every 150 ms while the device stays
 * connected. Device event handlers read device state and push UI changes through
 * Dispatcher.BeginInvoke. Menu, popup, toolbar and drag-and-drop handlers import and export full
 * or per-mode configurations, and Close removes the control from its Grid and closes the device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Launcher;
using Launcher.Communication;
using FenroNor.component;
using FenroNor.component.data.provider;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using DriveAssistant_2_0_1.gui;
using DriveAssistant_2_0_1.gui.database;
using DriveAssistant_2_0_1.gui.subdevice;
using DriveAssistant_2_0_1.pages;
using DriveAssistant_2_0_1.pages.bluetooth;
using DriveAssistant_2_0_1.pages.debug;
using DriveAssistant_2_0_1.pages.extensions;
using DriveAssistant_2_0_1.pages.firmwareupdate;
using DriveAssistant_2_0_1.pages.information;
using DriveAssistant_2_0_1.pages.misc;
using DriveAssistant_2_0_1.pages.phase;
using DriveAssistant_2_0_1.pages.receiver;
using DriveAssistant_2_0_1.pages.sensor;
using DriveAssistant_2_0_1.pages.servo;
using DriveAssistant_2_0_1.pages.teachin;
using DriveAssistant_2_0_1.util;
using BootloaderVersionMessage = DriveIllumination_Dispatcher.communication.messages.BootloaderVersionMessage;
using ErrorLogger = DriveIllumination_Dispatcher.util.ErrorLogger;
using ExceptionWindow = DriveAssistant_Dispatcher.gui.ExceptionWindow;

namespace DriveAssistant_2_0_1
{
    public partial class DriveAssistantFrame : UserControl, PageSwitchInterface
    {
        /// <summary>
        /// Created the first time the debug view is requested (left Ctrl or the open_debug flag on
        /// the info tab) and reused afterwards, so its state survives page switches.
        /// </summary>
        private DebugInformation debugInfo;
        /// <summary>
        /// Non-null while a teach-in overlay sits in rootgrid. It is cleared when status reports
        /// teachin 255 or when the frame raises Closing, which lets the next non-zero, non-255
        /// teachin value create a fresh overlay.
        /// </summary>
        private TeachinFrame teachinFrame;
        /// <summary>
        /// Makes the Bluetooth and firmware-update tab checks run only for the first status
        /// message; later messages never show those tabs again.
        /// </summary>
        private bool firstStatusInfoReceived;
        /// <summary>
        /// When set, each debug text chunk from the polling loop is also written here and flushed
        /// at once. OnConnectionStateChanged closes it and clears the reference on disconnect.
        /// </summary>
        private StreamWriter logwriter;
        /// <summary>
        /// Counts polling passes between error-log reads; see the loop in connectThread for the
        /// 11-pass cycle.
        /// </summary>
        public int statusDataCount;
        /// <summary>
        /// Records whether the expert view is active. switchTo(PageInterface) keeps an expert page
        /// only while this is true, and only showExpertSwitch changes it.
        /// </summary>
        private bool expertActive;
        /// <summary>
        /// Inactive and active toolbar images for the three mode tabs. They are fetched once in
        /// connect and swapped by OnStatusDataAvailable when the device's current mode changes.
        /// </summary>
        private ImageSource image_mode0;
        private ImageSource image_mode0_active;
        private ImageSource image_mode1;
        private ImageSource image_mode1_active;
        private ImageSource image_mode2;
        private ImageSource image_mode2_active;
        /// <summary>
        /// Comment text tied to the current configuration. Import replaces it with the file's
        /// comment, the export dialogs edit it, and device_show_comment displays it. The
        /// show-comment menu entry is added only while it is non-empty.
        /// </summary>
        private string comment = "";
        /// <summary>
        /// Pages in the order connect adds them; pages[0] is the information page shown first.
        /// </summary>
        private List<PageInterface> pages = new List<PageInterface>();
        /// <summary>
        /// Last mode seen in status data. Starting at 255 makes the first status with any other
        /// mode refresh all three mode images.
        /// </summary>
        private int statusmode = 255;

        /// <summary>
        /// Raised by switchTo(UserControl) after the content panel holds the new page.
        /// </summary>
        public event EventHandler<PageSwitchEventArgs> PageChanged;

        /// <summary>
        /// Sets up global UI services and drag-and-drop but keeps the control hidden. connectThread
        /// makes it visible only after the device has been read and is still connected.
        /// </summary>
        public DriveAssistantFrame()
        {
            InitializeComponent();
            try
            {
                // ShowDuration is in milliseconds, so tooltips stay up for 30 seconds. Overriding
                // metadata for the same type a second time throws, for instance when another frame
                // is constructed; the empty catch lets construction continue.
                ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(30000));
            }
            catch
            {
            }
            DataProvider.addProvider(new StandardProvider());
            // The launcher's "locale" data entry selects the language. The scale and the resource
            // dictionary also come from DeviceInterface, so it must be filled before this control
            // is built.
            VALLATECControlManager.init(DeviceInterface.launcher.getData()["locale"]);
            VALLATECControlManager.SCALE = DeviceInterface.scale;
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            // The mode popup is opened from OnToolbarSpecialSelectionChanged, and its clicks come
            // back to OnModeMenuSelection.
            modePopup.setPopup(modePopupRoot);
            modePopup.Clicked += new EventHandler<PopupMenu.MainMenuEventArgs>(OnModeMenuSelection);
            FenroNor.util.MouseHook.enable();
            Visibility = Visibility.Hidden;
            DragOver += new DragEventHandler(OnDragOver);
            Drop += new DragEventHandler(OnDrop);
            AllowDrop = true;
        }

        /// <summary>
        /// Releases the data providers and turns off the global mouse hook that the constructor
        /// enabled.
        /// </summary>
        public void dispose()
        {
            DataProvider.dispose();
            FenroNor.util.MouseHook.disable();
        }

        /// <summary>
        /// Builds the toolbar, pages and launcher menu, selects the information page, then starts
        /// the background connection thread.
        /// </summary>
        public void connect()
        {
            toolbar.SelectionChanged += new EventHandler<Toolbar.SelectionEventArgs>(OnToolbarSelectionChanged);
            toolbar.SpecialSelection += new EventHandler<Toolbar.SelectionEventArgs>(OnToolbarSpecialSelectionChanged);
            toolbar.Drag += new EventHandler<Toolbar.DragEventArgs>(OnToolbarDrag);
            // Column 0 holds the sidebar. It starts collapsed, and showSidebar widens it when a
            // page supplies a sidebar.
            splitGrid.ColumnDefinitions[0].Width = new GridLength(0d, GridUnitType.Pixel);

            addPage(new InformationPage(this), "", null);
            toolbar.addSeparator();
            addPage(new MiscPage(this), "", null);
            addPage(new ReceiverPage(this), "", null);
            addPage(new ExtensionsPage(this), "", null);
            addPage(new ServoPage(this), "", null);
            addPage(new SensorPage(), "", null);
            toolbar.addSeparator();
            // The three mode pages share drag group "MODE". Their drag data (2, 1, 3) is the mode
            // number that OnToolbarDrag receives as source and target when one mode tab is dragged
            // onto another.
            addPage(new ModeSettingsPage(this, 2), "MODE", 2);
            addPage(new ModeSettingsPage(this, 1), "MODE", 1);
            addPage(new ModeSettingsPage(this, 3), "MODE", 3);
            toolbar.addSeparator();
            addPage(new BluetoothPage(this), "BT", null);
            addPage(new FirmwareUpdatePage(), "", null);

            image_mode0 = (ImageSource)DeviceInterface.toolbar_images["toolbar_mode0"];
            image_mode0_active = (ImageSource)DeviceInterface.toolbar_images["toolbar_mode0_active"];
            image_mode1 = (ImageSource)DeviceInterface.toolbar_images["toolbar_mode1"];
            image_mode1_active = (ImageSource)DeviceInterface.toolbar_images["toolbar_mode1_active"];
            image_mode2 = (ImageSource)DeviceInterface.toolbar_images["toolbar_mode2"];
            image_mode2_active = (ImageSource)DeviceInterface.toolbar_images["toolbar_mode2_active"];

            // PAGE_MODESETTINGS1 stays hidden until a configuration with mode1_visible set
            // arrives. Bluetooth and firmware update stay hidden until the first status message
            // reports them available.
            toolbar.setVisible("PAGE_MODESETTINGS1", false);
            toolbar.setVisible("PAGE_BLUETOOTH", false);
            toolbar.setVisible("PAGE_FIRMWAREUPDATE", false);
            // Setting the selected ID and then switching to pages[0] directly keeps the toolbar
            // highlight and the displayed page in step.
            toolbar.selectedID = "PAGE_INFO";
            switchTo(pages[0]);

            save.ToolTip = FenroNor.util.UITool.createTooltip((string)FindResource("TOOLTIP_SAVESETTINGS"), "", "", 220);
            saveNeeded.ToolTip = FenroNor.util.UITool.createTooltip((string)FindResource("TOOLTIP_SAVESETTINGS"), "", "", 220);
            saveNeeded.Visibility = Visibility.Hidden;
            subconnect.ToolTip = FenroNor.util.UITool.createTooltip((string)FindResource("TOOLTIP_SUBCONNECT"), "", "", 220);
            disconnect.ToolTip = FenroNor.util.UITool.createTooltip((string)FindResource("TOOLTIP_DISCONNECT"), "", "", 220);

            // Headers use a two-space indent and an empty key. Items use three spaces and a
            // "device_" key, which OnMainMenuSelection requires before it acts on a selection.
            string headerIndent = "  ";
            string itemIndent = "   ";
            DeviceInterface.launcher.addMainMenuItem("", headerIndent + (string)FindResource("MENU_DEVICE"));
            DeviceInterface.launcher.addMainMenuItem("device_restart", itemIndent + (string)FindResource("MENU_RESTART"));
            DeviceInterface.launcher.addMainMenuItem("device_reset_config", itemIndent + (string)FindResource("MENU_RESET_DEFAULT"));
            DeviceInterface.launcher.addMainMenuItem("device_errorlog", itemIndent + (string)FindResource("MENU_ERRORLOG"));
            DeviceInterface.launcher.addMainMenuItem("device_disconnect", itemIndent + (string)FindResource("MENU_DISCONNECT"));
            DeviceInterface.launcher.addMainMenuItem("", headerIndent + (string)FindResource("MENU_DATABACKUP"));
            DeviceInterface.launcher.addMainMenuItem("device_import", itemIndent + (string)FindResource("MENU_IMPORT"));
            DeviceInterface.launcher.addMainMenuItem("device_export", itemIndent + (string)FindResource("MENU_EXPORT"));
            DeviceInterface.launcher.addMainMenuItem("", headerIndent + (string)FindResource("MENU_CONFIG"));
            DeviceInterface.launcher.addMainMenuItem("device_teachin", itemIndent + (string)FindResource("MENU_TEACHIN"));
            DeviceInterface.launcher.addMainMenuItem("device_info", itemIndent + (string)FindResource("MENU_DEVICEINFO"));
            DeviceInterface.launcher.MainMenuSelection += new EventHandler<MenuEventArgs>(OnMainMenuSelection);

            // Starting the thread through the dispatcher lets connect return and the UI finish its
            // current work first. The new thread runs connectThread for the whole life of the
            // connection.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Thread connectionThread = new Thread(new ThreadStart(connectThread));
                connectionThread.Start();
            }));
        }

        /// <summary>
        /// Runs on its own thread and reports progress through the launcher data keys
        /// connectwindow_step (1 to 4) and connectwindow_steptext. Version and configuration must
        /// be read successfully; an exception there, or anywhere before the polling loop, ends in
        /// the outer catch.
        /// </summary>
        public void connectThread()
        {
            try
            {
                DeviceInterface.launcher.setData("connectwindow_step", "1");
                DeviceInterface.launcher.setData("connectwindow_steptext", FindResource("CONNECT_GETVERSIONINFO").ToString());
                DriveAssistantDevice.getInstance().readVersion();

                DeviceInterface.launcher.setData("connectwindow_step", "2");
                DeviceInterface.launcher.setData("connectwindow_steptext", FindResource("CONNECT_GETCONFIGURATION").ToString());
                DriveAssistantDevice.getInstance().readConfiguration();

                // Device info is optional: a failure here is swallowed and the connection goes on
                // without it.
                try
                {
                    DeviceInterface.launcher.setData("connectwindow_step", "3");
                    DeviceInterface.launcher.setData("connectwindow_steptext", FindResource("CONNECT_GETDEVICEINFO").ToString());
                    DriveAssistantDevice.getInstance().readDeviceInfo();
                }
                catch
                {
                }

                // Loads the device's locale texts once the configuration has been read.
                LocaleManager.loadFromDevice();

                DeviceInterface.launcher.setData("connectwindow_step", "4");
                DeviceInterface.launcher.setData("connectwindow_steptext", FindResource("CONNECT_READY").ToString());

                // Handlers are attached only after the initial reads, so the configuration already
                // read never reaches them through an event. The dispatched call below applies it
                // directly instead.
                DriveAssistantDevice.getInstance().ConnectionStateChanged += new EventHandler(OnConnectionStateChanged);
                DriveAssistantDevice.getInstance().VersionInfoAvailable += new EventHandler(OnSystemInformationAvailable);
                DriveAssistantDevice.getInstance().SystemConfigChanged += new EventHandler(OnSystemConfigurationChanged);
                DriveAssistantDevice.getInstance().SystemConfigAvailable += new EventHandler(OnSystemConfigurationChanged);
                DriveAssistantDevice.getInstance().StatusDataAvailable += new EventHandler(OnStatusDataAvailable);

                // The control becomes visible only if the device is still connected after the
                // reads. OnSystemConfigurationChanged is called directly so the mode-1 tab and the
                // save indicator match the configuration already present.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (DriveAssistantDevice.getInstance().connected())
                    {
                        Visibility = Visibility.Visible;
                        OnSystemConfigurationChanged(this, EventArgs.Empty);
                    }
                }));

                // Polls until the device reports disconnected. When status updates are off, each
                // pass only sleeps. With RC input enabled, only RC input is read and the error-log
                // counter stands still.
                while (DriveAssistantDevice.getInstance().connected())
                {
                    try
                    {
                        if (DeviceInterface.statusupdate_enabled)
                        {
                            if (DeviceInterface.rcInputEnabled)
                            {
                                DriveAssistantDevice.getInstance().readRCInput();
                            }
                            else
                            {
                                // Every pass increments the counter. On the pass where it reaches
                                // 11, the error log is read instead of status, the counter resets
                                // to 0, and the loop continues without the 150 ms sleep. Example:
                                // passes 1 to 10 read status, pass 11 reads the error log, and the
                                // next pass starts at once and counts 1 again.
                                statusDataCount++;
                                if (statusDataCount > 10)
                                {
                                    DriveAssistantDevice.getInstance().readErrorLog();
                                    statusDataCount = 0;
                                    continue;
                                }

                                DriveAssistantDevice.getInstance().readStatusData();
                                StatusMessage status = DriveAssistantDevice.getInstance().statusData;
                                // Debug text is fetched only when the status reports
                                // debug_available above zero.
                                if (status != null && status.debug_available > 0)
                                {
                                    Message debugReply = DriveAssistantDevice.getInstance().sendMessageAndReceive(DebugMessage.DEBUGMESSAGE, null, true, true);
                                    if (debugReply != null && debugReply.messageID == DebugMessage.DEBUGMESSAGE && debugReply.data != null)
                                    {
                                        // The reply carries a 16-bit buffer-underrun count in its
                                        // first two bytes and ASCII text after that. Both are
                                        // accumulated into DeviceInterface. Example: a 12-byte
                                        // reply gives one count and 10 characters of text.
                                        int bufferUnderrun = NumberConvert.getUInt16(debugReply.data, 0);
                                        string debugText = NumberConvert.getStringASCII(debugReply.data, 2, debugReply.data.Length - 2);
                                        if (logwriter != null)
                                        {
                                            logwriter.Write(debugText);
                                            logwriter.Flush();
                                        }
                                        DeviceInterface.debugOutputBufferUnderrun += bufferUnderrun;
                                        DeviceInterface.debugOutput += debugText;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while polling closes the device and leaves the loop, which
                        // ends the thread.
                        DriveAssistantDevice.getInstance().close();
                        break;
                    }
                    Thread.Sleep(150);
                }
            }
            catch (Exception ex)
            {
                // Setup failures land here. Step 4 is reported, and the exception window is shown
                // on the UI thread with Dispatcher.Invoke. Invoke blocks this thread until the
                // dialog closes, so the device is closed only after the user's choice has been
                // acted on.
                ErrorLogger.write(ex, "Error while connecting to drive assistant");
                DeviceInterface.launcher.setData("connectwindow_step", "4");
                Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    // The device's version buffer is reread as a bootloader version message to
                    // build the window.
                    ExceptionWindow exceptionWindow = new ExceptionWindow(new BootloaderVersionMessage(DriveAssistantDevice.getInstance().versionInfo.getBuffer()), ex);
                    // the window names the device by the dispatcher's names; the Drive Assistant's own name replaces it
                    exceptionWindow.deviceName.Content = VersionHelper.getDeviceNameString(DriveAssistantDevice.getInstance().versionInfo);
                    exceptionWindow.Owner = Window.GetWindow(this);
                    // When Window.GetWindow finds no window for this control, the launcher's main
                    // window owns the dialog instead.
                    if (exceptionWindow.Owner == null)
                    {
                        exceptionWindow.Owner = Window.GetWindow(DeviceInterface.launcher.getMainWindow());
                    }
                    exceptionWindow.ShowDialog();
                    // A firmware update sends the bootloader start command. Online update and the
                    // default choice set the launcher flags "onlineupdate" or "stopconnect" to
                    // "true".
                    if (exceptionWindow.FirmwareUpdate)
                    {
                        DriveAssistantDevice.getInstance().sendMessage(DeviceModeMessage.START_BOOTLOADER, null);
                    }
                    else if (exceptionWindow.OnlineUpdate)
                    {
                        DeviceInterface.launcher.setData("onlineupdate", "true");
                    }
                    else
                    {
                        DeviceInterface.launcher.setData("stopconnect", "true");
                    }
                }));
                DriveAssistantDevice.getInstance().close();
            }
        }

        /// <summary>
        /// Reacts only to disconnection: it disposes the data providers, schedules Close, and
        /// flushes and releases the debug log writer.
        /// </summary>
        private void OnConnectionStateChanged(object sender, EventArgs e)
        {
            if (!DriveAssistantDevice.getInstance().connected())
            {
                DataProvider.dispose();
                Close();
                if (logwriter != null)
                {
                    logwriter.Flush();
                    logwriter.Close();
                    logwriter = null;
                }
            }
        }

        /// <summary>
        /// Accepts a drop only for exactly one file whose lower-cased extension is ".daconf".
        /// "Setup.DACONF" qualifies; two files, or a ".daprofile", do not. Marking the event
        /// handled stops the routed event at this control.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (files.Length == 1 && Path.GetExtension(files[0]).ToLower() == ".daconf")
                {
                    e.Effects = DragDropEffects.Copy;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Applies the same single-.daconf test as OnDragOver before importing.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (files.Length == 1 && Path.GetExtension(files[0]).ToLower() == ".daconf")
                {
                    importConfig(files[0]);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Asks which parts to import; nothing happens if the dialog is cancelled or no part is
        /// ticked. On success the file's comment replaces the current one. The show-comment menu
        /// entry, preceded by an empty spacer entry, is re-added only when that comment is
        /// non-empty. Failures show a toast and rethrow to the caller.
        /// </summary>
        private void importConfig(string filename)
        {
            ImportOptionsWindow optionsWindow = new ImportOptionsWindow();
            optionsWindow.Owner = Window.GetWindow(this);
            bool? result = optionsWindow.ShowDialog();
            if (result == true)
            {
                if (optionsWindow.importSystemConfig || optionsWindow.importMode1 || optionsWindow.importMode2 || optionsWindow.importMode3)
                {
                    try
                    {
                        comment = DriveAssistantDevice.getInstance().loadSystemConfigFromFile(filename, optionsWindow.importSystemConfig, optionsWindow.importMode1, optionsWindow.importMode2, optionsWindow.importMode3);
                        DeviceInterface.launcher.removeMainMenuItem("device_show_comment");
                        if (comment != "")
                        {
                            DeviceInterface.launcher.addMainMenuItem("", "");
                            DeviceInterface.launcher.addMainMenuItem("device_show_comment", (string)FindResource("MENU_SHOWCOMMENT"));
                        }
                        MessageToast toast = new MessageToast((string)FindResource("IMPORT_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                        toast.Show();
                    }
                    catch (Exception)
                    {
                        MessageToast toast = new MessageToast((string)FindResource("IMPORT_CONFIG_FAILED"), Window.GetWindow(this), true);
                        toast.Show();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Keys without the "device_" prefix are ignored. Any device_ key without a branch below
        /// shows a not-supported toast.
        /// </summary>
        private void OnMainMenuSelection(object sender, MenuEventArgs e)
        {
            if (!e.selectedKey.StartsWith("device_"))
            {
                return;
            }

            if (e.selectedKey == "device_disconnect")
            {
                // Disconnect, restart and bootloader restart all end with Close, which closes the
                // device on the UI thread. The restart variants first send their device-mode
                // command.
                Close();
            }
            else if (e.selectedKey == "device_restart_bootloader")
            {
                DriveAssistantDevice.getInstance().sendMessage(DeviceModeMessage.START_BOOTLOADER, null);
                Close();
            }
            else if (e.selectedKey == "device_restart")
            {
                DriveAssistantDevice.getInstance().sendMessage(DeviceModeMessage.RESTART_APPLICATION, null);
                Close();
            }
            else if (e.selectedKey == "device_teachin")
            {
                // Sends the teach-in state change and waits for the reply. The overlay itself
                // appears only once status data reports a teachin value other than 0 and 255.
                TeachinControlMessage teachinMessage = new TeachinControlMessage();
                teachinMessage.command = 1;
                DriveAssistantDevice.getInstance().sendMessageAndReceive(TeachinControlMessage.TEACHIN_SETSTATE, teachinMessage.getBuffer(), true, true);
            }
            else if (e.selectedKey == "device_errorlog")
            {
                InformationPage.pageSwitch.switchTo(new pages.information.ErrorLog());
            }
            else if (e.selectedKey == "device_info")
            {
                new DeviceInfoWindow() { Owner = Window.GetWindow(this) }.ShowDialog();
            }
            else if (e.selectedKey == "device_register")
            {
                new DeviceRegisterWindow() { Owner = Window.GetWindow(this) }.ShowDialog();
            }
            else if (e.selectedKey == "device_reset_config")
            {
                // The question box is placed 160 pixels right of and below this control's screen
                // origin.
                QuestionWindow question = new QuestionWindow() { Header = (string)FindResource("RESETDEFAULT_TITLE"), Content = (string)FindResource("RESETDEFAULT_TEXT") };
                Point origin = TranslatePoint(new Point(0d, 0d), this);
                Point screenPosition = PointToScreen(origin);
                question.Left = screenPosition.X + 160d;
                question.Top = screenPosition.Y + 160d;
                question.Owner = Window.GetWindow(this);
                question.ShowDialog();
                if (question.WasOK)
                {
                    // Resets the configuration, sends it, clears the device texts and stores the
                    // locale data back, in that order.
                    DriveAssistantDevice.getInstance().resetConfiguration(true);
                    DriveAssistantDevice.getInstance().sendConfiguration(false);
                    LocaleManager.clearDeviceText();
                    LocaleManager.storeToDevice();
                }
            }
            else if (e.selectedKey == "device_import")
            {
                // An empty file name means the dialog was cancelled.
                string fileName = new ConfigDatabaseImportWindow(FindResource("IMPORT_CONFIG").ToString(), FindResource("DEVICE_MODECONFIGFILE").ToString(), "*.daconf") { Owner = Window.GetWindow(this) }.getFileName();
                if (fileName != "")
                {
                    importConfig(fileName);
                }
            }
            else if (e.selectedKey == "device_export")
            {
                // The comment is taken from the export dialog before the file name is checked, so
                // an edited comment is kept even when no file is written.
                ConfigDatabaseExportWindow exportWindow = new ConfigDatabaseExportWindow(FindResource("EXPORT_CONFIG").ToString(), FindResource("DEVICE_CONFIGFILE").ToString(), "*.daconf", comment);
                exportWindow.Owner = Window.GetWindow(this);
                string fileName = exportWindow.getFileName();
                comment = exportWindow.getComment();
                if (fileName != "")
                {
                    try
                    {
                        // The file's extension picks the format: ".pdf" and ".csv" are matched
                        // case-insensitively, and every other name is saved as a configuration
                        // file along with the registry "Username" and the comment.
                        if (fileName.ToLower().EndsWith(".pdf"))
                        {
                            PDFWriter pdfWriter = new PDFWriter();
                            pdfWriter.write(fileName);
                        }
                        else if (fileName.ToLower().EndsWith(".csv"))
                        {
                            // Writes one row per configuration name and one column per mode.
                            // Example: with names {A, B}, the file holds a header of an empty cell
                            // and three mode labels, then rows A and B with their mode 1, 2 and 3
                            // values.
                            CSVWriter csvWriter = new CSVWriter(fileName);
                            CSVHelper csvHelper = new CSVHelper();
                            string[] names = csvHelper.getNames();
                            string[] mode1Values = csvHelper.getValues(DriveAssistantDevice.getInstance().systemConfig, 1);
                            string[] mode2Values = csvHelper.getValues(DriveAssistantDevice.getInstance().systemConfig, 2);
                            string[] mode3Values = csvHelper.getValues(DriveAssistantDevice.getInstance().systemConfig, 3);
                            csvWriter.WriteHeader(new string[] { "", LocaleManager.getString("MAIN_MODE1"), LocaleManager.getString("MAIN_MODE2"), LocaleManager.getString("MAIN_MODE3") });
                            for (int i = 0; i < names.Length; i++)
                            {
                                csvWriter.WriteRecord(new string[] { names[i], mode1Values[i], mode2Values[i], mode3Values[i] });
                            }
                            csvWriter.Close();
                        }
                        else
                        {
                            // The show-comment entry is refreshed only for configuration-file
                            // exports.
                            DeviceInterface.launcher.removeMainMenuItem("device_show_comment");
                            if (comment != "")
                            {
                                DeviceInterface.launcher.addMainMenuItem("device_show_comment", (string)FindResource("MENU_SHOWCOMMENT"));
                            }
                            DriveAssistantDevice.getInstance().saveSystemConfigToFile(fileName, DeviceInterface.regkey.GetValue("Username", "").ToString(), comment);
                        }
                        MessageToast toast = new MessageToast((string)FindResource("EXPORT_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                        toast.Show();
                    }
                    catch (Exception)
                    {
                        // Export failures show a toast and then rethrow.
                        MessageToast toast = new MessageToast((string)FindResource("EXPORT_CONFIG_FAILED"), Window.GetWindow(this), true);
                        toast.Show();
                        throw;
                    }
                }
            }
            else if (e.selectedKey == "device_show_comment")
            {
                CommentWindow commentWindow = new CommentWindow(comment, false);
                commentWindow.ShowDialog();
            }
            else
            {
                MessageToast toast = new MessageToast((string)FindResource("FUNCTION_NOT_SUPPORTED"), Window.GetWindow(this), true);
                toast.Show();
            }
        }

        /// <summary>
        /// Reads statusData on the calling thread and hands that same object to the UI thread, so
        /// every check inside uses one message.
        /// </summary>
        private void OnStatusDataAvailable(object sender, EventArgs e)
        {
            StatusMessage status = DriveAssistantDevice.getInstance().statusData;
            if (status != null)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!firstStatusInfoReceived)
                    {
                        if (status.available_bluetooth_setup == 1)
                        {
                            toolbar.setVisible("PAGE_BLUETOOTH", true);
                        }
                        if (status.available_firmwareupdate == 1)
                        {
                            toolbar.setVisible("PAGE_FIRMWAREUPDATE", true);
                        }
                        firstStatusInfoReceived = true;
                    }

                    // A teachin value other than 0 and 255 opens a stretched overlay on the root
                    // grid. Only 255 hides it, so a value of 0 leaves an open overlay in place.
                    if (teachinFrame == null && status.teachin != 255 && status.teachin != 0)
                    {
                        teachinFrame = new TeachinFrame();
                        teachinFrame.Closing += new EventHandler(OnTeachinFrameClosing);
                        teachinFrame.VerticalAlignment = VerticalAlignment.Stretch;
                        teachinFrame.HorizontalAlignment = HorizontalAlignment.Stretch;
                        teachinFrame.Margin = new Thickness(0d);
                        teachinFrame.Width = double.NaN;
                        teachinFrame.Height = double.NaN;
                        addToRootGrid(teachinFrame);
                    }

                    // Collapsing leaves the frame in rootgrid. Clearing the field lets a later
                    // teach-in create a new one.
                    if (teachinFrame != null && status.teachin == 255)
                    {
                        teachinFrame.Visibility = Visibility.Collapsed;
                        teachinFrame = null;
                    }

                    // Device modes are zero-based while the tab IDs are one-based: mode 1
                    // activates the PAGE_MODESETTINGS2 image and dims the other two. Images change
                    // only when the mode differs from the last one seen.
                    if (status.mode != statusmode)
                    {
                        toolbar.setImage("PAGE_MODESETTINGS1", status.mode == 0 ? image_mode0_active : image_mode0);
                        toolbar.setImage("PAGE_MODESETTINGS2", status.mode == 1 ? image_mode1_active : image_mode1);
                        toolbar.setImage("PAGE_MODESETTINGS3", status.mode == 2 ? image_mode2_active : image_mode2);
                        statusmode = status.mode;
                    }
                }));
            }
        }

        /// <summary>
        /// Lets a later teach-in state open a new overlay after this one closes.
        /// </summary>
        private void OnTeachinFrameClosing(object sender, EventArgs e)
        {
            teachinFrame = null;
        }

        public void addToRootGrid(UIElement element)
        {
            rootgrid.Children.Add(element);
        }

        private void OnStartupAssistantClosing(object sender, EventArgs e)
        {
            // Lets the launcher close, provided a launcher is present.
            if (DeviceInterface.launcher != null)
            {
                DeviceInterface.launcher.allowClose();
            }
        }

        /// <summary>
        /// Clears the launcher's daisy-chain and reconnect entries to empty strings, then closes
        /// the device.
        /// </summary>
        private void OnDisconnectClicked(object sender, EventArgs e)
        {
            DeviceInterface.launcher.setData("connect_daisychain", "");
            DeviceInterface.launcher.setData("reconnect", "");
            DriveAssistantDevice.getInstance().close();
        }

        private void OnSubconnectClicked(object sender, EventArgs e)
        {
            new SubDeviceWindow() { Owner = Window.GetWindow(this) }.Show();
        }

        /// <summary>
        /// Sorts the subfolders of app_dir\driveassistant with DirectorySort and compares the first
        /// one's folder name with the device software version; a compareVersion result of 1 shows
        /// the new-firmware toast. Example: a folder path ending "\driveassistant\2.1.0" yields
        /// "2.1.0". No folders means no check.
        /// </summary>
        private void OnSystemInformationAvailable(object sender, EventArgs e)
        {
            VersionMessage version = DriveAssistantDevice.getInstance().versionInfo;
            if (version != null)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    List<string> directories = new List<string>(Directory.EnumerateDirectories(Path.Combine(DeviceInterface.launcher.getData()["app_dir"], "driveassistant")));
                    directories.Sort(new VersionHelper.DirectorySort());
                    if (directories.Count > 0)
                    {
                        string newestDirectory = directories[0];
                        if (VersionHelper.compareVersion(newestDirectory.Substring(newestDirectory.LastIndexOf("\\") + 1), VersionHelper.getSoftwareVersionString(version)) == 1)
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageToast toast = new MessageToast((string)FindResource("NEW_FIRMWARE_AVAILABLE"), Window.GetWindow(this), Color.FromRgb(239, 144, 0));
                                toast.Show();
                            }));
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Both configuration-available and configuration-changed events land here. The mode-1 tab
        /// is shown only when mode1_visible is non-zero. The save image and saveNeeded marker
        /// follow isSystemConfigChanged even when no configuration is loaded.
        /// </summary>
        private void OnSystemConfigurationChanged(object sender, EventArgs e)
        {
            Configuration config = DriveAssistantDevice.getInstance().systemConfig;
            if (config != null)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    toolbar.setVisible("PAGE_MODESETTINGS1", config.system.mode1_visible != 0);
                }));
            }

            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (DriveAssistantDevice.getInstance().isSystemConfigChanged())
                {
                    save.Source = (ImageSource)FindResource("device_send_changed");
                    saveNeeded.Visibility = Visibility.Visible;
                }
                else
                {
                    save.Source = (ImageSource)FindResource("device_send_not_changed");
                    saveNeeded.Visibility = Visibility.Hidden;
                }
            }));
        }

        /// <summary>
        /// Hovering always shows the changed image and a hover fill. Leaving restores the image
        /// from isSystemConfigChanged and the normal fill.
        /// </summary>
        private void OnSaveMouseEnter(object sender, MouseEventArgs e)
        {
            save.Source = (ImageSource)FindResource("device_send_changed");
            saveNeeded.Fill = new SolidColorBrush(Color.FromRgb(252, 216, 138));
        }

        private void OnSaveMouseLeave(object sender, MouseEventArgs e)
        {
            if (DriveAssistantDevice.getInstance().isSystemConfigChanged())
            {
                save.Source = (ImageSource)FindResource("device_send_changed");
            }
            else
            {
                save.Source = (ImageSource)FindResource("device_send_not_changed");
            }
            saveNeeded.Fill = new SolidColorBrush(Color.FromRgb(233, 173, 41));
        }

        /// <summary>
        /// Sets system.is_default to 0 before sending the configuration, then stores the locale
        /// texts. A failure shows a toast and is not rethrown.
        /// </summary>
        private void OnSaveMouseUp(object sender, MouseButtonEventArgs e)
        {
            save.Focus();
            try
            {
                DriveAssistantDevice.getInstance().setConfigValue("system.is_default", 0L);
                DriveAssistantDevice.getInstance().sendConfiguration(false);
                LocaleManager.storeToDevice();
                MessageToast toast = new MessageToast((string)FindResource("SEND_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                toast.Show();
            }
            catch (Exception)
            {
                MessageToast toast = new MessageToast((string)FindResource("SEND_CONFIG_FAILED"), Window.GetWindow(this), true);
                toast.Show();
            }
        }

        private void OnSaveTooltipOpening(object sender, ToolTipEventArgs e)
        {
        }

        /// <summary>
        /// Reapplies whichever page is selected in the toolbar.
        /// </summary>
        public void setupAssistandEnded()
        {
            switchTo((PageInterface)toolbar.selectedData);
        }

        private void OnModeMenuSelection(object sender, PopupMenu.MainMenuEventArgs e)
        {
            // The mode number was stored in the popup's Tag by OnToolbarSpecialSelectionChanged;
            // the cast assumes the sender is that popup.
            int mode = (int)((FrameworkElement)sender).Tag;
            if (e.menuitem == "CONFIG_IMPORT")
            {
                // Profiles use the .daprofile filter, and the chosen file is loaded into this mode
                // only. Failures show a toast and rethrow.
                string fileName = new ConfigDatabaseImportWindow(FindResource("IMPORT_PROFILE").ToString(), FindResource("DEVICE_MODECONFIGFILE").ToString(), "*.daprofile") { Owner = Window.GetWindow(this) }.getFileName();
                if (fileName != "")
                {
                    try
                    {
                        DriveAssistantDevice.getInstance().loadModeConfigFromFile(fileName, mode);
                        MessageToast toast = new MessageToast((string)FindResource("IMPORT_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                        toast.Show();
                    }
                    catch (Exception)
                    {
                        MessageToast toast = new MessageToast((string)FindResource("IMPORT_CONFIG_FAILED"), Window.GetWindow(this), true);
                        toast.Show();
                        throw;
                    }
                }
            }
            else if (e.menuitem == "CONFIG_EXPORT")
            {
                ConfigDatabaseExportWindow exportWindow = new ConfigDatabaseExportWindow(FindResource("EXPORT_PROFILE").ToString(), FindResource("DEVICE_MODECONFIGFILE").ToString(), "*.daprofile", comment);
                exportWindow.Owner = Window.GetWindow(this);
                string fileName = exportWindow.getFileName();
                comment = exportWindow.getComment();
                if (fileName != "")
                {
                    // CSV export writes a single column for this mode and returns before the
                    // comment menu entry is touched. Example: mode 2 gives a header of an empty
                    // cell and the MAIN_MODE2 text.
                    if (fileName.ToLower().EndsWith(".csv"))
                    {
                        CSVWriter csvWriter = new CSVWriter(fileName);
                        CSVHelper csvHelper = new CSVHelper();
                        string[] names = csvHelper.getNames();
                        string[] values = csvHelper.getValues(DriveAssistantDevice.getInstance().systemConfig, mode);
                        csvWriter.WriteHeader(new string[] { "", LocaleManager.getString("MAIN_MODE" + mode.ToString()) });
                        for (int i = 0; i < names.Length; i++)
                        {
                            csvWriter.WriteRecord(new string[] { names[i], values[i] });
                        }
                        csvWriter.Close();
                        return;
                    }

                    DeviceInterface.launcher.removeMainMenuItem("device_show_comment");
                    if (comment != "")
                    {
                        DeviceInterface.launcher.addMainMenuItem("device_show_comment", (string)FindResource("MENU_SHOWCOMMENT"));
                    }
                    try
                    {
                        // mode1 is the starting choice, so any mode other than 2 or 3 exports mode
                        // 1.
                        ModeConfiguration modeConfig = DriveAssistantDevice.getInstance().systemConfig.mode1;
                        if (mode == 2)
                        {
                            modeConfig = DriveAssistantDevice.getInstance().systemConfig.mode2;
                        }
                        if (mode == 3)
                        {
                            modeConfig = DriveAssistantDevice.getInstance().systemConfig.mode3;
                        }
                        string deviceName = "";
                        string deviceDescription = "";
                        // Without device info, the name and description are written as empty
                        // strings.
                        if (DriveAssistantDevice.getInstance().deviceInfo != null)
                        {
                            deviceName = DriveAssistantDevice.getInstance().deviceInfo.name;
                            deviceDescription = DriveAssistantDevice.getInstance().deviceInfo.description;
                        }
                        ConfigHelper.saveToFile(fileName, modeConfig, DriveAssistantDevice.getInstance().versionInfo, deviceName, deviceDescription, DeviceInterface.regkey.GetValue("Username", "").ToString(), comment);
                        MessageToast toast = new MessageToast((string)FindResource("EXPORT_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                        toast.Show();
                    }
                    catch
                    {
                        MessageToast toast = new MessageToast((string)FindResource("EXPORT_CONFIG_FAILED"), Window.GetWindow(this), true);
                        toast.Show();
                    }
                }
            }
            else
            {
                // Any other item key is the full path of a defaults profile, added when the popup
                // was built.
                string profileFile = e.menuitem;
                _ = ConfigHelper.loadAdditionalInfo(profileFile, DeviceInterface.launcher.getData()["locale"]).name;
                QuestionWindow question = new QuestionWindow();
                Point screenPosition = Window.GetWindow(this).PointToScreen(new Point(0d, 0d));
                question.Left = screenPosition.X + 160d;
                question.Top = screenPosition.Y + 160d;
                question.Header = (string)FindResource("MODE_INIT_TITLE");
                // "$PHASE$" is replaced by the resource for the mode tab; for example, mode 3 uses
                // PAGE_MODESETTINGS3.
                question.Content = ((string)FindResource("MODE_INIT_TEXT")).Replace("$PHASE$", FindResource("PAGE_MODESETTINGS" + mode.ToString()).ToString());
                question.Owner = Window.GetWindow(this);
                question.ShowDialog();
                if (question.WasOK)
                {
                    // The profile is applied only after the user confirms.
                    DriveAssistantDevice.getInstance().loadModeConfigFromFile(profileFile, mode);
                }
            }
        }

        private void OnToolbarSelectionChanged(object sender, Toolbar.SelectionEventArgs e)
        {
            switchTo((PageInterface)e.selectionData);
        }

        private void OnToolbarSpecialSelectionChanged(object sender, Toolbar.SelectionEventArgs e)
        {
            // A launcher entry "open_debug" equal to "true" opens the debug view without holding
            // left Ctrl.
            bool openDebug = DeviceInterface.launcher.getData().ContainsKey("open_debug") && DeviceInterface.launcher.getData()["open_debug"] == "true";
            if (e.selectionID == "PAGE_INFO")
            {
                if (openDebug || Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    if (debugInfo == null)
                    {
                        debugInfo = new DebugInformation(this);
                    }
                    switchTo(debugInfo);
                }
            }

            // Opening a mode tab also selects it and rebuilds the popup every time: the defaults
            // folder's profiles come first, then import and export.
            if (e.selectionID == "PAGE_MODESETTINGS1" || e.selectionID == "PAGE_MODESETTINGS2" || e.selectionID == "PAGE_MODESETTINGS3")
            {
                toolbar.selectedID = e.selectionID;
                int mode = 1;
                if (e.selectionID == "PAGE_MODESETTINGS2")
                {
                    mode = 2;
                }
                if (e.selectionID == "PAGE_MODESETTINGS3")
                {
                    mode = 3;
                }
                modePopup.Tag = mode;
                modePopup.clearItems();
                modePopup.addSeparator((string)FindResource("MODE_AVAILABLE"));
                // Example: major 2, minor 0, patch 1 gives app_dir\driveassistant\2.0.1\defaults.
                // If that folder does not exist, the profile section stays empty.
                string defaultsDirectory = Path.Combine(DeviceInterface.launcher.getData()["app_dir"], "driveassistant\\" + Version.VERSION_INFO_SOFTWARE_MAJOR.ToString() + "." + Version.VERSION_INFO_SOFTWARE_MINOR.ToString() + "." + Version.VERSION_INFO_SOFTWARE_PATCH.ToString() + "\\defaults");
                if (Directory.Exists(defaultsDirectory))
                {
                    foreach (string profileFile in Directory.GetFiles(defaultsDirectory))
                    {
                        // Each file is listed under the name read for the current locale. Its path
                        // is the item key that OnModeMenuSelection receives.
                        ConfigHelper.AdditionalInfo info = ConfigHelper.loadAdditionalInfo(profileFile, DeviceInterface.launcher.getData()["locale"]);
                        modePopup.addItem(profileFile, info.name);
                    }
                }
                modePopup.addSeparator((string)FindResource("CONFIGURATION"));
                modePopup.addItem("CONFIG_IMPORT", (string)FindResource("CONFIGURATION_IMPORT"));
                modePopup.addItem("CONFIG_EXPORT", (string)FindResource("CONFIGURATION_EXPORT"));
                modePopup.open();
            }
        }

        /// <summary>
        /// The drag data of the source and target mode tabs gives the mode numbers, and after
        /// confirmation the source profile is copied onto the target. Any exception, including a
        /// failed cast, is swallowed.
        /// </summary>
        private void OnToolbarDrag(object sender, Toolbar.DragEventArgs e)
        {
            try
            {
                int sourceMode = (int)e.sourceData;
                int targetMode = (int)e.targetData;
                QuestionWindow question = new QuestionWindow();
                Point screenPosition = Window.GetWindow(this).PointToScreen(new Point(0d, 0d));
                question.Left = screenPosition.X + 160d;
                question.Top = screenPosition.Y + 160d;
                question.Header = (string)FindResource("MODE_COPY_TITLE");
                question.Content = ((string)FindResource("MODE_COPY_TEXT")).Replace("$FROM$", FindResource("PAGE_MODESETTINGS" + sourceMode.ToString()).ToString()).Replace("$TO$", FindResource("PAGE_MODESETTINGS" + targetMode.ToString()).ToString());
                question.Owner = Window.GetWindow(this);
                question.ShowDialog();
                if (question.WasOK)
                {
                    DriveAssistantDevice.getInstance().copyProfile(sourceMode, targetMode);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps the page list and the toolbar in the same order. The page object itself is the
        /// toolbar item's data, which the selection handlers cast back to PageInterface.
        /// </summary>
        private void addPage(PageInterface page, string dragGroup = "", object dragData = null)
        {
            pages.Add(page);
            toolbar.add(page.getID(), page.getName(), page.getImage(), page, dragGroup, dragData);
        }

        /// <summary>
        /// A sidebar sets column 0 to its declared Width. Null collapses the column to zero without
        /// clearing the previous sidebar content.
        /// </summary>
        public void showSidebar(UserControl sidebar)
        {
            if (sidebar != null)
            {
                splitGrid.ColumnDefinitions[0].Width = new GridLength(sidebar.Width, GridUnitType.Pixel);
                switchScrollPanel.Content = sidebar;
            }
            else
            {
                splitGrid.ColumnDefinitions[0].Width = new GridLength(0d, GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// The content panel holds at most one page because switchTo clears it first; returns null
        /// when it is empty.
        /// </summary>
        public UserControl getContent()
        {
            if (contentPanel.Children.Count == 0)
            {
                return null;
            }
            return (UserControl)contentPanel.Children[0];
        }

        /// <summary>
        /// Replaces the single content child, then passes the new page to PageChanged subscribers.
        /// </summary>
        public void switchTo(UserControl page)
        {
            contentPanel.Children.Clear();
            contentPanel.Children.Add(page);
            if (PageChanged != null)
            {
                PageSwitchEventArgs args = new PageSwitchEventArgs();
                args.page = page;
                PageChanged(this, args);
            }
        }

        /// <summary>
        /// Chooses the easy or expert view. A page without an expert page turns expert mode off.
        /// With expert mode on, the expert page is kept only if its type matches what is on screen
        /// now. So reselecting the same page keeps the expert view, while moving to another page
        /// shows its easy page and turns expert mode off. The current type name is captured before
        /// anything changes.
        /// </summary>
        public void switchTo(PageInterface page)
        {
            string currentContentType = "";
            if (getContent() != null)
            {
                currentContentType = getContent().GetType().FullName;
            }

            if (page != null)
            {
                showSidebar(page.getSidebar());
            }
            else
            {
                showSidebar(null);
            }

            if (page.getExpertPage() == null)
            {
                showExpertSwitch(null);
                switchTo(page.getEasyPage());
            }
            else if (expertActive)
            {
                UserControl expertPage = page.getExpertPage();
                if (expertPage.GetType().FullName == currentContentType)
                {
                    showExpertSwitch(true);
                    switchTo(expertPage);
                }
                else
                {
                    showExpertSwitch(false);
                    switchTo(page.getEasyPage());
                }
            }
            else
            {
                showExpertSwitch(false);
                switchTo(page.getEasyPage());
            }
        }

        /// <summary>
        /// Switches the selected toolbar page to its expert view without changing expertActive.
        /// </summary>
        public void showExpert()
        {
            switchTo(((PageInterface)toolbar.selectedData).getExpertPage());
        }

        /// <summary>
        /// Switches the selected toolbar page to its easy view without changing expertActive.
        /// </summary>
        public void showEasy()
        {
            switchTo(((PageInterface)toolbar.selectedData).getEasyPage());
        }

        /// <summary>
        /// Null means the page has no expert view; true and false set expertActive accordingly. All
        /// three branches apply the same background to the control and the scroll panel.
        /// </summary>
        public void showExpertSwitch(bool? state)
        {
            if (!state.HasValue)
            {
                expertActive = false;
                Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                scrollPanel.Background = Background;
            }
            else if (state.Value)
            {
                expertActive = true;
                Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                scrollPanel.Background = Background;
            }
            else
            {
                expertActive = false;
                Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                scrollPanel.Background = Background;
            }
        }

        /// <summary>
        /// Runs through BeginInvoke, so callers on other threads can use it. It removes this
        /// control when its parent is a Grid, then closes the device.
        /// </summary>
        public void Close()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Parent is Grid)
                {
                    ((Grid)Parent).Children.Remove(this);
                }
                DriveAssistantDevice.getInstance().close();
            }));
        }
    }
}
