/*
 * Runs the launcher screen. It finds a connected device, hands it to device handler plugins and
 * shows the page a plugin returns. It also provides the main menu, manuals, settings and update
 * prompts. init must run once before use: it reads registry settings into the shared launcherData
 * dictionary, loads language resources and plugins, and starts the serial finder. Finder events
 * and the Bluetooth, BTLE, TCP and transportserver connect handlers run detection on worker
 * threads and marshal results to the UI thread, and a detected device that is not suppressed goes
 * to startDeviceConfig. A page's Finished event comes back through OnPluginHandlerFinished, which
 * resets the session flags and restarts the search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using DriveManager.communication;
using DriveManager.communication.connection;
using DriveManager.devicelist;
using DriveManager.manual;
using DriveManager.news;
using DriveManager.util;
using Launcher;
using Launcher.Device;
using Launcher.Tool;
using Microsoft.Win32;
using OnlineUpdate;
using BelraTro;
using STHControlManager = FenroNor.component.VALLATECControlManager;
using FenroNor.component;
using FenroNor.util;
using UITool = DatabaseSync.util.UITool;

namespace DriveManager.gui.content
{
    /// <summary>
    /// Content controller for screenmode and normal screen.
    /// </summary>
#pragma warning disable IDE1006 // Naming Styles
    public partial class DriveContentControl : UserControl, LauncherInterface, LauncherToolInterface
#pragma warning restore IDE1006 // Namenskonventionen
    {
        /// <summary>
        /// Bluetooth serial ports that initBT finds once at start-up. They are copied into the
        /// device list only when that window is first created, so ports paired later do not appear.
        /// </summary>
        private List<DeviceListWindow.BTDeviceWindowEventArgs> btList = new List<DeviceListWindow.BTDeviceWindowEventArgs>();
        /// <summary>
        /// Transportserver entry of the last successful transportserver detection. It is assigned
        /// on the UI thread just before startDeviceConfig runs for it.
        /// </summary>
        private DeviceListWindow.TransportserverDeviceWindowEventArgs currentTransportserverConnection;
        /// <summary>
        /// Device info of the device most recently passed to startDeviceConfig.
        /// OnPluginHandlerFinished copies it into lastErrorDeviceInfo when the data key
        /// 'stopconnect' is 'true'.
        /// </summary>
        private VersionMessage lastDeviceInfo;
        /// <summary>
        /// Device info of the last error that was recorded. While it is set, a serial device
        /// reporting equal info is neither reported again nor connected again; see
        /// OnSerialSearchEvent and showDeviceConfigError.
        /// </summary>
        private VersionMessage lastErrorDeviceInfo;

        /// <summary>
        /// Last serial connection reported by the finder. Its DEVICE_PORT entry fills the no-device
        /// tooltip of the USB entry.
        /// </summary>
        private SerialConnection currentSerialPort;
        /// <summary>
        /// Counts NO_DEVICE events seen while lastErrorDeviceInfo is set; once the count is above
        /// 10, the suppression is dropped. Only an accepted DEVICE_FOUND resets it to zero, so the
        /// count is not reset when the suppression ends.
        /// </summary>
        private int serialNoDeviceCount;

        /// <summary>
        /// TCP entry of the last successful TCP detection. OnPluginHandlerFinished uses it to
        /// connect again when 'reconnect' is set, and then clears it.
        /// </summary>
        private DeviceListWindow.TCPDeviceWindowEventArgs currentTCPConnection;
        /// <summary>
        /// Entries read from wifi.enable by initTCP. It stays null when the file is missing or
        /// cannot be read, and then no TCP entries are listed.
        /// </summary>
        private List<DeviceListWindow.TCPDeviceWindowEventArgs> tcpList;

        /// <summary>
        /// Null when the BTLE manager could not be created or reports itself unavailable. The
        /// device list then shows BTLE as unavailable.
        /// </summary>
        private IBTLEManager btleManager;
        /// <summary>
        /// BTLE entry of the last successful BTLE detection, kept for the reconnect in
        /// OnPluginHandlerFinished and cleared there.
        /// </summary>
        private DeviceListWindow.BTLEDeviceWindowEventArgs currentBTLEConnection;

        /// <summary>
        /// Created lazily by showDeviceWindow the first time a visible state is requested. After
        /// that it is only shown or hidden, never recreated.
        /// </summary>
        private DeviceListWindow deviceListWindow;
        /// <summary>
        /// Progress dialog opened by each connect path. Every success and error path closes it and
        /// sets the field to null, so later paths test for null before closing.
        /// </summary>
        private ConnectWindow connectWindow;

        private DeviceDetection deviceDetection;
        /// <summary>
        /// Wrapper handed to plugins for the device being served. It is kept after a session ends,
        /// so the statistics tooltip and OnMainWindowClosed can still reach its connection.
        /// </summary>
        private DeviceInterfaceImplV2 currentConnection;

        /// <summary>
        /// Last state applied by showDeviceWindow. It starts as STATE_HIDDEN (value 0), so an early
        /// request to hide does nothing.
        /// </summary>
        private DeviceWindowState comportState;
        private SoftKeyboard softKeyboard = new SoftKeyboard();

        /// <summary>
        /// Entries added by device plugins through addMainMenuItem, cleared when a plugin finishes.
        /// A pair with both key and text becomes an item, an empty key with text becomes a labelled
        /// separator, and anything else becomes a plain separator.
        /// </summary>
        private List<KeyValuePair<string, string>> mainMenuItems = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Same format as mainMenuItems, but filled by tool plugins and not cleared when a page
        /// finishes.
        /// </summary>
        private List<KeyValuePair<string, string>> toolMenuItems = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Set through preventClose. While it is non-null, OnClosing shows it and cancels closing.
        /// </summary>
        private string noCloseHint = null;
        /// <summary>
        /// Set through queryClose. While it is non-null, OnClosing asks it and cancels closing
        /// unless the user confirms.
        /// </summary>
        private string noCloseQuestion = null;
        /// <summary>
        /// Per-user key under ApplicationData.RegistryPath. It is opened or created in the
        /// constructor, so every later read and write can use it directly.
        /// </summary>
        private RegistryKey regkey;

        /// <summary>
        /// Page currently placed in windowGrid, whether it came from a device plugin, a tool or a
        /// menu entry.
        /// </summary>
        private UserControl currentWSF = null;
        private Window parentWindow;

        private SettingsWindow settingsWindow;
        /// <summary>
        /// Shared key/value store handed to plugins through getData. Keys are case-sensitive, and
        /// setData removes a key when it is given an empty string.
        /// </summary>
        private Dictionary<string, string> launcherData = new Dictionary<string, string>();
        private SerialDeviceFinder finder;
        /// <summary>
        /// Set by init. When true, every activation of the main window reapplies the display scale.
        /// </summary>
        private bool fullscreen;
        /// <summary>
        /// Handler result of the plugin that accepted the current device. It is null when no device
        /// session is active, and it is reset by both the finish path and the error path.
        /// </summary>
        private HandlerResultInterface deviceHandler;
        /// <summary>
        /// app_running is true while any page is shown. plugin_running is true only for pages
        /// opened from the menu. While either is set, showDeviceWindow keeps the device list
        /// hidden.
        /// </summary>
        private bool app_running = false;
        private bool plugin_running = false;
        private ICollection<HandlerInterface> plugins;
        private ICollection<HandlerInterfaceV2> pluginsV2;
        private ICollection<ToolInterface> toolplugins;
        /// <summary>
        /// Language dictionary chosen from the locale in init. It is passed to every window this
        /// control opens, so all of them use one language.
        /// </summary>
        private ResourceDictionary dict;
        /// <summary>
        /// Selects the title, the logo and the resource keys of the About and Exit menu entries;
        /// see showLauncherType.
        /// </summary>
        private string launcherType = "DRIVEMANAGER";

        /// <summary>
        /// Constructor for content control
        /// </summary>
        public DriveContentControl()
        {
            // InitializeComponent must run first because the lines below use popups and grids
            // declared in XAML.
            this.InitializeComponent();

            // CreateSubKey opens the key, or creates it when it is absent, so reads with defaults
            // work on a first start.
            regkey = Registry.CurrentUser.CreateSubKey(ApplicationData.RegistryPath);

            // Both popups report selections through Clicked. The main menu handler also receives
            // the synthetic 'launcher_news' selection that init raises.
            mainmenuPopup.setPopup(mainmenuPopupRoot);
            mainmenuPopup.Clicked += this.OnMenuSelection;
            manualPopup.setPopup(manualPopupRoot);
            manualPopup.Clicked += this.OnManualsSelection;
            // The connection indicator stays collapsed until a device plugin shows a page.
            connectionGrid.Visibility = Visibility.Collapsed;

            // Screenshot setup waits for Loaded because Window.GetWindow only finds the host
            // window once the control is part of it.
            this.Loaded += this.OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Registers a screenshot hotkey for the hosting window. Images go to a Screenshots
            // folder in the user's documents, at twice the size and including sub-windows, and the
            // folder is created when needed.
            new ScreenShotSaver(Window.GetWindow(this))
            {
                BasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"Drive Manager\Screenshots"),
                FileBehavior = ScreenShotSaverFileBehavior.CreateDir,
                Filename = "Drive Manager.png",
                Scale = 2,
                ImageBehavior = ScreenShotSaverImageBehavior.IncludeSubWindows,
                SettingsRegistryPath = ApplicationData.RegistryPath
            }.HotkeyPressed += (object sdr, ScreenShotSaverEventArgs args) =>
            {
                e.Handled = false;
            };
        }

        #region init

        /// <summary>
        /// Initializer method for controllers. Inits communication beween GUI and plugins.
        /// </summary>
        /// <remarks>
        /// This method has to be called, before using interface component! 
        /// </remarks>
        /// <param name="parent">Reference to main window controll</param>
        /// <param name="fullscreen">True if the content is shown in fullscreen mode</param>

        public void init(Window parent, bool fullscreen)
        {
            this.fullscreen = fullscreen;

            parentWindow = parent;
            // parent.Closed here and getMainWindow().Closed below refer to the same window, so
            // both OnMainWindowClosed and OnClosed run when it closes.
            parent.Activated += this.OnMainWindowActivated;
            parent.Closed += this.OnMainWindowClosed;
            // User data folder inside the documents folder. CreateDirectory creates it if absent
            // and does nothing if it already exists.
            string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"Drive Manager\");
            Directory.CreateDirectory(dataPath);
            ApplicationData.ApplicationPath = Path.GetFullPath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            launcherData.Add("user_data_dir", dataPath);
            launcherData.Add("app_dir", ApplicationData.ApplicationPath);
            launcherData.Add("registry_path", ApplicationData.RegistryPath);
            // The locale defaults to 'deutsch' or 'english', based on the installed UI culture.
            // The value also names the language file that is loaded further down.
            launcherData.Add("locale", regkey.GetValue("Locale", getDefaultLanguage()).ToString());
            // The scale is stored as a percentage string; for example, '150' becomes 1.5 in the
            // conversion below.
            launcherData.Add("scale", regkey.GetValue("DisplayScale", "100").ToString());
            launcherData.Add("autoopen_expert", regkey.GetValue("AutoOpenExpert", "false").ToString());
            RegistryKey settingsKey = Registry.CurrentUser.CreateSubKey(ApplicationData.RegistryPath + "\\Settings");
            // Every value under the Settings subkey is copied as a string. Add throws if a name
            // equals one of the six keys added above (the comparison is case-sensitive), and that
            // would abort init.
            foreach (var item in settingsKey.GetValueNames())
            {
                launcherData.Add(item, settingsKey.GetValue(item, "").ToString());
            }

            // Only the exact locale 'deutsch' selects German for the control library; any other
            // locale selects English.
            STHControlManager.init(launcherData["locale"] == "deutsch" ? "de" : "en");
            // Convert.ToInt16 throws on a non-numeric or out-of-range scale string. Example: '125'
            // gives 125 / 100.0 = 1.25.
            double diplayScale = Convert.ToInt16(launcherData["scale"]) / 100.0;
            STHControlManager.SCALE = diplayScale;
            // Tag stays null at 100 %, so OnMainWindowSizeChanged skips all transform work. Any
            // other value stores the factor that it applies.
            if (launcherData["scale"] != "100")
            {
                this.Tag = diplayScale;
            }

            // Size changes reapply the scale transform. Closing lets preventClose and queryClose
            // block closing, and Closed disposes the transport server manager.
            getMainWindow().SizeChanged += this.OnMainWindowSizeChanged;
            getMainWindow().Closing += this.OnClosing;
            getMainWindow().Closed += this.OnClosed;

            // Both popups open with their top-left corner at the centre of their buttons; see
            // OnPopupPlacement.
            mainmenuPopupRoot.CustomPopupPlacementCallback = this.OnPopupPlacement;
            manualPopupRoot.CustomPopupPlacementCallback = this.OnPopupPlacement;

            // The touch keyboard follows focus only in fullscreen on touch hardware. The third
            // argument also delivers focus events that were already handled. Plugins can read the
            // outcome from 'touch_input'.
            if ((fullscreen) && (SoftKeyboard.HasTouchInput()))
            {
                getMainWindow().AddHandler(UIElement.GotKeyboardFocusEvent, new RoutedEventHandler(this.OnElementGotKeyboardFocus), true);
                launcherData["touch_input"] = "true";
            }
            else
            {
                launcherData["touch_input"] = "false";
            }

            // The language file is chosen by locale name, for example res\lang\deutsch.xaml. The
            // same dictionary is shared with UITool and the control library, so their lookups find
            // the same strings.
            dict = new ResourceDictionary();
            dict.Source = UITool.getResourceURI("res\\lang\\" + launcherData["locale"] + ".xaml");
            Resources.MergedDictionaries.Add(dict);
            UITool.dict = dict;
            STHControlManager.RESOURCES.MergedDictionaries.Add(dict);

            // Detection rules come from devices.ini in the application folder. One instance serves
            // every connect path, so its getDeviceTypeInfo and deviceInfo always describe the most
            // recent search.
            deviceDetection = new DeviceDetection(Path.Combine(ApplicationData.ApplicationPath, "devices.ini"));

            // The BTLE, Bluetooth and TCP lists must be ready before the first showDeviceWindow,
            // which copies them into the device list window when it creates it.
            initBTLE();
            initBT();
            initTCP();

            // The soft keyboard button is shown only when the setting is exactly the string
            // 'true'.
            bool softkeyboard = regkey.GetValue("SoftKeyboard", "false").ToString() == "true";
            btnSoftkeyBoard.Visibility = softkeyboard ? Visibility.Visible : Visibility.Collapsed;

            // Plugins are loaded from the application folder. Each tool plugin receives this
            // control, through which it can add menu items and read or write launcher data.
            plugins = PluginManager.loadPlugins(launcherData["app_dir"]);

            pluginsV2 = PluginManager.loadPluginsV2(launcherData["app_dir"]);

            toolplugins = ToolPluginManager.loadPlugins(launcherData["app_dir"]);
            foreach (ToolInterface plugin in this.toolplugins)
            {
                plugin.registerTool(this);
            }

            // manuals
            ManualManager.load(Path.Combine(launcherData["app_dir"], "manual\\manual.ini" ), launcherData["locale"]);
            // The manuals button appears only when the loaded manual list is not empty.
            showManualsButton(true);

            // UpdateInterval 1 means daily, 2 weekly and 3 every 30 days; 0 or any other value
            // matches no branch. Example: interval 2 with a last check 8 days ago gives 8 >= 7, so
            // the silent check starts. The day count is truncated, so 23 hours after the last
            // check counts as 0 days.
            int interval = Convert.ToInt16(regkey.GetValue("UpdateInterval", "1"));
            if (interval > 0)
            {
                DateTime lastUpdated = ApplicationData.getLastUpdated();
                int difference = (int)(DateTime.Now - lastUpdated).TotalDays;

                if ((difference >= 1 && interval == 1) || (difference >= 7 && interval == 2) || (difference >= 30 && interval == 3))
                {
                    // The check runs on its own thread with autoStart true, which keeps the 'no
                    // update' message and the error message from showing.
                    Thread updateThread = new Thread(new ParameterizedThreadStart(this.updateCheckThread));
                    updateThread.Start(true);
                }
            }

            // newsShown makes init skip starting the device search at its end. The search then
            // starts when the news page finishes, through OnPluginHandlerFinished.
            bool newsShown = false;
            try
            {
                NewsManager newsManager = new NewsManager(ApplicationData.ApplicationPath, ApplicationData.RegistryPath);
                long latestInstalled = newsManager.getLatestInstalled();
                long lastRead = newsManager.getLastRead();
                // News opens when an installed entry is newer than the last one read. It opens
                // through the same handler as the menu entry, so it runs as a menu page with both
                // running flags set.
                if (latestInstalled > lastRead)
                {
                    newsShown = true;
                    this.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                    {
                        PopupMenu.MainMenuEventArgs args = new PopupMenu.MainMenuEventArgs();
                        args.menuitem = "launcher_news";
                        this.OnMenuSelection(this, args);
                    }));
                }
            }
            catch { }

            // Configuration changes are checked off the UI thread, and only the question window is
            // marshalled back. Confirming starts the updater, with the instance name if there is
            // one, and closes the main window even if starting the updater failed.
            new Thread(() =>
            {
                UpdateManager updateManager = new UpdateManager(ApplicationData.ApplicationPath, launcherData["locale"]);
                bool changesInConfig = updateManager.checkIniFileChanged();

                if (changesInConfig)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        QuestionWindow win = new QuestionWindow();
                        win.Owner = getMainWindow();
                        win.Content = (string)this.FindResource("UPDATE_CONFIG_CHANGED");
                        win.Header = getMainWindow().Title;
                        win.ShowDialog();
                        if (win.WasOK)
                        {
                            try
                            {
                                // Example: an instance name 'B' gives the updater argument
                                // '-startupdate -instance=B', and an empty name gives just
                                // '-startupdate'.
                                string instance = "";
                                if (ApplicationData.InstanceName != "")
                                {
                                    instance = " -instance=" + ApplicationData.InstanceName;
                                }
                                updateManager.startUpdater("-startupdate" + instance);
                            }
                            catch (System.Exception ex)
                            {

                            }

                            getMainWindow().Close();
                        }
                    }));
                }
            }).Start();

            // LockWindow applies only when the host is a MainWindow; other window types ignore the
            // setting.
            if (getMainWindow() is MainWindow)
            {
                ((MainWindow)getMainWindow()).windowHandler.LockWindow = regkey.GetValue("LockWindow", "false").ToString() == "true";
            }

            // A type file in the application folder overrides the default launcher type, and a
            // read error keeps the default. showLauncherType then writes the value back to the
            // same file.
            launcherType = "DRIVEMANAGER";
            if (File.Exists(Path.Combine(launcherData["app_dir"], "DriveManager.type")))
            {
                try
                {
                    launcherType = File.ReadAllText(Path.Combine(launcherData["app_dir"], "DriveManager.type"));
                }
                catch { }
            }
            showLauncherType(launcherType);

            // The finder starts with the Comport setting, or 'AUTO' when none is stored. Its
            // events arrive in OnSerialSearchEvent.
            finder = new SerialDeviceFinder(regkey.GetValue("Comport", "AUTO").ToString());
            finder.searchEvent += this.OnSerialSearchEvent;
            if (!newsShown)
            {

                // Deferred so it runs after init returns. The list first appears in the
                // no-interface state, and the finder's events then update it.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    showDeviceWindow(DeviceWindowState.STATE_NOINTERFACE);
                    finder.startSearch();
                }));
            }
        }

        /// <summary>
        /// Runs on a worker thread. It checks for updates, records the check time and, through the
        /// dispatcher, offers to start the updater. paramObj is a boxed bool: true for the
        /// automatic check from init, which stays silent when nothing is available or the check
        /// fails; false for the menu entry, which reports both outcomes.
        /// </summary>
        private void updateCheckThread(object paramObj)
        {
            System.Threading.Thread.CurrentThread.Name = "UpdateCheckThread";
            bool autoStart = (bool)paramObj;
            try
            {
                UpdateManager updateManager = new UpdateManager(launcherData["app_dir"], launcherData["locale"]);
                bool available = updateManager.checkUpdatesAvailable();
                // The check time is stored only after checkUpdatesAvailable returns. An exception
                // skips it, so the automatic check runs again at the next start.
                ApplicationData.setLastUpdated();
                if (available)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        QuestionWindow win = new QuestionWindow();
                        win.Owner = getMainWindow();
                        win.Content = (string)this.FindResource("UPDATE_AVAILABLE");
                        win.Header = getMainWindow().Title;
                        win.ShowDialog();
                        if (win.WasOK)
                        {
                            try
                            {
                                string instance = "";
                                if (ApplicationData.InstanceName != "")
                                {
                                    instance = " -instance=" + ApplicationData.InstanceName;
                                }
                                updateManager.startUpdater("-startupdate" + instance);
                            }
                            catch (Exception ex)
                            {

                            }

                            // After a confirmed update, the main window closes whether or not the
                            // updater started.
                            getMainWindow().Close();
                        }
                    }));
                }
                else
                {
                    if (!autoStart)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            new MessageWindow()
                            {
                                IconType = MessageWindow.Icon.INFO,
                                Owner = getMainWindow(),
                                Content = (string)this.FindResource("UPDATE_NOT_AVAILABLE"),
                                Header = getMainWindow().Title
                            }
                            .Show();
                        }));
                    }
                }
            }
            catch (Exception exception)
            {
                if (!autoStart)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        new MessageWindow()
                        {
                            IconType = MessageWindow.Icon.ERROR,
                            Owner = getMainWindow(),
                            Content = (string)this.FindResource("UPDATE_ERROR"),
                            Header = getMainWindow().Title
                        }
                        .Show();
                    }));
                }
            }
        }


        /// <summary>
        /// Lists outgoing Bluetooth serial ports once at start-up. The shown address joins the port
        /// and the device address, for example 'COM5: ' followed by the address.
        /// </summary>
        private void initBT()
        {
            foreach (COMPortInfo.Device device in COMPortInfo.getDetailedList())
            {
                if (device.isBluetoothOutgoing)
                {
                    DeviceListWindow.BTDeviceWindowEventArgs args = new DeviceListWindow.BTDeviceWindowEventArgs();
                    args.btName = device.BluetoothName;
                    args.btAddress = device.Name + ": " + device.BluetoothAdress;
                    args.comPort = device.Name;
                    this.btList.Add(args);
                }
            }
        }

        /// <summary>
        /// Connects over a Bluetooth serial port on a worker thread. The finder is stopped and its
        /// port closed first, so the port is free. On success startDeviceConfig takes over the
        /// connection and the connect window; on any failure the port is closed, an error toast is
        /// shown, and the serial search restarts.
        /// </summary>
        private void OnBTConnect(object sender, DeviceListWindow.BTDeviceWindowEventArgs e)
        {
            this.showDeviceWindow(DeviceWindowState.STATE_HIDDEN);
            this.connectWindow = new ConnectWindow(this, this.dict, STHControlManager.SCALE);
            this.connectWindow.ShowConnectDialog("BT");

            try
            {
                Thread thread = new Thread(new ThreadStart(() =>
                {
                    Thread.CurrentThread.Name = "BT Connect";
                    SerialPort port = null;
                    try
                    {
                        if (finder != null)
                        {
                            this.finder.stopSearch();
                            this.finder.closePort();
                        }
                        // Fixed line settings: 115200 baud, 8 data bits, one stop bit, no parity
                        // and no handshake, with DTR and RTS off and 500 ms read and write
                        // timeouts.
                        port = new SerialPort(e.comPort);
                        port.BaudRate = 115200;
                        port.DataBits = 8;
                        port.StopBits = StopBits.One;
                        port.Parity = Parity.None;
                        port.Handshake = Handshake.None;
                        port.DtrEnable = false;
                        port.RtsEnable = false;
                        port.ReadTimeout = 500;
                        port.WriteTimeout = 500;
                        port.Open();
                        if (!port.IsOpen)
                        {
                            throw new Exception("Com port not open!");
                        }
                        // The connection wraps the open port together with the port name and the
                        // address text built in initBT.
                        BTSerialConnection connection = new BTSerialConnection(port, e.comPort, e.btAddress);
                        // search probes the device and fills deviceDetection's type and info. The
                        // queued action reads those values later, on the UI thread.
                        if (deviceDetection.search(connection))
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.showDeviceWindow(DeviceWindowState.STATE_HIDDEN);
                                this.startDeviceConfig(connection, deviceDetection.getDeviceTypeInfo(), deviceDetection.deviceInfo);
                            }));
                        }
                        else
                        {
                            throw new Exception("Connetion error!");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors while closing are ignored, so the UI recovery below always runs.
                        try
                        {
                            if (port != null)
                            {
                                port.Close();
                            }
                        }
                        catch { }
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (this.connectWindow != null)
                            {
                                this.connectWindow.Close();
                                this.connectWindow = null;
                            }

                            MessageToast toast = new MessageToast(this.FindResource("CONNECTION_ERROR").ToString(), this.getMainWindow(), true);
                            toast.Show();
                            this.showDeviceWindow(DeviceWindowState.STATE_NOINTERFACE);
                            if (this.finder != null)
                            {
                                this.finder.startSearch();
                            }
                        }));
                    }
                }));
                // The surrounding try only covers creating and starting the thread. Errors inside
                // the thread are handled by the thread's own catch.
                thread.Start();
            }
            catch (Exception exc)
            { }
        }

        /// <summary>
        /// Same flow as OnBTConnect, but for a transportserver session opened from e.trsID and
        /// e.trsName instead of a serial port.
        /// </summary>
        private void OnTransportserverConnect(object sender, DeviceListWindow.TransportserverDeviceWindowEventArgs e)
        {
            this.showDeviceWindow(DeviceWindowState.STATE_HIDDEN);
            this.connectWindow = new ConnectWindow(this, this.dict, STHControlManager.SCALE);
            this.connectWindow.ShowConnectDialog("TRANSPORTSERVER");

            new Thread(new ThreadStart(() =>
            {
                try
                {
                    Thread.CurrentThread.Name = "Transportserver";

                    if (this.finder != null)
                    {
                        this.finder.stopSearch();
                        this.finder.closePort();
                    }
                    TransportserverConnection connection = new TransportserverConnection(e.trsID, e.trsName);
                    // A failed search closes the connection and goes through the catch, which
                    // brings the device list back.
                    if (deviceDetection.search(connection))
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.currentTransportserverConnection = e;
                            this.showDeviceWindow(DeviceWindowState.STATE_HIDDEN);
                            this.startDeviceConfig(connection, deviceDetection.getDeviceTypeInfo(), deviceDetection.deviceInfo);
                        }));
                    }
                    else
                    {
                        connection.close();
                        throw new Exception("Connection error!");
                    }
                }
                catch (Exception ex)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (this.connectWindow != null)
                        {
                            this.connectWindow.Close();
                            this.connectWindow = null;
                        }
                        MessageToast toast = new MessageToast(this.FindResource("CONNECTION_ERROR").ToString(), this.getMainWindow(), true);
                        toast.Show();
                        this.showDeviceWindow(DeviceWindowState.STATE_NOINTERFACE);
                        if (this.finder != null)
                        {
                            this.finder.startSearch();
                        }
                    }));
                }
            })).Start();
        }

        /// <summary>
        /// Hands a detected device to the device handler plugins and shows the page of the plugin that accepts it.
        /// </summary>
        /// <param name="hardwareConnection"></param>
        /// <param name="device"></param>
        /// <param name="deviceInfo"></param>
        private void startDeviceConfig(IConnection hardwareConnection, DeviceType device, VersionMessage deviceInfo)
        {
            // Picks the connection icon and decides whether the connection counts as serial. BTLE
            // and TCP do not count as serial; BTSERIAL and any other type do, and any other type
            // also keeps the USB icon. Only serial connections take part in the repeat suppression
            // in showDeviceConfigError.
            string connection_image = "connection_usb";
            bool isSerialPort = true;
            if (hardwareConnection.info["DEVICE_TYPE"] == "BTLE")
            {
                connection_image = "connection_bluetooth_le";
                isSerialPort = false;
            }
            else if (hardwareConnection.info["DEVICE_TYPE"] == "BTSERIAL")
            {
                connection_image = "connection_bluetooth";
            }
            else if (hardwareConnection.info["DEVICE_TYPE"] == "TCP")
            {
                connection_image = "connection_wifi";
                isSerialPort = false;
            }
            btnConnection.Source = (ImageSource)this.FindResource(connection_image);
            // Clearing 'reconnect' here means the key must be set again during this session for
            // OnPluginHandlerFinished to connect again.
            if (launcherData.ContainsKey("reconnect"))
            {
                launcherData.Remove("reconnect");
            }
            this.lastDeviceInfo = deviceInfo;

            // The work runs on a foreground thread, so the process stays alive until plugin
            // selection ends. Every step that touches controls goes through the dispatcher.
            new Thread(new ThreadStart(() =>
            {
                Thread.CurrentThread.Name = "DriveManager::startDeviceConfig";
                Thread.CurrentThread.IsBackground = false;
                try
                {
                    // The serial finder is paused while a device is being served.
                    // OnPluginHandlerFinished or the error path restarts it.
                    if (this.finder != null)
                    {
                        this.finder.stopSearch();
                    }

                    // connection may be replaced by a daisy chain wrapper below. The error path
                    // still closes hardwareConnection, the underlying link.
                    IConnection connection = hardwareConnection;

                    string typeString = device.Type;
                    // With connect_daisychain set, the device at that chain position is detected
                    // through the hardware connection and replaces the type and info passed in; if
                    // it is not found the position is forgotten and the error path below runs.
                    if (getData().ContainsKey("connect_daisychain"))
                    {
                        int daisyChain = Convert.ToInt32(getData()["connect_daisychain"]);
                        // The position is parsed from the 'connect_daisychain' data value.
                        // Convert.ToInt32 throws on a non-number, and that also lands in the
                        // catch.
                        connection = new DaisyChainConnection(hardwareConnection, daisyChain);
                        if (deviceDetection.search(connection))
                        {
                            typeString = deviceDetection.getDeviceTypeInfo().Type;
                            deviceInfo = deviceDetection.deviceInfo;
                        }
                        else
                        {
                            launcherData.Remove("connect_daisychain");
                            throw new Exception("No device found at daisy chain position " + daisyChain);
                        }
                    }

                    // The wrapper handed to plugins carries the detected type name, the connection
                    // and the locale.
                    currentConnection = new DeviceInterfaceImplV2();
                    currentConnection.name = typeString;
                    currentConnection.connection = connection;
                    currentConnection.language = launcherData["locale"];
                    this.app_running = false;
                    Exception currentException = null;

                    // Plugins are tried in load order, and the first non-null handler wins. An
                    // online-update exception starts the updater and closes the window, and the
                    // thread ends without the error path. A cancel exception goes straight to the
                    // catch below. Any other exception is remembered (the last one wins) and the
                    // next plugin is tried.
                    foreach (HandlerInterfaceV2 plugin in this.pluginsV2)
                    {
                        try
                        {
                            // Each plugin receives this control as its launcher and the device
                            // wrapper. A returned handler reports Finished later.
                            deviceHandler = plugin.handleDevice(this, currentConnection);
                            if (deviceHandler != null)
                            {
                                break;
                            }
                        }
                        catch (HandlerResultOnlineUpdateException updateException)
                        {
                            try
                            {
                                string instance = "";
                                if (ApplicationData.InstanceName != "")
                                {
                                    instance = " -instance=" + ApplicationData.InstanceName;
                                }

                                new UpdateManager(getData()["app_dir"], getData()["locale"]).startUpdater("-startupdate" + instance);
                            }
                            catch (Exception)
                            {
                            }
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                getMainWindow().Close();
                            }));
                            // return skips both the no-handler branch and the catch, leaving the
                            // connect dialog and the flags as they are while the window closes.
                            return;
                        }
                        catch (HandlerResultCancelException cancelException)
                        {
                            throw cancelException;
                        }
                        catch (Exception exception)
                        {
                            currentException = exception;
                        }
                    }

                    // 'launcher_type' lets a plugin switch the title and logo for the session.
                    // When it is absent, the default type is restored.
                    if (deviceHandler != null)
                    {
                        string launcherType = "DRIVEMANAGER";
                        if (launcherData.ContainsKey("launcher_type"))
                        {
                            launcherType = launcherData["launcher_type"];
                        }
                        this.showLauncherType(launcherType);

                        // While 'connectwindow_stepcount' is set, the connect dialog stays open
                        // for the plugin to drive. OnPluginHandlerFinished clears the key.
                        if (!launcherData.ContainsKey("connectwindow_stepcount"))
                        {
                            if (this.connectWindow != null)
                            {
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    this.connectWindow.Close();
                                    this.connectWindow = null;
                                }));
                            }
                        }

                        // Invoke, unlike BeginInvoke, waits until the page is placed, so
                        // app_running is already set when the check below reads it.
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            // Finished is the only route from a shown page back to the device
                            // search.
                            this.deviceHandler.Finished += this.OnPluginHandlerFinished;

                            UserControl currentWSF = this.deviceHandler.getWindow();
                            string title = this.deviceHandler.getDeviceName();

                            if (currentWSF != null)
                            {
                                this.app_running = true;
                                this.showManualsButton(false);
                                this.connectionGrid.Visibility = Visibility.Visible;
                                showPage(currentWSF, title);
                                return;
                            }
                            // A handler without a page releases the connection. Because the lambda
                            // captures the local variable, setting it to null here keeps the close
                            // below from running a second time.
                            connection.close();
                            connection = null;
                        }));
                    }

                    // No handler, or a handler without a page: the error window shows the
                    // remembered plugin exception, or none for an unsupported device, and the
                    // throw leads to the catch for UI recovery. The catch calls
                    // showDeviceConfigError again with the thrown exception. For a serial
                    // connection the device info now equals lastErrorDeviceInfo, so that call
                    // shows nothing; for BTLE and TCP the check is skipped, so an exception window
                    // follows.
                    if (!this.app_running)
                    {
                        if (connection != null)
                        {
                            connection.close();
                            connection = null;
                        }
                        this.showDeviceConfigError(currentException, device, deviceInfo, isSerialPort);
                        throw new Exception("No device handler found for device");
                    }
                }
                catch (Exception ex)
                {
                    // Undoes everything a session sets. It closes the hardware link and shows the
                    // error, subject to repeat suppression. Then, on the UI thread, it resets the
                    // device list, background, label, flags, manuals button and close
                    // restrictions, and restarts the serial search.
                    if (hardwareConnection != null)
                    {
                        hardwareConnection.close();
                    }
                    this.showDeviceConfigError(ex, device, deviceInfo, isSerialPort);
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (this.connectWindow != null)
                        {
                            this.connectWindow.Close();
                            this.connectWindow = null;
                        }
                        this.showDeviceWindow(DeviceWindowState.STATE_NOINTERFACE);
                        this.windowGrid.Background = new SolidColorBrush(Color.FromRgb(221, 221, 221));
                        this.lblConnectedDevice.Text = "";
                        if (this.finder != null)
                        {
                            this.finder.startSearch();
                        }
                        this.app_running = false;
                        this.plugin_running = false;
                        this.deviceHandler = null;
                        UITool.BringWindowToTop(new WindowInteropHelper(getMainWindow()).Handle);
                        this.showManualsButton(true);
                        this.lblPluginRunning.Visibility = Visibility.Hidden;
                        this.lblPluginRunning.Content = "";
                        this.allowClose();
                    }));
                }
            })).Start();
        }

        /// <summary>
        /// Shows why a device could not be served and remembers its info. For serial connections,
        /// an error with the same device info as the previous error is skipped, so repeated
        /// detections of one device give one window. Without an exception, a package matching the
        /// device type opens an install window, and otherwise an unsupported-device window opens.
        /// With an exception, an exception window opens; if it requests an online update, the
        /// updater starts and the main window closes.
        /// </summary>
        private void showDeviceConfigError(Exception ex, DeviceType device, VersionMessage deviceInfo, bool serialPort)
        {
            bool showWindow = true;
            if (serialPort && (this.lastErrorDeviceInfo != null) && deviceInfo.Equals(this.lastErrorDeviceInfo))
            {
                showWindow = false;
            }
            this.lastErrorDeviceInfo = deviceInfo;

            if (showWindow)
            {
                // Invoke blocks the calling worker thread until the modal window has been closed.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (this.connectWindow != null)
                    {
                        this.connectWindow.Close();
                        this.connectWindow = null;
                    }

                    if (ex == null)
                    {
                        bool uniDevice = true;
                        // A null or empty type skips the package lookup and goes straight to the
                        // unsupported-device window.
                        if (device.Type != null && device.Type != "")
                        {
                            PackageManager packManager = new PackageManager(this.getData()["app_dir"], this.getData()["locale"]);
                            if (packManager.PackagesByDeviceName.ContainsKey(device.Type))
                            {
                                PackageDefinition package = packManager.PackagesByDeviceName[device.Type];
                                PackageInstallForDeviceWindow win = new PackageInstallForDeviceWindow(this.dict, STHControlManager.SCALE, device, deviceInfo, package, this);
                                win.Owner = this.getMainWindow();
                                win.ShowDialog();
                                uniDevice = false;
                            }
                        }
                        if (uniDevice)
                        {
                            UnsupportedDeviceWindow win = new UnsupportedDeviceWindow(this.dict, STHControlManager.SCALE, device, deviceInfo, this);
                            win.Owner = this.getMainWindow();
                            win.ShowDialog();
                        }
                    }
                    else
                    {
                        ExceptionWindow win = new ExceptionWindow(this.dict, STHControlManager.SCALE, device, deviceInfo, ex, this);
                        win.Owner = this.getMainWindow();
                        win.ShowDialog();
                        if (win.OnlineUpdate)
                        {
                            try
                            {
                                string instance = "";
                                if (ApplicationData.InstanceName != "")
                                {
                                    instance = " -instance=" + ApplicationData.InstanceName;
                                }

                                new UpdateManager(getData()["app_dir"], getData()["locale"]).startUpdater("-startupdate" + instance);
                            }
                            catch
                            {
                            }
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.getMainWindow().Close();
                            }));
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Runs when a device plugin, the news or manual page, or a tool page reports Finished. If
        /// 'onlineupdate' is 'true', the updater starts and the window closes. Otherwise the
        /// session state is reset on the UI thread and the device search restarts, possibly
        /// connecting to the last TCP or BTLE device again.
        /// </summary>
        private void OnPluginHandlerFinished(object sender, EventArgs args)
        {
            this.mainMenuItems.Clear();

            // Setting the event to null drops all MainMenuSelection subscribers, so the next
            // plugin has to subscribe again.
            this.MainMenuSelection = null;
            // setData with an empty value removes these keys and raises LauncherDataChanged once
            // per call.
            this.setData("connectwindow_stepcount", "");
            this.setData("connectwindow_step", "");
            this.setData("connectwindow_steptext", "");

            if (this.getData().ContainsKey("onlineupdate") && this.getData()["onlineupdate"] == "true")
            {
                try
                {
                    string instance = "";
                    if (ApplicationData.InstanceName != "")
                    {
                        instance = " -instance=" + ApplicationData.InstanceName;
                    }
                    new UpdateManager(this.getData()["app_dir"], this.getData()["locale"]).startUpdater("-startupdate" + instance);
                }
                catch (Exception exception)
                {

                }
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.getMainWindow().Close();
                }));
            }
            else
            {
                // 'stopconnect' makes the finished device the suppressed one. The serial search
                // then skips it until a different device is found or enough NO_DEVICE events clear
                // the suppression.
                if (this.getData().ContainsKey("stopconnect") && this.getData()["stopconnect"] == "true")
                {
                    this.lastErrorDeviceInfo = this.lastDeviceInfo;
                    this.setData("stopconnect", "");
                }

                // Queued at Loaded priority, so the reset runs after queued work of higher
                // priority, including rendering.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (this.connectWindow != null)
                    {
                        this.connectWindow.Close();
                        this.connectWindow = null;
                    }

                    this.windowGrid.Background = new SolidColorBrush(Color.FromRgb(221, 221, 221));
                    this.lblConnectedDevice.Text = "";

                    if (this.finder != null)
                    {
                        this.finder.startSearch();
                    }

                    this.app_running = false;
                    this.plugin_running = false;
                    this.deviceHandler = null;

                    // Uses the main window's native handle to bring it to the front, above windows
                    // that were open during the page.
                    UITool.BringWindowToTop(new WindowInteropHelper(getMainWindow()).Handle);

                    this.showManualsButton(true);
                    this.lblPluginRunning.Visibility = Visibility.Hidden;
                    this.lblPluginRunning.Content = "";

                    this.allowClose();

                    #region search last device
                    // Without 'reconnect', the device list returns in the no-device state. With
                    // it, the list stays hidden (showDeviceWindow checks the key) while the last
                    // TCP and/or BTLE device is connected again; serial, Bluetooth serial and
                    // transportserver sessions have no reconnect here.
                    if (!launcherData.ContainsKey("reconnect"))
                    {
                        this.showDeviceWindow(DeviceWindowState.STATE_NO_DEVICE);
                    }
                    else
                    {
                        if (this.currentTCPConnection != null)
                        {
                            if (this.finder != null)
                            {
                                this.finder.stopSearch();
                            }
                            this.OnTCPConnect(this, this.currentTCPConnection);
                        }
                        if (this.currentBTLEConnection != null)
                        {
                            if (this.finder != null)
                            {
                                this.finder.stopSearch();
                            }
                            this.OnBTLEConnect(this, this.currentBTLEConnection);
                        }
                    }
                    #endregion
                    // Cleared at once. A successful reconnect stores the entry again when its
                    // detection finishes.
                    this.currentTCPConnection = null;
                    this.currentBTLEConnection = null;
                }), DispatcherPriority.Loaded);
            }
        }

        #endregion
        #region comport

        /// <summary>
        /// Raised by the serial finder. The connection and its port are recorded immediately on the
        /// calling thread, and the state change is applied on the UI thread.
        /// </summary>
        private void OnSerialSearchEvent(object sender, SerialDeviceFinder.DeviceFinderEventArgs e)
        {
            if (e.serialconnection != null)
            {
                this.setData("com_port", e.serialconnection.info["DEVICE_PORT"]);
                this.currentSerialPort = e.serialconnection;
            }

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (e.eventType)
                {
                    case SerialDeviceFinder.EventType.COMPORT_NO_INTERFACE:
                        this.showDeviceWindow(DeviceWindowState.STATE_NOINTERFACE);
                        break;

                    case SerialDeviceFinder.EventType.COMPORT_BUSY:
                        this.showDeviceWindow(DeviceWindowState.STATE_INTERFACEBUSY);
                        break;

                    // NO_DEVICE events while a device is suppressed are counted. Counting up from
                    // zero, the eleventh such event releases the suppression.
                    case SerialDeviceFinder.EventType.NO_DEVICE:
                        this.showDeviceWindow(DeviceWindowState.STATE_NO_DEVICE);
                        if (this.lastErrorDeviceInfo != null)
                        {
                            this.serialNoDeviceCount++;
                            if (this.serialNoDeviceCount > 10)
                            {
                                this.lastErrorDeviceInfo = null;
                            }
                        }
                        break;

                    // A found device equal to the suppressed one is ignored, while a different one
                    // ends the suppression and connects. Example: after device A fails with an
                    // error, A reappearing is skipped; device B connects and clears A.
                    case SerialDeviceFinder.EventType.DEVICE_FOUND:
                        bool showWindow = true;
                        if (this.lastErrorDeviceInfo != null)
                        {
                            if (e.deviceInfo.Equals(this.lastErrorDeviceInfo))
                            {
                                showWindow = false;
                            }
                            else
                            {
                                this.lastErrorDeviceInfo = null;
                            }
                        }
                        if (showWindow)
                        {
                            this.serialNoDeviceCount = 0;
                            this.showDeviceWindow(DeviceWindowState.STATE_HIDDEN);

                            this.connectWindow = new ConnectWindow(this, this.dict, STHControlManager.SCALE);
                            this.connectWindow.ShowConnectDialog("SERIAL");

                            // startDeviceConfig is queued rather than called directly, so the
                            // connect dialog can show first.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.startDeviceConfig(e.serialconnection, e.deviceType, e.deviceInfo);
                            }));
                        }
                        break;
                }
            }));
        }

        #endregion
        #region TCP

        /// <summary>
        /// Reads TCP targets from wifi.enable, one per line as address:port:name; for example,
        /// 'host:5000:Name' gives address 'host', port 5000 and name 'Name'. Blank lines are
        /// skipped. So are lines that do not split into exactly three colon-separated parts, which
        /// includes addresses that contain colons, and lines with a non-numeric port.
        /// </summary>
        private void initTCP()
        {
            if (File.Exists(Path.Combine(ApplicationData.ApplicationPath, "wifi.enable")))
            {
                try
                {
                    var lines = File.ReadAllLines(Path.Combine(ApplicationData.ApplicationPath, "wifi.enable"));
                    this.tcpList = new List<DeviceListWindow.TCPDeviceWindowEventArgs>();
                    foreach (var line in lines)
                    {
                        try
                        {
                            string s = line.Trim();
                            if (s != "")
                            {
                                string[] values = s.Split(new[] { ':' });
                                if (values.Length == 3)
                                {
                                    string ip = values[0].Trim();
                                    string port = values[1].Trim();
                                    string name = values[2].Trim();
                                    DeviceListWindow.TCPDeviceWindowEventArgs e = new DeviceListWindow.TCPDeviceWindowEventArgs();
                                    e.tcpAddress = ip;
                                    e.tcpPort = Convert.ToInt32(port);
                                    e.tcpName = name;
                                    this.tcpList.Add(e);
                                }
                            }
                        }
                        catch { }
                    }
                }
                catch
                {
                    // A failure to read the file drops the whole list, not just one line.
                    this.tcpList = null;
                }
            }
        }

        /// <summary>
        /// Same flow as OnBTConnect, but over TCP. After a successful detection the entry is kept
        /// in currentTCPConnection, so a later reconnect can reuse it.
        /// </summary>
        private void OnTCPConnect(object sender, DeviceListWindow.TCPDeviceWindowEventArgs e)
        {
            this.showDeviceWindow(DeviceWindowState.STATE_HIDDEN);
            this.connectWindow = new ConnectWindow(this, this.dict, STHControlManager.SCALE);
            this.connectWindow.ShowConnectDialog("TCP");

            new Thread(new ThreadStart(() =>
            {
                try
                {
                    Thread.CurrentThread.Name = "TCP";
                    if (this.finder != null)
                    {
                        this.finder.stopSearch();
                        this.finder.closePort();
                    }

                    TCPConnection connection = new TCPConnection(e.tcpAddress, e.tcpPort, e.tcpName);
                    if (deviceDetection.search(connection))
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.currentTCPConnection = e;
                            this.showDeviceWindow(DeviceWindowState.STATE_HIDDEN);
                            this.startDeviceConfig(connection, deviceDetection.getDeviceTypeInfo(), deviceDetection.deviceInfo);
                        }));
                    }
                    else
                    {
                        connection.close();
                        throw new Exception("Connetion error!");
                    }
                }
                catch (Exception ex)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (this.connectWindow != null)
                        {
                            this.connectWindow.Close();
                            this.connectWindow = null;
                        }

                        MessageToast toast = new MessageToast(this.FindResource("CONNECTION_ERROR").ToString(), this.getMainWindow(), true);
                        toast.Show();
                        this.showDeviceWindow(DeviceWindowState.STATE_NOINTERFACE);
                        if (this.finder != null)
                        {
                            this.finder.startSearch();
                        }
                    }));
                }
            })).Start();
        }

        #endregion
        #region BTLE
        /// <summary>
        /// BTLE support is optional: any failure while creating or probing the manager leaves
        /// btleManager null. Scanning starts immediately, and results reach the device list through
        /// OnBTLEScan.
        /// </summary>
        private void initBTLE()
        {
            try
            {
                this.btleManager = BTLELoader.create();
                if (!this.btleManager.isAvailable())
                {
                    throw new Exception("BT not available");
                }

                this.btleManager.ScanEvent += this.OnBTLEScan;
                this.btleManager.scan();
            }
            catch (Exception ex)
            {
                this.btleManager = null;
            }
        }

        /// <summary>
        /// Results that arrive before the device list exists are not kept. After that, each result
        /// is added synchronously on the UI thread.
        /// </summary>
        private void OnBTLEScan(object sender, BTLEEventArgs e)
        {
            if (this.deviceListWindow != null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.deviceListWindow.addBTLE(e.BTLEName, e.BTLEAddressString, e.BTLEAddress);
                }));
            }
        }

        /// <summary>
        /// Connects to a BTLE device on a worker thread with up to five connect passes, then runs
        /// detection like the other connect paths.
        /// </summary>
        private void OnBTLEConnect(object sender, DeviceListWindow.BTLEDeviceWindowEventArgs e)
        {
            this.showDeviceWindow(DeviceWindowState.STATE_HIDDEN);
            this.connectWindow = new ConnectWindow(this, this.dict, STHControlManager.SCALE);
            this.connectWindow.ShowConnectDialog("BTLE");

            try
            {
                new Thread(new ThreadStart(() =>
                {
                    Thread.CurrentThread.Name = "BTLE Connect";
                    IBTLEDevice device = null;
                    try
                    {
                        if (this.finder != null)
                        {
                            this.finder.stopSearch();
                            this.finder.closePort();
                        }

                        // Each pass opens the device and connects, and a non-success result is
                        // retried once inside the catch. An exception in that retry leaves the
                        // loop for the outer catch. The loop repeats only while the result is
                        // ERROR, for at most five passes, with a 500 ms pause after each pass,
                        // including a successful one. Any other non-success result ends the loop
                        // and fails below.
                        BTLEResult result = BTLEResult.ERROR;
                        int count = 5;
                        while ((result == BTLEResult.ERROR) && (count > 0))
                        {
                            try
                            {
                                device = this.btleManager.open(e.btleAddress);
                                result = device.connect("123456");
                                if (result != BTLEResult.SUCCESS)
                                {
                                    throw new Exception("retry");
                                }
                            }
                            catch
                            {
                                device = this.btleManager.open(e.btleAddress);
                                result = device.connect("123456");
                            }
                            count--;
                            Thread.Sleep(500);
                        }
                        if (result == BTLEResult.SUCCESS)
                        {
                            BTLEConnection connection = new BTLEConnection(device, e.btleAddressString, e.btleName);

                            if (deviceDetection.search(connection))
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.currentBTLEConnection = e;
                                    this.showDeviceWindow(DeviceWindowState.STATE_HIDDEN);
                                    this.startDeviceConfig(connection, deviceDetection.getDeviceTypeInfo(), deviceDetection.deviceInfo);
                                }));
                            }
                            else
                            {
                                throw new Exception("Connetion error!");
                            }
                        }
                        else
                        {
                            throw new Exception("Connetion error!");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors while disconnecting are ignored, so the UI recovery always runs.
                        // Only the device opened last is disconnected.
                        try
                        {
                            if (device != null)
                            {
                                device.disconnect();
                            }
                        }
                        catch { }
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (this.connectWindow != null)
                            {
                                this.connectWindow.Close();
                                this.connectWindow = null;
                            }

                            MessageToast toast = new MessageToast(this.FindResource("CONNECTION_ERROR").ToString(), this.getMainWindow(), true);
                            toast.Show();
                            this.showDeviceWindow(DeviceWindowState.STATE_NOINTERFACE);
                            if (this.finder != null)
                            {
                                this.finder.startSearch();
                            }
                        }));
                    }
                })).Start();
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region devicewindow

        /// <summary>
        /// Shows or hides the device list window depending on the connection state.
        /// </summary>
        /// <param name="state"></param>
        private void showDeviceWindow(DeviceWindowState state)
        {
            // A request for the state that is already applied does nothing.
            if (this.comportState != state)
            {
                try
                {
                    // Visible states apply only while no page is running. Otherwise the request is
                    // treated as hidden and recorded as STATE_HIDDEN.
                    if ((state != DeviceWindowState.STATE_HIDDEN) && !this.plugin_running && !this.app_running)
                    {
                        // Created once, on first need. Its TCP and Bluetooth entries are copied at
                        // that moment, so later changes to those lists do not appear.
                        if (this.deviceListWindow == null)
                        {
                            // Whether the transportserver entry is offered depends on the
                            // EnableTransportserverConsole value from the Settings registry key.
                            bool transportserverConsole = false;
                            if (launcherData.ContainsKey("EnableTransportserverConsole") && launcherData["EnableTransportserverConsole"] == "true")
                            {
                                transportserverConsole = true;
                            }
                            this.deviceListWindow = new DeviceListWindow(transportserverConsole, this.dict, this.getMainWindow());
                            this.deviceListWindow.connectBTLE += this.OnBTLEConnect;
                            this.deviceListWindow.connectBT += this.OnBTConnect;
                            this.deviceListWindow.connectTCP += this.OnTCPConnect;
                            this.deviceListWindow.connectTransportserver += this.OnTransportserverConnect;
                            // BTLE is offered only when initBTLE succeeded.
                            this.deviceListWindow.setBTLEAvailable(this.btleManager != null);
                            this.deviceListWindow.Show();
                            if (this.tcpList != null)
                            {
                                foreach (DeviceListWindow.TCPDeviceWindowEventArgs tcp in this.tcpList)
                                {
                                    this.deviceListWindow.addTCP(tcp.tcpName, tcp.tcpAddress, tcp.tcpPort);
                                }
                            }
                            foreach (DeviceListWindow.BTDeviceWindowEventArgs bt in this.btList)
                            {
                                this.deviceListWindow.addBT(bt.btName, bt.btAddress, bt.comPort);
                            }
                        }
                        if (this.deviceListWindow != null)
                        {
                            // NOINTERFACE and INTERFACEBUSY disable the USB entry and set a hint.
                            // NO_DEVICE enables it, with a hint in which $COMPORT$ is replaced by
                            // the last port, for example 'COM3'; with no port yet, the hint is
                            // empty.
                            if (state == DeviceWindowState.STATE_NOINTERFACE)
                            {
                                this.deviceListWindow.setUSBAvailable(false);
                                this.deviceListWindow.setUSBTooltip((string)this.FindResource("CONNECTION_HINT_NOINTERFACE"));
                            }
                            if (state == DeviceWindowState.STATE_INTERFACEBUSY)
                            {
                                this.deviceListWindow.setUSBAvailable(false);
                                this.deviceListWindow.setUSBTooltip((string)this.FindResource("CONNECTION_HINT_DEVICEBUSY"));
                            }
                            if (state == DeviceWindowState.STATE_NO_DEVICE)
                            {
                                this.deviceListWindow.setUSBAvailable(true);
                                string tooltip = "";
                                if (this.currentSerialPort != null)
                                {
                                    tooltip = this.FindResource("CONNECTION_HINT_NODEVICE").ToString().Replace("$COMPORT$", this.currentSerialPort.info["DEVICE_PORT"]);
                                }
                                this.deviceListWindow.setUSBTooltip(tooltip);
                            }
                            // While 'reconnect' is set, the list stays hidden even though the
                            // state is updated.
                            if (!launcherData.ContainsKey("reconnect"))
                            {
                                this.deviceListWindow.Visibility = Visibility.Visible;
                            }
                        }
                        // Collapsing the connection indicator marks that no device session is
                        // shown.
                        this.connectionGrid.Visibility = Visibility.Collapsed;
                        this.comportState = state;
                    }
                    else
                    {
                        if (this.deviceListWindow != null)
                        {
                            this.deviceListWindow.Visibility = Visibility.Hidden;
                        }
                        this.comportState = DeviceWindowState.STATE_HIDDEN;
                    }
                }
                catch { }
            }
        }

        #endregion

        #region menu

        /// <summary>
        /// Rebuilds the main menu on each left click. Plugin entries appear while the device
        /// handler asks for them or while a menu page runs. Launcher entries (news, viewer, tools,
        /// update, package manager and settings) appear only when no page is running. About and
        /// Exit always appear.
        /// </summary>
        private void OnMenuUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.mainmenuPopup.clearItems();

                if ((this.deviceHandler != null && this.deviceHandler.showMainMenuItems()) || this.plugin_running)
                {
                    foreach (KeyValuePair<string, string> pair in this.mainMenuItems)
                    {
                        if (pair.Key != "" && pair.Value != "")
                        {
                            mainmenuPopup.addItem(pair.Key, "  " + pair.Value + "  ");
                        }
                        else if (pair.Key == "" && pair.Value != "")
                        {
                            mainmenuPopup.addSeparator(pair.Value);
                        }
                        else
                        {
                            mainmenuPopup.addSeparator();
                        }
                    }
                    // A separator follows the plugin entries only when there are any.
                    if (this.mainMenuItems.Count != 0)
                    {
                        mainmenuPopup.addSeparator();
                    }
                }
                if (!this.app_running)
                {
                    mainmenuPopup.addItem("launcher_news", "  " + this.FindResource("MENU_NEWS") + "  ");
                    mainmenuPopup.addItem("launcher_viewer", "  " + this.FindResource("MENU_DAVIEWER") + "  ");
                    if (this.toolMenuItems.Count != 0)
                    {
                        mainmenuPopup.addSeparator();
                    }
                    foreach (KeyValuePair<string, string> pair in this.toolMenuItems)
                    {
                        if (pair.Key != "" && pair.Value != "")
                        {
                            mainmenuPopup.addItem(pair.Key, "  " + pair.Value + "  ");
                        }
                        else if (pair.Key == "" && pair.Value != "")
                        {
                            mainmenuPopup.addSeparator(pair.Value);
                        }
                        else
                        {
                            mainmenuPopup.addSeparator();
                        }
                    }
                    mainmenuPopup.addSeparator();
                    mainmenuPopup.addItem("launcher_update", "  " + this.FindResource("MENU_ONLINEUPDATE") + "  ");
                    mainmenuPopup.addItem("launcher_packagemanager", "  " + this.FindResource("MENU_PACKAGEMANAGER") + "  ");
                    mainmenuPopup.addSeparator();
                    mainmenuPopup.addItem("launcher_settings", "  " + this.FindResource("MENU_SETTINGS") + "  ");
                }


                mainmenuPopup.addSeparatorBold();
                // Resource keys are built from the launcher type; for example, 'DRIVEMANAGER'
                // gives MENU_DRIVEMANAGER_INFO. FindResource throws when a type has no matching
                // key.
                string infoMenu = "MENU_" + this.launcherType + "_INFO";

                mainmenuPopup.addItem("launcher_about", "  " + this.FindResource(infoMenu) + "  ");
                string exitMenu = "MENU_" + this.launcherType + "_EXIT";
                mainmenuPopup.addItem("launcher_exit", "  " + this.FindResource(exitMenu) + "  ");

                mainmenuPopup.open();
            }
        }

        /// <summary>
        /// Global handler for pressing menu buttons.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnMenuSelection(object sender, PopupMenu.MainMenuEventArgs args)
        {
            // The built-in keys below are tested one after another without else, so after any of
            // them the tool plugins and the MainMenuSelection subscribers still receive the key.
            UserControl wsf = null;
            string wsfTitle = "";
            // OnClosing can cancel this close, and the rest of this handler runs either way.
            if (args.menuitem == "launcher_exit")
            {
                this.getMainWindow().Close();
            }

            // The news and manual pages report Finished into the same path as device plugins.
            if (args.menuitem == "launcher_news")
            {
                wsf = new NewsPage(this.dict, this.launcherData["locale"]);
                ((NewsPage)wsf).Finished += this.OnPluginHandlerFinished;
            }
            if (args.menuitem == "launcher_manual")
            {
                wsf = new ManualPage(this.dict, this.launcherData["locale"]);
                ((ManualPage)wsf).Finished += this.OnPluginHandlerFinished;
            }
            if (args.menuitem == "launcher_viewer")
            {
                // The viewer is started through the shell, from the application folder and with it
                // as working directory. A failure to start is not caught here.
                new Process()
                {
                    StartInfo =
                    {
                        UseShellExecute = true,
                        CreateNoWindow = true,
                        FileName = Path.Combine(this.launcherData["app_dir"], "DriveAssistantViewer.exe"),
                        WorkingDirectory = this.launcherData["app_dir"]
                    }
                }.Start();
            }
            if (args.menuitem == "launcher_settings")
            {
                // Settings are loaded from the registry into the dialog. After the dialog closes,
                // every value is written back, whether or not anything changed.
                this.settingsWindow = new SettingsWindow(this.dict, STHControlManager.SCALE);
                this.settingsWindow.Language = this.launcherData["locale"];
                this.settingsWindow.Update = Convert.ToInt16(regkey.GetValue("UpdateInterval", "1"));
                this.settingsWindow.Scaling = Convert.ToInt16(regkey.GetValue("DisplayScale", "100"));
                this.settingsWindow.Fullscreen = regkey.GetValue("Fullscreen", "false").ToString() == "true";
                this.settingsWindow.LockWindow = regkey.GetValue("LockWindow", "false").ToString() == "true";
                this.settingsWindow.SoftKeyboard = regkey.GetValue("SoftKeyboard", "false").ToString() == "true";
                this.settingsWindow.AutoOpenExpert = regkey.GetValue("AutoOpenExpert", "false").ToString() == "true";
                this.settingsWindow.COMPort = regkey.GetValue("Comport", "").ToString();
                this.settingsWindow.Owner = this.getMainWindow();

                // These values are taken before the dialog opens and decide afterwards whether the
                // window must be rebuilt.
                bool oldFullscreen = this.settingsWindow.Fullscreen;
                int oldScale = this.settingsWindow.Scaling;

                this.settingsWindow.ShowDialog();

                // Booleans are stored as the strings 'true' and 'false', which is what the reads
                // compare against.
                regkey.SetValue("Fullscreen", (this.settingsWindow.Fullscreen ? "true" : "false"));
                regkey.SetValue("LockWindow", (this.settingsWindow.LockWindow ? "true" : "false"));
                regkey.SetValue("AutoOpenExpert", (this.settingsWindow.AutoOpenExpert ? "true" : "false"));
                regkey.SetValue("Locale", this.settingsWindow.Language);
                regkey.SetValue("SoftKeyboard", (this.settingsWindow.SoftKeyboard ? "true" : "false"));
                regkey.SetValue("DisplayScale", this.settingsWindow.Scaling.ToString());
                regkey.SetValue("UpdateInterval", this.settingsWindow.Update.ToString());
                regkey.SetValue("Comport", this.settingsWindow.COMPort.ToString());
                // Only autoopen_expert is refreshed in launcherData right away; locale and scale
                // change there only in the rebuild branch.
                launcherData["autoopen_expert"] = regkey.GetValue("AutoOpenExpert", "false").ToString();

                if (this.getMainWindow() is MainWindow)
                {
                    ((MainWindow)this.getMainWindow()).windowHandler.LockWindow = this.settingsWindow.LockWindow;
                }

                // A change of language, fullscreen or scale needs a fresh window: the search
                // stops, this window closes, and a new window of the chosen kind is shown modally,
                // which blocks this handler until that window closes. Other changes apply in
                // place, and here only the soft keyboard button is updated.
                if
                (
                    (this.launcherData["locale"] != this.settingsWindow.Language) ||
                    (oldFullscreen != this.settingsWindow.Fullscreen) ||
                    (oldScale != this.settingsWindow.Scaling)
                )
                {
                    this.launcherData["scale"] = this.settingsWindow.Scaling.ToString();
                    this.launcherData["locale"] = this.settingsWindow.Language;
                    if (this.finder != null)
                    {
                        this.finder.stopSearch();
                        this.finder = null;
                    }
                    this.getMainWindow().Close();
                    // The fullscreen choice is read back from the registry value that was just
                    // written.
                    if (regkey.GetValue("Fullscreen", "false").ToString() == "true")
                    {
                        FullscreenWindow window = new FullscreenWindow();
                        window.ShowDialog();
                    }
                    else
                    {
                        MainWindow window = new MainWindow();
                        window.ShowDialog();
                    }
                }
                else
                {
                    this.btnSoftkeyBoard.Visibility = this.settingsWindow.SoftKeyboard ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            if (args.menuitem == "launcher_update")
            {
                // Manual check: autoStart is false, so both 'no update' and errors are reported.
                Thread updateThread = new Thread(new ParameterizedThreadStart(this.updateCheckThread));
                updateThread.Start(false);
            }
            if (args.menuitem == "launcher_packagemanager")
            {
                try
                {
                    string instance = "";
                    if (ApplicationData.InstanceName != "")
                    {
                        instance = " -instance=" + ApplicationData.InstanceName;
                    }

                    // Starts the updater in package manager mode, then closes this window even if
                    // the start failed.
                    new UpdateManager(this.launcherData["app_dir"], this.launcherData["locale"]).startUpdater("-packagemanager" + instance);
                }
                catch (Exception exception)
                {
                }
                this.getMainWindow().Close();
            }
            if (args.menuitem == "launcher_about")
            {
                // The build time is read from the executing assembly's file; see getBuildDate.
                DateTime buildTime = this.getBuildDate(Assembly.GetExecutingAssembly());
                new AboutWindow(this.getData(), this.dict, buildTime.ToString("dd.MM.yyyy, HH:mm"), STHControlManager.SCALE)
                {
                    Owner = this.getMainWindow()
                }.ShowDialog();
            }

            // Each tool plugin is asked in turn, and the first non-null result stops the loop. A
            // result without a window sets wsf to null, which also drops a news or manual page
            // created above. A result with a window hides contentGrid and reports Finished to
            // OnPluginHandlerFinished.
            foreach (ToolInterface tool in this.toolplugins)
            {
                ToolResultInterface result = tool.handle(args.menuitem);
                if (result != null)
                {
                    wsf = result.getWindow();
                    wsfTitle = result.getName();
                    if (wsf == null)
                    {
                        break;
                    }

                    this.contentGrid.Visibility = Visibility.Collapsed;
                    result.Finished += this.OnPluginHandlerFinished;
                    break;
                }
            }
            currentWSF = wsf;
            // A page opened from the menu pauses the serial search and frees its port, sets both
            // running flags and hides the device list until the page finishes.
            if (currentWSF != null)
            {
                if (this.finder != null)
                {
                    this.finder.stopSearch();
                    this.finder.closePort();
                }
                this.app_running = true;
                this.plugin_running = true;
                this.lblPluginRunning.Visibility = Visibility.Visible;
                this.lblPluginRunning.Content = wsfTitle;
                this.showManualsButton(false);
                this.showDeviceWindow(DeviceWindowState.STATE_HIDDEN);
                this.showPage(currentWSF, wsfTitle);
            }

            // Subscribers receive every selection, including the launcher's own keys.
            if (MainMenuSelection != null)
            {
                MenuEventArgs args1 = new MenuEventArgs();
                args1.selectedKey = args.menuitem;
                MainMenuSelection(this, args1);
            }
        }



        /// <summary>
        /// Rebuilds the manuals menu from ManualManager on each left click. Separator items become
        /// labelled separators, and manual items become entries keyed by their file path.
        /// </summary>
        private void OnManualsUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                manualPopup.clearItems();
                foreach (ManualManager.Item item in ManualManager.getList())
                {
                    if (item is ManualManager.SeparatorItem)
                    {
                        manualPopup.addSeparator("  " + item.text + "   ");
                    }
                    else if (item is ManualManager.ManualItem)
                    {
                        manualPopup.addItem(((ManualManager.ManualItem)item).manualFile, "       " + item.text + "   ");
                    }
                }
                manualPopup.open();
            }
        }

        private void OnManualsSelection(object sender, PopupMenu.MainMenuEventArgs args)
        {
            try
            {
                // The key is a path relative to the application folder; Path.Combine returns it
                // unchanged when it is absolute.
                string path = Path.Combine(launcherData["app_dir"], args.menuitem);
                // Shell execution opens the file in its registered viewer.
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                // Any failure to open, such as a missing file, shows a modal error window.
                MessageWindow win = new MessageWindow();
                win.IconType = MessageWindow.Icon.ERROR;
                win.Header = (string)this.FindResource("MANUAL_OPEN_FAILED_TITLE");
                win.Content = (string)this.FindResource("MANUAL_OPEN_FAILED_TEXT");
                win.Owner = Window.GetWindow(this);
                win.ShowDialog();
            }
        }

        /// <summary>
        /// The manuals button is also hidden when no manuals are configured, whatever visible says.
        /// </summary>
        private void showManualsButton(bool visible)
        {
            if (visible && !ManualManager.isEmpty())
            {
                this.manualGrid.Visibility = Visibility.Visible;
                this.btnManuals.Visibility = Visibility.Visible;
                this.lblManuals.Visibility = Visibility.Visible;
            }
            else
            {
                this.manualGrid.Visibility = Visibility.Collapsed;
                this.btnManuals.Visibility = Visibility.Collapsed;
                this.lblManuals.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region softkeyboard

        private void OnSoftKeyboardButtonPressed(object sender, EventArgs e)
        {
            this.softKeyboard.ShowTouchKeyboard(true);
        }

        #endregion

        #region events

        /// <summary>
        /// Stops the serial search, closes a settings window that is still open and closes the last
        /// device connection, ignoring errors from that close.
        /// </summary>
        private void OnMainWindowClosed(object sender, EventArgs e)
        {
            if (this.finder != null)
            {
                this.finder.stopSearch();
            }
            if (this.settingsWindow != null)
            {
                this.settingsWindow.Close();
                this.settingsWindow = null;
            }
            if (this.currentConnection != null)
            {
                try
                {
                    this.currentConnection.connection.close();
                }
                catch { }
            }
        }

        /// <summary>
        /// In fullscreen, every activation reapplies the scale transform in the same way a size
        /// change does.
        /// </summary>
        private void OnMainWindowActivated(object sender, EventArgs e)
        {
            if (this.fullscreen)
            {
                this.OnMainWindowSizeChanged(sender, e);
            }
        }

        /// <summary>
        /// Scales windowGrid by the Tag factor around its top-left corner. The transform is first
        /// removed and the grid laid out at its natural size. The grid is then sized to actual size
        /// divided by the scale, so that after scaling it covers the same area.
        /// </summary>
        private void OnMainWindowSizeChanged(object sender, EventArgs e)
        {
            if (this.Tag != null)
            { // display scale
                this.windowGrid.RenderTransform = null;
                this.windowGrid.Width = double.NaN;
                this.windowGrid.Height = double.NaN;
                this.windowGrid.Margin = new Thickness(0);
                this.windowGrid.UpdateLayout();
                double scale = (double)this.Tag;
                ScaleTransform transform1 = new ScaleTransform(scale, scale, 0, 0);
                this.windowGrid.RenderTransform = transform1;
                // Example: scale 1.5 with an actual width of 1200 gives Width 800. ActualWidth
                // still reads 1200 until the next layout pass, so the left margin becomes -(1200 -
                // 800) = -400.
                this.windowGrid.Width = this.windowGrid.ActualWidth / scale;
                this.windowGrid.Height = this.windowGrid.ActualHeight / scale;
                this.windowGrid.Margin = new Thickness(-(this.windowGrid.ActualWidth - this.windowGrid.Width), -(this.windowGrid.ActualHeight - this.windowGrid.Height), 0, 0);
            }
        }

        #endregion

        /// <summary>
        /// Shows a specific window in device content window.
        /// </summary>
        /// <param name="page"></param>
        /// <param name="title"></param>
        public void showPage(UserControl page, string title)
        {
            // A null page is ignored. The page fills windowGrid except its top 39 units and hides
            // contentGrid.
            if (page != null)
            {
                this.currentWSF = page;
                this.currentWSF.HorizontalAlignment = HorizontalAlignment.Stretch;
                this.currentWSF.VerticalAlignment = VerticalAlignment.Stretch;
                this.currentWSF.Margin = new Thickness(0, 39, 0, 0);
                this.currentWSF.Height = double.NaN;
                this.currentWSF.Width = double.NaN;

                this.contentGrid.Visibility = Visibility.Collapsed;
                this.windowGrid.Children.Add(this.currentWSF);

                // A non-empty title goes into the header label and switches the background to
                // blue. The finish and error paths restore the grey background.
                if (title != null && title != "")
                {
                    this.lblConnectedDevice.Text = title;
                    this.windowGrid.Background = new SolidColorBrush(Color.FromArgb(255, 130, 187, 236));
                }
            }
        }

        #region LauncherInterface

        public event EventHandler<MenuEventArgs> MainMenuSelection;

        public event EventHandler LauncherDataChanged;

        /// <summary>
        /// Returns the live dictionary, so changes made through it take effect without setData and
        /// without raising LauncherDataChanged.
        /// </summary>
        public Dictionary<string, string> getData()
        {
            return launcherData;
        }

        /// <summary>
        /// An empty value deletes the key, and any other value replaces it. A null value is stored
        /// as null, since only the empty string deletes. LauncherDataChanged fires on every call,
        /// even when nothing changed.
        /// </summary>
        public void setData(string key, string value)
        {
            if (value == "")
            {
                launcherData.Remove(key);
            }
            else
            {
                launcherData.Remove(key);
                launcherData.Add(key, value);
            }
            if (LauncherDataChanged != null)
            {
                this.LauncherDataChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Duplicate keys are allowed; removeMainMenuItem removes only the first entry with a given
        /// key.
        /// </summary>
        public void addMainMenuItem(string key, string text)
        {
            mainMenuItems.Add(new KeyValuePair<string, string>(key, text));
        }

        public void removeMainMenuItem(string key)
        {
            try
            {
                // Breaking right after Remove keeps the enumerator from moving on over the changed
                // list.
                foreach (KeyValuePair<string, string> pair in mainMenuItems)
                {
                    if (pair.Key == key)
                    {
                        mainMenuItems.Remove(pair);
                        break;
                    }
                }
            }
            catch { }
        }

        public void addToolMenuItem(string key, string text)
        {
            toolMenuItems.Add(new KeyValuePair<string, string>(key, text));
        }

        public void removeToolMenuItem(string key)
        {
            try
            {
                foreach (KeyValuePair<string, string> pair in toolMenuItems)
                {
                    if (pair.Key == key)
                    {
                        toolMenuItems.Remove(pair);
                        break;
                    }
                }
            }
            catch { }
        }

        public Window getMainWindow()
        {
            return this.parentWindow;
        }

        /// <summary>
        /// Only the latest hint is kept, and allowClose clears it.
        /// </summary>
        public void preventClose(string hint)
        {
            noCloseHint = hint;
        }

        public void queryClose(string question)
        {
            this.noCloseQuestion = question;
        }

        /// <summary>
        /// The finish and error paths call this, so close restrictions set during a session end
        /// with it.
        /// </summary>
        public void allowClose()
        {
            this.noCloseHint = null;
            this.noCloseQuestion = null;
        }

        #endregion

        #region internals
        /// <summary>
        /// An installed UI culture starting with 'de', such as de-AT, gives 'deutsch'; anything
        /// else gives 'english'.
        /// </summary>
        private string getDefaultLanguage()
        {
            string lang = "english";
            if (CultureInfo.InstalledUICulture.Name.StartsWith("de"))
            {
                lang = "deutsch";
            }
            return lang;
        }

        /// <summary>
        /// Shows the touch keyboard when a TextBox receives focus and hides it otherwise. A TextBox
        /// whose parent is a Grid inside a control whose type is named NumberBox first gets a
        /// numeric input scope.
        /// </summary>
        private void OnElementGotKeyboardFocus(object sender, RoutedEventArgs args)
        {
            object element = FocusManager.GetFocusedElement(this.getMainWindow());
            if (element is TextBox)
            {
                object parent = ((TextBox)element).Parent;
                if ((parent is Grid) && ((Grid)parent).Parent.GetType().Name == "NumberBox")
                {
                    InputScope scope = new InputScope();
                    scope.Names.Add(new InputScopeName(InputScopeNameValue.Number));
                    ((TextBox)element).InputScope = scope;
                }
                this.softKeyboard.ShowTouchKeyboard(false);
            }
            else
            {
                this.softKeyboard.HideTouchKeyboard();
            }
        }

        /// <summary>
        /// Places the popup's top-left corner at the centre of its target, for example at (40, 20)
        /// for an 80 by 40 button.
        /// </summary>
        private System.Windows.Controls.Primitives.CustomPopupPlacement[] OnPopupPlacement(Size popupSize, Size targetSize, Point offset)
        {
            CustomPopupPlacement placement1 = new CustomPopupPlacement(new Point(targetSize.Width / 2, targetSize.Height / 2), PopupPrimaryAxis.None);
            return new CustomPopupPlacement[] { placement1 };
        }

        private void OnCloseButtonPressed(object sender, EventArgs e)
        {
            this.getMainWindow().Close();
        }
        #endregion

        /// <summary>
        /// Window status for device connection.
        /// </summary>
        private enum DeviceWindowState
        {
            /// <summary>
            /// STATE_HIDDEN is 0, so it is the default value of comportState.
            /// </summary>
            STATE_HIDDEN = 0,
            STATE_NOINTERFACE = 1,
            STATE_INTERFACEBUSY = 2,
            STATE_NO_DEVICE = 3
        }

        /// <summary>
        /// Builds the connection statistics tooltip when it opens, from the connection type, its
        /// address fields and the byte counters. The type name comes from the key
        /// CONNECTION_STATISTICS_ plus DEVICE_TYPE, for example CONNECTION_STATISTICS_TCP. Without
        /// a current connection, the previous tooltip, if any, stays.
        /// </summary>
        private void OnBtnConnectionTooltipOpening(object sender, ToolTipEventArgs e)
        {
            string title = this.FindResource("CONNECTION_STATISTICS_TITLE").ToString();
            if (this.currentConnection != null && this.currentConnection.connection is IConnection)
            {
                IConnection connection = (IConnection)this.currentConnection.connection;
                string text =
                    this.FindResource("CONNECTION_STATISTICS_TEXT_TYPE")?.ToString() +
                    " " + this.FindResource("CONNECTION_STATISTICS_" + connection.info["DEVICE_TYPE"]).ToString();
                if (connection.info["DEVICE_TYPE"] == "SERIAL")
                {
                    text += "\n" +
                    this.FindResource("CONNECTION_STATISTICS_TEXT_USBPORT")?.ToString() +
                    " " + connection.info["DEVICE_PORT"];
                }
                // Bluetooth serial reuses the USB port label but shows the device address.
                if (connection.info["DEVICE_TYPE"] == "BTSERIAL")
                {
                    text += "\n" +
                    this.FindResource("CONNECTION_STATISTICS_TEXT_USBPORT")?.ToString() +
                    " " + connection.info["DEVICE_ADDRESS"];
                }
                if (connection.info["DEVICE_TYPE"] == "BTLE")
                {
                    text += "\n" +
                    this.FindResource("CONNECTION_STATISTICS_TEXT_ADDRESS")?.ToString() +
                    " " + connection.info["DEVICE_ADDRESS"];
                }
                if (connection.info["DEVICE_TYPE"] == "TCP")
                {
                    text += "\n" +
                    this.FindResource("CONNECTION_STATISTICS_TEXT_ADDRESS")?.ToString() +
                    " " + connection.info["DEVICE_ADDRESS"] +
                    ":" + connection.info["DEVICE_PORT"];
                }
                text +=
                    "\n" +
                    this.FindResource("CONNECTION_STATISTICS_TEXT_RECEIVED")?.ToString() +
                    " " + connection.bytesReceived.ToString() + " Bytes";
                text +=
                    "\n" +
                    this.FindResource("CONNECTION_STATISTICS_TEXT_SEND")?.ToString() +
                    " " + connection.bytesSend.ToString() + " Bytes";
                ToolTip tooltip = FenroNor.util.UITool.createTooltip(text, title, "", 220);
                tooltip.MaxWidth = 400;
                this.btnConnection.ToolTip = tooltip;
            }
        }
        /// <summary>
        /// Both checks can run. A hint cancels at once and shows a non-modal message; a question is
        /// then still asked, and confirming it does not undo the cancel set by the hint.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (this.noCloseHint != null)
            {
                MessageWindow win = new MessageWindow();
                {
                    win.IconType = MessageWindow.Icon.INFO;
                    win.Owner = this.getMainWindow();
                    win.Content = this.noCloseHint;
                    win.Header = this.getMainWindow().Title;
                }
                win.Show();
                e.Cancel = true;
            }
            if (this.noCloseQuestion != null)
            {
                QuestionWindow win = new QuestionWindow();
                win.Owner = this.getMainWindow();
                win.Content = this.noCloseQuestion;
                win.Header = this.getMainWindow().Title;
                win.ShowDialog();
                if (!win.WasOK)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Disposes the transport server manager once the window has closed.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            DriveManager.communication.transportserver.TransportServerManager.dispose();
        }

        /// <summary>
        /// Reads the first 2048 bytes of the assembly file and takes the 32-bit value at byte 60 as
        /// an offset. It then reads the 32-bit value at that offset plus 8 as seconds since 1970.
        /// If the offset plus 12 is beyond 2048, BitConverter throws.
        /// </summary>
        public DateTime getBuildDate(Assembly assembly)
        {
            string filePath = assembly.Location;
            byte[] buffer = new byte[2048];
            Stream stream = null;

            try
            {
                stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                stream.Read(buffer, 0, 2048);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            int i = BitConverter.ToInt32(buffer, 60);
            int secondsSince1970 = BitConverter.ToInt32(buffer, i + 8);
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(secondsSince1970);
            // Only whole hours of the current zone's offset are added, so a +5:30 zone adds 5
            // hours. The offset is looked up for the build time, so the daylight saving rule at
            // that date applies.
            dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);
            return dt;
        }

        /// <summary>
        /// Stores the type and updates the title, logo and window title on the UI thread. Invoke
        /// waits there, so the call also works from worker threads. The type is then written to the
        /// type file, so the next start uses it; write errors are ignored. Any type other than
        /// DRIVEMANAGER selects the alternative title and logo.
        /// </summary>
        public void showLauncherType(string type)
        {
            this.launcherType = type;
            this.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                new Action(() =>
                {
                    if (this.launcherType == "DRIVEMANAGER")
                    {
                        this.applicationTitle.Text = "Drive Manager";
                        this.logo.Source = (ImageSource)this.FindResource("driveassistant_logo");
                    }
                    else
                    {
                        this.applicationTitle.Text = "Device Manager";
                        this.logo.Source = (ImageSource)this.FindResource("devicemanager_logo");
                    }
                    Window.GetWindow(this).Title = this.applicationTitle.Text;
                })
            );
            try
            {
                File.WriteAllText(Path.Combine(this.launcherData["app_dir"], "DriveManager.type"), type);

            }
            catch
            {
            }
        }
    }
}
