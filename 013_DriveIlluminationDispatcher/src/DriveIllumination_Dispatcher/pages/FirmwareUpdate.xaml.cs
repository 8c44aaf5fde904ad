/*
 * Shows the connected device's identity and flashes one firmware file onto it. On load it asks the
 * bootloader for its version synchronously and fills the labels. It refuses unsupported bootloader
 * versions. Otherwise it runs FirmwareUpdater.updateFromFile on a background thread, passing this
 * page as the progress receiver; the three set callbacks move text and progress onto the UI
 * thread. When flashing ends, the device is told to start its application (success) or its
 * bootloader (failure), a toast is shown, and Close removes the page and disposes the device
 * connection.
 */
using DriveIllumination_Dispatcher.communication;
using DriveIllumination_Dispatcher.communication.messages;
using DriveIllumination_Dispatcher.util;
using FenroNor.component;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace DriveIllumination_Dispatcher.pages
{
  /// <summary>
  /// Interaktionslogik für FirmwareUpdate.xaml
  /// </summary>
  public partial class FirmwareUpdate : UserControl, FirmwareUpdater.FirmwareUpdateProgress
  {
    private Label newSoftware;
    private Label action;
    private FenroNor.component.ProgressComponent progress;
    private String directory;
    private DispatcherTimer statusTimer = new DispatcherTimer();
    private String targetVersion;
    /// <summary>
    /// Set when the requested version starts with "*"; it selects the unencrypted firmware file
    /// instead of the default one.
    /// </summary>
    private bool uncrypted;

    public FirmwareUpdate(String targetVersion)
    {
      directory = System.IO.Path.Combine(DeviceDispatcher.launcher.getData()["app_dir"], DeviceDispatcher.directory);
      this.targetVersion = targetVersion;
      // Example: "*1.3" gives uncrypted = true and targetVersion = "1.3", which is then used both
      // for display and as the folder name.
      uncrypted = targetVersion.StartsWith("*");
      if (uncrypted) this.targetVersion = targetVersion.Substring(1);

      InitializeComponent();

      Resources.MergedDictionaries.Add(DeviceDispatcher.dict);

      DeviceDispatcher.launcher.addMainMenuItem("device_restart", (String)FindResource("MENU_RESTART_DEVICE"));
      DeviceDispatcher.launcher.MainMenuSelection += OnMainMenuSelection;

      // Any connection state change closes the page through OnConnectionStateChange.
      DriveIlluminationDevice.getInstance().ConnectionStateChanged += OnConnectionStateChange;

      this.Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      // Unsubscribes first, so that a later Loaded event on the same control does not query the
      // device or start a second update.
      this.Loaded -= OnLoaded;
      Launcher.Communication.Message data = DriveIlluminationDevice.getInstance().sendMessageAndReceive(BootloaderVersionMessage.GETVERSION);
      // If the reply is missing, has another message id or has no payload, nothing further
      // happens: the labels stay empty and no update starts.
      if (data != null && data.messageID == BootloaderVersionMessage.GETVERSION && data.data != null) {
        BootloaderVersionMessage deviceVersion = new BootloaderVersionMessage(data.data);
        // These three controls are only looked up here, and the update callbacks use them, so they
        // must be set before the update thread starts.
        newSoftware = rootExpander.getChild<Label>("NEWSOFTWARE");
        action = rootExpander.getChild<Label>("ACTION");
        progress = rootExpander.getChild<FenroNor.component.ProgressComponent>("PROGRESS");
        Label device = rootExpander.getChild<Label>("DEVICE");
        Label hardware = rootExpander.getChild<Label>("HARDWARE");
        Label software = rootExpander.getChild<Label>("SOFTWARE");
        Label serial = rootExpander.getChild<Label>("SERIAL");

        device.Content = VersionHelper.getDeviceNameString(deviceVersion);
        hardware.Content = VersionHelper.getHardwareVersionString(deviceVersion);
        TextBlock softwareBlock = new TextBlock();
        softwareBlock.Inlines.Add(new Bold(new Run(VersionHelper.getSoftwareVersionString(deviceVersion) + ",   ")));
        String softwareDate = VersionHelper.getSoftwareDateString(deviceVersion);
        // Keeps the text before the first comma; "-" (no timestamp) has none and stays as is.
        if (softwareDate.IndexOf(',') > 0) softwareDate = softwareDate.Substring(0, softwareDate.IndexOf(','));
        softwareBlock.Inlines.Add(new Run(softwareDate));
        software.Content = softwareBlock;
        serial.Content = VersionHelper.getDeviceSerialString(deviceVersion);

        // An empty target version means resetting to the bootloader default, so the reset text
        // replaces the version number.
        if (targetVersion != "") {
          newSoftware.Content = ((String)FindResource("FIRMWAREUPDATE_UPDATE_TO")).Replace("$VERSION$", targetVersion);
        } else {
          newSoftware.Content = ((String)FindResource("FIRMWAREUPDATE_UPDATE_TO")).Replace("$VERSION$", (String)FindResource("FIRMWAREUPDATE_UPDATE_TO_RESET"));
        }

        // && binds tighter than ||, so this reads as (device 400 and bootloader not "1.2") or
        // (device 401 and bootloader not "1.1"); any other device id passes.
        if ((deviceVersion.device == 400) && VersionHelper.getBootloaderVersionString(deviceVersion) != "1.2" ||
            (deviceVersion.device == 401) && VersionHelper.getBootloaderVersionString(deviceVersion) != "1.1") {
          // Returns without starting the update thread, so the page stays open after the toast;
          // the Sleep holds the UI thread for 1.5 s.
          Dispatcher.BeginInvoke(new Action(() => {
            progress.Value = 0;
            MessageToast deviceNotSupported = new MessageToast((String)FindResource("FIRMWAREUPDATE_DEVICE_UNSUPPORTED"), Window.GetWindow(this), true);
            deviceNotSupported.Show();
            Thread.Sleep(1500);
          }));
          return;
        }

        // start update thread
        String noCloseText = (String)FindResource("FIRMWAREUPDATE_RUNNING_NOCLOSE");
        // The launcher is kept from closing from the start of the thread until allowClose, which
        // runs whether or not the update succeeded.
        var thread = new Thread(() => {
          DeviceDispatcher.launcher.preventClose(noCloseText);
          // PAGESIZE is static on FirmwareUpdater, so it must be set for this device before
          // updateFromFile runs.
          FirmwareUpdater.PAGESIZE = VersionHelper.getDeviceFirmwarePageSize(deviceVersion);
          bool success = false;
          try {
            String fileName = VersionHelper.getDeviceFirmwareFileString(deviceVersion);
            if (uncrypted) fileName = VersionHelper.getDeviceFirmwareUncryptedFileString(deviceVersion);
            String fileDir;
            if (targetVersion != "") {
              // For target "1.3" the file is taken from the "1.3" subfolder of the firmware
              // directory; an empty target uses the firmware directory itself.
              fileDir = System.IO.Path.Combine(DeviceDispatcher.launcher.getData()["app_dir"], directory + "\\" + targetVersion + "\\" + fileName);
            } else {
              fileDir = System.IO.Path.Combine(DeviceDispatcher.launcher.getData()["app_dir"], directory + "\\" + fileName);
            }
            // Any exception is swallowed and leaves success false, so it ends in the failure
            // branch below.
            success = FirmwareUpdater.updateFromFile(this, fileDir);
          } catch (Exception) {
          }
          if (DeviceDispatcher.launcher != null) {
            DeviceDispatcher.launcher.allowClose();
          }
          // Result handling is queued on the UI thread because it touches controls, resources and
          // the page's parent.
          Dispatcher.BeginInvoke(new Action(() => {
            if (success) {
              // remember this device as the just updated, stop reconnect
              DeviceDispatcher.launcher.setData("driveillumination_firmwareupdated", VersionHelper.getDeviceSerialString(deviceVersion));

              // start app mode, the app reconnects, if specified. 
              DriveIlluminationDevice.getInstance().sendMessage(BootloaderDeviceModeMessage.START_APPLICATION);

              MessageToast deviceNotSupported = new MessageToast((String)FindResource("FIRMWAREUPDATE_FINISHED"), Window.GetWindow(this));
              deviceNotSupported.Show();
              Thread.Sleep(1500);
              Close();
            } else {
              // After a failed flash the device is sent START_BOOTLOADER rather than
              // START_APPLICATION.
              DriveIlluminationDevice.getInstance().sendMessage(BootloaderDeviceModeMessage.START_BOOTLOADER);

              MessageToast deviceNotSupported = new MessageToast((String)FindResource("FIRMWAREUPDATE_FAILED"), Window.GetWindow(this), true);
              deviceNotSupported.Show();
              Thread.Sleep(1500);
              Close();
            }
          }));
        });
        thread.Start();
      }
    }

    private void OnConnectionStateChange(object sender, EventArgs e)
    {
      // just close
      Close();
    }

    private void OnMainMenuSelection(object sender, Launcher.MenuEventArgs e)
    {
      // Only keys with the "device_" prefix are handled here; other menu keys are ignored by this
      // page.
      if (e.selectedKey.StartsWith("device_")) {
        // only restart menu is allowed
        if (e.selectedKey == "device_restart") {
          DriveIlluminationDevice.getInstance().sendMessage(BootloaderDeviceModeMessage.START_APPLICATION);
          Close();
        } else {
          MessageToast notSupported = new MessageToast("Diese Funktion ist noch nicht unterstützt", Window.GetWindow(this), true);
          notSupported.Show();
        }
      }
    }

    /// <summary>
    /// Schließt die Seite. Stoppt den Timer (falls es einen gibt), entfernt sich aus dem Main Grid
    /// und trennt die Verbindung zum Gerät
    /// </summary>
    public void Close()
    {
      // Nulling the timer lets repeated Close calls skip it.
      if (statusTimer != null) {
        statusTimer.Stop();
        statusTimer = null;
      }

      // A failure to remove the page from its Grid is ignored, and the connection is still
      // disposed.
      if (Parent is Grid) {
        try {
          ((Grid)Parent).Children.Remove(this);
        } catch {
        }
      }

      DriveIlluminationDevice.dispose();
    }

    /// <summary>
    /// text is a resource key. An unknown key makes FindResource throw, which leaves an empty
    /// label. Every "$DATA$" in the resolved text is replaced by replacement.
    /// </summary>
    public void setFirmwareUpdateAction(String text, String replacement = "")
    {
      Dispatcher.BeginInvoke(new Action(() => {
        String replacedString = "";
        try {
          replacedString = (String)FindResource(text);
        } catch {}
        action.Content = replacedString.Replace("$DATA$", replacement);
      }));
    }

    /// <summary>
    /// Called from the update thread. BeginInvoke only queues the assignment, so the updater never
    /// waits for the UI.
    /// </summary>
    public void setFirmwareUpdateProgress(int progress)
    {
      Dispatcher.BeginInvoke(new Action(() => {
        this.progress.Value = progress;
      }));
    }

    /// <summary>
    /// Also queued asynchronously. If this is queued before the first progress value, the maximum
    /// is applied first.
    /// </summary>
    public void setFirmwareUpdateProgressMaximum(int progressMax)
    {
      Dispatcher.BeginInvoke(new Action(() => {
        this.progress.Maximum = progressMax;
      }));
    }
  }
}
