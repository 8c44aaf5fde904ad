/*
 * Hosts the device configuration screen and keeps it in step with the DriveAssistantDevice
 * singleton. connect() first calls init() to build the toolbar pages and the launcher's main-menu
 * entries. It then reads version, configuration, status and error log, and starts a 100 ms timer
 * that polls status on every tick: every 11th tick it reads the error log, and on the other ticks
 * it fetches pending debug text. Device events drive the UI: status data reveals optional pages,
 * adds or drops the teach-in overlay and repaints the mode icons, while configuration events
 * toggle the save indicator and run a firmware folder check. Menu, popup and drag handlers import,
 * export, reset, initialise and copy configurations, and all page changes go through switchTo.
 * Close() defers stopping the timer, detaching from a parent Grid and closing the device to the
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.IO;
using Microsoft.Win32;
using System.Windows.Interop;
using DriveAssistant_1_4_2.communication;
using DriveAssistant_1_4_2.communication.messages;
using DriveAssistant_1_4_2.pages.information;
using DriveAssistant_1_4_2.pages;
using DriveAssistant_1_4_2.pages.phase;
using DriveAssistant_1_4_2.pages.sensor;
using DriveAssistant_1_4_2.pages.servo;
using DriveAssistant_1_4_2.pages.bluetooth;
using DriveAssistant_1_4_2.pages.misc;
using DriveAssistant_1_4_2.pages.firmwareupdate;
using DriveAssistant_1_4_2.pages.debug;
using DriveAssistant_1_4_2.pages.teachin;
using DriveAssistant_1_4_2.component;
using DriveAssistant_1_4_2.pages.receiver;
using DriveAssistant_1_4_2.util;

namespace DriveAssistant_1_4_2
{
    public partial class DriveAssistantFrame : UserControl, PageSwitchInterface
    {
        /// <summary>
        /// Ticks on the UI thread. It is started in connect and stopped both in
        /// OnConnectionStateChanged and inside Close.
        /// </summary>
        private DispatcherTimer statusTimer = new DispatcherTimer();
        /// <summary>
        /// Pages in registration order, kept parallel to the toolbar entries; pages[0] is the
        /// InformationPage that init shows first.
        /// </summary>
        private List<PageInterface> pages = new List<PageInterface>();
        /// <summary>
        /// Created lazily on the first Ctrl+click of the information entry and reused after that.
        /// </summary>
        private DebugInformation debugInfo;
        /// <summary>
        /// Non-null while a teach-in overlay is considered open. It is cleared when status reports
        /// teachin 255 or when the frame raises Closing, and that is what lets a later status
        /// create a fresh overlay.
        /// </summary>
        private TeachinFrame teachinFrame;
        /// <summary>
        /// Last mode for which the toolbar icons were painted. It starts at 255, so the first
        /// status whose mode is not 255 repaints all three icons.
        /// </summary>
        private int statusmode = 255;
        /// <summary>
        /// Guards the one-time check of optional page availability, which runs on the first
        /// non-null status only.
        /// </summary>
        private bool firstStatusInfoReceived = false;
        /// <summary>
        /// Comment text from the last import or from the comment dialog at export. A non-empty
        /// value adds the "device_show_comment" menu entry.
        /// </summary>
        private string comment = "";
        public event EventHandler<PageSwitchEventArgs> PageChanged;
        /// <summary>
        /// Ticks since the error log was last read. OnStatusUpdateTimer resets it to 0 after
        /// passing 10.
        /// </summary>
        public int statusDataCount = 0;
        /// <summary>
        /// Written only by showExpertSwitch and read by switchTo(PageInterface) to decide whether
        /// an expert page may stay visible.
        /// </summary>
        private bool expertActive = false;

        /// <summary>
        /// Normal and active icons for the three mode toolbar entries, loaded in init and swapped
        /// in OnStatusDataAvailable.
        /// </summary>
        private ImageSource image_mode0;
        private ImageSource image_mode0_active;
        private ImageSource image_mode1;
        private ImageSource image_mode1_active;
        private ImageSource image_mode2;
        private ImageSource image_mode2_active;

        public DriveAssistantFrame()
        {
            // Must run first, because modePopup, modePopupRoot and the other named elements used
            // below are created by it.
            InitializeComponent();
            
            try
            {
                // Raises the global tooltip display time to 30000 ms (30 s). WPF throws if
                // metadata for this property is already overridden for DependencyObject, for
                // example when a second instance of this control is built, which the catch
                // absorbs.
                ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(30000) );
            }
            catch
            {
                // ignore.. not important!
            }

            // Makes the shared dictionary's string keys available to the FindResource calls
            // throughout this class.
            Resources.MergedDictionaries.Add(WingstabiInterface.dict);

            // The popup content is attached to modePopupRoot, and its selections are routed to
            // OnModeMenuSelection with the phase stored in its Tag.
            modePopup.setPopup(modePopupRoot);
            modePopup.Clicked += new EventHandler<PopupMenu.MainMenuEventArgs>(OnModeMenuSelection);

            MouseHook.enable();
        }

        /// <summary>
        /// Builds the UI pieces that depend on page classes and the launcher menu. connect calls it
        /// before any device read, so pages and menu entries exist by the time device events
        /// arrive.
        /// </summary>
        void init()
        {
            // events
            toolbar.SelectionChanged += OnToolbarSelectionChanged;
            // SpecialSelection carries the Ctrl+click on the information entry and the clicks on
            // the mode entries, which open the popup instead of only switching.
            toolbar.SpecialSelection += OnToolbarSpecialSelectionChanged;
            // Only entries registered with a drag group can be dragged. The three mode pages share
            // group "MODE" with data 1..3, which OnToolbarDrag reads as source and target.
            toolbar.Drag += new EventHandler<Toolbar.DragEventArgs>(OnToolbarDrag);

            // Add pages
            splitGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);

            // Registration order matters: this page becomes pages[0], which is selected at the end
            // of init.
            addPage(new InformationPage(this));
            toolbar.addSeparator();

            // Separators only affect the toolbar; the pages list holds the pages alone, so indices
            // count pages.
            addPage(new MiscPage(this));
            addPage(new ReceiverPage(this));
            addPage(new ServoPage(this));
            addPage(new SensorPage());

            toolbar.addSeparator();

            // The drag data equals the page's mode number, so a drag from the third to the first
            // entry yields from = 3, to = 1.
            addPage(new ModeSettingsPage(this, 1), "MODE", 1);
            addPage(new ModeSettingsPage(this, 2), "MODE", 2);
            addPage(new ModeSettingsPage(this, 3), "MODE", 3);
            
            toolbar.addSeparator();

            // The Bluetooth page gets its own group "BT" with no data, so it cannot be dropped
            // onto the mode entries.
            addPage(new BluetoothPage(this), "BT");
            addPage(new FirmwareUpdatePage());

            // get images for mode depending toolbar icons
            image_mode0 = UITool.getImageResource("res/toolbar/mode0.png");
            // These resources must exist; toolbar.setImage later swaps between each pair without
            // checking for null.
            image_mode0_active = UITool.getImageResource("res/toolbar/mode0_active.png");
            image_mode1 = UITool.getImageResource("res/toolbar/mode1.png");
            image_mode1_active = UITool.getImageResource("res/toolbar/mode1_active.png");
            image_mode2 = UITool.getImageResource("res/toolbar/mode2.png");
            image_mode2_active = UITool.getImageResource("res/toolbar/mode2_active.png");

            // Hide
            toolbar.setVisible("PAGE_BLUETOOTH", false);
            toolbar.setVisible("PAGE_FIRMWAREUPDATE", false);

            // Select information page
            toolbar.selectedID = "PAGE_INFO";
            switchTo(pages[0]);

            // save
            save.ToolTip = UITool.createTooltip((string)FindResource("TOOLTIP_SAVESETTINGS"), "", "");
            // Both save controls share one tooltip text. The indicator stays hidden until
            // OnSystemConfigurationChanged reports unsent changes.
            saveNeeded.ToolTip = UITool.createTooltip((string)FindResource("TOOLTIP_SAVESETTINGS"), "", "");
            saveNeeded.Visibility = Visibility.Hidden;

            // disconnect
            disconnect.ToolTip = UITool.createTooltip((string)FindResource("TOOLTIP_DISCONNECT"), "", "");

            // main menu
            WingstabiInterface.launcher.addMainMenuItem( "device_disconnect", (string)FindResource("MENU_DISCONNECT"));
            WingstabiInterface.launcher.addMainMenuItem( "", "");
            WingstabiInterface.launcher.addMainMenuItem( "device_restart", (string)FindResource("MENU_RESTART"));
            WingstabiInterface.launcher.addMainMenuItem( "device_reset_config", (string)FindResource("MENU_RESET_DEFAULT"));
            WingstabiInterface.launcher.addMainMenuItem( "", "");
            WingstabiInterface.launcher.addMainMenuItem( "device_errorlog", (string)FindResource("MENU_ERRORLOG"));
            WingstabiInterface.launcher.addMainMenuItem( "device_teachin", (string)FindResource("MENU_TEACHIN"));
            WingstabiInterface.launcher.addMainMenuItem( "", "");
            WingstabiInterface.launcher.addMainMenuItem( "device_import", (string)FindResource("MENU_IMPORT"));
            WingstabiInterface.launcher.addMainMenuItem( "device_export", (string)FindResource("MENU_EXPORT"));

            // The launcher menu is shared, so this handler also receives selections from other
            // menu owners and filters them by prefix.
            WingstabiInterface.launcher.MainMenuSelection += new EventHandler<Launcher.MenuEventArgs>(OnMainMenuSelection);
        }

        #region page handling neu
        
        /// <summary>
        /// Keeps the pages list and the toolbar in the same order. The page itself is passed as the
        /// toolbar's item data, which lets selection events cast selectionData back to
        /// PageInterface.
        /// </summary>
        private void addPage(PageInterface page, string dragGroup = "", object dragData = null)
        {
            pages.Add(page);
            toolbar.add(page.getID(), page.getName(), page.getImage(), page, dragGroup, dragData);
        }
        #endregion

        #region device communication fram management
        /// <summary>
        /// Entry point after the device link exists. On any exception it logs, offers a bootloader
        /// start and closes the device, so the caller sees no exception.
        /// </summary>
        public void connect()
        {
            try
            {
                // init must precede the reads so that the page set and menu are in place.
                init();
                // Version, configuration, status and error log are read once before polling
                // starts, giving the pages initial data.
                DriveAssistantDevice.getInstance().readVersion();
                DriveAssistantDevice.getInstance().readConfiguration();

                DriveAssistantDevice.getInstance().readStatusData();
                DriveAssistantDevice.getInstance().readErrorLog();

                statusTimer.Tick += OnStatusUpdateTimer;
                // 100 ms interval: status is requested ten times a second, with the error log
                // replacing the debug fetch on every 11th tick.
                statusTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                statusTimer.Start();
                
                // The event handlers are attached after the initial reads.
                DriveAssistantDevice.getInstance().ConnectionStateChanged += new EventHandler(OnConnectionStateChanged);
                DriveAssistantDevice.getInstance().SystemConfigChanged += new EventHandler(OnSystemConfigurationChanged);
                DriveAssistantDevice.getInstance().SystemConfigAvailable += new EventHandler(OnSystemConfigurationAvailable);
                DriveAssistantDevice.getInstance().StatusDataAvailable += new EventHandler(OnStatusDataAvailable);

            }
            catch (Exception e)
            {
                // The failure path logs the error, then asks whether to start the bootloader, and
                // in every case closes the device afterwards.
                ErrorLogger.write(e, "Error while connecting to drive assistant");

                QuestionWindow dlg = new QuestionWindow();
                // The dialog is placed 160 px right of and below the launcher main window's
                // top-left corner in screen coordinates.
                Point pos = Window.GetWindow(WingstabiInterface.launcher.getMainWindow()).PointToScreen(new Point(0, 0));
                dlg.Left = pos.X + 160;
                dlg.Top = pos.Y + 160;
                dlg.Header = (string)FindResource("TRANSFER_ERROR_TITLE");
                dlg.Content = (string)FindResource("TRANSFER_ERROR_TEXT");
                dlg.Owner = Window.GetWindow(this);

                // This control may not be inside a window yet during connect, so the launcher's
                // main window becomes the owner instead.
                if (dlg.Owner == null)
                {
                    dlg.Owner = Window.GetWindow(WingstabiInterface.launcher.getMainWindow());
                }

                dlg.ShowDialog();

                if (dlg.WasOK == true)
                {

                    // Only an explicit OK sends the bootloader request. Cancel or closing the
                    // dialog just closes the device.
                    DriveAssistantDevice.getInstance().sendMessage(BootloaderDeviceModeMessage.START_BOOTLOADER);
                }

                DriveAssistantDevice.getInstance().close();

            }
        }

        /// <summary>
        /// Polls the device on each tick. Example with statusDataCount at 0: ticks 1 to 10 take the
        /// debug branch, tick 11 reads the error log and resets the count to 0.
        /// </summary>
        private void OnStatusUpdateTimer(object sender, EventArgs e)
        {
            try
            {
                // The status request is made on every tick, before the error-log or debug branch
                // is chosen.
                DriveAssistantDevice.getInstance().readStatusData();

                statusDataCount++;
                if (statusDataCount > 10)
                {
                    DriveAssistantDevice.getInstance().readErrorLog();
                    statusDataCount = 0;
                }
                else
                {
                    // The debug branch relies on the device's statusData property and does nothing
                    // while it is null.
                    StatusMessage status = DriveAssistantDevice.getInstance().statusData;
                    if (status != null)
                    {
                        if (status.debug_available > 0)
                        {
                            // The debug text is fetched only when the status reports
                            // debug_available above 0, and any reply with another message ID is
                            // ignored.
                            Message debugResponse = DriveAssistantDevice.getInstance().sendMessageAndReceive(DebugMessage.DEBUGMESSAGE);
                            if (debugResponse != null)
                            {
                                if (debugResponse.messageID == DebugMessage.DEBUGMESSAGE)
                                {
                                    if (debugResponse.data != null)
                                    {
                                        // Reply layout: the first two bytes are an unsigned 16-bit
                                        // count added to the underrun total, and the remaining
                                        // bytes are text appended to the debug output. For
                                        // example, a 10-byte payload gives the count from bytes
                                        // 0-1 and 8 bytes of text from offset 2.
                                        int bo = NumberConvert.getUInt16(debugResponse.data, 0);
                                        string sdata = NumberConvert.getString(debugResponse.data, 2, debugResponse.data.Length - 2);
                                        WingstabiInterface.debugOutputBufferUnderrun += bo;
                                        WingstabiInterface.debugOutput += sdata;
                                    }
                                }
                            }
                        }
                    }
                }  

            }
            catch
            {
                // Any exception during polling closes the device connection.
                DriveAssistantDevice.getInstance().close();
                return;
            }
            
        }

        /// <summary>
        /// Reacts only to a transition into the disconnected state. Connect-side changes are
        /// ignored.
        /// </summary>
        private void OnConnectionStateChanged(object sender, EventArgs e)
        {
            if (DriveAssistantDevice.getInstance().connected() == false)
            {
                // The timer is stopped immediately here, while Close stops it again later inside
                // its deferred block.
                statusTimer.Stop();
                Close();
            }
        }
        #endregion

        #region menu
        /// <summary>
        /// Dispatches the launcher's main-menu keys. Only keys with the "device_" prefix are
        /// handled here; an unrecognised key with that prefix shows a not-supported toast.
        /// </summary>
        private void OnMainMenuSelection( Object sender, Launcher.MenuEventArgs e)
        {
            if(e.selectedKey.StartsWith("device_"))
            {
                if(e.selectedKey == "device_disconnect")
                {
                    Close();
                }
                else if(e.selectedKey == "device_restart_bootloader")
                {
                    // The restart commands are sent without waiting for a reply, and the frame
                    // closes straight away.
                    DriveAssistantDevice.getInstance().sendMessage(DeviceModeMessage.START_BOOTLOADER);
                    Close();
                }
                else if(e.selectedKey == "device_restart")
                {
                    DriveAssistantDevice.getInstance().sendMessage(DeviceModeMessage.RESTART_APPLICATION);
                    Close();
                }
                else if (e.selectedKey == "device_teachin")
                {
                    // Command 1 is sent with TEACHIN_SETSTATE and the reply is discarded. The
                    // overlay is not opened here; OnStatusDataAvailable adds it once status
                    // reports a teachin value other than 0 or 255.
                    TeachinControlMessage message = new TeachinControlMessage();
                    message.command = 1;
                    DriveAssistantDevice.getInstance().sendMessageAndReceive(TeachinControlMessage.TEACHIN_SETSTATE, message.getBuffer());
                }
                else if( e.selectedKey == "device_errorlog")
                {
                    // Uses the static page switcher held by InformationPage rather than this
                    // frame's switchTo.
                    InformationPage.pageSwitch.switchTo( new ErrorLog());
                }
                else if( e.selectedKey == "device_reset_config")
                {
                    QuestionWindow dlg = new QuestionWindow();
                    dlg.Header = (string)FindResource("RESETDEFAULT_TITLE");
                    dlg.Content = (string)FindResource("RESETDEFAULT_TEXT");
                    // Translating (0,0) relative to this control itself yields (0,0), so the
                    // dialog lands 160 px right of and below the control's own top-left corner on
                    // screen.
                    Point pos = TranslatePoint(new Point(0, 0), this);
                    Point sPos = PointToScreen(pos);
                    dlg.Left = sPos.X + 160;
                    dlg.Top = sPos.Y + 160;
                    dlg.Owner = Window.GetWindow(this);
                    dlg.ShowDialog();
                    if(dlg.WasOK == true)
                    {
                        // The reset happens locally first and is then pushed to the device, so
                        // both calls run only after OK.
                        DriveAssistantDevice.getInstance().resetConfiguration(true);
                        DriveAssistantDevice.getInstance().sendConfiguration(false);
                    }
                }
                else if( e.selectedKey == "device_import")
                {
                    // System import accepts only .daconf files and starts in the user data folder.
                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.Title = (string)FindResource("IMPORT_TITLE");
                    dlg.InitialDirectory = WingstabiInterface.userDataPath;
                    dlg.Filter = (string)FindResource("WINGSTABI_CONFIGFILE") +  " (*.daconf)|*.daconf";
                    if(dlg.ShowDialog() == true)
                    {
                        ImportOptionsWindow ioW = new ImportOptionsWindow();
                        ioW.Owner = Window.GetWindow(this);

                        if(ioW.ShowDialog() == true)
                        {
                            // If no part is ticked in the options window, nothing is loaded and no
                            // toast appears.
                            if(ioW.importSystemConfig == true || ioW.importMode1 == true || ioW.importMode2 == true || ioW.importMode3 == true)
                            {
                                try
                                {
                                    string f = dlg.FileName;
                                    // The loader applies the selected parts and returns the
                                    // comment stored in the file, which replaces the current
                                    // comment.
                                    comment = DriveAssistantDevice.getInstance().loadSystemConfigFromFile(f, ioW.importSystemConfig, ioW.importMode1, ioW.importMode2, ioW.importMode3);

                                    // The entry is removed and then re-added only for a non-empty
                                    // comment, so the menu never shows it twice or shows it for an
                                    // empty comment.
                                    WingstabiInterface.launcher.removeMainMenuItem("device_show_comment" );
                                    if( comment != "")
                                    {
                                        WingstabiInterface.launcher.addMainMenuItem("device_show_comment", (string)FindResource("MENU_SHOWCOMMENT"));
                                    }

                                    MessageToast toast = new MessageToast((string)FindResource("IMPORT_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                                    toast.Show();
                                }
                                catch( Exception e1)
                                {
                                    MessageToast toast = new MessageToast((string)FindResource("IMPORT_CONFIG_FAILED"), Window.GetWindow(this), true);
                                    toast.Show();

                                    // After the failure toast the exception is rethrown to the
                                    // caller that raised MainMenuSelection.
                                    throw e1;
                                }
                            }
                        }
                    }
                }
                else if( e.selectedKey == "device_export")
                {
                    // Export offers the full configuration format (.daconf) or a CSV table.
                    SaveFileDialog dlg = new SaveFileDialog();
                    dlg.Title = (string)FindResource("EXPORT_TITLE");
                    dlg.InitialDirectory = WingstabiInterface.userDataPath;
                    dlg.Filter = (string)FindResource("WINGSTABI_CONFIGFILE") + " (*.daconf)|*.daconf|" + (string)FindResource("CSV_FILENAME") + " (*.csv)|*.csv";
                    if(dlg.ShowDialog() == true)
                    {
                        try
                        {
                            string filename = dlg.FileName;
                            if (filename.ToLower().EndsWith(".pdf"))
                            {
                                PDFWriter w = new PDFWriter();
                                w.write(filename);
                            }
                            if (filename.ToLower().EndsWith(".csv"))
                            {
                                // The CSV has a header of an empty cell plus three mode labels,
                                // then one row per name with that setting's value in each mode.
                                // This requires each getValues array to be at least as long as
                                // names.
                                CSVWriter writer = new CSVWriter(filename);

                                CSVHelper helper = new CSVHelper();
                                string[] names = helper.getNames();
                                string[] mode1 = helper.getValues(DriveAssistantDevice.getInstance().systemConfig, 1);
                                string[] mode2 = helper.getValues(DriveAssistantDevice.getInstance().systemConfig, 2);
                                string[] mode3 = helper.getValues(DriveAssistantDevice.getInstance().systemConfig, 3);

                                writer.WriteHeader(new string[] { "", StringResource.getString("MAIN_MODE1"), StringResource.getString("MAIN_MODE2"), StringResource.getString("MAIN_MODE3")});
                                for(int i=0; i<names.Length; i++)
                                {
                                    writer.WriteRecord(new string[] { names[i], mode1[i], mode2[i], mode3[i] });
                                }

                                writer.Close();

                            }
                            else
                            {
                                // When a comment template exists in the user data folder, the user
                                // edits the comment before saving. An explicit cancel (false) ends
                                // the export with no file and no toast.
                                if( File.Exists(Path.Combine(WingstabiInterface.userDataPath, "comment.template" )) == true)
                                {
                                    // there is a comment template
                                    CommentWindow cwindow = new CommentWindow(comment, true);
                                    bool? resultcw = cwindow.ShowDialog();
                                    if (resultcw == false)
                                    {
                                        return;
                                    }

                                    comment = cwindow.comment;

                                    WingstabiInterface.launcher.removeMainMenuItem("device_show_comment" );
                                    if( comment != "")
                                    {
                                        WingstabiInterface.launcher.addMainMenuItem("device_show_comment", (string)FindResource("MENU_SHOWCOMMENT"));
                                    }

                                }

                                // The configuration file is written together with the current
                                // comment, which may still be the one from the last import.
                                DriveAssistantDevice.getInstance().saveSystemConfigToFile(filename, comment);
                            }

                            // The success toast is shown for every format; the failure path shows
                            // a toast and rethrows.
                            MessageToast toast = new MessageToast((string)FindResource("EXPORT_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                            toast.Show();

                        }
                        catch (Exception e1)
                        {
                            MessageToast toast = new MessageToast((string)FindResource("EXPORT_CONFIG_FAILED" ), Window.GetWindow(this), true);
                            toast.Show();

                            throw e1;
                        }
                    }
                }
                else if( e.selectedKey == "device_show_comment")
                {
                    // Shows the comment from the last import or export, opened with false where
                    // the export path passes true.
                    CommentWindow cwindow = new CommentWindow(comment, false);
                    cwindow.ShowDialog();
                }
                else
                {
                    MessageToast toast = new MessageToast((string)FindResource("FUNCTION_NOT_SUPPORTED"), Window.GetWindow(this), true);
                    toast.Show();
                }
            }
        }
        
        /// <summary>
        /// Handles each status update from the device and does nothing when no status is held.
        /// </summary>
        private void OnStatusDataAvailable(object sender, EventArgs e)
        {
            StatusMessage status = DriveAssistantDevice.getInstance().statusData;

            if( status != null)
            {
                // Optional pages are only ever made visible here, once, from the first status. A
                // later status that reports them unavailable does not hide them again.
                if (firstStatusInfoReceived == false)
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


                // An overlay is added only when none is open and teachin is neither 0 nor 255. NaN
                // width and height let it size to the root grid, so it stretches over the whole
                // frame.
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


                // The value 255 hides the overlay and drops the reference, so a later teachin
                // value other than 0 or 255 creates a new one. A value of 0 leaves an open overlay
                // unchanged.
                if (teachinFrame != null && status.teachin == 255)
                {
                    teachinFrame.Visibility = Visibility.Collapsed;
                    teachinFrame = null;
                }

                // update mode pictures. Updating it here, because it must be always; also, if the system configuration has not changed but
                // a soft reset occured in between. When this is moved into the status refresh timer thread, the refresh cycles of the 
                // page content gets right out of sync. This causes display errors if a polling method is only called every other time.
                if (status.mode != statusmode)
                {
                    // Mode values map to toolbar entries shifted by one: mode 0 lights
                    // PAGE_MODESETTINGS1, mode 1 the second and mode 2 the third. For example,
                    // mode 1 gives icons normal, active, normal, and a mode outside 0 to 2 shows
                    // all three as normal.
                    toolbar.setImage("PAGE_MODESETTINGS1", status.mode == 0 ? image_mode0_active : image_mode0);
                    toolbar.setImage("PAGE_MODESETTINGS2", status.mode == 1 ? image_mode1_active : image_mode1);
                    toolbar.setImage("PAGE_MODESETTINGS3", status.mode == 2 ? image_mode2_active : image_mode2);

                    // Recording the painted mode skips the three setImage calls on the many status
                    // updates that follow while the mode is unchanged.
                    statusmode = status.mode;
                }

            }
        }

        /// <summary>
        /// Clearing the reference lets the next qualifying status create a new overlay.
        /// </summary>
        private void OnTeachinFrameClosing(object sender, EventArgs e)
        {
            teachinFrame = null;
        }

        /// <summary>
        /// Later children of the root grid are drawn above earlier ones, so elements added here
        /// cover the frame content.
        /// </summary>
        public void addToRootGrid(UIElement element)
        {
            rootgrid.Children.Add(element);
        }

        #endregion

        #region something that should be placed somewhere else...
        /// <summary>
        /// Tells the launcher it may close again, but only if a launcher is set.
        /// </summary>
        private void OnStartupAssistantClosing(object sender, EventArgs e)
        {
            if( WingstabiInterface.launcher != null)
            {
                WingstabiInterface.launcher.allowClose();
            }
        }

        /// <summary>
        /// Compares the device firmware version against the version folders under the application's
        /// "driveassistant" directory. It needs both systemConfig and versionInfo to be non-null.
        /// </summary>
        private void OnSystemConfigurationAvailable(object sender, EventArgs e)
        {
            if( DriveAssistantDevice.getInstance().systemConfig != null )
            {
                VersionMessage version = DriveAssistantDevice.getInstance().versionInfo;
                if( version != null)
                {
                    // EnumerateDirectories throws if the folder does not exist, and this handler
                    // does not catch that.
                    List<string> dirs = new List<string>( Directory.EnumerateDirectories( Path.Combine(WingstabiInterface.launcher.getData()["app_dir"], "driveassistant") ));
                    dirs.Sort( new VersionHelper.DirectorySort() );

                    if( dirs.Count > 0)
                    {
                        // After sorting with DirectorySort, the first entry is compared, using the
                        // folder name after the last backslash as its version string. A result of
                        // 1 from compareVersion shows the new-firmware toast.
                        string lastdir = dirs[0];
                        if(VersionHelper.compareVersion(lastdir.Substring(lastdir.LastIndexOf("\\")+1), VersionHelper.getSoftwareVersionString(version)) == 1)
                        {
                            // The toast is created through the dispatcher, after the event handler
                            // returns.
                            this.Dispatcher.BeginInvoke( (Action)delegate
                            {
                                MessageToast toast = new MessageToast((string)FindResource("NEW_FIRMWARE_AVAILABLE"), Window.GetWindow(this), Color.FromRgb( 0xef, 0x90, 0x00));
                                toast.Show();
                            });
                        } 
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the device's changed flag on the save button: the active icon plus a visible
        /// indicator when changes are unsent, otherwise the unchanged icon with the indicator
        /// hidden.
        /// </summary>
        private void OnSystemConfigurationChanged(object sender, EventArgs e)
        {
            if (DriveAssistantDevice.getInstance().isSystemConfigChanged() == true)
            {
                save.Source = UITool.getImageResource("/res/toolbar/sendconfig.png");
                saveNeeded.Visibility = Visibility.Visible;
            }
            else
            {
                save.Source = UITool.getImageResource("/res/toolbar/sendconfig_nochange.png");
                saveNeeded.Visibility = Visibility.Hidden;
            }
        }

        private void OnSaveMouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering always shows the active icon and a lighter indicator fill, whatever the
            // change state.
            save.Source =UITool.getImageResource("/res/toolbar/sendconfig.png");
            saveNeeded.Fill = new SolidColorBrush(Color.FromRgb(0xfc, 0xd8, 0x8a));
        }

        private void OnSaveMouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving restores the icon that matches the current change state and the normal
            // indicator fill.
            if (DriveAssistantDevice.getInstance().isSystemConfigChanged() == true)
            {
                save.Source = UITool.getImageResource("/res/toolbar/sendconfig.png");
            }
            else
            {
                save.Source = UITool.getImageResource("/res/toolbar/sendconfig_nochange.png");
            }

            saveNeeded.Fill = new SolidColorBrush(Color.FromRgb(0xe9, 0xad, 0x29));
        }

        /// <summary>
        /// Sends the whole configuration to the device. Failures are reported with a toast only and
        /// are not rethrown.
        /// </summary>
        private void OnSaveMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Focus moves to the save image before the configuration is sent.
            save.Focus();

            try
            {
                // system.is_default is set to 0 before sending, so every configuration sent from
                // here carries that value.
                DriveAssistantDevice.getInstance().setConfigValue("system.is_default", 0);
                DriveAssistantDevice.getInstance().sendConfiguration(false);
                MessageToast toast = new MessageToast((string)FindResource("SEND_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                toast.Show();
            }
            catch
            {
                MessageToast toast = new MessageToast((string)FindResource("SEND_CONFIG_FAILED"), Window.GetWindow(this), true);
                toast.Show();
            }
        }

        private void OnSaveTooltipOpening(object sender, ToolTipEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Re-shows the page currently selected in the toolbar, using the same sidebar and expert
        /// rules as a normal selection.
        /// </summary>
        public void setupAssistandEnded()
        {
            switchTo((PageInterface)toolbar.selectedData);
        }

        /// <summary>
        /// Handles the per-mode popup. The phase (1 to 3) comes from the popup's Tag, which
        /// OnToolbarSpecialSelectionChanged sets before opening it.
        /// </summary>
        private void OnModeMenuSelection( Object sender, PopupMenu.MainMenuEventArgs e)
        {
            int phase = (int)((FrameworkElement)sender).Tag;

            if (e.menuitem == "CONFIG_IMPORT")
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Title = (string)FindResource("IMPORT_TITLE");
                dlg.InitialDirectory = WingstabiInterface.userDataPath;
                dlg.Filter = (string)FindResource("WINGSTABI_MODECONFIGFILE") + " (*.damode)|*.damode";
                if (dlg.ShowDialog() == true)
                {
                    try
                    {
                        string f = dlg.FileName;
                        // A mode file is loaded into the chosen phase only, and the comment from
                        // the file replaces the current one.
                        comment = DriveAssistantDevice.getInstance().loadModeConfigFromFile(f, phase);

                        WingstabiInterface.launcher.removeMainMenuItem("device_show_comment");
                        if (comment != "")
                        {
                            WingstabiInterface.launcher.addMainMenuItem("device_show_comment", (string)FindResource("MENU_SHOWCOMMENT"));
                        }


                        MessageToast toast = new MessageToast((string)FindResource("IMPORT_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                        toast.Show();
                    }
                    catch (Exception e1)
                    {
                        MessageToast toast = new MessageToast((string)FindResource("IMPORT_CONFIG_FAILED"), Window.GetWindow(this), true);
                        toast.Show();

                        throw e1;
                    }
                }
            }
            else if (e.menuitem == "CONFIG_EXPORT")
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Title = (string)FindResource("EXPORT_TITLE");
                dlg.InitialDirectory = WingstabiInterface.userDataPath;
                dlg.Filter = (string)FindResource("WINGSTABI_MODECONFIGFILE") + " (*.damode)|*.damode|" + (string)FindResource("CSV_FILENAME") + " (*.csv)|*.csv";

                if (dlg.ShowDialog() == true)
                {
                    string filename = dlg.FileName;
                   
                    // The CSV export writes a single value column whose header comes from resource
                    // key "MAIN_MODE" + phase; phase 2, for example, uses "MAIN_MODE2".
                    if (filename.ToLower().EndsWith(".csv"))
                    {
                        CSVWriter writer = new CSVWriter(filename);

                        CSVHelper helper = new CSVHelper();
                        string[] names = helper.getNames();
                        string[] mode1 = helper.getValues(DriveAssistantDevice.getInstance().systemConfig, phase);

                        writer.WriteHeader(new string[] { "", StringResource.getString("MAIN_MODE" + phase) });
                        for (int i = 0; i < names.Length; i++)
                        {
                            writer.WriteRecord(new string[] { names[i], mode1[i] });
                        }

                        writer.Close();

                    }
                    else
                    {
                        // Same comment-template step as the full export: an explicit cancel writes
                        // nothing.
                        if (File.Exists(Path.Combine(WingstabiInterface.userDataPath, "comment.template")) == true)
                        {
                            // there is a comment template
                            CommentWindow cwindow = new CommentWindow(comment, true);
                            bool? resultcw = cwindow.ShowDialog();
                            if (resultcw == false)
                            {
                                return;
                            }

                            comment = cwindow.comment;

                            WingstabiInterface.launcher.removeMainMenuItem("device_show_comment");
                            if (comment != "")
                            {
                                WingstabiInterface.launcher.addMainMenuItem("device_show_comment", (string)FindResource("MENU_SHOWCOMMENT"));
                            }
                        }

                        try
                        {
                            // Phase 2 and 3 select mode2 and mode3; any other phase keeps mode1.
                            // An exception while saving is caught here, so no toast is shown
                            // either way.
                            ModeConfiguration mcfg = DriveAssistantDevice.getInstance().systemConfig.mode1;
                            if (phase == 2) { mcfg = DriveAssistantDevice.getInstance().systemConfig.mode2; }
                            if (phase == 3) { mcfg = DriveAssistantDevice.getInstance().systemConfig.mode3; }
                            ConfigHelper.saveToFile(filename, mcfg, DriveAssistantDevice.getInstance().versionInfo, comment);
                        }
                        catch { }
                    }
                }
            }
            else
            {

                // Every other popup key is a mode-init command. Its question text comes from
                // resource key item + "_QUERY", with $PHASE$ replaced by phase-1; for phase 1 the
                // text shows 0, matching the popup heading.
                QuestionWindow dlg = new QuestionWindow();
                Point pos = Window.GetWindow(this).PointToScreen(new Point(0, 0));
                dlg.Left = pos.X + 160;
                dlg.Top = pos.Y + 160;
                dlg.Header = (string)FindResource("MODE_INIT_TITLE");
                dlg.Content = ((string)FindResource(e.menuitem + "_QUERY")).Replace("$PHASE$", (phase-1).ToString());
                dlg.Owner = Window.GetWindow(this);
                dlg.ShowDialog();

                if (dlg.WasOK == true)
                {
                    // Each init key selects one default-value set, and an unmatched key leaves
                    // initconfig null so nothing changes.
                    Dictionary<String, long> initconfig = null;
                    if (e.menuitem == "MODE_INIT_OFFMODE")
                    {
                        initconfig = ConfigurationDefaultValues.init_nogyro();
                    }
                    if (e.menuitem == "MODE_INIT_HALFMODE_NO_INTEGRAL")
                    {
                        initconfig = ConfigurationDefaultValues.init_dampening1();
                    }
                    if (e.menuitem == "MODE_INIT_HALFMODE")
                    {
                        initconfig = ConfigurationDefaultValues.init_dampening2();
                    }
                    if (e.menuitem == "MODE_INIT_FULLMODE")
                    {
                        initconfig = ConfigurationDefaultValues.init_headinghold();
                    }

                    if (initconfig != null)
                    {
                        foreach (KeyValuePair<string, long> item in initconfig)
                        {
                            // Keys are prefixed with the phase. For example, with phase 2 a
                            // default entry "k" is written as "mode2.k".
                            DriveAssistantDevice.getInstance().setConfigValue("mode" + phase + "." + item.Key, item.Value);
                        }

                        // Raises the configuration-available notification so listeners pick up the
                        // values set above.
                        DriveAssistantDevice.getInstance().fireSystemConfigAvailable();
                    }
                }
            }
        }

        #region pages
        /// <summary>
        /// selectionData is the page object stored by addPage, so the cast holds for entries added
        /// there.
        /// </summary>
        private void OnToolbarSelectionChanged(Object sender, Toolbar.SelectionEventArgs e)
        {
            PageInterface page = (PageInterface)e.selectionData;
            switchTo(page);
        }

        /// <summary>
        /// Handles special clicks: Ctrl+click on the information entry opens the debug page, and a
        /// click on a mode entry builds and opens the mode popup.
        /// </summary>
        private void OnToolbarSpecialSelectionChanged(Object sender, Toolbar.SelectionEventArgs e)
        {
            // Only the left Ctrl key triggers the debug page.
            if(e.selectionID == "PAGE_INFO" && Keyboard.IsKeyDown(Key.LeftCtrl) == true)
            {
                if(debugInfo == null)
                {
                    debugInfo = new DebugInformation(this);
                }

                switchTo(debugInfo);
            }

            if(e.selectionID == "PAGE_MODESETTINGS1" || e.selectionID == "PAGE_MODESETTINGS2" || e.selectionID == "PAGE_MODESETTINGS3")
            {
                // The clicked mode entry is marked selected in the toolbar before the popup opens.
                toolbar.selectedID = e.selectionID;

                int phase = 1;
                if(e.selectionID == "PAGE_MODESETTINGS2") phase = 2;
                if(e.selectionID == "PAGE_MODESETTINGS3") phase = 3;

                // The phase is stored in the popup's Tag, and OnModeMenuSelection reads it back
                // from there.
                modePopup.Tag = phase;
                modePopup.clearItems();
                
                // The popup is rebuilt on every click. It lists the phase's usual init first, then
                // the remaining inits, FULLMODE, and import/export. For example, phase 2 lists
                // HALFMODE_NO_INTEGRAL first, then OFFMODE, HALFMODE, FULLMODE.
                modePopup.addSeparator((string)FindResource("PAGE_MODESETTINGS")+ " " + (phase-1));

                if (phase == 1)
                {
                    modePopup.addItem("MODE_INIT_OFFMODE", (string)FindResource("MODE_INIT_OFFMODE"));
                }
                if (phase == 2)
                {
                    modePopup.addItem("MODE_INIT_HALFMODE_NO_INTEGRAL", (string)FindResource("MODE_INIT_HALFMODE_NO_INTEGRAL"));
                }
                if (phase == 3)
                {
                    modePopup.addItem("MODE_INIT_HALFMODE", (string)FindResource("MODE_INIT_HALFMODE"));
                }
                modePopup.addSeparator((string)FindResource("MODE_INIT_ALTERNATE"));
                if (phase != 1)
                {
                    modePopup.addItem("MODE_INIT_OFFMODE", (string)FindResource("MODE_INIT_OFFMODE"));
                }
                if (phase != 2)
                {
                    modePopup.addItem("MODE_INIT_HALFMODE_NO_INTEGRAL", (string)FindResource("MODE_INIT_HALFMODE_NO_INTEGRAL"));
                }
                if (phase != 3)
                {
                    modePopup.addItem("MODE_INIT_HALFMODE", (string)FindResource("MODE_INIT_HALFMODE"));
                }
                modePopup.addItem("MODE_INIT_FULLMODE", (string)FindResource("MODE_INIT_FULLMODE"));
                modePopup.addSeparator((string)FindResource("CONFIGURATION"));
                modePopup.addItem("CONFIG_IMPORT", (string)FindResource("CONFIGURATION_IMPORT"));
                modePopup.addItem("CONFIG_EXPORT", (string)FindResource("CONFIGURATION_EXPORT"));

                modePopup.open();
            }
        }

        /// <summary>
        /// Copies one mode's settings onto another after confirmation. The drag data are the
        /// 1-based numbers from addPage, while the dialog shows them minus one; dragging entry 3
        /// onto entry 1 shows "2" and "0" and calls copyFlightMode(3, 1).
        /// </summary>
        private void OnToolbarDrag(object sender, Toolbar.DragEventArgs e)
        {
            int from = (int)e.sourceData;
            int to = (int)e.targetData;

            QuestionWindow dlg = new QuestionWindow();
            Point pos = Window.GetWindow(this).PointToScreen(new Point(0, 0));
            dlg.Left = pos.X + 160;
            dlg.Top = pos.Y + 160;
            dlg.Header = (string)FindResource("MODE_COPY_TITLE");
            dlg.Content = ((string)FindResource("MODE_COPY_TEXT")).Replace("$FROM$", (from-1).ToString()).Replace("$TO$", (to-1).ToString());
            dlg.Owner = Window.GetWindow(this);
            dlg.ShowDialog();

            if (dlg.WasOK == true)
            {
                DriveAssistantDevice.getInstance().copyFlightMode(from, to); 
            }
        }
        #endregion pages

        /// <summary>
        /// The disconnect button takes the same path as the menu's disconnect entry.
        /// </summary>
        private void disconnect_Clicked(Object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A sidebar sets the column to that control's Width. Passing null only collapses the
        /// column and leaves the previous sidebar as the panel content.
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
        /// Returns the page currently shown, or null when the panel is empty. The cast requires the
        /// child to be a UserControl.
        /// </summary>
        public UserControl getContent()
        {
            if(contentPanel.Children.Count == 0)
            {
                return null;
            }

            return (UserControl)contentPanel.Children[0];
        }
        
        /// <summary>
        /// Replaces the shown content and then raises PageChanged with the new page. Every switch
        /// path ends here.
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
        /// Chooses sidebar and easy or expert view. The expert page is kept only if expert mode is
        /// on and its type matches the content shown before the switch. For example, with expert
        /// active on page A, reselecting A keeps A's expert view, while selecting B shows B's easy
        /// page and clears expertActive.
        /// </summary>
        public void switchTo(PageInterface page)
        {
            // The old page's type name is captured before anything changes, because the switch
            // below replaces the content.
            string oldpage = "";
            if(getContent() != null)
            {
                oldpage = getContent().GetType().FullName;
            }

            if (page != null)
            {
                showSidebar(page.getSidebar());
            }
            else
            {
                showSidebar(null);
            }

            // Pages without an expert page reset the expert state through showExpertSwitch(null)
            // and always show their easy page.
            if (page.getExpertPage() == null)
            {
                showExpertSwitch(null);
                switchTo(page.getEasyPage());
                return;
            }
            else
            {
                if (expertActive == true)
                {
                    UserControl content = page.getExpertPage();
                    if (content.GetType().FullName == oldpage)
                    {
                        showExpertSwitch(true);
                        switchTo(content);
                        return;
                    }
                    else
                    {
                        showExpertSwitch(false);
                        switchTo(page.getEasyPage());
                        return;
                    }
                }
                else
                {
                    showExpertSwitch(false);
                    switchTo(page.getEasyPage());
                    return;
                }
            }
   
        }

        /// <summary>
        /// Both methods switch within the page selected in the toolbar and leave expertActive
        /// unchanged.
        /// </summary>
        public void showExpert()
        {
            PageInterface p = (PageInterface)toolbar.selectedData;
            switchTo(p.getExpertPage());
        }

        public void showEasy()
        {
            PageInterface p = (PageInterface)toolbar.selectedData;
            switchTo(p.getEasyPage());
        }

        /// <summary>
        /// Sets expertActive to true only for true; null and false clear it. All three branches
        /// also repaint the frame and scroll panel backgrounds.
        /// </summary>
        public void showExpertSwitch(bool? state)
        {
            if (state == null)
            {
                expertActive = false;
                this.Background = new SolidColorBrush(Color.FromRgb(0xff, 0xff, 0xff) );
                scrollPanel.Background = Background;
            }
            else
            {
                if (state == true)
                {
                    expertActive = true;
                    this.Background = new SolidColorBrush(Color.FromRgb(0xff, 0xff, 0xff));
                    scrollPanel.Background = Background;
                    
                }
                else
                {
                    expertActive = false;
                    this.Background = new SolidColorBrush(Color.FromRgb(0xff, 0xff, 0xff) );
                    scrollPanel.Background = Background;
                }
            }
        }

        #region close handling
        /// <summary>
        /// Does its work through the dispatcher, so it can be called from event handlers and runs
        /// after the current one returns. It stops the timer, removes this control when its parent
        /// is a Grid, then closes the device.
        /// </summary>
        public void Close()
        {
            this.Dispatcher.BeginInvoke((Action)delegate
            {
                statusTimer.Stop();

                if( this.Parent is Grid)
                {
                    ((Grid)this.Parent).Children.Remove(this);
                }

                DriveAssistantDevice.getInstance().close();
            });
        }
        #endregion
    }
}
