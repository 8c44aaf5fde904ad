/*
 * Hosts the drive-assistant configuration UI inside a launcher window. Toolbar selections are
 * turned into page switches, and the device's state is kept current by polling. The launcher calls
 * connect once. connect builds the toolbar, pages and menu entries, asks the DriveAssistantDevice
 * singleton for version, configuration, status and error log, then starts a 100 ms status poll and
 * subscribes to device events. Those events drive a few things: the mode icon, the tab shown after
 * the first status message, a firmware-update hint, and a blinking save icon while the
 * configuration has unsent changes. Close stops the timers, removes every subscription, detaches
 * the control from its parent Grid and closes the device.
 */
using DriveAssistant_1_3_0.communication;
using DriveAssistant_1_3_0.communication.messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Resources;
using DriveAssistant_1_3_0.component;
using System.Security.Policy;
using DriveAssistant_1_3_0.util;
using DriveAssistant_1_3_0.pages;
using DriveAssistant_1_3_0.pages.servo;
using DriveAssistant_1_3_0.pages.receiver;
using DriveAssistant_1_3_0.pages.sensor;
using DriveAssistant_1_3_0.pages.phase;
using DriveAssistant_1_3_0.pages.information;
using DriveAssistant_1_3_0.pages.firmwareupdate;
using DriveAssistant_1_3_0.pages.bluetooth;
using DriveAssistant_1_3_0.pages.debug;

namespace DriveAssistant_1_3_0
{
    /// <summary>
    /// Interaction logic for DriveAssistantFrame.xaml
    /// </summary>
    public partial class DriveAssistantFrame : UserControl, PageSwitchInterface
    {
        /// <summary>
        /// Created the first time Ctrl plus a click on toolbar icon 0 opens the debug panel, then
        /// reused for later openings.
        /// </summary>
        private DebugInformation debugInfo = null;
        /// <summary>
        /// Fires every 100 ms once connect has run, and re-reads the device status on each tick.
        /// </summary>
        private DispatcherTimer statusTimer = new DispatcherTimer();
        /// <summary>
        /// Toggles the save icon every 500 ms while the configuration has unsent changes. It is
        /// started and stopped only by OnSystemConfigurationChanged and Close.
        /// </summary>
        private DispatcherTimer blinkTimer = new DispatcherTimer();
        /// <summary>
        /// True while the current page shows its expert view. Only showExpertSwitch sets it, and
        /// switchTo(PageInterface) reads it to decide whether expert mode survives a page change.
        /// </summary>
        private bool expertActive = false;
        /// <summary>
        /// The icon the next blink tick shows: true means send_changed.png and false means
        /// send.png.
        /// </summary>
        private bool blinkState = false;
        /// <summary>
        /// True while the mouse is over the save icon. Blink ticks then leave the highlighted image
        /// in place and do not advance blinkState.
        /// </summary>
        private bool blinkHighlightActive = false;

        /// <summary>
        /// Set once the first status message with connection_id 0 has revealed tab 7, so later
        /// status messages skip that check.
        /// </summary>
        private bool firstStatusInfoReceived = false;
        /// <summary>
        /// Counts status polls since the last error-log read. statusUpdateTimer resets it to 0 each
        /// time it passes 10.
        /// </summary>
        public int statusDataCount = 0;

        /// <summary>
        /// Raised by switchTo(UserControl) after the new page has been placed in scrollPanel.
        /// </summary>
        public event EventHandler<PageSwitchEventArgs> PageChanged;
        /// <summary>
        /// Filled by init in toolbar order, so toolbar.selectedIndex and highlightedIndex index
        /// straight into this list.
        /// </summary>
        private List<PageInterface> pages = new List<PageInterface>();


        public DriveAssistantFrame()
        {
            InitializeComponent();

            // Tooltips 30 sekunden lang anzeigen
            try
            {
                // OverrideMetadata may be applied only once per type. A later construction of this
                // control throws here, and the empty catch lets construction continue with the
                // value already registered.
                ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(30000));
            }
            catch { }

            // Merged so that every FindResource key used below (tooltips, menu texts, dialog and
            // toast texts) resolves from the shared dictionary.
            Resources.MergedDictionaries.Add(WingstabiInterface.dict);
            
        }

        

        /// <summary>
        /// Runs from connect before any device read, so the pages and toolbar exist before device
        /// events can reach the handlers that use them.
        /// </summary>
        private void init()
        {
            // Plain selection switches pages, special selection opens the debug panel or a mode
            // menu, and highlight only changes the title label.
            toolbar.SelectionChanged += onToolbarSelectionChanged;
            toolbar.SpecialSelectionChanged += onToolbarSpecialSelectionChanged;
            toolbar.SelectionHighlighted += onToolbarHighlightChanged;

            // keine Sidebar am Anfang
            splitGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);

            

            // The order here fixes the tab indices: 0 information, 1 receiver, 2 servo, 3 sensor,
            // 4 to 6 mode settings 1 to 3, 7 bluetooth, 8 firmware update.
            pages.Add(new InformationPage(this));
            pages.Add(new ReceiverPage(this));
            pages.Add(new ServoPage(this));
            pages.Add(new SensorPage());
            pages.Add(new ModeSettingsPage(this, 1));
            pages.Add(new ModeSettingsPage(this, 2));
            pages.Add(new ModeSettingsPage(this, 3));
            pages.Add(new BluetoothPage(this));
            pages.Add(new FirmwareUpdatePage());

            // The page names become the toolbar tooltips, taken in the same order as the pages.
            List<string> list = new List<string>();
            foreach (PageInterface p in pages)
            {
                list.Add(p.getName());
            }

            toolbar.setToolTip(list.ToArray());

            // Tab 7 stays hidden until OnStatusDataAvailable sees the first status message with
            // connection_id 0.
            toolbar.hideTab(7, true);

            // Called with null arguments to show the page for the toolbar's current selection
            // before the user clicks anything.
            onToolbarSelectionChanged(null, null);

            save.ToolTip = UITool.createTooltip((string)FindResource("TOOLTIP_SAVESETTINGS"), "", "");

            // Menupunkte eintragen
            WingstabiInterface.launcher.addMainMenuItem("device_restart", (string)FindResource("MENU_RESTART"));
            // These keys must match the branches in OnMainMenuSelection. Any other key starting
            // with device_ ends in the "not supported" toast there.
            WingstabiInterface.launcher.addMainMenuItem("device_reset_config", (string)FindResource("MENU_RESET_DEFAULT"));
            WingstabiInterface.launcher.addMainMenuItem("device_import", (string)FindResource("MENU_IMPORT"));
            WingstabiInterface.launcher.addMainMenuItem("device_export", (string)FindResource("MENU_EXPORT"));
            // Removed again in Close, so a later connect does not leave a second handler on the
            // launcher.
            WingstabiInterface.launcher.MainMenuSelection += OnMainMenuSelection;
        }

        /// <summary>
        /// Entry point used by the host. Any exception from init, the reads or the timer setup
        /// lands in the catch, which offers the bootloader and always closes the device.
        /// </summary>
        public void connect()
        {
            try
            {
                // init adds event handlers and menu items each time it runs, so connect is meant
                // to run once per instance.
                init();

                // Firmware-Version lesen
                DriveAssistantDevice.getInstance().readVersion();

                // Konfiguration A-seitig lesen
                DriveAssistantDevice.getInstance().readConfiguration();

                // Statusdaten lesen
                DriveAssistantDevice.getInstance().readStatusData();

                // Fehlerdaten lesen
                DriveAssistantDevice.getInstance().readErrorLog();

                // Each tick re-reads status and, every eleventh tick, the error log. See
                // statusUpdateTimer.
                statusTimer.Tick += statusUpdateTimer;
                statusTimer.Interval = TimeSpan.FromMilliseconds(100);
                statusTimer.Start();

                blinkTimer.Tick += OnBlinkTimer;
                // Only configured here. The timer starts when OnSystemConfigurationChanged reports
                // unsent changes.
                blinkTimer.Interval = TimeSpan.FromMilliseconds(500);

                // Änderungen der Systemkonfiguration registrieren
                DriveAssistantDevice.getInstance().ConnectionStateChanged += OnConnectionStateChanged;
                // These four subscriptions are removed one by one in Close.
                DriveAssistantDevice.getInstance().SystemConfigChanged += OnSystemConfigurationChanged;
                DriveAssistantDevice.getInstance().SystemConfigAvailable += OnSystemConfigurationAvailable;
                DriveAssistantDevice.getInstance().StatusDataAvailable += OnStatusDataAvailable;
            }
            catch (Exception e)
            {
                QuestionWindow qw = new QuestionWindow();

                // The dialog is placed 160 px right of and below the launcher main window's
                // top-left corner. The owner falls back to that window when this control is not
                // yet inside a window.
                Point point = Window.GetWindow(WingstabiInterface.launcher.getMainWindow()).PointToScreen(new Point(0, 0));
                qw.Left = point.X + 160;
                qw.Top = point.Y + 160;

                qw.Header = (string)FindResource("TRANSFER_ERROR_TITLE");
                qw.Content = (string)FindResource("TRANSFER_ERROR_TEXT");
                qw.Owner = Window.GetWindow(this);
                if (qw.Owner == null)
                    qw.Owner = Window.GetWindow(WingstabiInterface.launcher.getMainWindow());
                qw.ShowDialog();

                // Confirming asks the device to start its bootloader. Cancelling does not. The
                // device is closed in both cases.
                if (qw.WasOK)
                    DriveAssistantDevice.getInstance().sendMessage(BootloaderDeviceModeMessage.START_BOOTLOADER);

                DriveAssistantDevice.getInstance().close();
            }

        }

        

        /// <summary>
        /// The count reaches 11 on the eleventh tick, passes the "&gt; 10" test and triggers an
        /// error-log read. At 100 ms per tick that is roughly every 1.1 s.
        /// </summary>
        private void statusUpdateTimer(object sender, EventArgs e)
        {
            // cyclisch die Statusdaten vom Gerät holen
            try
            {
                DriveAssistantDevice.getInstance().readStatusData();
                statusDataCount++;
                if (statusDataCount > 10)
                {
                    DriveAssistantDevice.getInstance().readErrorLog();
                    statusDataCount = 0;
                }
            }
            catch
            {
                // A failed read closes the device. The resulting connection-state change then
                // stops the timer through OnConnectionStateChanged.
                DriveAssistantDevice.getInstance().close();
            }
        }

        /// <summary>
        /// Reacts only to a disconnect. A reconnect event finds connected() true and does nothing.
        /// </summary>
        private void OnConnectionStateChanged(object sender, EventArgs e)
        {
            if (!DriveAssistantDevice.getInstance().connected())
            {
                statusTimer.Stop();
                Close();
            }
        }

        private void OnMainMenuSelection(object sender, Launcher.MenuEventArgs e)
        {
            // Keys without the device_ prefix are ignored here.
            if (e.selectedKey.StartsWith("device_"))
            {
                if (e.selectedKey == "device_restart_bootloader")
                {
                    DriveAssistantDevice.getInstance().sendMessage(DeviceModeMessage.START_BOOTLOADER);
                    Close();
                }
                else if (e.selectedKey == "device_restart")
                {
                    // Close runs after the restart message is sent. Close only queues its teardown
                    // on the dispatcher, so this handler finishes first.
                    DriveAssistantDevice.getInstance().sendMessage(DeviceModeMessage.RESTART_APPLICATION);
                    Close();
                }
                else if (e.selectedKey == "device_reset_config")
                {
                    QuestionWindow qw = new QuestionWindow();
                    qw.Header = (string)FindResource("RESETDEFAULT_TITLE");
                    qw.Content = (string)FindResource("RESETDEFAULT_TEXT");

                    // Position des Dialogs ermitteln und etwas verschieben
                    Point pointInControl = TranslatePoint(new Point(0, 0), this);
                    // TranslatePoint of (0,0) to this control is (0,0), so the dialog lands 160 px
                    // right of and below this control's top-left corner on screen.
                    Point point = PointToScreen(pointInControl);
                    qw.Left = point.X + 160;
                    qw.Top = point.Y + 160;

                    qw.Owner = Window.GetWindow(this);
                    qw.ShowDialog();
                    if (qw.WasOK)
                    {
                        // The reset changes the local configuration first, and sendConfiguration
                        // then pushes it to the device.
                        DriveAssistantDevice.getInstance().resetConfiguration(true);
                        DriveAssistantDevice.getInstance().sendConfiguration(false);
                    }
                }
                else if (e.selectedKey == "device_import")
                {                    
                    Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                    dlg.Title = (string)FindResource("IMPORT_TITLE");
                    dlg.InitialDirectory = WingstabiInterface.userDataPath;
                    // Only .daconf files can be picked for import.
                    dlg.Filter = (string)FindResource("WINGSTABI_CONFIGFILE") + " (*.daconf)|*.daconf"; // Filter files by extension

                    // Zeige den Öffnen-Dialog
                    Nullable<bool> dr = dlg.ShowDialog();

                    

                    // ShowDialog returns a nullable bool, so Cancel or closing the dialog (false
                    // or null) skips the import.
                    if (dr == true)
                    {
                        // Dialog fuer Importoptionen oeffnen
                        ImportOptionsWindow ow = new ImportOptionsWindow();
                        ow.Owner = Window.GetWindow(this);
                        dr = ow.ShowDialog();

                        

                        // The file is loaded only if the options dialog was confirmed and at least
                        // one part was selected. Otherwise nothing happens and no toast appears.
                        if (dr == true && (ow.importSystemConfig || ow.importMode1 || ow.importMode2 || ow.importMode3))
                        {
                            try
                            {
                                String filename = dlg.FileName;
                                // The four flags choose which parts of the file are applied: the
                                // system configuration and each of modes 1 to 3.
                                DriveAssistantDevice.getInstance().loadSystemConfigFromFile(filename, ow.importSystemConfig, ow.importMode1, ow.importMode2, ow.importMode3);

                                MessageToast mt = new MessageToast((string)FindResource("IMPORT_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                                mt.Show();
                            }
                            catch (Exception ee)
                            {
                                MessageToast mt = new MessageToast((string)FindResource("IMPORT_CONFIG_FAILED"), Window.GetWindow(this), true);
                                mt.Show();
                                // After the failure toast, the exception is raised again to
                                // whoever raised MainMenuSelection.
                                throw ee;
                            }
                        }
                    }
                }
                else if (e.selectedKey == "device_export")
                {
                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                    dlg.Title = (string)FindResource("EXPORT_TITLE");
                    dlg.InitialDirectory = WingstabiInterface.userDataPath;
                    // Two filters are offered. The extension of the chosen name, not the selected
                    // filter, decides the format below.
                    dlg.Filter = (string)FindResource("WINGSTABI_CONFIGFILE") + " (*.daconf)|*.daconf|" +
                                (string)FindResource("PDF_FILENAME") + " (*.pdf)|*.pdf"; // Filter files by extension

                    // Zeige den Speichern-Dialog
                    Nullable<bool> dr = dlg.ShowDialog();

                    if (dr == true)
                    {
                        // Speichere die aktuelle Konfiguration in eine Datei ab
                        try
                        {
                            String filename = dlg.FileName;
                            // The check ignores case, so "Setup.PDF" is written as a PDF. Every
                            // other name goes through saveSystemConfigToFile in the .daconf
                            // format.
                            if (filename.ToLower().EndsWith(".pdf"))
                            {
                                PDFWriter pdfWriter = new PDFWriter();
                                pdfWriter.write(filename);
                            } else {
                                DriveAssistantDevice.getInstance().saveSystemConfigToFile(filename);
                            }

                            MessageToast mt = new MessageToast((string)FindResource("EXPORT_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                            mt.Show();
                        }
                        catch (Exception ee)
                        {
                            MessageToast mt = new MessageToast((string)FindResource("EXPORT_CONFIG_FAILED"), Window.GetWindow(this), true);
                            mt.Show();
                            throw ee;
                        }
                    }
                }
                else
                {
                    // Reached for any device_ key without a branch above, for example a menu item
                    // added elsewhere with that prefix.
                    MessageToast mt = new MessageToast((string)FindResource("FUNCTION_NOT_SUPPORTED"), Window.GetWindow(this), true);
                    mt.Show();
                }
            }
        }

        /// <summary>
        /// Runs after each status read, both the one in connect and every timer tick.
        /// </summary>
        private void OnStatusDataAvailable(object sender, EventArgs e)
        {
            StatusMessage status = DriveAssistantDevice.getInstance().statusData;

            if (status != null)
            {
                // status.mode is shifted by one before it reaches the toolbar. A status mode of 0
                // selects toolbar mode 1.
                toolbar.selectMode(status.mode+1);
            }

            if (!firstStatusInfoReceived && status != null)
            {
                // Tab 7 is revealed only when the first status message has connection_id 0. Until
                // one does, every status message is checked again.
                if (status.connection_id == 0)
                {
                    toolbar.hideTab(7, false);
                    firstStatusInfoReceived = true;
                }
            }
            
        }

        /// <summary>
        /// Adds an element on top of the page area.
        /// </summary>
        public void addToRootGrid(UIElement element)
        {
            rootgrid.Children.Add(element);
        }

        private void OnStartupAssistantClosing(object sender, EventArgs e)
        {
            // erlaube Parent-App das Schließen, da Assistent abgeschlossen ist
            if (WingstabiInterface.launcher != null)
                WingstabiInterface.launcher.allowClose();
        }

        
        /// <summary>
        /// Offers a firmware hint. It compares the newest bundled firmware folder with the version
        /// the device reported, and skips the check when either the configuration or the version is
        /// not yet known.
        /// </summary>
        private void OnSystemConfigurationAvailable(object sender, EventArgs e)
        {
            if (DriveAssistantDevice.getInstance().systemConfig != null)
            {
                VersionMessage fwVersion = DriveAssistantDevice.getInstance().versionInfo;

                if (fwVersion != null)
                {
                    List<string> directories = new List<string>(System.IO.Directory.EnumerateDirectories(System.IO.Path.Combine(WingstabiInterface.launcher.getData()["app_dir"], "driveassistant")));
                    // After this sort the code treats element 0 as the newest firmware directory.
                    directories.Sort(new VersionHelper.DirectorySort());

                    

                    if (directories.Count > 0)
                    {
                        string newestDirectory = directories[0];

                        // The version string is the last path segment after the final backslash,
                        // for example "…\driveassistant\1.4.0" gives "1.4.0".
                        string version = newestDirectory.Substring(newestDirectory.LastIndexOf("\\") + 1);

                        // compareVersion returns 1 when the bundled version is newer than the
                        // device's. Only that case shows the orange toast.
                        int versionState = VersionHelper.compareVersion(version, VersionHelper.getSoftwareVersionString(fwVersion));

                        if (versionState == 1)
                        {
                            // The toast is queued on this control's dispatcher rather than built
                            // inside the event handler.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageToast mt = new MessageToast((string)FindResource("NEW_FIRMWARE_AVAILABLE"), Window.GetWindow(this), Color.FromRgb(239, 144, 0));
                                    mt.Show();
                                }));

                        }
                    }
                }
            }
        }

        /// <summary>
        /// While changes are pending, the blink keeps running. It is started only if not already
        /// running, so repeated change events do not restart it. When nothing is pending, the plain
        /// icon returns.
        /// </summary>
        private void OnSystemConfigurationChanged(object sender, EventArgs e)
        {
            // einmalig pro Änderung das Speichersymbol blinken lassen
            if (DriveAssistantDevice.getInstance().isSystemConfigChanged())
            {
                if (!blinkTimer.IsEnabled)
                {
                    // blinkState is set to true and a tick is run at once, so send_changed.png
                    // appears immediately instead of after the first 500 ms interval.
                    blinkState = true;
                    OnBlinkTimer(null, null);
                    blinkTimer.Start();
                }
            }
            else
            {
                blinkTimer.Stop();
                save.Source = ResourceManager.getImageResource("/res/send.png");
            }
        }

        /// <summary>
        /// Each tick shows the image for the current blinkState and then flips it, so the icon
        /// alternates every 500 ms.
        /// </summary>
        private void OnBlinkTimer(object sender, EventArgs e)
        {
            if (!blinkHighlightActive)
            {
                save.Source = ResourceManager.getImageResource(blinkState ? "/res/send_changed.png" : "/res/send.png");
                blinkState = !blinkState;
            }
        }

        /// <summary>
        /// The highlight replaces the blink image, and the flag pauses blink ticks until the mouse
        /// leaves.
        /// </summary>
        private void OnSaveMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            blinkHighlightActive = true;
            save.Source = ResourceManager.getImageResource("/res/send_highlighted.png");
        }

        private void OnSaveMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The plain image is restored on leave. The next blink tick resumes from the current
            // blinkState if changes are still pending.
            save.Source = ResourceManager.getImageResource("/res/send.png");
            blinkHighlightActive = false;
        }

        private void OnSaveMouseUp(object sender, MouseButtonEventArgs e)
        {
            // beende Konfigurationsmodifizierung - vorher noch Focus-Lock aufheben
            save.Focus();

            try
            {
                // system.is_default is set to 0 to mark the configuration as user-set before the
                // whole configuration is sent. A failure in either call shows the failure toast
                // instead of throwing.
                DriveAssistantDevice.getInstance().setConfigValue("system.is_default", 0);
                DriveAssistantDevice.getInstance().sendConfiguration(false);

                MessageToast mt = new MessageToast((string)FindResource("SEND_CONFIG_SUCCESSFUL"), Window.GetWindow(this), false);
                mt.Show();
            }
            catch
            {
                MessageToast mt = new MessageToast((string)FindResource("SEND_CONFIG_FAILED"), Window.GetWindow(this), true);
                mt.Show();
            }
        }

        private void OnSaveTooltipOpening(object sender, ToolTipEventArgs e)
        {
            
        }

        /// <summary>
        /// Shows the page for the current toolbar selection again, as init does at startup.
        /// </summary>
        public void setupAssistandEnded()
        {
            onToolbarSelectionChanged(null, null);
        }


        private void onToolbarSpecialSelectionChanged(object sender, Toolbar.SpecialEventArgs e)
        {
            if (e.selectedID == 0)
            { // Debug-Panel wird durch STRG + Click auf Icon aufgerufen
                // Only the left Ctrl key counts. A plain click on icon 0 is handled by the
                // ordinary selection event.
                if (Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    if (debugInfo == null)
                        debugInfo = new DebugInformation();

                    switchTo(debugInfo);
                }
            }
            else if (e.selectedID > 3 && e.selectedID <= 6) 
            {   // Modusmenu
                // Toolbar IDs 4, 5 and 6 map to modes 1, 2 and 3. The mode is stored in Tag so
                // OnModeMenuSelection knows which mode the choice applies to.
                int mode = e.selectedID-3;
                component.ContextMenu cm = new component.ContextMenu();
                cm.Tag = mode;
                cm.Clicked += OnModeMenuSelection;
                
                // The heading number is mode-1, so mode 2 (ID 5) is titled "… 1".
                cm.addSeparator((string)FindResource("PAGE_MODESETTINGS") + " " + (mode-1));

                // The mode's own preset is listed first and the other presets under the
                // "alternate" heading. For mode 2 that gives HALFMODE_NO_INTEGRAL first, then
                // OFFMODE, HALFMODE and FULLMODE. FULLMODE is always in the alternate list.
                if (mode==1) cm.addItem("MODE_INIT_OFFMODE", (string)FindResource("MODE_INIT_OFFMODE"));
                if (mode==2) cm.addItem("MODE_INIT_HALFMODE_NO_INTEGRAL", (string)FindResource("MODE_INIT_HALFMODE_NO_INTEGRAL"));
                if (mode==3) cm.addItem("MODE_INIT_HALFMODE", (string)FindResource("MODE_INIT_HALFMODE"));
                cm.addSeparator((string)FindResource("MODE_INIT_ALTERNATE"));
                if (mode!=1) cm.addItem("MODE_INIT_OFFMODE", (string)FindResource("MODE_INIT_OFFMODE"));
                if (mode!=2) cm.addItem("MODE_INIT_HALFMODE_NO_INTEGRAL", (string)FindResource("MODE_INIT_HALFMODE_NO_INTEGRAL"));
                if (mode!=3) cm.addItem("MODE_INIT_HALFMODE", (string)FindResource("MODE_INIT_HALFMODE"));
                cm.addItem("MODE_INIT_FULLMODE", (string)FindResource("MODE_INIT_FULLMODE"));

                Point position = new Point(10, 10);
                // The menu opens 10 px right of and below the top-left corner of the clicked
                // toolbar image.
                Point pos = e.selectedImage.PointToScreen(position);
                cm.Left = pos.X;
                cm.Top = pos.Y;
                cm.Show();
            }
        }

        private void OnModeMenuSelection(object sender, component.ContextMenu.MainMenuEventArgs e)
        {
            // The mode comes back from the Tag set when the menu was built.
            int mode = (int)((component.ContextMenu)sender).Tag;

            QuestionWindow qw = new QuestionWindow();

            Point point = Window.GetWindow(this).PointToScreen(new Point(0, 0));
            qw.Left = point.X + 160;
            qw.Top = point.Y + 160;

            qw.Header = (string)FindResource("MODE_INIT_TITLE");
            // The question text comes from the menu key plus "_QUERY", with $PHASE$ replaced by
            // mode-1, the same number as in the menu heading.
            qw.Content = ((string)FindResource(e.menuitem + "_QUERY")).Replace("$PHASE$", (mode - 1).ToString());
            qw.Owner = Window.GetWindow(this);
            qw.ShowDialog();

            if (qw.WasOK)
            {
                Dictionary<string, long> values = null;

                // Each menu key chooses one preset table of configuration keys and values. If the
                // key matches no table, values stays null and nothing is written.
                if (e.menuitem == "MODE_INIT_OFFMODE")              values = ConfigurationDefaultValues.init_nogyro();
                if (e.menuitem == "MODE_INIT_HALFMODE_NO_INTEGRAL") values = ConfigurationDefaultValues.init_dampening1();
                if (e.menuitem == "MODE_INIT_HALFMODE")             values = ConfigurationDefaultValues.init_dampening2();
                if (e.menuitem == "MODE_INIT_FULLMODE")             values = ConfigurationDefaultValues.init_headinghold();

                if (values != null)
                {
                    foreach (KeyValuePair<string, long> kvp in values)
                    {
                        // Each preset key is prefixed with the mode, so key "x" for mode 2 is
                        // written as "mode2.x".
                        DriveAssistantDevice.getInstance().setConfigValue("mode"+mode+"."+kvp.Key, kvp.Value);
                    }

                    // alles synchronisieren
                    DriveAssistantDevice.getInstance().fireSystemConfigAvailable();
                }

            }

        }

        private void onToolbarSelectionChanged(object sender, EventArgs e)
        {
            switchTo(pages[toolbar.selectedIndex]);
        }

        private void onToolbarHighlightChanged(object sender, EventArgs e)
        {
            // highlightedIndex is -1 when no tab is hovered. The label then falls back to the
            // selected page's name.
            int selectedID = toolbar.highlightedIndex;

            if (selectedID == -1)
                selectedID = toolbar.selectedIndex;

            lblContent.Content = pages[selectedID].getName();
        }

        private void onExpertClick(object sender, MouseButtonEventArgs e)
        {
            // Flips between the current page's easy and expert views. showExpertSwitch updates
            // expertActive before the switch.
            if (expertActive)
            {
                showExpertSwitch(false);
                switchTo(pages[toolbar.selectedIndex].getEasyPage());
            }
            else
            {
                showExpertSwitch(true);
                switchTo(pages[toolbar.selectedIndex].getExpertPage());
            }
        }

        public void showSidebar(UserControl sidebar)
        {
            if (sidebar != null)
            {
                // Column 0 takes the sidebar's Width in pixels. Null collapses it to 0, as at
                // startup.
                splitGrid.ColumnDefinitions[0].Width = new GridLength(sidebar.Width, GridUnitType.Pixel);
                switchScrollPanel.Content = sidebar;
            }
            else
                splitGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
        }

        public UserControl getContent()
        {
            return (UserControl)scrollPanel.Content;
        }

        public void switchTo(UserControl page)
        {
            // The new page is set before PageChanged is raised, so handlers that call getContent
            // already see it.
            scrollPanel.Content = page;

            if (PageChanged != null)
            {
                PageSwitchEventArgs args = new PageSwitchEventArgs();
                args.page = page;
                PageChanged(this, args);
            }
        }

        /// <summary>
        /// Shows a page's name, its sidebar, and either its easy view or its expert view.
        /// </summary>
        public void switchTo(PageInterface page)
        {
            lblContent.Content = page.getName();

            string oldExpert = "";
            // The type of the view shown now is remembered, so expert mode can be kept when the
            // same expert view is shown again.
            if (scrollPanel.Content != null)
                oldExpert = scrollPanel.Content.GetType().FullName;

            if (page != null)
                showSidebar(page.getSidebar());
            else
                showSidebar(null);

            // Pages without an expert view hide the switch, and showExpertSwitch(null) turns
            // expert mode off.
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
                    // Expert mode is kept only when the new expert view has the same type as the
                    // one on screen. Switching to another page in expert mode shows that page's
                    // easy view and turns expert mode off.
                    if (expert.GetType().FullName == oldExpert)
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

        /// <summary>
        /// null hides the label and both buttons. true shows the expert label with btnExpert, and
        /// false shows the basic label with btnEasy. Each branch sets expertActive and a white
        /// background.
        /// </summary>
        public void showExpertSwitch(Nullable<bool> state)
        {
            if (state == null)
            {
                lblExpert.Visibility = Visibility.Hidden;
                btnEasy.Visibility = Visibility.Hidden;
                btnExpert.Visibility = Visibility.Hidden;
                expertActive = false;
                this.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                scrollPanel.Background = this.Background;
            }
            else if (state == true)
            {
                lblExpert.Content = (string)FindResource("MODE_EXPERT");
                lblExpert.Visibility = Visibility.Visible;
                btnEasy.Visibility = Visibility.Hidden;
                btnExpert.Visibility = Visibility.Visible;
                expertActive = true;
                this.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                scrollPanel.Background = this.Background;
            }
            else
            {
                lblExpert.Content = (string)FindResource("MODE_BASIC");
                lblExpert.Visibility = Visibility.Visible;
                btnEasy.Visibility = Visibility.Visible;
                btnExpert.Visibility = Visibility.Hidden;
                expertActive = false;
                this.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                scrollPanel.Background = this.Background;
            }
        }

        /// <summary>
        /// The teardown is queued on the dispatcher, so callers such as event handlers and menu
        /// actions finish before the handlers are removed.
        /// </summary>
        public void Close()
        {
            Dispatcher.BeginInvoke(new Action(() =>
                {
                statusTimer.Stop();
                blinkTimer.Stop();

                DriveAssistantDevice.getInstance().ConnectionStateChanged -= OnConnectionStateChanged;
                DriveAssistantDevice.getInstance().SystemConfigChanged -= OnSystemConfigurationChanged;
                DriveAssistantDevice.getInstance().SystemConfigAvailable -= OnSystemConfigurationAvailable;
                DriveAssistantDevice.getInstance().StatusDataAvailable -= OnStatusDataAvailable;
                WingstabiInterface.launcher.MainMenuSelection -= OnMainMenuSelection;

                // The control detaches itself only when its parent is a Grid. In any other
                // container it stays attached, but the timers, event handlers and device are still
                // released.
                if (this.Parent is Grid)
                    ((Grid)this.Parent).Children.Remove(this);
                DriveAssistantDevice.getInstance().close();
            }));
        }
    }
}
