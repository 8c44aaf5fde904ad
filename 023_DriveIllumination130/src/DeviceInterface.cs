/*
 * Acts as the launcher's plugin for one device type. handleDevice claims a device whose name
 * starts with "DI", opens its connection and rejects it (returns null) if it is in bootloader mode
 * or reports a version other than the Version numbers; otherwise it loads locale strings, resource
 * dictionaries, message definitions and launcher settings into static fields. getWindow builds one
 * shared frame and subscribes to connection changes. On disconnect, OnConnectionChanged tears down
 * the shared singletons, raises Finished once and clears the frame, so the next getWindow call
 * builds a new one. All state is static and shared by every instance.
 */
namespace DriveIllumination_1_7_1
{
    using communication;
    using DriveAssistant_2_0_1.communication;
    using DriveIllumination_Dispatcher.util;
    using communication.messages;
    using Launcher.Communication;
    using Launcher.Device;
    using Microsoft.Win32;
    using pages.digiled.function.management;
    using FenroNor.component.data.provider;
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Security.Permissions;
    using System.Windows;
    using System.Windows.Controls;
    using util;
    using FenroNor.util;

    [Serializable]
    public class DeviceInterface : HandlerInterfaceV2, HandlerResultInterface
    {
        public static bool directControlEnabled = false;
        public event EventHandler Finished;
        public static LauncherInterface launcher;
        /// <summary>
        /// CreateSubKey opens the key if it exists and creates it otherwise, and this runs when the
        /// class is first used.
        /// </summary>
        public static RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\VALLATEC-Tech\Drive Assistant");
        /// <summary>
        /// Set from the launcher's "scale" percentage: "125" gives 1.25.
        /// </summary>
        public static double scale = 1.0;
        public static string userDataPath = "";
        public static ResourceDictionary dict = null;
        public static ResourceDictionary toolbarImages = null;
        public static bool expert_autoopen = false;
        public static string debugOutput = "";
        public static int debugOutputBufferUnderrun = 0;
        /// <summary>
        /// The single shared frame. Null means none has been built yet or it was dropped after a
        /// disconnect.
        /// </summary>
        public static DriveIlluminationFrame window;

        public DeviceInterface()
        {
            // Dependent assemblies are embedded as resources. An assembly of the requested simple
            // name that is already loaded is returned, so each is loaded once. Else a resource is
            // chosen when its name ends with the requested simple name plus ".dll". With no match,
            // null is returned and the load fails as usual.
            AppDomain.CurrentDomain.AssemblyResolve += delegate (object sender, ResolveEventArgs args) {
                string name = new AssemblyName(args.Name).Name + ".dll";
                // Finds the first already loaded assembly with the same simple name, or null.
                Assembly assembly = Array.Find(AppDomain.CurrentDomain.GetAssemblies(), element => element.GetName().Name + ".dll" == name);
                // EndsWith also matches longer resource names, so for a request "Foo" a resource
                // ending in "BarFoo.dll" qualifies too. The first match wins.
                string manifestResourceName = Array.Find<string>(base.GetType().Assembly.GetManifestResourceNames(), element => element.EndsWith(name));
                if (assembly == null && manifestResourceName != null)
                {
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(manifestResourceName))
                    {
                        byte[] buffer = new byte[stream.Length];
                        stream.Read(buffer, 0, buffer.Length);
                        assembly = Assembly.Load(buffer);
                    }
                }
                return assembly;
            };
        }

        public HandlerResultInterface handleDevice(LauncherInterface launcher, DeviceInterfaceV2 device)
        {
            // Any other name returns null, which tells the launcher this plugin does not handle
            // the device.
            if (device.name.StartsWith("DI"))
            {
                ErrorLogger.setPath(Path.Combine(launcher.getData()["user_data_dir"], @"Logfiles\"));
                DriveIlluminationDevice.getInstance().open(device.connection);
                try
                {
                    DriveIlluminationDevice instance = DriveIlluminationDevice.getInstance();
                    byte[] data = null;
                    // Only a GETDEVICEMODE reply with mode 0 rejects the device. A null or
                    // differently typed reply lets it pass, but any exception during the exchange
                    // also returns null.
                    instance.sendMessage(BootloaderDeviceModeMessage.GETDEVICEMODE, data);
                    Message reply = DriveIlluminationDevice.getInstance().readMessage(true);
                    if ((reply != null) && (reply.messageID == BootloaderDeviceModeMessage.GETDEVICEMODE) && (new BootloaderDeviceModeMessage(reply.data).mode == 0))
                    {
                        throw new Exception("Device is in bootloader mode");
                    }
                }
                catch
                {
                    return null;
                }
                try
                {
                    DriveIlluminationDevice instance2 = DriveIlluminationDevice.getInstance();
                    byte[] data = null;
                    VersionMessage message = new VersionMessage(instance2.sendMessageAndReceive(VersionMessage.GETVERSION, data).data);
                    // All three parts must match exactly: a device reporting 1.7.0 against 1.7.1
                    // is rejected.
                    if ((message.major != Version.VERSION_INFO_SOFTWARE_MAJOR) || (message.minor != Version.VERSION_INFO_SOFTWARE_MINOR) || (message.patch != Version.VERSION_INFO_SOFTWARE_PATCH))
                    {
                        throw new Exception("invalid version - no match");
                    }
                }
                catch
                {
                    return null;
                }
                // Strings and the language dictionary are keyed by the launcher's locale value L,
                // loading res\lang\L.xaml.
                StringResource.loadFromResource(launcher.getData()["locale"]);
                dict = new ResourceDictionary();
                dict.Source = UITool.getResourceURI(this, @"res\lang\" + launcher.getData()["locale"] + ".xaml");
                toolbarImages = new ResourceDictionary();
                toolbarImages.Source = UITool.getResourceURI(this, @"res\toolbar_images.xaml");
                MessageFactory.getInstance().load(UITool.getStringResource(this, @"res/messages.xml"));
                // Only the exact string "true" enables auto-open; any other value leaves it false.
                expert_autoopen = (launcher.getData()["autoopen_expert"] == "true");
                DeviceInterface.launcher = launcher;
                userDataPath = Path.Combine(launcher.getData()["user_data_dir"], @"DriveIllumination\");
                // CreateDirectory does nothing if the folder already exists.
                Directory.CreateDirectory(userDataPath);
                scale = Convert.ToDouble(launcher.getData()["scale"]) / 100.0;
                return this;
            }
            return null;
        }

        public UserControl getWindow()
        {
            // Returns the cached frame, so the event handler is attached only when a new frame is
            // built.
            if (window != null)
            {
                return window;
            }
            communication.DriveIlluminationDevice.getInstance().ConnectionStateChanged += new
                EventHandler(this.OnConnectionChanged);
            window = new DriveIlluminationFrame();
            window.connect();
            return window;
        }

        public bool showMainMenuItems()
        {
            // Main menu items show only while a frame exists.
            return (window != null);
        }

        public string getDeviceName()
        {
            // Built from the Version fields, e.g. "Drive Illumination 1.7.1".
            return "Drive Illumination " + Version.VERSION_INFO_SOFTWARE_MAJOR.ToString() + "." + Version.VERSION_INFO_SOFTWARE_MINOR.ToString() + "." + Version.VERSION_INFO_SOFTWARE_PATCH.ToString();
        }

        private void OnConnectionChanged(object sender, EventArgs args)
        {
            // Only a transition to disconnected is acted on. Other state changes are ignored.
            if (!DriveIlluminationDevice.getInstance().connected())
            {
                // Clearing the frame lets a later getWindow build a fresh one and subscribe again.
                window = null;
                DriveIlluminationDevice.dispose();
                DigiLEDManager.dispose();
                MessageFactory.dispose();
                StringResource.clear();
                DataProvider.dispose();
                if (this.Finished != null)
                {
                    this.Finished(this, EventArgs.Empty);
                }
                // Subscribers are removed after the single notification, so Finished fires at most
                // once for them.
                this.Finished = null;
                MouseHook.disable();
            }
        }
    }
}
