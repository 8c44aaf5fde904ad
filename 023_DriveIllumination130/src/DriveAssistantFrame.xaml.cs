/*
 * Hosts the device configuration UI as a WPF control. The constructor registers data providers and
 * shared resources. connect() builds the toolbar pages and launcher menu entries on the calling
 * thread, then starts a worker thread that subscribes to device and DigiLED events, reads version,
 * configuration and status, and polls status every 200 ms while the device reports connected.
 * Device events can arrive off the UI thread, so handlers route UI changes through
 * Dispatcher.BeginInvoke. Pages are shown through switchTo(PageInterface), which picks the easy or
 * expert view from expertActive and the type of the content currently shown.
 */
using DriveIllumination_1_7_1.pages.debug;
using DriveIllumination_1_7_1.pages.digiled;
using DriveIllumination_1_7_1.pages.digiled.function.management;
using DriveIllumination_1_7_1.pages.digiled.provider;
using DriveIllumination_1_7_1.pages.firmwareupdate;
using DriveIllumination_1_7_1.pages.function;
using DriveIllumination_1_7_1.pages.information;
using DriveIllumination_1_7_1.pages.led;
using DriveIllumination_1_7_1.pages.misc;
using DriveIllumination_1_7_1.communication;
using DriveIllumination_1_7_1.communication.messages;
using DriveIllumination_1_7_1.pages;
using DriveIllumination_1_7_1.util;
using Launcher;
using Launcher.Communication;
using DriveAssistant_2_0_1.util;
using DriveIllumination_Dispatcher.communication.messages;
using DriveIllumination_Dispatcher.util;
using FenroNor.util;
using Microsoft.Win32;
using STHControlManager = FenroNor.component.VALLATECControlManager;
using FenroNor.component;
using FenroNor.component.data.provider;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DriveAssistant_2_0_1.pages;

namespace DriveIllumination_1_7_1
{
	/// <summary>
	/// Interaction logic for DriveAssistantFrame.xaml
	/// </summary>
	public partial class DriveIlluminationFrame : UserControl, PageSwitchInterface
	{
		/// <summary>
		/// Raised by switchTo(UserControl) each time a non-null page is placed in the content
		/// panel, with that page in the args.
		/// </summary>
		public event EventHandler<PageSwitchEventArgs> PageChanged;
		/// <summary>
		/// Created on first use, when Ctrl is held during a special selection of the info entry,
		/// and reused after that.
		/// </summary>
		DebugInformation debugInfo;
		/// <summary>
		/// Filled by init in toolbar order, so index 0 is the information page; startup and
		/// reset-to-default rely on that when they call switchTo(pages[0]).
		/// </summary>
		List<PageInterface> pages = new List<PageInterface>();
		/// <summary>
		/// Status is polled over and over, but OnStatusDataAvailable checks for a firmware update
		/// only on the first status message; this flag marks that it has happened.
		/// </summary>
		bool firstStatusInfoReceived;
		/// <summary>
		/// Read by switchTo(PageInterface) to decide whether to keep the expert view. Only
		/// showExpertSwitch sets it.
		/// </summary>
		bool expertActive;

		public DriveIlluminationFrame()
		{
			InitializeComponent();

			// 30000 is in milliseconds, so tooltips stay up for 30 s. OverrideMetadata throws if
			// the same type is overridden a second time, and the empty catch absorbs that when the
			// control is built again.
			try
			{
				// increase tooltip display time
				ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject),
					new FrameworkPropertyMetadata(30000));
			}
			catch
			{ } // keep running if setting the tooltip failes for some reason

			// register the data providers
			DataProvider.addProvider(new StandardProvider());
			// All providers are registered here in the constructor, before connect() creates the
			// pages.
			DataProvider.addProvider(new DigiLEDDataProvider());
			DataProvider.addProvider(new DigiLEDDataProviderCommon());
			DataProvider.addProvider(new DigiLEDDataProviderSystem());
			// These are static settings on the control manager. They take the device's resource
			// dictionary and scale.
			STHControlManager.RESOURCES = DeviceInterface.dict;
			STHControlManager.SCALE = DeviceInterface.scale;

			// Merging the device dictionary lets this control's FindResource calls for strings
			// such as TOOLTIP_SAVESETTINGS resolve.
			Resources.MergedDictionaries.Add(DeviceInterface.dict);

			modePopup.setPopup(modePopupRoot);
			// The popup is bound to its root element first; selections then go to
			// OnModeMenuSelection.
			modePopup.Clicked += OnModeMenuSelection;

			MouseHook.enable();
			// Stays hidden until connectThread finds the device still connected after the first
			// reads.
			Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Runs from connect() on the UI thread. Each call appends the toolbar entries, pages,
		/// tooltips and launcher menu items again.
		/// </summary>
		void init()
		{
			toolbar.SelectionChanged += OnToolbarSelectionChanged;
			toolbar.SpecialSelection += OnToolbarSpecialSelectionChanged;
			// The sidebar column starts collapsed and is widened only when a page supplies a
			// sidebar.
			splitGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);

			// The information page must be added first, because pages[0] is used as the home page.
			addPage(new InformationPage(this));
			toolbar.addSeparator();
			addPage(new MiscPage(this));
			addPage(new FunctionPage(this));
			addPage(new LEDPage(this));
			addPage(new DigiLEDPage(this));
			toolbar.addSeparator();
			addPage(new FirmwareUpdatePage());

			// Sets the toolbar highlight and the displayed content together so the two match.
			toolbar.selectedID = "PAGE_INFO";
			switchTo(pages[0]);

			// setup clickable elements
			save.ToolTip = UITool.createTooltip(FindResource("TOOLTIP_SAVESETTINGS") as string, "", "", 220);
			saveNeeded.ToolTip = UITool.createTooltip(FindResource("TOOLTIP_SAVESETTINGS") as string, "", "", 220);
			// The unsaved-changes marker starts hidden. OnSystemConfigurationChanged shows it when
			// either configuration differs.
			saveNeeded.Visibility = Visibility.Hidden;
			disconnect.ToolTip = UITool.createTooltip(FindResource("TOOLTIP_DISCONNECT") as string, "", "", 220);

			//main menu entries
			string tabit1 = "  ";
			// Entries with an empty key and the shorter indent act as group headers. Because their
			// key lacks the "device_" prefix, OnMainMenuSelection ignores them.
			string tabit2 = "   ";
			DeviceInterface.launcher.addMainMenuItem("", tabit1 + (string)FindResource("MENU_DEVICE"));
			DeviceInterface.launcher.addMainMenuItem("device_restart", tabit2 + (string)FindResource("MENU_RESTART"));
			DeviceInterface.launcher.addMainMenuItem("device_reset_config", tabit2 + (string)FindResource("MENU_RESET_DEFAULT"));
			DeviceInterface.launcher.addMainMenuItem("device_disconnect", tabit2 + (string)FindResource("MENU_DISCONNECT"));
			DeviceInterface.launcher.addMainMenuItem("", tabit1 + (string)FindResource("MENU_DATABACKUP"));
			DeviceInterface.launcher.addMainMenuItem("device_import", tabit2 + (string)FindResource("MENU_IMPORT"));
			DeviceInterface.launcher.addMainMenuItem("device_export", tabit2 + (string)FindResource("MENU_EXPORT"));
			DeviceInterface.launcher.MainMenuSelection += OnMainMenuSelection;
		}

		void addPage(PageInterface page, string dragGroup = "", object dragData = null)
		{
			pages.Add(page);
			// The page object itself is passed as the toolbar selection data.
			// OnToolbarSelectionChanged, showExpert and showEasy cast it back to PageInterface.
			toolbar.add(page.getID(), page.getName(), page.getImage(), page, dragGroup, dragData);
		}

		public void connect()
		{
			init();
			// The DigiLED entry stays hidden until OnDigiLEDConfigChanged sees a configuration
			// with ledcount > 0.
			toolbar.setVisible("PAGE_DIGILED", false);
			// Blocking device communication runs on a separate thread. A new Thread is a
			// foreground thread by default, so it keeps the process alive while it polls.
			System.Threading.Thread workerThread = new System.Threading.Thread(connectThread);
			workerThread.Start();
		}

		public void connectThread()
		{
			try
			{
				// Handlers are attached before the first reads, so events raised by those reads
				// reach them.
				DriveIlluminationDevice.getInstance().ConnectionStateChanged += OnConnectionStateChanged;
				DriveIlluminationDevice.getInstance().VersionInfoAvailable += OnSystemInformationAvailable;
				DriveIlluminationDevice.getInstance().SystemConfigChanged += OnSystemConfigurationChanged;
				DriveIlluminationDevice.getInstance().SystemConfigAvailable += OnSystemConfigurationChanged;
				DigiLEDManager.getInstance().DigiLEDConfigChanged += OnSystemConfigurationChanged;
				// A DigiLED change updates both the save indicator and the DigiLED page
				// visibility, so it is wired to two handlers.
				DigiLEDManager.getInstance().DigiLEDConfigChanged += OnDigiLEDConfigChanged;
				DigiLEDManager.getInstance().DigiLEDConfigAvailable += OnSystemConfigurationChanged;
				DigiLEDManager.getInstance().DigiLEDConfigAvailable += OnDigiLEDConfigChanged;
				DigiLEDManager.getInstance().FunctionListChanged += OnSystemConfigurationChanged;
				DriveIlluminationDevice.getInstance().StatusDataAvailable += OnStatusDataAvailable;

				// read version info, this also signals that the device has been connected
				DriveIlluminationDevice.getInstance().readVersion();

				// read configuration
				DriveIlluminationDevice.getInstance().readConfiguration();
				// read DigiLED configuration
				DigiLEDManager.getInstance().readDigiLEDConfiguration();
				// read status signals
				DriveIlluminationDevice.getInstance().readStatusData();

				// By the time this queued check runs, the initial reads are done. The GUI is shown
				// only if the device still reports connected.
				Dispatcher.BeginInvoke(new Action(() =>
				{
					if(DriveIlluminationDevice.getInstance().connected())
					{
						// show GUI
						Visibility = Visibility.Visible;
					}
				}));

				// continue polling the device for status
				while(DriveIlluminationDevice.getInstance().connected())
				{
					// The try sits inside the loop, so a communication failure in any poll cycle
					// closes the device and leaves the loop instead of reaching the outer catch.
					try
					{
						DriveIlluminationDevice.getInstance().readStatusData();
						StatusMessage statusData = DriveIlluminationDevice.getInstance().statusData;

						// A debug_available value above zero means the device has debug text
						// waiting. One debug message is fetched per poll cycle.
						if((statusData != null) && (statusData.debug_available > 0))
						{
							// device has debug messages to read
							Message received = DriveIlluminationDevice.getInstance().sendMessageAndReceive(DebugMessage.DEBUGMESSAGE, null);
							// The reply is used only when its ID matches the debug request and it
							// carries data.
							if((received != null) && (received.messageID == DebugMessage.DEBUGMESSAGE) && (received.data != null))
							{
								// Layout: the first two bytes hold a 16-bit underrun count and the
								// rest is ASCII text. For a 10-byte reply, the text is the 8 bytes
								// from offset 2.
								int bufferUnderrun = NumberConvert.getUInt16(received.data, 0);
								string message = NumberConvert.getStringASCII(received.data, 2, received.data.Length - 2);
								// Both the count and the text are added to shared static totals on
								// DeviceInterface rather than replacing them.
								DeviceInterface.debugOutputBufferUnderrun += bufferUnderrun;
								DeviceInterface.debugOutput += message;
							}
						}
					}
					catch(Exception)
					{
						// exceptions occur then the device is no longer connected or we lost communication with it
						DriveIlluminationDevice.getInstance().close();
						// close() has already run in this catch, and it runs again after the loop.
						break;
					}

					// With a 200 ms sleep, status is read about five times per second, plus the
					// time each request takes.
					System.Threading.Thread.Sleep(200);
				}

				// Reached when connected() turns false or after the break above.
				DriveIlluminationDevice.getInstance().close();
			}
			catch(Exception ex)
			{
				// Catches exceptions from the subscriptions and the initial reads. Exceptions
				// during polling are handled inside the loop.
				ErrorLogger.write(ex, "Error while connecting to drive illumination");

				// This runs on the worker thread, so the dialog is built on the UI thread through
				// the dispatcher.
				Dispatcher.BeginInvoke(new Action(() =>
				{
					// handle exception message from thread execution
					QuestionWindow qw = new QuestionWindow();
					// The dialog sits 160 px right of and below the main window's top-left corner
					// on screen.
					Point parentZero = Window.GetWindow(DeviceInterface.launcher.getMainWindow()).PointToScreen(new Point(0, 0));
					qw.Left = parentZero.X + 160;
					qw.Top = parentZero.Y + 160;

					qw.Header = (string)FindResource("TRANSFER_ERROR_TITLE");
					qw.Content = (string)FindResource("TRANSFER_ERROR_TEXT");
					qw.Owner = Window.GetWindow(this);

					if(qw.Owner == null)
					{
						// owner window is not set before GUI creation, use main window in that case
						qw.Owner = Window.GetWindow(DeviceInterface.launcher.getMainWindow());
					}

					qw.ShowDialog();

					// Only on confirmation is a bootloader start request sent. The device is
					// closed either way.
					if(qw.WasOK)
					{
						DriveIlluminationDevice.getInstance().sendMessage(BootloaderDeviceModeMessage.START_BOOTLOADER, null);
					}

					DriveIlluminationDevice.getInstance().close();
				}));
			}
		}

		/// <summary>
		/// Close marshals its work to the UI thread, so this handler can run on the communication
		/// thread.
		/// </summary>
		void OnConnectionStateChanged(object sender, EventArgs e)
		{
			if(DriveIlluminationDevice.getInstance().connected() == false)
			{
				Close();
			}
		}

		/// <summary>
		/// Only keys with the "device_" prefix are handled. Any other key with that prefix, not
		/// matched below, gets a "not supported" toast.
		/// </summary>
		void OnMainMenuSelection(object sender, MenuEventArgs e)
		{
			// deviceconnection menu
			if(e.selectedKey.StartsWith("device_"))
			{
				if(e.selectedKey == "device_service")
				{
					// switch to service page
					ServicePage page = new ServicePage();
					// The service page is shown through switchTo(UserControl), so it does not
					// change the toolbar selection or the expert state.
					switchTo(page);
				}
				else if(e.selectedKey == "device_disconnect")
				{
					// close this page
					Close();
				}
				else if(e.selectedKey == "device_restart_bootloader")
				{
					// send device into bootloader mode
					DriveIlluminationDevice.getInstance().sendMessage(DeviceModeMessage.START_BOOTLOADER, null);
					// The mode message is sent before Close, because Close also closes the device
					// connection.
					Close();
				}
				else if(e.selectedKey == "device_restart")
				{
					// restart the device application
					DriveIlluminationDevice.getInstance().sendMessage(DeviceModeMessage.RESTART_APPLICATION, null);
					Close();
				}
				else if(e.selectedKey == "device_reset_config")
				{
					QuestionWindow qw = new QuestionWindow();
					qw.Header = (string)FindResource("RESETDEFAULT_TITLE");
					qw.Content = (string)FindResource("RESETDEFAULT_TEXT");
					// Translating (0,0) to itself gives (0,0). PointToScreen then gives the
					// control's screen origin, and the dialog is placed 160 px right and down from
					// it.
					Point zero = TranslatePoint(new Point(0, 0), this);
					Point posScreen = PointToScreen(zero);
					qw.Left = posScreen.X + 160;
					qw.Top = posScreen.Y + 160;
					qw.Owner = Window.GetWindow(this);
					qw.ShowDialog();
					if(qw.WasOK)
					{
						// On confirmation, the view returns to the first page before both
						// configurations are reset and sent.
						toolbar.selectedID = "PAGE_INFO";
						switchTo(pages[0]);

						DriveIlluminationDevice.getInstance().resetConfiguration(true);
						DriveIlluminationDevice.getInstance().sendConfiguration();

						// The DigiLED configuration is reset and sent separately, after the main
						// configuration.
						DigiLEDManager.getInstance().resetConfig();
						DigiLEDManager.getInstance().sendDigiLEDConfiguration();
					}
				}
				else if(e.selectedKey == "device_import")
				{
					OpenFileDialog ofd = new OpenFileDialog();
					ofd.Title = FindResource("IMPORT_TITLE") as string;
					ofd.InitialDirectory = DeviceInterface.userDataPath;
					// The filter lists only .diconf files.
					ofd.Filter = (string)FindResource("DEVICE_CONFIGFILE") + " (*.diconf)|*.diconf";
					bool? result = ofd.ShowDialog();
					if(result == true)
					{
						try
						{
							// ************************
							// import file
							// ************************
							string file = ofd.FileName;
							DriveIlluminationDevice.getInstance().loadSystemConfigFromFile(file);

							MessageToast toast = new MessageToast(FindResource("IMPORT_CONFIG_SUCCESSFUL") as string, Window.GetWindow(this));
							toast.Show();
						}
						catch(Exception ex)
						{
							MessageToast toast = new MessageToast(FindResource("IMPORT_CONFIG_FAILED") as string, Window.GetWindow(this),  true);
							toast.Show();

							// The failure toast is shown before the exception is rethrown, so the
							// message appears even though the error propagates to the menu event's
							// caller.
							throw ex;
						}
					}
				}
				else if(e.selectedKey == "device_export")
				{
					SaveFileDialog sfd = new SaveFileDialog();
					sfd.Title = FindResource("EXPORT_TITLE") as string;
					sfd.InitialDirectory = DeviceInterface.userDataPath;
					sfd.Filter = (string)FindResource("DEVICE_CONFIGFILE") + " (*.diconf)|*.diconf";
					bool? result = sfd.ShowDialog();
					if(result == true)
					{
						try
						{
							// ************************
							// export to file
							// ************************
							string file = sfd.FileName;
							// The extension check uses the lowercased name, so a name the user
							// types as "Report.PDF" goes to the PDF writer, while "a.diconf" is
							// saved as configuration.
							if(file.ToLower().EndsWith(".pdf"))
							{
								PDFWriter writer = new PDFWriter();
								writer.write(file);
							}
							else
							{
								DriveIlluminationDevice.getInstance().saveSystemConfigToFile(file);
							}

							MessageToast toast = new MessageToast(FindResource("EXPORT_CONFIG_SUCCESSFUL") as string, Window.GetWindow(this));
							toast.Show();
						}
						catch(Exception ex)
						{
							MessageToast toast = new MessageToast(FindResource("EXPORT_CONFIG_FAILED") as string, Window.GetWindow(this),  true);
							toast.Show();

							throw ex;
						}
					}
				}
				else
				{
					MessageToast toast = new MessageToast(FindResource("FUNCTION_NOT_SUPPORTED") as string, Window.GetWindow(this),  true);
					toast.Show();
				}
			}
		}

		void OnStatusDataAvailable(object sender, EventArgs e)
		{
			// The status object is read here, on the raising thread, and the queued lambda uses
			// that same object.
			StatusMessage status = DriveIlluminationDevice.getInstance().statusData;

			if(status != null)
			{
				Dispatcher.BeginInvoke(new Action(() =>
				{
					if(firstStatusInfoReceived == false)
					{
						firstStatusInfoReceived = true;

						// The firmware update page is revealed only when the flag equals 1, and
						// only on the first status message.
						if(status.available_firmwareupdate == 1)
						{
							// show firmware update page
							toolbar.setVisible("PAGE_FIRMWAREUPDATE", true);
						}
					}
				}));
			}
		}

		public void addToRootGrid(UIElement element)
		{
			// Lets pages place extra elements directly in the root grid.
			rootgrid.Children.Add(element);
		}

		void OnStartupAssistantClosing(object sender, EventArgs e)
		{
			if(DeviceInterface.launcher != null)
			{
				DeviceInterface.launcher.allowClose();
			}
		}

		/// <summary>
		/// Only closes the device. Removing the control happens through OnConnectionStateChanged if
		/// the device raises it.
		/// </summary>
		void OnDisconnectClicked(object sender, EventArgs e)
		{
			DriveIlluminationDevice.getInstance().close();
		}

		void OnSystemInformationAvailable(object sender, EventArgs e)
		{
			VersionMessage info = DriveIlluminationDevice.getInstance().versionInfo;
			if(info != null)
			{
				// Subfolders of app_dir\DriveIllumination are the candidates. If that folder does
				// not exist, EnumerateDirectories throws DirectoryNotFoundException on the thread
				// that raised VersionInfoAvailable.
				List<string> directories = new List<string>(System.IO.Directory.EnumerateDirectories(System.IO.Path.Combine(DeviceInterface.launcher.getData()["app_dir"], "DriveIllumination")));
				directories.Sort(new VersionHelper.DirectorySort());
				if(directories.Count > 0)
				{
					string firmwareDir = directories[0];
					// Compares the folder name after the last backslash (for example "2.0.0" from
					// "...\DriveIllumination\2.0.0") with the device version, read by wrapping the
					// version buffer as a BootloaderVersionMessage. A result of 1 triggers the
					// toast.
					if(VersionHelper.compareVersion(firmwareDir.Substring(firmwareDir.LastIndexOf("\\") + 1), VersionHelper.getSoftwareVersionString(new BootloaderVersionMessage(info.getBuffer()))) == 1)
					{
						// informaten that new firmware is available
						Dispatcher.BeginInvoke(new Action(() =>
						{
							// The toast uses an orange color to set it apart from the normal
							// success toasts.
							MessageToast toast = new MessageToast(FindResource("NEW_FIRMWARE_AVAILABLE") as string,
								Window.GetWindow(this),
								Color.FromRgb(239, 144, 0));
							toast.Show();
						}));
					}
				}
			}
		}

		/// <summary>
		/// Wired to many change and availability events. It recomputes the indicator from both
		/// changed flags, so any source leads to the same check.
		/// </summary>
		void OnSystemConfigurationChanged(object sender, EventArgs e)
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				if(DriveIlluminationDevice.getInstance().isSystemConfigChanged() ||
					DigiLEDManager.getInstance().isDigiLEDConfigurationChanged())
				{
					save.Source = new BitmapImage(UITool.getResourceURI(this, "res/toolbar/sendconfig.png"));
					saveNeeded.Visibility = Visibility.Visible;
				}
				else
				{
					save.Source = new BitmapImage(UITool.getResourceURI(this, "res/toolbar/sendconfig_nochange.png"));
					saveNeeded.Visibility = Visibility.Hidden;
				}
			}));
		}

		void OnDigiLEDConfigChanged(object sender, EventArgs e)
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				// The DigiLED page is shown only when the configured LED count is positive. With 0
				// LEDs the entry is hidden.
				toolbar.setVisible("PAGE_DIGILED", DigiLEDManager.getInstance().DigiLEDConfig.ledcount > 0);
			}));
		}

		void OnSaveMouseEnter(object sender, MouseEventArgs e)
		{
			save.Source = new BitmapImage(UITool.getResourceURI(this, "res/toolbar/sendconfig.png"));
			// Hovering always shows the active icon and a lighter fill. OnSaveMouseLeave restores
			// the icon that matches the change state and the darker fill.
			saveNeeded.Fill = new SolidColorBrush(Color.FromRgb(252, 216, 138));
		}

		void OnSaveMouseLeave(object sender, MouseEventArgs e)
		{
			if(DriveIlluminationDevice.getInstance().isSystemConfigChanged() ||
				DigiLEDManager.getInstance().isDigiLEDConfigurationChanged())
			{
				save.Source = new BitmapImage(UITool.getResourceURI(this, "res/toolbar/sendconfig.png"));
			}
			else
			{
				save.Source = new BitmapImage(UITool.getResourceURI(this, "res/toolbar/sendconfig_nochange.png"));
			}
			saveNeeded.Fill = new SolidColorBrush(Color.FromRgb(233, 173, 41));
		}

		void OnSaveMouseUp(object sender, MouseButtonEventArgs e)
		{
			save.Focus();

			try
			{
				// Sets system.is_default to 0 before sending. The main configuration goes first,
				// then DigiLED. Any exception shows the failure toast and is not rethrown.
				DriveIlluminationDevice.getInstance().setConfigValue("system.is_default", 0);
				DriveIlluminationDevice.getInstance().sendConfiguration();
				DigiLEDManager.getInstance().sendDigiLEDConfiguration();

				MessageToast toast = new MessageToast(FindResource("SEND_CONFIG_SUCCESSFUL") as string, Window.GetWindow(this));
				toast.Show();
			}
			catch
			{
				MessageToast toast = new MessageToast(FindResource("SEND_CONFIG_FAILED") as string, Window.GetWindow(this),  true);
				toast.Show();
			}
		}

		void OnSaveTooltipOpening(object sender, ToolTipEventArgs e)
		{
		}

		public void setupAssistandEnded()
		{
			// Re-shows whichever page the toolbar currently has selected.
			switchTo((PageInterface)toolbar.selectedData);
		}

		void OnModeMenuSelection(object sender, FenroNor.component.PopupMenu.MainMenuEventArgs e)
		{
			int translationAdd = (int)(((FrameworkElement)sender).Tag);
		}

		void OnToolbarSelectionChanged(object sender, Toolbar.SelectionEventArgs e)
		{
			// The selection data is the page object stored by addPage.
			switchTo((PageInterface)e.selectionData);
		}

		void OnToolbarSpecialSelectionChanged(object sender, Toolbar.SelectionEventArgs e)
		{
			// Holding left Ctrl while making a special selection of the info entry opens the debug
			// page instead.
			if(e.selectionID == "PAGE_INFO")
			{
				if(Keyboard.IsKeyDown(Key.LeftCtrl) == true)
				{
					if(debugInfo == null)
					{
						debugInfo = new DebugInformation(this);
					}
					switchTo(debugInfo);
				}
			}

			if((e.selectionID == "PAGE_MODESETTINGS1") || (e.selectionID == "PAGE_MODESETTINGS2") || (e.selectionID == "PAGE_MODESETTINGS3"))
			{
				toolbar.selectedID = e.selectionID;

				// ************************
				// open popup menu with available mode configs
				// ************************
				int translationAdd = (e.selectionID == "PAGE_MODESETTINGS1" ? 1 : (e.selectionID == "PAGE_MODESETTINGS2" ? 2 : 3));
				modePopup.Tag = translationAdd;
				modePopup.clearItems();

				modePopup.addSeparator((string)FindResource("MODE_AVAILABLE"));

				// The defaults folder is named from the software version as major.minor.patch
				// under app_dir\DriveIllumination, followed by \defaults.
				string defaultDir = System.IO.Path.Combine(DeviceInterface.launcher.getData()["app_dir"], @"DriveIllumination\" + Version.VERSION_INFO_SOFTWARE_MAJOR + "." + Version.VERSION_INFO_SOFTWARE_MINOR + "." + Version.VERSION_INFO_SOFTWARE_PATCH + @"\defaults");
				if(System.IO.Directory.Exists(defaultDir) == true)
				{
					foreach(string file in System.IO.Directory.GetFiles(defaultDir))
					{
						ConfigHelper.AdditionalInfo info = ConfigHelper.loadAdditionalInfo(file, DeviceInterface.launcher.getData()["locale"]);
						// Each item is keyed by the file's full path and labelled with its name
						// localized for the launcher's locale.
						modePopup.addItem(file, info.name);
					}
				}

				modePopup.addSeparator((string)FindResource("CONFIGURATION"));
				// The fixed import and export entries always follow the defaults list, even when
				// the folder is missing.
				modePopup.addItem("CONFIG_IMPORT", (string)FindResource("CONFIGURATION_IMPORT"));
				modePopup.addItem("CONFIG_EXPORT", (string)FindResource("CONFIGURATION_EXPORT"));

				modePopup.open();
			}
		}

		public void showSidebar(UserControl sidebar)
		{
			if(sidebar != null)
			{
				// The column takes the sidebar's own Width. Passing null collapses the column but
				// leaves the previous sidebar in switchScrollPanel.
				splitGrid.ColumnDefinitions[0].Width = new GridLength(sidebar.Width, GridUnitType.Pixel);
				switchScrollPanel.Content = sidebar;
			}
			else
			{
				splitGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
			}
		}

		public UserControl getContent()
		{
			// The content panel holds at most one child, which is always a UserControl placed by
			// switchTo.
			if(contentPanel.Children.Count == 0)
			{
				return null;
			}
			return (UserControl)contentPanel.Children[0];
		}

		public void switchTo(UserControl page)
		{
			// A null page is ignored and the current content stays.
			if(page != null)
			{
				contentPanel.Children.Clear();
				contentPanel.Children.Add(page);
				if(PageChanged != null)
				{
					PageSwitchEventArgs args = new PageSwitchEventArgs();
					args.page = page;
					PageChanged(this, args);
				}
			}
		}

		public void switchTo(PageInterface page)
		{
			// The type name of the current content is recorded before it is replaced. The expert
			// branch uses it to tell re-selecting the same page from moving to another one.
			string lastPageType = "";
			if(getContent() != null)
			{
				lastPageType = getContent().GetType().FullName;
			}

			if(page != null)
			{
				showSidebar(page.getSidebar());
			}
			else
			{
				showSidebar(null);
			}

			if(page.getExpertPage() == null)
			{
				// clean state, no option for expert page available
				showExpertSwitch(null);
				switchTo(page.getEasyPage());
			}
			else
			{
				// check if expert page wants to be displayed
				if(expertActive == true)
				{
					UserControl currentPage = page.getExpertPage();
					if(currentPage.GetType().FullName == lastPageType)
					{
						// switching to the same page, show expert page automatically
						showExpertSwitch(true);
						switchTo(currentPage);
					}
					else
					{
						// switching to a new page, show easy page automatically
						showExpertSwitch(false);
						switchTo(page.getEasyPage());
					}
				}
				else
				{
					// expert page not active, show easy mode and set toggle accordingly
					showExpertSwitch(false);
					switchTo(page.getEasyPage());
				}
			}
		}

		public void showExpert()
		{
			PageInterface page = (PageInterface)toolbar.selectedData;
			// Neither showExpert nor showEasy touches expertActive. Callers set it through
			// showExpertSwitch.
			switchTo(page.getExpertPage());
		}

		public void showEasy()
		{
			PageInterface page = (PageInterface)toolbar.selectedData;
			switchTo(page.getEasyPage());
		}

		public void showExpertSwitch(bool? state)
		{
			// null and false both clear expertActive; true sets it. Every branch paints the
			// control and scrollPanel white.
			if(state == null)
			{
				// clean state
				expertActive = false;
				Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
				scrollPanel.Background = Background;
			}
			else if(state == true)
			{
				// expert mode clicked
				expertActive = true;
				Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
				scrollPanel.Background = Background;
			}
			else
			{
				// easy mode clicked
				expertActive = false;
				Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
				scrollPanel.Background = Background;
			}
		}

		public void Close()
		{
			// The work is queued on the UI thread, so Close can be called from any thread. The
			// control removes itself only from a Grid parent, and the device is closed in every
			// case.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				if(Parent is Grid)
				{
					((Grid)Parent).Children.Remove(this);
				}
				DriveIlluminationDevice.getInstance().close();
			}));
		}
	}
}
