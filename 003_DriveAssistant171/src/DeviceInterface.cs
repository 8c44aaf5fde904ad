/*
 * Connects this device support to a launcher. The constructor installs a resolver that loads
 * missing DLLs from embedded resources. handleDevice accepts a device whose name starts with "DA"
 * only if it is not in bootloader mode and reports the exact software version, then loads strings,
 * resources and messages and saves launcher settings in static fields. getWindow builds the frame
 * once and subscribes to connection changes. On disconnect, OnConnectionChanged stops remote
 * control, disposes the shared singletons and raises Finished.
 */
using System;
using Launcher.Device;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Threading;
using DriveAssistant_1_7_1.communication;
using DriveAssistant_1_7_1.util;
using DriveAssistant_1_7_1.component;
using DriveAssistant_1_7_1.communication.messages;
using DriveAssistant_1_7_1.pages;
using System.Reflection;

namespace DriveAssistant_1_7_1
{
    [Serializable()]
    public class DeviceInterface : HandlerInterfaceV2, HandlerResultInterface
    {

        public event EventHandler Finished;

        public static LauncherInterface launcher = null;


        public static DriveAssistantFrame window = null;
        public static RemoteControlWindow remoteControlWindow = null;

        public static Boolean rcInputEnabled = false;

        public static String userDataPath = "";

        public static ResourceDictionary dict = null;

        public static double scale = 1;
        public static Boolean expert_autoopen = false;
        public static Boolean statusupdate_enabled = true;

        public static String debugOutput = "";
        public static int debugOutputBufferUnderrun = 0;

        public static Microsoft.Win32.RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\CysaLor\" + "Drive Assistant");

        public DeviceInterface()
        {
            // The handler is added each time an instance is built. It turns the requested
            // assembly's simple name into "<name>.dll" and takes the first embedded resource
            // ending in it. If no resource matches, it returns null and resolution fails as usual.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                Assembly parentAssembly = null;
                String resourceName = new AssemblyName(args.Name).Name + ".dll";
                String resource = Array.Find(this.GetType().Assembly.GetManifestResourceNames(), element => element.EndsWith(resourceName));
                if (resource != null)
                {
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
                    {
                        Byte[] data = new Byte[stream.Length];
                        stream.Read(data, 0, data.Length);
                        parentAssembly = Assembly.Load(data);
                    }
                }

                return parentAssembly;
            };
		}

		public HandlerResultInterface handleDevice(LauncherInterface launcher, DeviceInterfaceV2 device)
        {

            // Logging is pointed at a Logfiles folder under the launcher's user data directory
            // before any check, so it is set even for devices that are then rejected.
            DriveAssistant_1_7_1.util.ErrorLogger.setPath(System.IO.Path.Combine(launcher.getData()["user_data_dir"], "Logfiles" + "\\"));

            if (device.name.StartsWith("DA"))
            {
                DriveAssistantDevice.getInstance().open(device.connection);

                //Check bootloader
                
                    try
                    {
                        // A reply with mode 0 means bootloader mode and throws. That, or any
                        // communication error, makes the method return null, so the device is not
                        // handled. A missing reply or one with another ID passes the check.
                        DriveAssistantDevice.getInstance().sendMessage(BootloaderDeviceModeMessage.GETDEVICEMODE);
                        DriveAssistant_1_7_1.communication.Message msg = DriveAssistantDevice.getInstance().readMessage();

                        if (msg != null && msg.messageID == BootloaderDeviceModeMessage.GETDEVICEMODE)
                        {
                            BootloaderDeviceModeMessage bldmsg = new BootloaderDeviceModeMessage(msg.data);
                            if (bldmsg.mode == 0)
                                throw new Exception("Device is in bootloader mode");
                        }
                    }
                    catch (Exception e)
                    {
                        return null;
                    }
                
                try
                {
                    // Major, minor and patch must all equal the Version constants. Any difference
                    // or read failure rejects the device with null.
                    VersionMessage vmsg = new VersionMessage(DriveAssistantDevice.getInstance().sendMessageAndReceive(VersionMessage.GETVERSION).data);
                    if (vmsg.major != Version.VERSION_INFO_SOFTWARE_MAJOR 
                        || vmsg.minor != Version.VERSION_INFO_SOFTWARE_MINOR
                        || vmsg.patch != Version.VERSION_INFO_SOFTWARE_PATCH)
                        throw new Exception("invalid version - no match");
                }
                catch (Exception e)
                {
                    return null;
                }

                // Resources load only after both checks pass. One locale value picks both the
                // string table and the XAML dictionary: locale "en" loads res\lang\en.xaml.
                UITool.setAssemblyName();
                StringResource.loadFromResource(launcher.getData()["locale"]);
                dict = new ResourceDictionary();
                dict.Source = UITool.getResourceURI("res\\lang\\" + launcher.getData()["locale"] + ".xaml");
                MessageFactory.getInstance().load(UITool.getStringResource("res/messages.xml"));

                DeviceInterface.launcher = launcher;

                expert_autoopen = launcher.getData()["autoopen_expert"] == "true";


                userDataPath = System.IO.Path.Combine(launcher.getData()["user_data_dir"], "DriveAssistant" + "\\");
                Directory.CreateDirectory(userDataPath);

                // The launcher gives scale as a percentage, so "150" becomes 1.5, which is shared
                // with PopupMenu.
                scale = Convert.ToDouble(launcher.getData()["scale"]) / 100.0;
                PopupMenu.Scale = scale;

                return this;
            }
            
            return null;
		}

		public bool showMainMenuItems()
        {
            return window != null;
        }

		public UserControl getWindow()
        {
			if (window == null)
            {
                // The subscription is made only when the frame is created. OnConnectionChanged
                // clears window, so a later call builds a new frame and subscribes again.
                DriveAssistantDevice.getInstance().ConnectionStateChanged += new EventHandler(OnConnectionChanged);
                window = new DriveAssistantFrame();
                window.connect();   
			}

            return window;
		}

		private void OnConnectionChanged(Object sender, EventArgs args)
        {
            if(!DriveAssistantDevice.getInstance().connected())
            {
                window = null;
                if(remoteControlWindow != null)
                    remoteControlWindow.stop = true;
                // This method sets only the stop flag. It then blocks in 100 ms steps until
                // remoteControlWindow becomes null.
                while(remoteControlWindow != null)
                    Thread.Sleep(100);
                DriveAssistantDevice.dispose();
                MessageFactory.dispose();
                StringResource.clear();
                // Finished is raised and then cleared, so current subscribers are not called on
                // any later disconnect.
                Finished?.Invoke(this, EventArgs.Empty);
                Finished = null;
				MouseHook.disable();
			}
        }

        public string getDeviceName()
        {
            // The name ends in the major.minor.patch numbers from Version.
            return "Drive Assistant " + Version.VERSION_INFO_SOFTWARE_MAJOR + "." + Version.VERSION_INFO_SOFTWARE_MINOR + "." + Version.VERSION_INFO_SOFTWARE_PATCH;
        }

    }
}
