/*
 * Acts as the launcher's handler for devices whose name starts with "DA". It opens the connection
 * and rejects devices that are in bootloader mode or whose version differs from the compiled
 * version constants. It then loads locale strings, image dictionaries and message definitions and
 * returns itself as the result. Settings taken from the launcher are copied into static fields
 * that the rest of the program reads. After a successful handleDevice, getWindow builds the frame
 * once; on disconnect, OnConnectionChanged tears everything down and raises Finished.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

using System.Windows;
using Launcher.Device;
using Launcher;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using DriveAssistant_2_0_1.gui.remotecontrol;
using DriveAssistant_2_0_1.util;
using ErrorLogger = DriveIllumination_Dispatcher.util.ErrorLogger;

namespace DriveAssistant_2_0_1
{

    [System.Serializable]
    public class DeviceInterface : HandlerInterfaceV2, HandlerResultInterface
    {
        


        public static string userDataPath = "";
        public static ResourceDictionary dict = null;
        public static ResourceDictionary toolbar_images = null;
        public static double scale = 1;
        public static LauncherInterface launcher; 
        public static bool expert_autoopen = false;
        public static bool statusupdate_enabled = true;
        public static bool rcInputEnabled = false;
        public static string debugOutput = "";
        public static int debugOutputBufferUnderrun = 0;

        /// <summary>
        /// Opened or created under the current user when the class is first used, and shared by
        /// every caller through this static field.
        /// </summary>
        public static Microsoft.Win32.RegistryKey regkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\CysaLor\Drive Assistant");

        public DeviceInterface()
        {

            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                Assembly dep = null;
                var assemblyFileName = new AssemblyName(args.Name).Name + ".dll";
                var manifestResourceName = Array.Find(GetType().Assembly.GetManifestResourceNames(), element => element.EndsWith(assemblyFileName));
                if (manifestResourceName != null)
                {
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(manifestResourceName))
                    {
                        var data = new byte[stream.Length];
                        stream.Read(data, 0, data.Length);

                        dep = Assembly.Load(data);
                    }
                }
                return dep;
            };

        }

        public event EventHandler Finished;

        public HandlerResultInterface handleDevice(LauncherInterface launcher, DeviceInterfaceV2 device)
        {
            // Log files go into a Logfiles folder under the launcher's user data directory.
            ErrorLogger.setPath(Path.Combine(launcher.getData()["user_data_dir"], @"Logfiles\"));

            // Any other name returns null, so the device is not taken by this handler.
            if (device.name.StartsWith("DA"))
            {
                DriveAssistantDevice.getInstance().open(device.connection);
                try
                {
                    // Every failure in this block returns null, whether it is a communication
                    // exception or the bootloader exception below. A null reply or a reply with a
                    // different message ID does not stop the connection.
                    DriveAssistantDevice.getInstance().sendMessage(DeviceModeMessage.GETDEVICEMODE);

                    Launcher.Communication.Message m = DriveAssistantDevice.getInstance().readMessage();

                    if (m != null)
                    {
                        if (m.messageID == DeviceModeMessage.GETDEVICEMODE)
                        {
                            DeviceModeMessage bootmode_m = new DeviceModeMessage(m.data);
                            if (bootmode_m.mode == 0)
                            {
                                throw new Exception("Device is in bootloader mode");
                            }
                        }
                    }
                }
                catch { return null; };


                // ask for device version
                try
                {
                    // All three parts must match exactly; a device reporting 2.0.1 against
                    // compiled constants 2.0.2 is rejected with null.
                    VersionMessage vm = new VersionMessage(DriveAssistantDevice.getInstance().sendMessageAndReceive(VersionMessage.GETVERSION).data);

                    if (vm.major != Version.VERSION_INFO_SOFTWARE_MAJOR ||
                        vm.minor != Version.VERSION_INFO_SOFTWARE_MINOR ||
                        vm.patch != Version.VERSION_INFO_SOFTWARE_PATCH)
                    {
                        throw new Exception("invalid version - no match");
                    }
                }
                catch { return null; };


                // Per-version folder under the app directory, for example
                // app_dir\driveassistant\2.0.1\ when the constants are 2, 0 and 1.
                string app_dir = Path.Combine(launcher.getData()["app_dir"], @"driveassistant\" +
                    Version.VERSION_INFO_SOFTWARE_MAJOR.ToString() + "." +
                    Version.VERSION_INFO_SOFTWARE_MINOR.ToString() + "." +
                    Version.VERSION_INFO_SOFTWARE_PATCH.ToString() + @"\");


                // load locale
                string locale = launcher.getData()["locale"];
                // A locale XML on disk takes precedence over the one embedded in the assembly.
                string localePath = Path.Combine(app_dir, locale + ".xml");
                if (File.Exists(localePath))
                {
                    LocaleManager.loadFromString(File.ReadAllText(localePath));
                }
                else
                {
                    LocaleManager.loadFromResource(locale);
                }

                // load locale for images
                dict = new ResourceDictionary();
                // Image dictionary follows the same rule: a XAML file on disk first, otherwise the
                // embedded resource.
                string localeXAMLPath = Path.Combine(app_dir, locale + ".xaml");
                if (File.Exists(localeXAMLPath))
                {
                    dict.Source = new Uri(localeXAMLPath);
                } else {
                    dict.Source = FenroNor.util.UITool.getResourceURI(this, @"res\lang\" + locale + ".xaml");
                }

                toolbar_images = new ResourceDictionary();
                toolbar_images.Source = FenroNor.util.UITool.getResourceURI(this, @"res\toolbar_images.xaml");

                // load messages
                MessageFactory.getInstance().load(FenroNor.util.UITool.getStringResource(this, @"res/messages.xml"));

                // These statics outlive a single connection, so each successful handshake
                // overwrites or resets them.
                DeviceInterface.launcher = launcher;

                expert_autoopen = (launcher.getData()["autoopen_expert"] == "true");

                DeviceInterface.debugOutput = "";
                debugOutputBufferUnderrun = 0;

                statusupdate_enabled = true;

                rcInputEnabled = false;

                userDataPath = Path.Combine(launcher.getData()["user_data_dir"], @"DriveAssistant\");
                Directory.CreateDirectory(userDataPath);

                scale = Convert.ToDouble(launcher.getData()["scale"]) / 100.0;


                // init step for launcher
                launcher.setData("connectwindow_stepcount", "4");
                // Reports step 1 of the 4 steps declared just above to the launcher's connect
                // window.
                launcher.setData("connectwindow_step", "1");
                launcher.setData("connectwindow_steptext", LocaleManager.getResourceString("CONNECT_GETVERSIONINFO"));                

                return this;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Main menu items are offered only while a frame exists, meaning between getWindow and a
        /// disconnect.
        /// </summary>
        public bool showMainMenuItems()
        {
            return window != null;
        }

        public System.Windows.Controls.UserControl getWindow()
        {
            // The frame is created once per connection; the subscription is made at the same
            // moment so that a disconnect can dispose of it.
            if (window == null)
            {
                DriveAssistantDevice.getInstance().ConnectionStateChanged += new EventHandler(OnConnectionChanged);
                window = new DriveAssistantFrame();
                window.connect();
            }
            return window;
        }

        /// <summary>
        /// Null whenever no session is active; OnConnectionChanged resets it.
        /// </summary>
        public static DriveAssistantFrame window;
        public static RemoteControlWindow remoteControlWindow = null;

        public string getDeviceName()
        {
            return "Drive Assistant " +
                    Version.VERSION_INFO_SOFTWARE_MAJOR.ToString() + "." +
                    Version.VERSION_INFO_SOFTWARE_MINOR.ToString() + "." +
                    Version.VERSION_INFO_SOFTWARE_PATCH.ToString();
            
        }

        /// <summary>
        /// Does nothing while connected. Teardown order matters: the frame goes first, then the
        /// remote-control window, then the device, message and locale singletons.
        /// </summary>
        private void OnConnectionChanged(object sender, System.EventArgs args)
        {
            if (!DriveAssistantDevice.getInstance().connected())
            {
                window.dispose();
                window = null;

                if (remoteControlWindow != null)
                    remoteControlWindow.stop = true;

                // Polls every 100 ms and blocks this thread until remoteControlWindow becomes
                // null, which this class never does itself.
                while (remoteControlWindow != null)
                    System.Threading.Thread.Sleep(100);

                DriveAssistantDevice.dispose();
                MessageFactory.dispose();
                LocaleManager.clear();
                // The subscribers are cleared after the call, so Finished fires at most once for
                // the current set of handlers.
                if (Finished != null)
                {
                    Finished(this, EventArgs.Empty);
                    Finished = null;
                }
            }
        }

    }
}
