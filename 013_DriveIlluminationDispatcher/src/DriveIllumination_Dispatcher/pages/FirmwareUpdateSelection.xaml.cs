/*
 * Lists the firmware versions stored on disk for the connected device and lets the user start an
 * update or a reset. On load it reads the bootloader version synchronously and fills the device
 * labels. It then starts a 50 ms polling timer and scans the firmware directory's subfolders,
 * sorted newest first. For each subfolder it adds one FirmwareItem for the encrypted file and one
 * "*"-prefixed item for the unencrypted file, if present. Selecting an item deselects the others.
 * Clicking one asks for confirmation, stops the timer and hands the version to a FirmwareUpdate
 * page. Close unsubscribes the handlers, stops the timer, removes the page and can dispose the
 * connection.
 */
using DriveIllumination_Dispatcher.communication;
using DriveIllumination_Dispatcher.communication.messages;
using DriveIllumination_Dispatcher.util;
using FenroNor.component;
using DriveAssistant_2_0_1.pages.firmwareupdate;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace DriveIllumination_Dispatcher.pages
{
	/// <summary>
	/// Interaktionslogik für FirmwareUpdateSelection.xaml
	/// </summary>
	public partial class FirmwareUpdateSelection : UserControl
	{
		/// <summary>
		/// Orders version folder paths newest first, so List.Sort puts the highest version at index
		/// 0.
		/// </summary>
		private class VersionSort : IComparer<String>
		{
			public int Compare(string x, string y)
			{
				// Keeps only the folder name, e.g. "C:\fw\1.10" becomes "1.10".
				x = x.Substring(x.LastIndexOf("\\") + 1);
				y = y.Substring(y.LastIndexOf("\\") + 1);
				String[] xvs = x.Split('.');
				String[] yvs = y.Split('.');
				// Names with more dot-separated parts sort first, e.g. "1.2.1" comes before "1.3",
				// whatever the numbers are.
				if (xvs.Count() != yvs.Count()) return yvs.Count().CompareTo(xvs.Count());
				if (xvs.Count() == 0) return y.CompareTo(x);
				for (int i = 0; i < xvs.Count(); i++) {
					// Parts are compared as integers with y before x, so "1.10" sorts before
					// "1.9". Every part must parse with Convert.ToInt32.
					int comp = (Convert.ToInt32(yvs[i])).CompareTo((Convert.ToInt32(xvs[i]))); ;
					if (comp != 0) return comp;
				}
				return 0;
			}
		}

		/// <summary>
		/// Stays null if the version query in OnLoaded gets no usable reply.
		/// </summary>
		private BootloaderVersionMessage deviceVersion;
		private StackPanel firmwareList;
		/// <summary>
		/// Set to null once stopped, so Close and the dialogs skip it afterwards.
		/// </summary>
		private DispatcherTimer statusTimer = new DispatcherTimer();

		public FirmwareUpdateSelection()
		{
			InitializeComponent();
			if (DeviceDispatcher.dict != null)
				Resources.MergedDictionaries.Add(DeviceDispatcher.dict);

			DeviceDispatcher.launcher.addMainMenuItem("device_restart", (String)FindResource("MENU_RESTART_DEVICE"));
			DeviceDispatcher.launcher.addMainMenuItem("device_reset_config", (String)FindResource("MENU_RESET_DEFAULT"));
			DeviceDispatcher.launcher.MainMenuSelection += OnMainMenuSelection;

			DriveIlluminationDevice.getInstance().ConnectionStateChanged += OnConnectionStateChange;

			Loaded += OnLoaded;
		}
		
		/// <summary>
		/// Fragt (synchron) die Version des Geräts ab, startet den Status-Timer und listet die vorhandenen Firmwareversionen auf.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			Loaded -= OnLoaded;
			Launcher.Communication.Message data = DriveIlluminationDevice.getInstance().sendMessageAndReceive(BootloaderVersionMessage.GETVERSION);
			if (data != null && data.messageID == BootloaderVersionMessage.GETVERSION && data.data != null) {
				deviceVersion = new BootloaderVersionMessage(data.data);
				Label device = rootExpander.getChild<Label>("DEVICE");
				Label hardware = rootExpander.getChild<Label>("HARDWARE");
				Label software = rootExpander.getChild<Label>("SOFTWARE");
				Label serial = rootExpander.getChild<Label>("SERIAL");

				device.Content = VersionHelper.getDeviceNameString(deviceVersion);
				hardware.Content = VersionHelper.getHardwareVersionString(deviceVersion);
				TextBlock softwareBlock = new TextBlock();
				softwareBlock.Inlines.Add(new Bold(new Run(VersionHelper.getSoftwareVersionString(deviceVersion) + ",   ")));
				String softwareDate = VersionHelper.getSoftwareDateString(deviceVersion);
				if (softwareDate.IndexOf(',') > 0) softwareDate = softwareDate.Substring(0, softwareDate.IndexOf(','));
				softwareBlock.Inlines.Add(new Run(softwareDate));
				software.Content = softwareBlock;
				serial.Content = VersionHelper.getDeviceSerialString(deviceVersion);
			}
			if (statusTimer != null) {
				statusTimer.Tick += statusUpdateTimer;
				// TimeSpan(long) counts 100 ns ticks: 500000 ticks is 50 ms.
				statusTimer.Interval = new TimeSpan(500000);
				statusTimer.Start();
			}
			
			firmwareList = rootExpander.getChild<StackPanel>("FIRMWARELIST");
			// If the firmware directory does not exist, the list stays empty and nothing is
			// selected.
			if (Directory.Exists(System.IO.Path.Combine(DeviceDispatcher.launcher.getData()["app_dir"], DeviceDispatcher.directory))) {
				List<String> versions = new List<String>(Directory.EnumerateDirectories(System.IO.Path.Combine(DeviceDispatcher.launcher.getData()["app_dir"], DeviceDispatcher.directory)));
				versions.Sort(new VersionSort());
				String fnFilter = VersionHelper.getDeviceFirmwareFileString(deviceVersion);
				String uncryptedFnFilter = VersionHelper.getDeviceFirmwareUncryptedFileString(deviceVersion);
				foreach (String directory in versions) {
					// An item needs both firmware.info and the device's firmware file in the
					// folder. A folder holding both file variants produces two items, the
					// encrypted one first.
					if (File.Exists(directory + "\\firmware.info") && File.Exists(directory + "\\" + fnFilter)) {
						util.FirmwareInfoFile info = new util.FirmwareInfoFile(directory + "\\firmware.info");
						FirmwareItem item = new FirmwareItem();
						// The folder name becomes the version string that is later passed to
						// FirmwareUpdate.
						item.Version = directory.Substring(directory.LastIndexOf("\\") + 1);
						item.Date = info.get("date", "---");
						// The changelog is looked up under the current locale value as key, with a
						// resource text as fallback.
						item.Changelog = info.get(DeviceDispatcher.launcher.getData()["locale"], (String)FindResource("UPDATE_NO_INFO"));
						item.SelectionChanged += OnFirmwareItemSelection;
						item.Clicked += OnFirmwareUpdateClicked;
						firmwareList.Children.Add(item);
					}
					if (File.Exists(directory + "\\firmware.info") && File.Exists(directory + "\\" + uncryptedFnFilter)) {
						util.FirmwareInfoFile info = new util.FirmwareInfoFile(directory + "\\firmware.info");
						FirmwareItem item = new FirmwareItem();
						// The "*" prefix tells FirmwareUpdate to flash the unencrypted file from
						// the same folder.
						item.Version = "*" + directory.Substring(directory.LastIndexOf("\\") + 1);
						item.Date = info.get("date", "---");
						item.Changelog = info.get(DeviceDispatcher.launcher.getData()["locale"], (String)FindResource("UPDATE_NO_INFO"));
						item.SelectionChanged += OnFirmwareItemSelection;
						item.Clicked += OnFirmwareUpdateClicked;
						firmwareList.Children.Add(item);
					}
				}
				// Preselects the first item, which after sorting belongs to the newest listed
				// version.
				if (firmwareList.Children.Count > 0 && firmwareList.Children[0] is FirmwareItem) {
					((FirmwareItem)firmwareList.Children[0]).Selected = true;
				}
			}
    }

		/// <summary>
		/// Ruft im gewissen Abstand den aktuellen Modus des Geräts ab.
		/// </summary>
    private void statusUpdateTimer(object sender, EventArgs e)
		{
			// A DispatcherTimer ticks on the UI thread, so this synchronous request blocks the UI
			// until the reply arrives.
			Launcher.Communication.Message data = DriveIlluminationDevice.getInstance().sendMessageAndReceive(BootloaderDeviceModeMessage.GETDEVICEMODE);
		}

		private void OnConnectionStateChange(object sender, EventArgs e)
		{
			Close(); //just close
		}

    private void OnFirmwareUpdateClicked(object sender, EventArgs e)
		{
			QuestionWindow questionWindow = new QuestionWindow();
			// Translating the origin to this same element yields (0,0), so screenPoint is the
			// page's top-left corner on screen and the dialog opens 160 px right of and below it.
			Point wpfPoint = this.TranslatePoint(new Point(0, 0), this);
			Point screenPoint = this.PointToScreen(wpfPoint);
			questionWindow.Left = screenPoint.X + 160;
			questionWindow.Top = screenPoint.Y + 160;
			String version = ((FirmwareItem)sender).Version;
			questionWindow.Resources.MergedDictionaries.Add(DeviceDispatcher.dict);
			questionWindow.Header = (String)questionWindow.FindResource("CONFIRM_UPDATEFIRMWARE_TITLE");
			questionWindow.Content = ((String)questionWindow.FindResource("CONFIRM_UPDATEFIRMWARE_TEXT")).Replace("$VERSION$", version);
			questionWindow.Owner = Window.GetWindow(this);
			// ShowDialog blocks until the dialog closes; only WasOK starts the update.
			questionWindow.ShowDialog();
			if (questionWindow.WasOK) {
				// Polling is stopped before the device is handed to the update page.
				if (statusTimer != null) {
					statusTimer.Stop();
					statusTimer = null;
				}
				FirmwareUpdate startUpdate = new FirmwareUpdate(version);
				DeviceDispatcher.launcher.showPage(startUpdate);
			}
		}

		private void OnFirmwareItemSelection(object sender, EventArgs e)
		{
			// Only other FirmwareItem children are deselected; the sender keeps its state.
			foreach (UIElement uiElement in firmwareList.Children) {
				if (uiElement != sender && uiElement is FirmwareItem) {
					((FirmwareItem)uiElement).Selected = false;
				}
			}
		}

		private void OnMainMenuSelection(object sender, Launcher.MenuEventArgs e)
		{
			if (e.selectedKey.StartsWith("device_")) {
				// Update nach Bootloader Default erzwingen, ohne Softwareupdate
				// Dient dem Resetten des Gerätes auf fabriannomeneinstellungen - auch von der version her
				if (e.selectedKey == "device_reset_config") {
					QuestionWindow dialog = new QuestionWindow();
					dialog.Header = (String)FindResource("RESETDEFAULT_TITLE");
					dialog.Content = (String)FindResource("RESETDEFAULT_TEXT");
					Point wpfPoint = this.TranslatePoint(new Point(0, 0), this);
					Point screenPoint = this.PointToScreen(wpfPoint);
					dialog.Left = screenPoint.X + 160;
          dialog.Top = screenPoint.Y + 160;
					dialog.Owner = Window.GetWindow(this);
					dialog.ShowDialog();
					if (dialog.WasOK) {
						if (statusTimer != null) {
							statusTimer.Stop();
							statusTimer = null;
						}
						// An empty version makes FirmwareUpdate flash the file in the firmware
						// directory itself and show the reset text.
						FirmwareUpdate startUpdate = new FirmwareUpdate("");
						DeviceDispatcher.launcher.showPage(startUpdate);
					}
				// Sonst: Es wird Restart vom Bootloader angefordert 
				} else if (e.selectedKey == "device_restart") {
					DriveIlluminationDevice.getInstance().sendMessage(BootloaderDeviceModeMessage.START_APPLICATION);
					// Passing true also disposes the device connection after the restart request.
					Close(true);
				} else {
					MessageToast notSupported = new MessageToast("Diese Funktion ist noch nicht unterstützt", Window.GetWindow(this),true);
					notSupported.Show();
				}
			}
		}
    
    /// <summary>
    /// Schließt die Seite. Trennt die Verbindung zum Gerät (optional), macht Launcher und main_grid leer.
    /// </summary>
    /// <param name="closeConnection"> Bool, ob die Verbindung zum Gerät getrennt werden soll. </param>
    public void Close(bool closeConnection = true)
		{
			// Both handlers are detached here, so later events no longer reach this page.
			DriveIlluminationDevice.getInstance().ConnectionStateChanged -= OnConnectionStateChange;
			if (DeviceDispatcher.launcher != null) {
				DeviceDispatcher.launcher.MainMenuSelection -= OnMainMenuSelection;
			}
			if (statusTimer != null) {
				statusTimer.Stop();
				statusTimer = null;
			}

			if (Parent is Grid) {
				// Removal from the Grid is queued on the dispatcher rather than done at once.
				Dispatcher.BeginInvoke(new Action(() => {
					((Grid)Parent).Children.Remove(this);
				}));
			}
			// With false, the page closes but the device connection stays open.
			if (closeConnection) {
				DriveIlluminationDevice.dispose();
			}
		}
	}
}
