/*
 * Serves as the launcher's plugin entry point for a Drive Assistant device and keeps the session's
 * shared settings in static fields. The launcher calls handleDevice first, which opens the device
 * through the DriveAssistantDevice singleton. It rejects the device if it is in bootloader mode or
 * reports a different software version; otherwise it loads locale text and resources, resets the
 * static settings and returns itself. getWindow then builds the frame once and subscribes to
 * connection changes. When the connection drops, OnConnectionChanged tears down the singletons,
 * clears the window and raises Finished.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Reflection;
using System.IO;

using Launcher.Device;
using Launcher.Communication;
using Launcher.plugins;

using DriveAssistant_2_0_1.util;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using DriveAssistant_2_0_1.gui.remotecontrol;

namespace DriveAssistant_2_0_1
{
    [Serializable]
    public class DeviceInterface : HandlerInterfaceV2, HandlerResultInterface
    {
        public static String userDataPath = "";
        public static ResourceDictionary dict = null;
        public static double scale = 1.0;
        /// <summary>
        /// Static initializer, so the subkey under the current user is opened or created when the
        /// type is first used, before any handler method runs.
        /// </summary>
        public static RegistryKey regkey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Brightline Devices\\Drive Assistant");
        public static LauncherInterface launcher;
        public static bool expert_autoopen = false;
        public static bool statusupdate_enabled = true;
        public static bool rcInputEnabled = false;

        /// <summary>
        /// Null until getWindow first builds the frame and again after a disconnect;
        /// showMainMenuItems reports on this.
        /// </summary>
        public static DriveAssistantFrame window = null;
        public static RemoteControlWindow remoteControlWindow = null;

        /// <summary>
        /// Both debug fields are reset at the end of every successful handleDevice call.
        /// </summary>
        public static string debugOutput = "";
        public static int debugOutputBufferUnderrun = 0;

        public DeviceInterface()
            : base()
        {
            // Registered once per constructed instance, so each new DeviceInterface adds another
            // resolver to the app domain.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(delegate(object sender, ResolveEventArgs args)
            {
                Assembly theta = null;

                AssemblyName theta_name = new AssemblyName(args.Name);
                String resourceName = theta_name.Name + ".dll";

                // Matches by suffix, so a request for "Foo" takes the first embedded resource
                // whose name ends in "Foo.dll"; returning null lets the normal load failure
                // proceed.
                String resource = GetType().Assembly.GetManifestResourceNames().ToList().Find(element => element.EndsWith(resourceName));
                if (resource != null)
                {
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
                    {
                        // The buffer is sized from the stream's full length and the assembly is
                        // loaded from memory.
                        Byte[] buffer = new Byte[stream.Length];
                        stream.Read(buffer, 0, buffer.Length);
                        theta = Assembly.Load(buffer);
                    }
                }

                return theta;
            });
        }

#region device handling

        public Launcher.Device.HandlerResultInterface handleDevice(Launcher.Device.LauncherInterface launcher, Launcher.Device.DeviceInterfaceV2 device)
        {
            ErrorLogger.setPath(Path.Combine(launcher.getData()["user_data_dir"], "Logfiles\\"));

            // Returning null before opening leaves devices whose names lack the "DA" prefix to
            // other handlers.
            if (!device.name.StartsWith("DA"))
                return null;

            DriveAssistantDevice.getInstance().open(device.connection);

            // check if device is not in bootloader mode
            try
            {
                // Any exception here, including the one for mode 0, is caught and turns into a
                // null result; a missing or differently numbered reply lets the check pass.
                DriveAssistantDevice.getInstance().sendMessage(BootloaderDeviceModeMessage.GETDEVICEMODE, null);
                Message modemsg = DriveAssistantDevice.getInstance().readMessage(true, true);
                if (modemsg != null && modemsg.messageID == BootloaderDeviceModeMessage.GETDEVICEMODE)
                {
                    BootloaderDeviceModeMessage msg = new BootloaderDeviceModeMessage(modemsg.data);
                    if (msg.mode == 0)
                        throw new Exception("Device is in bootloader mode");
                }
            }
            catch
            {
                return null;
            }

            // check if device version is right
            try
            {
                // The device must match this build's major, minor and patch exactly, else the
                // device is declined with null.
                VersionMessage response = new VersionMessage(DriveAssistantDevice.getInstance().sendMessageAndReceive(VersionMessage.GETVERSION, null, true, true).data);
                if ((response.major != Version.VERSION_INFO_SOFTWARE_MAJOR)
                    || (response.minor != Version.VERSION_INFO_SOFTWARE_MINOR)
                    || (response.patch != Version.VERSION_INFO_SOFTWARE_PATCH))
                {
                    throw new Exception("invalid version - no match");
                }
            }
            catch
            {
                return null;
            }

            // define paths
            string a_version_path = Path.Combine(launcher.getData()["app_dir"],
                "driveassistant\\" + Version.VERSION_INFO_SOFTWARE_MAJOR + "." + Version.VERSION_INFO_SOFTWARE_MINOR + "." + Version.VERSION_INFO_SOFTWARE_PATCH + "\\");

            // load locale
            string locale = launcher.getData()["locale"];
            // A locale file in the versioned app folder wins, e.g. locale "en" looks for "en.xml"
            // there, before falling back to the embedded copy.
            string locale_xml = Path.Combine(a_version_path, locale + ".xml");
            if (File.Exists(locale_xml))
                LocaleManager.loadFromString(File.ReadAllText(locale_xml));
            else
                LocaleManager.loadFromResource(locale);

            // The XAML dictionary follows the same file-then-embedded order as the text locale.
            dict = new ResourceDictionary();
            string locale_xaml = Path.Combine(a_version_path, locale + ".xaml");
            if (File.Exists(locale_xaml))
                dict.Source = new Uri(locale_xaml);
            else
                dict.Source = UITool.getResourceURI("res\\lang\\" + locale + ".xaml");
            
            // load messages
            MessageFactory.getInstance().load(UITool.getStringResource("res/messages.xml"));

            // load other stuff
            DeviceInterface.launcher = launcher;

            // Only the exact lowercase string "true" enables auto-open.
            expert_autoopen = (launcher.getData()["autoopen_expert"]) == "true";
            debugOutput = "";
            debugOutputBufferUnderrun = 0;

            statusupdate_enabled = true;

            rcInputEnabled = false;

            userDataPath = Path.Combine(launcher.getData()["user_data_dir"], "DriveAssistant\\");
            Directory.CreateDirectory(userDataPath);

            // The launcher gives a percentage, so "125" becomes 1.25; parsing follows the current
            // culture.
            scale = Convert.ToDouble(launcher.getData()["scale"]) / 100;

            // Reports step 1 of 4 to the launcher's connect window.
            launcher.setData("connectwindow_stepcount", "4");
            launcher.setData("connectwindow_step", "1");
            launcher.setData("connectwindow_steptext", LocaleManager.getResourceString("CONNECT_GETVERSIONINFO"));

            return this;
        }

        public bool showMainMenuItems()
        {
            return (window != null);
        }

        public UserControl getWindow()
        {
            if (window == null)
            {
                // Subscribing before connect() ensures state changes raised while connecting reach
                // OnConnectionChanged.
                DriveAssistantDevice.getInstance().ConnectionStateChanged += OnConnectionChanged;
                window = new DriveAssistantFrame();
                window.connect();
            }
            return window;
        }

        public string getDeviceName()
        {
            return "Drive Assistant " + Version.VERSION_INFO_SOFTWARE_MAJOR + "." + Version.VERSION_INFO_SOFTWARE_MINOR + "." + Version.VERSION_INFO_SOFTWARE_PATCH;
        }

        /// <summary>
        /// Only a transition to disconnected triggers cleanup; connect events are ignored.
        /// </summary>
        private void OnConnectionChanged(object sender, EventArgs args)
        {
            if (!DriveAssistantDevice.getInstance().connected())
            {
                window = null;

                if (remoteControlWindow != null)
                    remoteControlWindow.stop = true;

                // Blocks the calling thread, polling every 100 ms, until remoteControlWindow has
                // been cleared after its stop flag was set.
                while (remoteControlWindow != null)
                    System.Threading.Thread.Sleep(100);

                // The singletons are disposed after the remote control has finished so it no
                // longer uses them.
                DriveAssistantDevice.dispose();
                MessageFactory.dispose();
                LocaleManager.clear();

                // Finished is raised and then cleared, so current subscribers hear it once and
                // later disconnects raise nothing.
                if (Finished != null)
                    Finished(this, EventArgs.Empty);
                Finished = null;

                MouseHook.disable();
            }
        }

        public event EventHandler Finished;
        #endregion
    }
}
