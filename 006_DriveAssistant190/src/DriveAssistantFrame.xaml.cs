/*
 * Hosts the drive assistant view inside the launcher. It builds the toolbar pages and the launcher
 * menu entries, connects to the DriveAssistantDevice singleton on a background thread, keeps
 * polling the device and reflects device events in the UI. connect() must run after construction:
 * it registers the pages, then queues connectThread. connectThread reads version, configuration
 * and device info, subscribes to device events and polls every 200 ms until the device
 * disconnects. Page navigation goes through switchTo, which swaps the single child of
 * contentPanel, sizes the sidebar column and uses expertActive to choose between easy and expert
 * views. The comment field is shared by import, export and the show-comment menu item, and Close
 * removes the frame from its parent Grid and closes the device.
 */
using DriveAssistant_1_9_0.component;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using DriveAssistant_1_9_0.util;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using DriveAssistant_1_9_0.pages.teachin;
using DriveAssistant_1_9_0.communication;
using DriveAssistant_1_9_0.communication.messages;
using DriveAssistant_1_9_0.gui.subdevice;
using DriveAssistant_1_9_0.gui.database;
using DriveAssistant_1_9_0.pages.phase;
using DriveAssistant_1_9_0.pages.firmwareupdate;
using Launcher;
using DriveAssistant_1_9_0.pages;
using DriveAssistant_1_9_0.pages.information;
using DriveAssistant_1_9_0.pages.debug;
using DriveAssistant_1_9_0.pages.receiver;
using DriveAssistant_1_9_0.component.data.provider;
using DriveAssistant_1_9_0.pages.servo;
using DriveAssistant_1_9_0.pages.sensor;
using DriveAssistant_1_9_0.pages.extensions;
using DriveAssistant_1_9_0.pages.bluetooth;

namespace DriveAssistant_1_9_0
{
    public partial class DriveAssistantFrame : UserControl,PageSwitchInterface
    {
        /// <summary>
        /// Raised by switchTo(UserControl) after every content swap and carries the new page. It
        /// also fires for the debug and error log views, which are not in pages.
        /// </summary>
        public event EventHandler<PageSwitchEventArgs> PageChanged;

        /// <summary>
        /// Created on the first request in OnToolbarSpecialSelectionChanged and reused afterwards,
        /// so its state survives leaving and reopening the debug view.
        /// </summary>
        DebugInformation debugInfo = null;
        /// <summary>
        /// The teach-in overlay currently added to rootgrid, or null. OnStatusDataAvailable creates
        /// and clears it, and its Closing handler also clears it, so a later teach-in status builds
        /// a new one.
        /// </summary>
        TeachinFrame teachinFrame;
        /// <summary>
        /// Makes the Bluetooth and firmware update toolbar checks run only on the first status
        /// message.
        /// </summary>
        bool firstStatusInfoReceived = false;
        /// <summary>
        /// Counts polls in connectThread. At values 1 to 10 status data is read; at 11 the error
        /// log is read instead and the counter returns to 0, so every eleventh poll fetches the
        /// error log.
        /// </summary>
        public int statusDataCount = 0;
        /// <summary>
        /// Set while an expert view is shown. switchTo(PageInterface) keeps an expert view only
        /// when this is set.
        /// </summary>
        bool expertActive = false;
        /// <summary>
        /// Comment of the last imported or exported configuration. It is offered again in the
        /// export windows and shown by the device_show_comment menu item; an empty value means that
        /// menu item is not added.
        /// </summary>
        string comment = "";

        /// <summary>
        /// Kept in the order pages were added to the toolbar, so pages[0], the information page, is
        /// the start page.
        /// </summary>
        List<PageInterface> pages = new List<PageInterface>();

        /// <summary>
        /// Normal and active toolbar images for the three mode pages. They are loaded in connect
        /// and swapped by OnStatusDataAvailable when the active mode changes.
        /// </summary>
        ImageSource image_mode0;
        ImageSource image_mode0_active;
        ImageSource image_mode1;
        ImageSource image_mode1_active;
        ImageSource image_mode2;
        ImageSource image_mode2_active;
        /// <summary>
        /// Last mode seen in status data. Starting at 255 means the first status message with any
        /// other mode value redraws all three mode images.
        /// </summary>
        int statusmode = 255;

        /// <summary>
        /// Only prepares the control; pages, menu and the device connection are set up later by
        /// connect(). The frame stays hidden until connectThread has read the device and finds it
        /// still connected.
        /// </summary>
        public DriveAssistantFrame()
        {
            InitializeComponent();

            // OverrideMetadata throws when metadata for that type has already been overridden, as
            // when a second frame is constructed in the same process. The failure is therefore
            // ignored, and the 30 second tooltip duration set earlier stays in effect.
            try
            {
                ToolTipService.ShowDurationProperty.OverrideMetadata(
                    typeof(DependencyObject), new FrameworkPropertyMetadata(30000));
            }
            catch { }

            // OnConnectionStateChanged disposes the providers again when the device disconnects.
            DataProvider.addProvider(new StandardProvider());

            // The control manager gets the launcher's locale and scale, and the launcher's
            // resource dictionary is merged so its resources can be found from this control.
            STHControlManager.init(DeviceInterface.launcher.getData()["locale"]);
            STHControlManager.SCALE = DeviceInterface.scale;
            Resources.MergedDictionaries.Add(DeviceInterface.dict);

            // Popup

            modePopup.setPopup(modePopupRoot);
            // The mode popup is filled and opened by OnToolbarSpecialSelectionChanged, and its
            // item clicks arrive in OnModeMenuSelection.
            modePopup.Clicked += new EventHandler<PopupMenu.MainMenuEventArgs>(OnModeMenuSelection);

            MouseHook.enable();
            Visibility = Visibility.Hidden;


            // Drag and drop accepts exactly one .daconf file and imports it through importConfig.
            DragOver += OnDragOver;
            Drop += OnDrop;
            AllowDrop = true;
        }

        /// <summary>
        /// Must be called once after construction. It wires toolbar handlers, adds pages, images,
        /// tooltips and launcher menu entries, then queues connectThread; a second call would add
        /// pages, handlers and menu entries again.
        /// </summary>
        public void connect()
        {
            toolbar.SelectionChanged += new EventHandler<Toolbar.SelectionEventArgs>(OnToolbarSelectionChanged);
            toolbar.SpecialSelection += new EventHandler<Toolbar.SelectionEventArgs>(OnToolbarSpecialSelectionChanged);
            toolbar.Drag += new EventHandler<Toolbar.DragEventArgs>(OnToolbarDrag);

            // The sidebar column starts with zero width; showSidebar widens it when a page
            // provides a sidebar.
            splitGrid.ColumnDefinitions[0].Width = new GridLength(0,GridUnitType.Pixel);

            // Pages

            addPage(new InformationPage(this));
            

            // Page order here is both the toolbar order and the order of the pages list;
            // separators only group the buttons.
            toolbar.addSeparator();
            addPage(new MiscPage(this));
            addPage(new ReceiverPage(this));
            addPage(new ExtensionsPage(this));
            addPage(new ServoPage(this));
            addPage(new SensorPage());
            toolbar.addSeparator();
            // The three mode pages share the drag group MODE so they can be dropped onto each
            // other. Each page's drag data is its mode number, which OnToolbarDrag uses for the
            // profile copy and resource names; they are added as modes 2, 1 and 3.
            addPage(new ModeSettingsPage(this,2),"MODE",2);
            addPage(new ModeSettingsPage(this,1),"MODE",1);
            addPage(new ModeSettingsPage(this,3),"MODE",3);
            toolbar.addSeparator();
            addPage(new BluetoothPage(this),"BT");
            addPage(new FirmwareUpdatePage());
            
            image_mode0 = UITool.getImageResource("res/toolbar/mode0.png");
            image_mode0_active = UITool.getImageResource("res/toolbar/mode0_active.png");
            image_mode1 = UITool.getImageResource("res/toolbar/mode1.png");
            image_mode1_active = UITool.getImageResource("res/toolbar/mode1_active.png");
            image_mode2 = UITool.getImageResource("res/toolbar/mode2.png");
            image_mode2_active = UITool.getImageResource("res/toolbar/mode2_active.png");

            // These pages start hidden. Mode page 1 is shown by OnSystemConfigurationChanged when
            // the configuration allows it, and Bluetooth and firmware update by the first status
            // message that reports them available.
            toolbar.setVisible("PAGE_MODESETTINGS1", false);
            toolbar.setVisible("PAGE_BLUETOOTH", false);
            toolbar.setVisible("PAGE_FIRMWAREUPDATE", false);

            // Selects the information page in the toolbar and displays pages[0], which is that
            // same page.
            toolbar.selectedID = "PAGE_INFO";
            switchTo(pages[0]);

            // Data buttons
            save.ToolTip = UITool.createTooltip((String)FindResource("TOOLTIP_SAVESETTINGS"),"","");
            saveNeeded.ToolTip = UITool.createTooltip((String)FindResource("TOOLTIP_SAVESETTINGS"), "", "");
            // The save-needed marker appears only while OnSystemConfigurationChanged finds unsent
            // configuration changes.
            saveNeeded.Visibility = Visibility.Hidden;

            subconnect.ToolTip = UITool.createTooltip((String)FindResource("TOOLTIP_SUBCONNECT"), "", "");
            disconnect.ToolTip = UITool.createTooltip((String)FindResource("TOOLTIP_DISCONNECT"), "", "");

            // Main menu

            string s1 = "  ";
            // Menu headers get an empty key and two leading spaces, and the entries below them get
            // three, which indents them in the launcher menu.
            string s2 = "   ";

            DeviceInterface.launcher.addMainMenuItem("", s1+(String)FindResource("MENU_DEVICE"));
            DeviceInterface.launcher.addMainMenuItem("device_restart", s2+(String)FindResource("MENU_RESTART"));
            DeviceInterface.launcher.addMainMenuItem("device_reset_config", s2+(String)FindResource("MENU_RESET_DEFAULT"));
            DeviceInterface.launcher.addMainMenuItem("device_errorlog", s2+(String)FindResource("MENU_ERRORLOG"));
            DeviceInterface.launcher.addMainMenuItem("device_disconnect", s2+(String)FindResource("MENU_DISCONNECT"));

            DeviceInterface.launcher.addMainMenuItem("", s1+(String)FindResource("MENU_DATABACKUP"));
            DeviceInterface.launcher.addMainMenuItem("device_import", s2+(String)FindResource("MENU_IMPORT"));
            DeviceInterface.launcher.addMainMenuItem("device_export", s2+(String)FindResource("MENU_EXPORT"));

            DeviceInterface.launcher.addMainMenuItem("", s1+(String)FindResource("MENU_CONFIG"));
            DeviceInterface.launcher.addMainMenuItem("device_teachin", s2+(String)FindResource("MENU_TEACHIN"));
            DeviceInterface.launcher.addMainMenuItem("device_info", s2+(String)FindResource("MENU_DEVICEINFO"));


            // Only keys beginning with device_ are acted on, in OnMainMenuSelection.
            DeviceInterface.launcher.MainMenuSelection+=new EventHandler<Launcher.MenuEventArgs>(OnMainMenuSelection);

            // The thread start is queued on the dispatcher, so it happens after this method has
            // returned. connectThread then runs the whole connection and polling loop off the UI
            // thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Thread t = new Thread(connectThread);
                t.Start();
            }));
        }

        /// <summary>
        /// Runs on its own thread for the lifetime of the connection. It reports progress to the
        /// launcher's connect window as steps 1 to 4 with a text each. A failing version or
        /// configuration read lands in the outer catch.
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

                // Device info is read in its own try, so a device that fails this request still
                // connects.
                try
                {
                    DeviceInterface.launcher.setData("connectwindow_step", "3");
                    DeviceInterface.launcher.setData("connectwindow_steptext", FindResource("CONNECT_GETDEVICEINFO").ToString());
                    DriveAssistantDevice.getInstance().readDeviceInfo();
                }
                catch { }

                // Device-provided texts are loaded only after configuration and device info have
                // been read.
                LocaleManager.loadFromDevice();

                DeviceInterface.launcher.setData("connectwindow_step", "4");
                DeviceInterface.launcher.setData("connectwindow_steptext", FindResource("CONNECT_READY").ToString());


                
                // Handlers are attached only after the initial reads, so events raised during
                // those reads do not reach them. OnSystemConfigurationChanged listens to both
                // configuration events.
                DriveAssistantDevice.getInstance().ConnectionStateChanged += new EventHandler(OnConnectionStateChanged);
                DriveAssistantDevice.getInstance().VersionInfoAvailable += new EventHandler(OnSystemInformationAvailable);
                DriveAssistantDevice.getInstance().SystemConfigChanged += new EventHandler(OnSystemConfigurationChanged);
                DriveAssistantDevice.getInstance().SystemConfigAvailable += new EventHandler(OnSystemConfigurationChanged);

                DriveAssistantDevice.getInstance().StatusDataAvailable += new EventHandler(OnStatusDataAvailable);

                // The frame becomes visible only if the connection still stands once the initial
                // reads are done.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if(DriveAssistantDevice.getInstance().connected())
                        Visibility = Visibility.Visible;
                }));

                // Issues one poll about every 200 ms plus transfer time, and ends when the device
                // reports it is disconnected or a request throws.
                while (DriveAssistantDevice.getInstance().connected())
                {
                    try
                    {
                        // With status updates switched off, the loop keeps sleeping and checking
                        // the connection without sending requests.
                        if (DeviceInterface.statusupdate_enabled)
                        {
                            statusDataCount++;
                            if (statusDataCount > 10)
                            {
                                DriveAssistantDevice.getInstance().readErrorLog();
                                statusDataCount = 0;
                            }
                            else
                                DriveAssistantDevice.getInstance().readStatusData();

                            // statusData holds the latest status message; a debug_available value
                            // above 0 adds one debug request to this poll.
                            StatusMessage status = DriveAssistantDevice.getInstance().statusData;
                            if (status != null && status.debug_available > 0)
                            {
                                // Reply layout used here: bytes 0 and 1 are a UInt16 count added
                                // to debugOutputBufferUnderrun, and the rest is ASCII text
                                // appended to debugOutput. For example, a 7 byte reply gives the
                                // count from bytes 0 to 1 and a 5 character string from bytes 2 to
                                // 6.
                                Message msg = DriveAssistantDevice.getInstance().sendMessageAndReceive(DebugMessage.DEBUGMESSAGE, null, true, true);
                                if (msg != null && msg.messageID == DebugMessage.DEBUGMESSAGE && msg.data != null)
                                {
                                    int overFlow = NumberConvert.getUInt16(msg.data, 0);
                                    string debugString = NumberConvert.getStringASCII(msg.data, 2, msg.data.Length - 2);
                                    DeviceInterface.debugOutputBufferUnderrun += overFlow;
                                    DeviceInterface.debugOutput += debugString;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while polling closes the device connection and leaves the
                        // loop, which ends this thread.
                        DriveAssistantDevice.getInstance().close();
                        break;
                    }

                    Thread.Sleep(200);
                }
            }
            catch (Exception ex)
            {
                // Reached when a step before the loop throws. The error is logged, and a question
                // dialog is shown on the UI thread 160 pixels right of and below the launcher main
                // window's top-left corner. Confirming sends the bootloader start message, and the
                // device is closed in either case.
                ErrorLogger.write(ex, "Error while connecting to drive assistant");

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    QuestionWindow dialog = new QuestionWindow();
                    Point host = Window.GetWindow(DeviceInterface.launcher.getMainWindow()).PointToScreen(new Point(0, 0));
                    dialog.Left = host.X + 160;
                    dialog.Top = host.Y + 160;
                    dialog.Header = (String)FindResource("TRANSFER_ERROR_TITLE");
                    dialog.Content = (String)FindResource("TRANSFER_ERROR_TEXT");
                    // Prefers the window hosting this frame as owner and falls back to the
                    // launcher's main window while the frame is not in a window yet.
                    dialog.Owner = Window.GetWindow(this);
                    if (dialog.Owner == null)
                        dialog.Owner = Window.GetWindow(DeviceInterface.launcher.getMainWindow());
                    dialog.ShowDialog();
                    if (dialog.WasOK)
                    {
                        DriveAssistantDevice.getInstance().sendMessage(BootloaderDeviceModeMessage.START_BOOTLOADER);
                    }

                    DriveAssistantDevice.getInstance().close();
                }));
            }
        }

        /// <summary>
        /// When the device is no longer connected, data providers are disposed and the frame
        /// removes itself through Close; other state changes are ignored.
        /// </summary>
        void OnConnectionStateChanged(Object sender, EventArgs e)
        {
            if (!DriveAssistantDevice.getInstance().connected())
            {
                DataProvider.dispose();
                Close();
            }
        }

        /// <summary>
        /// Shows the copy effect only for exactly one dropped file whose extension is .daconf in
        /// any letter case; everything else gets no effect. Marking the event handled stops further
        /// processing.
        /// </summary>
        void OnDragOver(Object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] s = e.Data.GetData(DataFormats.FileDrop) as string[];
                // GetExtension returns the extension with its dot, so "Car.DACONF" gives
                // ".DACONF", which is lowered to ".daconf".
                if (s.Length == 1 && System.IO.Path.GetExtension(s[0]).ToLower() == ".daconf")
                {
                    e.Effects = DragDropEffects.Copy;
                }
            }
            e.Handled = true;
        }

        void OnDrop(Object sender, DragEventArgs e)
        {
            // Applies the same single .daconf check as OnDragOver before importing.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] s = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (s.Length == 1 && System.IO.Path.GetExtension(s[0]).ToLower() == ".daconf")
                {
                    importConfig(s[0]);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Asks which parts to import, and does nothing when the dialog is cancelled or no part is
        /// selected. The comment read from the file replaces the stored comment and decides whether
        /// the comment menu item is added again after being removed. On failure an error toast is
        /// shown and the exception is rethrown to the caller.
        /// </summary>
        void importConfig(string filename)
        {
            ImportOptionsWindow window = new ImportOptionsWindow();
            window.Owner = Window.GetWindow(this);
            bool? ok = window.ShowDialog();
            if (ok == true)
            {
                if (window.importSystemConfig || window.importMode1 || window.importMode2 || window.importMode3)
                {

                    try
                    {
                        comment = DriveAssistantDevice.getInstance().loadSystemConfigFromFile(filename,window.importSystemConfig,window.importMode1,window.importMode2,window.importMode3);

                        DeviceInterface.launcher.removeMainMenuItem("device_show_comment");
                        if (comment != "")
                        {
                            DeviceInterface.launcher.addMainMenuItem("", "");
                            DeviceInterface.launcher.addMainMenuItem("device_show_comment", (String)FindResource("MENU_SHOWCOMMENT"));
                        }

                        MessageToast toast = new MessageToast((String)FindResource("IMPORT_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                        toast.Show();
                    }
                    catch (Exception ex)
                    {
                        MessageToast toast = new MessageToast((String)FindResource("IMPORT_CONFIG_FAILED"), Window.GetWindow(this), true);
                        toast.Show();
                        throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// Handles only keys starting with device_, so entries of other launcher parts pass through
        /// untouched; a device_ key not listed below produces a not-supported toast. The restart
        /// entries send their device mode message before Close, which closes the connection
        /// afterwards on the dispatcher.
        /// </summary>
        void OnMainMenuSelection(Object sender, Launcher.MenuEventArgs e)
        {
            if (e.selectedKey.StartsWith("device_"))
            {
                if (e.selectedKey == "device_disconnect")
                {
                    this.Close();
                }
                else if (e.selectedKey == "device_restart_bootloader")
                {
                    DriveAssistantDevice.getInstance().sendMessage(DeviceModeMessage.START_BOOTLOADER);
                    this.Close();
                }
                else if (e.selectedKey == "device_restart")
                {
                    DriveAssistantDevice.getInstance().sendMessage(DeviceModeMessage.RESTART_APPLICATION);
                    this.Close();
                }
                else if (e.selectedKey == "device_teachin")
                {
                    // Sends command 1 with TEACHIN_SETSTATE; the overlay appears later, when
                    // status data reports a teach-in state.
                    TeachinControlMessage msg = new TeachinControlMessage();
                    msg.command = 1;
                    DriveAssistantDevice.getInstance().sendMessageAndReceive(TeachinControlMessage.TEACHIN_SETSTATE, msg.getBuffer(),true,true);
                }
                else if (e.selectedKey == "device_errorlog")
                {
                    // The error log is shown through InformationPage.pageSwitch and not from the
                    // pages list, so it has no toolbar entry.
                    InformationPage.pageSwitch.switchTo(new ErrorLog());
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
                    // On OK the configuration is reset and sent to the device, then device texts
                    // are cleared and written to the device.
                    QuestionWindow dialog = new QuestionWindow();
                    dialog.Header = (String)FindResource("RESETDEFAULT_TITLE");
                    dialog.Content = (String)FindResource("RESETDEFAULT_TEXT");
                    // Translating (0,0) into the control's own coordinates yields (0,0), so the
                    // dialog lands 160 pixels right of and below the frame's top-left screen
                    // point.
                    Point o = this.TranslatePoint(new Point(0, 0), this);
                    Point host = this.PointToScreen(o);
                    dialog.Left = host.X + 160;
                    dialog.Top = host.Y + 160;
                    dialog.Owner = Window.GetWindow(this);
                    dialog.ShowDialog();
                    if (dialog.WasOK)
                    {
                        DriveAssistantDevice.getInstance().resetConfiguration(true);
                        DriveAssistantDevice.getInstance().sendConfiguration(false);
                        LocaleManager.clearDeviceText();
                        LocaleManager.storeToDevice();
                    }
                }
                else if (e.selectedKey == "device_import")
                {
                    string filename = new ConfigDatabaseImportWindow((String)FindResource("IMPORT_CONFIG"), (String)FindResource("DEVICE_MODECONFIGFILE"), "*.daconf") { Owner = Window.GetWindow(this) }.getFileName();
                    // An empty file name is treated as no choice and nothing is imported.
                    if (filename != "")
                        importConfig(filename);
                }
                else if (e.selectedKey == "device_export")
                {
                    // The current comment is passed in, and the edited comment is taken back
                    // before the file name is checked, so an edit is kept even when no file name
                    // is returned.
                    ConfigDatabaseExportWindow exportWindow = new ConfigDatabaseExportWindow((String)FindResource("EXPORT_CONFIG"), (String)FindResource("DEVICE_CONFIGFILE"), "*.daconf", comment);
                    exportWindow.Owner = Window.GetWindow(this);
                    string filename = exportWindow.getFileName();
                    comment = exportWindow.getComment();
                    if (filename != "")
                    {
                        try
                        {
                            // The format is chosen by extension in any letter case. .pdf goes to
                            // PDFWriter, .csv to a table of parameter names with one column per
                            // mode, and any other name to the device's configuration file with the
                            // Username value of DeviceInterface.regkey (empty when missing) and
                            // the comment.
                            if (filename.ToLower().EndsWith(".pdf"))
                            {
                                PDFWriter writer = new PDFWriter();
                                writer.write(filename);
                            }

                            else if (filename.ToLower().EndsWith(".csv"))
                            {
                                CSVWriter writer = new CSVWriter(filename);
                                CSVHelper helper = new CSVHelper();
                                string[] names = helper.getNames();
                                string[] values1 = helper.getValues(DriveAssistantDevice.getInstance().systemConfig, 1);
                                string[] values2 = helper.getValues(DriveAssistantDevice.getInstance().systemConfig, 2);
                                string[] values3 = helper.getValues(DriveAssistantDevice.getInstance().systemConfig, 3);
                                writer.WriteHeader(new string[] { "", LocaleManager.getString("MAIN_MODE1"), LocaleManager.getString("MAIN_MODE2"), LocaleManager.getString("MAIN_MODE3") });

                                // Rows are indexed by names, so each values array must hold at
                                // least as many entries as names.
                                for (int i = 0; i < names.Length; i++)
                                {
                                    writer.WriteRecord(new string[] { names[i], values1[i], values2[i], values3[i] });
                                }
                                writer.Close();
                            }
                            else
                            {
                                // Only this device-format export refreshes the comment menu item;
                                // PDF and CSV exports leave it unchanged.
                                DeviceInterface.launcher.removeMainMenuItem("device_show_comment");
                                if (comment != "")
                                {
                                    DeviceInterface.launcher.addMainMenuItem("device_show_comment", (String)FindResource("MENU_SHOWCOMMENT"));
                                }

                                DriveAssistantDevice.getInstance().saveSystemConfigToFile(filename, DeviceInterface.regkey.GetValue("Username", "").ToString(), comment);
                            }
                            MessageToast toast = new MessageToast((String)FindResource("EXPORT_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                            toast.Show();
                        }
                        catch (Exception ex)
                        {
                            MessageToast toast = new MessageToast((String)FindResource("EXPORT_CONFIG_FAILED"), Window.GetWindow(this), true);
                            toast.Show();
                            throw ex;
                        }
                    }
                }
                else if (e.selectedKey == "device_show_comment")
                {
                    CommentWindow window = new CommentWindow(comment,false);
                    window.ShowDialog();
                }
                else
                {
                    MessageToast toast = new MessageToast((String)FindResource("FUNCTION_NOT_SUPPORTED"), Window.GetWindow(this), true);
                    toast.Show();
                }
            }
        }

        /// <summary>
        /// Applies the latest status message on the UI thread; nothing happens while statusData is
        /// null.
        /// </summary>
        void OnStatusDataAvailable(Object sender, EventArgs e)
        {
            StatusMessage status = DriveAssistantDevice.getInstance().statusData;
            if (status != null)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The Bluetooth and firmware update pages are shown when the first status
                    // message reports them with value 1. Later messages neither show nor hide
                    // them.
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

                    // Teach-in values other than 0 and 255 open the overlay when none exists,
                    // stretched over rootgrid with no margin and automatic size. The value 255
                    // collapses it and clears the reference, and 0 leaves an existing overlay as
                    // it is.
                    if (teachinFrame == null && status.teachin != 255 && status.teachin != 0)
                    {
                        teachinFrame = new TeachinFrame();
                        teachinFrame.Closing += OnTeachinFrameClosing;
                        teachinFrame.VerticalAlignment = VerticalAlignment.Stretch;
                        teachinFrame.HorizontalAlignment = HorizontalAlignment.Stretch;
                        teachinFrame.Margin = new Thickness(0);
                        teachinFrame.Width = double.NaN;
                        teachinFrame.Height = double.NaN;
                        addToRootGrid(teachinFrame);
                    }

                    if (teachinFrame != null && status.teachin == 255)
                    {
                        teachinFrame.Visibility = Visibility.Collapsed;
                        teachinFrame = null;
                    }

                    // Mode values 0, 1 and 2 light up the images of PAGE_MODESETTINGS1, 2 and 3.
                    // For example, status.mode 1 puts mode1_active on PAGE_MODESETTINGS2 and plain
                    // images on the others; statusmode becomes 1, so later messages with the same
                    // mode skip the redraw.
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

        void OnTeachinFrameClosing(Object sender, EventArgs e)
        {
            // Lets the next teach-in status create a new overlay after this one has closed.
            teachinFrame = null;
        }

        public void addToRootGrid(UIElement element)
        {
            // Elements added later sit above earlier rootgrid children that share the same cell.
            rootgrid.Children.Add(element);
        }

        void OnStartupAssistantClosing(Object sender, EventArgs e)
        {
            // Allows the launcher to close; does nothing when there is no launcher.
            if (DeviceInterface.launcher != null)
            {
                DeviceInterface.launcher.allowClose();
            }
        }

        void OnDisconnectClicked(Object sender, EventArgs e)
        {
            // Clears the launcher's daisy chain and reconnect data before closing the connection.
            // The frame itself is removed by OnConnectionStateChanged if the device raises
            // ConnectionStateChanged.
            DeviceInterface.launcher.setData("connect_daisychain", "");
            DeviceInterface.launcher.setData("reconnect", "");
            DriveAssistantDevice.getInstance().close();
        }

        void OnSubconnectClicked(Object sender, EventArgs e)
        {
            // Opens the sub-device window without blocking, owned by the window hosting this
            // frame.
            new SubDeviceWindow() { Owner = Window.GetWindow(this) }.Show();
        }

        /// <summary>
        /// Lists the subfolders of app_dir\driveassistant, sorts them with
        /// VersionHelper.DirectorySort and compares only the first folder's name with the device's
        /// software version string; a result of 1 shows a toast. With no subfolders nothing
        /// happens.
        /// </summary>
        void OnSystemInformationAvailable(Object sender, EventArgs e)
        {
            VersionMessage version = DriveAssistantDevice.getInstance().versionInfo;
            if (version != null)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    List<string> dirs = new List<string>(System.IO.Directory.EnumerateDirectories(System.IO.Path.Combine(DeviceInterface.launcher.getData()["app_dir"], "driveassistant")));
                    dirs.Sort(new VersionHelper.DirectorySort());
                    if (dirs.Count > 0)
                    {
                        string path = dirs[0];
                        // The folder name is the text after the last backslash, so
                        // "...\driveassistant\1.9.3" gives "1.9.3". Without a backslash,
                        // LastIndexOf gives -1 and the whole path is used.
                        if (VersionHelper.compareVersion(path.Substring(path.LastIndexOf("\\") + 1), VersionHelper.getSoftwareVersionString(version)) == 1)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageToast toast = new MessageToast((String)FindResource("NEW_FIRMWARE_AVAILABLE"), Window.GetWindow(this), Color.FromRgb(239, 144, 0));
                                toast.Show();
                            }));
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Bound to both SystemConfigChanged and SystemConfigAvailable. When a configuration
        /// exists, mode page 1 is shown for any nonzero mode1_visible. The save image and marker
        /// always follow isSystemConfigChanged.
        /// </summary>
        void OnSystemConfigurationChanged(Object sender, EventArgs e)
        {
            Configuration config = DriveAssistantDevice.getInstance().systemConfig;
            if (config != null)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    toolbar.setVisible("PAGE_MODESETTINGS1",config.system.mode1_visible != 0);
                }));
            }

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (DriveAssistantDevice.getInstance().isSystemConfigChanged())
                {
                    save.Source = UITool.getImageResource("/res/toolbar/sendconfig.png");
                    saveNeeded.Visibility = Visibility.Visible;
                }
                else
                {
                    save.Source = UITool.getImageResource("/res/toolbar/sendconfig_nochange.png");
                    saveNeeded.Visibility= Visibility.Hidden;
                }
            }));
        }

        /// <summary>
        /// Hovering shows the send image even without changes and switches the marker to its hover
        /// fill; OnSaveMouseLeave restores both.
        /// </summary>
        void OnSaveMouseEnter(Object sender, MouseEventArgs e)
        {
            save.Source = UITool.getImageResource("/res/toolbar/sendconfig.png");
            saveNeeded.Fill = new SolidColorBrush(Color.FromRgb(252, 216, 138));
        }

        void OnSaveMouseLeave(Object sender, MouseEventArgs e)
        {
            if (DriveAssistantDevice.getInstance().isSystemConfigChanged())
            {
                save.Source = UITool.getImageResource("/res/toolbar/sendconfig.png");
            }
            else
            {
                save.Source = UITool.getImageResource("/res/toolbar/sendconfig_nochange.png");
            }

            saveNeeded.Fill = new SolidColorBrush(Color.FromRgb(233, 173, 41));
        }

        /// <summary>
        /// Sends the whole configuration and the device texts, and reports success or failure by
        /// toast; exceptions are not passed on.
        /// </summary>
        void OnSaveMouseUp(Object sender, MouseButtonEventArgs e)
        {
            // Moving focus to the save image takes it from any editing control first, so that
            // control's lost-focus handling runs before the configuration is sent.
            save.Focus();

            try
            {
                // if user modifies mode1,mode2,mode3 - always reset to default = 0
                DriveAssistantDevice.getInstance().setConfigValue("system.is_default", 0x00);
                DriveAssistantDevice.getInstance().sendConfiguration(false);
                LocaleManager.storeToDevice();

                MessageToast toast = new MessageToast((String)FindResource("SEND_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                toast.Show();
            }
            catch (Exception)
            {
                MessageToast toast = new MessageToast((String)FindResource("SEND_CONFIG_FAILED"), Window.GetWindow(this), true);
                toast.Show();
            }
        }

        void OnSaveTooltipOpening(Object sender, ToolTipEventArgs e)
        {
        }

        /// <summary>
        /// Redisplays the page currently selected in the toolbar through switchTo(PageInterface),
        /// which also sets the sidebar and the expert state again.
        /// </summary>
        public void setupAssistandEnded()
        {
            switchTo(toolbar.selectedData as PageInterface);
        }

        /// <summary>
        /// Expects the sender's Tag to hold the mode number 1 to 3 that
        /// OnToolbarSpecialSelectionChanged stores on modePopup. CONFIG_IMPORT loads a .daprofile
        /// into that mode, and CONFIG_EXPORT writes the mode to CSV or a profile file. Any other
        /// key is the full path of a defaults file, loaded after confirmation.
        /// </summary>
        void OnModeMenuSelection(Object sender, PopupMenu.MainMenuEventArgs e)
        {
            int mode = (int)(sender as FrameworkElement).Tag;

            if (e.menuitem == "CONFIG_IMPORT")
            {
                string filename = new ConfigDatabaseImportWindow((String)FindResource("IMPORT_PROFILE"), (String)FindResource("DEVICE_MODECONFIGFILE"), "*.daprofile") { Owner = Window.GetWindow(this) }.getFileName();
                if (filename != "")
                {
                    try
                    {
                        DriveAssistantDevice.getInstance().loadModeConfigFromFile(filename,mode);
                        MessageToast toast = new MessageToast((String)FindResource("IMPORT_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                        toast.Show();
                    }
                    catch (Exception ex)
                    {
                        MessageToast toast = new MessageToast((String)FindResource("IMPORT_CONFIG_FAILED"), Window.GetWindow(this), true);
                        toast.Show();
                        throw ex;
                    }
                }
            }
            else if (e.menuitem == "CONFIG_EXPORT")
            {
                ConfigDatabaseExportWindow exportWindow = new ConfigDatabaseExportWindow((String)FindResource("EXPORT_PROFILE"), (String)FindResource("DEVICE_MODECONFIGFILE"), "*.daprofile", comment);
                exportWindow.Owner = Window.GetWindow(this);
                string filename = exportWindow.getFileName();
                // As in the device export, the edited comment is kept before the file name is
                // checked.
                comment = exportWindow.getComment();
                if (filename != "")
                {
                    // CSV export of one mode writes two columns, parameter name and that mode's
                    // value, under the header MAIN_MODE plus the mode number, for example
                    // MAIN_MODE2.
                    if (filename.ToLower().EndsWith(".csv"))
                    {
                        CSVWriter writer = new CSVWriter(filename);
                        CSVHelper helper = new CSVHelper();
                        string[] names = helper.getNames();
                        string[] values = helper.getValues(DriveAssistantDevice.getInstance().systemConfig,mode);
                        writer.WriteHeader(new string[] { "", LocaleManager.getString("MAIN_MODE"+mode) });

                        for (int i = 0; i < names.Length; i++)
                        {
                            writer.WriteRecord(new string[] { names[i], values[i] });
                        }
                        writer.Close();
                    }
                    else
                    {
                        DeviceInterface.launcher.removeMainMenuItem("device_show_comment");
                        if (comment != "")
                        {
                            DeviceInterface.launcher.addMainMenuItem("device_show_comment", (String)FindResource("MENU_SHOWCOMMENT"));
                        }

                        try
                        {
                            // Mode 1, and any value other than 2 or 3, exports mode1. Device name
                            // and description are written empty when no device info was read.
                            ModeConfiguration config = DriveAssistantDevice.getInstance().systemConfig.mode1;
                            if (mode == 2)
                                config = DriveAssistantDevice.getInstance().systemConfig.mode2;
                            if (mode == 3)
                                config = DriveAssistantDevice.getInstance().systemConfig.mode3;

                            string defineName = "";
                            string defineDescription = "";
                            if (DriveAssistantDevice.getInstance().deviceInfo != null)
                            {
                                defineName = DriveAssistantDevice.getInstance().deviceInfo.name;
                                defineDescription = DriveAssistantDevice.getInstance().deviceInfo.description;
                            }

                            ConfigHelper.saveToFile(filename, config, DriveAssistantDevice.getInstance().versionInfo, defineName, defineDescription, DeviceInterface.regkey.GetValue("Username", "").ToString(), comment);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            else
            {
                // The key is a file path from the defaults folder. $PHASE$ in the question text is
                // replaced by the PAGE_MODESETTINGS resource of this mode, and the dialog is
                // placed 160 pixels right of and below the window's top-left corner.
                string filename = e.menuitem;
                string name = ConfigHelper.loadAdditionalInfo(filename,DeviceInterface.launcher.getData()["locale"]).name;
                QuestionWindow dialog = new QuestionWindow();
                Point host = Window.GetWindow(this).PointToScreen(new Point(0, 0));
                dialog.Left = host.X + 160;
                dialog.Top = host.Y + 160;
                dialog.Header = (String)FindResource("MODE_INIT_TITLE");
                dialog.Content = ((String)FindResource("MODE_INIT_TEXT")).Replace("$PHASE$", (String)FindResource("PAGE_MODESETTINGS" + mode));
                dialog.Owner = Window.GetWindow(this);
                dialog.ShowDialog();
                if (dialog.WasOK)
                {
                    DriveAssistantDevice.getInstance().loadModeConfigFromFile(filename, mode);
                }
            }
        }

        void OnToolbarSelectionChanged(Object sender, Toolbar.SelectionEventArgs e)
        {
            // Normal toolbar selections display the page object stored as the item's data.
            switchTo(e.selectionData as PageInterface);
        }

        void OnToolbarSpecialSelectionChanged(Object sender, Toolbar.SelectionEventArgs e)
        {
            // A click on the information page with left Ctrl held, or with launcher data
            // open_debug equal to "true", shows the debug view; a click on a mode page builds and
            // opens the mode popup.
            bool debug_request = DeviceInterface.launcher.getData().ContainsKey("open_debug") && (DeviceInterface.launcher.getData()["open_debug"] == "true");
            if (e.selectionID == "PAGE_INFO")
            {
                if (debug_request || Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    if (debugInfo == null)
                    {
                        debugInfo = new DebugInformation(this);
                    }
                    switchTo(debugInfo);
                }
            }

            // The ID suffix gives the mode: PAGE_MODESETTINGS2 gives 2, PAGE_MODESETTINGS3 gives
            // 3, and PAGE_MODESETTINGS1 keeps the default 1. The toolbar selection is moved to the
            // clicked page explicitly.
            if (e.selectionID == "PAGE_MODESETTINGS1" || e.selectionID == "PAGE_MODESETTINGS2" || e.selectionID == "PAGE_MODESETTINGS3")
            {
                toolbar.selectedID = e.selectionID;
                int mode = 1;
                if (e.selectionID == "PAGE_MODESETTINGS2") mode = 2;
                if (e.selectionID == "PAGE_MODESETTINGS3") mode = 3;

                modePopup.Tag = mode;
                modePopup.clearItems();
                modePopup.addSeparator((String)FindResource("MODE_AVAILABLE"));
                // Defaults come from app_dir\driveassistant\major.minor.patch\defaults for this
                // software version. Each file becomes an item keyed by its full path and labelled
                // with its localized name. When the folder is missing, only the configuration
                // section is listed.
                string dir = System.IO.Path.Combine(DeviceInterface.launcher.getData()["app_dir"], "driveassistant\\" + Version.VERSION_INFO_SOFTWARE_MAJOR + "." + Version.VERSION_INFO_SOFTWARE_MINOR + "." + Version.VERSION_INFO_SOFTWARE_PATCH + "\\defaults");
                if (System.IO.Directory.Exists(dir))
                {
                    string[] files = System.IO.Directory.GetFiles(dir);
                    foreach (string s in files)
                    {
                        ConfigHelper.AdditionalInfo info = ConfigHelper.loadAdditionalInfo(s,DeviceInterface.launcher.getData()["locale"]);
                        modePopup.addItem(s, info.name);
                    }
                }
                modePopup.addSeparator((String)FindResource("CONFIGURATION"));
                modePopup.addItem("CONFIG_IMPORT", (String)FindResource("CONFIGURATION_IMPORT"));
                modePopup.addItem("CONFIG_EXPORT", (String)FindResource("CONFIGURATION_EXPORT"));

                modePopup.open();
            }
        }

        /// <summary>
        /// Fires when one MODE page is dropped onto another; source and target data are the mode
        /// numbers given in connect. For example, dragging mode 1 onto mode 3 asks with the
        /// PAGE_MODESETTINGS1 and PAGE_MODESETTINGS3 texts and on OK calls copyProfile(1, 3).
        /// </summary>
        void OnToolbarDrag(Object sender, Toolbar.DragEventArgs e)
        {
            int s = (int)e.sourceData;
            int t = (int)e.targetData;
            QuestionWindow dialog = new QuestionWindow();
            Point host = Window.GetWindow(this).PointToScreen(new Point(0, 0));
            dialog.Left = host.X + 160;
            dialog.Top = host.Y + 160;
            dialog.Header = (String)FindResource("MODE_COPY_TITLE");
            dialog.Content = ((String)FindResource("MODE_COPY_TEXT")).Replace("$FROM$", (String)FindResource("PAGE_MODESETTINGS" + s)).Replace("$TO$", (String)FindResource("PAGE_MODESETTINGS" + t));
            dialog.Owner = Window.GetWindow(this);
            dialog.ShowDialog();
            if (dialog.WasOK)
            {
                DriveAssistantDevice.getInstance().copyProfile(s, t);
            }
        }

        /// <summary>
        /// Keeps pages and the toolbar in step. The page object becomes the toolbar item's data,
        /// which selection events hand back to switchTo.
        /// </summary>
        void addPage(PageInterface page, string dragGroup = "", object dragData = null)
        {
            pages.Add(page);
            toolbar.add(page.getID(),page.getName(), page.getImage(), page, dragGroup, dragData);
        }

        /// <summary>
        /// A non-null sidebar widens column 0 to the sidebar's Width and becomes the scroll panel's
        /// content. Null narrows the column to 0 without removing the previous content.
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
                splitGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Returns the displayed page, or null when nothing is shown or the child is not a
        /// UserControl.
        /// </summary>
        public UserControl getContent()
        {
            if (contentPanel.Children.Count == 0)
                return null;
            else
                return contentPanel.Children[0] as UserControl;
        }

        /// <summary>
        /// Replaces whatever is displayed, so contentPanel holds one page at a time, then notifies
        /// PageChanged subscribers.
        /// </summary>
        public void switchTo(UserControl page)
        {
            contentPanel.Children.Clear();
            contentPanel.Children.Add(page);
            if (PageChanged != null)
            {
                PageSwitchEventArgs switchEvent = new PageSwitchEventArgs();
                switchEvent.page = page;
                PageChanged(this, switchEvent);
            }
        }

        /// <summary>
        /// Pages without an expert view show their easy page and clear expertActive. For pages with
        /// one, the expert view is kept only when expertActive is set and the displayed control has
        /// the same type as this page's expert page. For example, with page A's expert view open,
        /// reselecting A keeps it, while selecting B shows B's easy page and clears expertActive.
        /// </summary>
        public void switchTo(PageInterface page)
        {
            // The type name is captured before the content changes, since getContent returns the
            // new page afterwards.
            String before = "";
            if (getContent() != null)
            {
                before = getContent().GetType().FullName;
            }

            if (page != null)
                showSidebar(page.getSidebar());
            else
                showSidebar(null);

            if (page.getExpertPage() == null)
            {
                showExpertSwitch(null);
                switchTo(page.getEasyPage());
            }
            else
            {
                if (expertActive)
                {
                    UserControl expert = page.getExpertPage();
                    if (expert.GetType().FullName == before)
                    {
                        showExpertSwitch(true);
                        switchTo(expert);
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
        }

        public void showExpert()
        {
            // showExpert and showEasy act on toolbar.selectedData and only swap content; they
            // leave expertActive unchanged.
            switchTo(((PageInterface)toolbar.selectedData).getExpertPage());
        }

        public void showEasy()
        {
            switchTo(((PageInterface)toolbar.selectedData).getEasyPage());
        }

        /// <summary>
        /// Null means the page has no expert view, true an active expert view and false an easy
        /// view with an expert view available. Only true sets expertActive, and every case sets the
        /// frame and scroll panel backgrounds to white.
        /// </summary>
        public void showExpertSwitch(bool? state)
        {
            if (state == null)
            {
                expertActive = false;
                this.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                scrollPanel.Background = this.Background;
            }
            else
            {
                if (state == true)
                {
                    expertActive = true;
                    this.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    scrollPanel.Background = this.Background;
                }
                else
                {
                    expertActive = false;
                    this.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    scrollPanel.Background = this.Background;
                }
            }
        }

        /// <summary>
        /// Queued on the dispatcher, so it can be called from any thread. It removes the frame when
        /// its parent is a Grid, then closes the device connection.
        /// </summary>
        public void Close()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.Parent is Grid)
                {
                    (this.Parent as Grid).Children.Remove(this);
                }
                DriveAssistantDevice.getInstance().close();
            }));
        }
    }
}
