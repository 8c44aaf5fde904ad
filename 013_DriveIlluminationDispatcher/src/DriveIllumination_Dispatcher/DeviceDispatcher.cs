/*
 * Decides, for each device the launcher passes in, whether this plug-in keeps the device for a
 * firmware update, hands it to a version-specific handler DLL, or declines it by returning null.
 * handleDevice opens the shared DriveIlluminationDevice singleton and probes the device mode. When
 * the device is kept, it stores the launcher and subscribes to connection changes, and the
 * launcher then calls getWindow for the update page. OnConnectionChanged ends that session and
 * raises Finished. The constructor installs an AppDomain AssemblyResolve handler. It serves DLLs
 * embedded in this assembly, or in the device DLL while that DLL is being searched, so both can
 * use bundled dependencies.
 */
using System;
using System.Windows.Controls;
using System.IO;
using System.Reflection;
using Launcher.Device;
using Launcher.Communication;
using DriveIllumination_Dispatcher.pages;
using DriveIllumination_Dispatcher.communication;
using DriveIllumination_Dispatcher.util;
using DriveIllumination_Dispatcher.communication.messages;
using STHControlManager = FenroNor.component.VALLATECControlManager;
using FenroNor.util;
using System.Windows;
using DriveAssistant_Dispatcher.gui;

namespace DriveIllumination_Dispatcher
{
    /// <summary>
    /// Plug-in entry point. It handles devices named "DI", and "DA" while in its bootloader. It
    /// checks the boot mode, then either keeps the device for a firmware update or hands a DI to
    /// the version-specific driveillumination.dll; a DA running its application is passed on.
    /// </summary>
    [Serializable]
    public class DeviceDispatcher : HandlerInterface, HandlerResultInterface, HandlerInterfaceV2
    {
        /// <summary>
        /// Set only when the dispatcher keeps a device; getWindow reads it and OnConnectionChanged
        /// clears it.
        /// </summary>
        public static LauncherInterface launcher = null;
        public static ResourceDictionary dict = null;
        /// <summary>
        /// The launcher's "scale" percentage divided by 100; for example, "125" gives 1.25.
        /// </summary>
        public static double scale = 1.0;
        /// <summary>the folder under app_dir with the device's versions and firmware, and the prefix of its launcher data</summary>
        public static string directory = "driveillumination";

        /// <summary>
        /// Non-null only while handleDevice searches a loaded device DLL for handler types, so the
        /// resolver can also pull dependencies embedded there.
        /// </summary>
        private Assembly currentDeviceDLLAssembly;

        public DeviceDispatcher()
        {
            // The handler is registered on the whole AppDomain, so it is asked about any assembly
            // that fails to resolve. Returning null lets resolution fail as usual.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                Assembly resultAssembly = null;
                string resourceName = new AssemblyName(args.Name).Name + ".dll";
                
                // look in main dll
                string resource = Array.Find(this.GetType().Assembly.GetManifestResourceNames(), element => element.EndsWith(resourceName));

                if (resource != null)
                {
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
                    {
                        byte[] assemblyData = new byte[stream.Length];
                        stream.Read(assemblyData, 0, assemblyData.Length);
                        resultAssembly = Assembly.Load(assemblyData);
                    }
                } else
                {
                    // look in device dll
                    if(currentDeviceDLLAssembly != null)
                    {
                        // Reached only when this assembly has no match and a device DLL is
                        // currently being searched.
                        resource = Array.Find( currentDeviceDLLAssembly.GetManifestResourceNames(), element => element.EndsWith(resourceName));

                        if(resource != null)
                        {
                            using (Stream stream = currentDeviceDLLAssembly.GetManifestResourceStream(resource))
                            {
                                byte[] assemblyData = new byte[stream.Length];
                                stream.Read(assemblyData, 0, assemblyData.Length);
                                resultAssembly = Assembly.Load(assemblyData);
                            }
                        }
                    }
                }

                return resultAssembly;
            };
        }

        public HandlerResultInterface handleDevice(LauncherInterface launcher, DeviceInterface device)
        {
            // Adapts the older device interface by wrapping its serial port in a USBConnection and
            // copying name and language into a V2 device.
            USBConnection connection = new USBConnection(device.port, device.port.PortName, true);
            DeviceInterfaceImplV2 deviceV2 = new DeviceInterfaceImplV2();

            deviceV2.connection = connection;
            deviceV2.language = device.language;
            deviceV2.name = device.name;

            return this.handleDevice(launcher, deviceV2);
        }

        public HandlerResultInterface handleDevice(LauncherInterface launcher, DeviceInterfaceV2 device)
        {
            // Logs go to "Logfiles" under the launcher's user_data_dir. This is set before
            // anything else so later failures can be logged.
            ErrorLogger.setPath(Path.Combine(launcher.getData()["user_data_dir"], "Logfiles\\"));
            scale = Convert.ToDouble(launcher.getData()["scale"]) / 100.0;

            STHControlManager.init(launcher.getData()["locale"]);

            // Any other device name skips everything and gets null, meaning this plug-in does not
            // handle it.
            if (device.name == "DI" || device.name == "DA")
            {
                // Selects the launcher data prefix used by getWindow. Only a DI can reach the DLL
                // lookup below, because a DA returns earlier.
                directory = device.name == "DA" ? "driveassistant" : "driveillumination";
                try
                {
                    // Loads the UI strings from res/lang/<locale>.xaml in this assembly.
                    dict = new ResourceDictionary();
                    
                    dict.Source = UITool.getResourceURI(this, "res/lang/" + launcher.getData()["locale"] + ".xaml");
                   
                    // From here, every path either keeps the singleton open by returning this,
                    // disposes it, or throws.
                    DriveIlluminationDevice.getInstance().open(device.connection);

                    // A null reply, a reply with another ID or a reply without data skips to the
                    // dispose after this block, and null is returned.
                    Message probe = DriveIlluminationDevice.getInstance().sendMessageAndReceive(BootloaderDeviceModeMessage.GETDEVICEMODE, null);

                    if (probe != null && probe.messageID == BootloaderDeviceModeMessage.GETDEVICEMODE && probe.data != null)
                    {

                        BootloaderDeviceModeMessage deviceMode = new BootloaderDeviceModeMessage(probe.data);

                        // Mode 0 means the device is already in its bootloader. It is kept:
                        // OnConnectionChanged will end the session, and returning this makes the
                        // launcher show getWindow.
                        if (deviceMode.mode == 0)
                        {
                            /**
                             * Deviceapp is in bootloader mode, start firmwareupdate
                             * */

                            DriveIlluminationDevice.getInstance().ConnectionStateChanged += this.OnConnectionChanged;
                            DeviceDispatcher.launcher = launcher;

                            return this;
                        }

                        // A DA running its application stays the Drive Assistant plug-in's: the link is left open.
                        if (device.name == "DA")
                        {
                            DriveIlluminationDevice.dispose(false);
                            return null;
                        }

                        Message versionMsg = DriveIlluminationDevice.getInstance().sendMessageAndReceive(BootloaderVersionMessage.GETVERSION, null);

                        if (versionMsg != null && versionMsg.messageID == BootloaderVersionMessage.GETVERSION)
                        {
                            BootloaderVersionMessage deviceVersion = new BootloaderVersionMessage(versionMsg.data);

                            // For example, major 2, minor 1, patch 0 gives "2.1.0", and the DLL
                            // path becomes app_dir\driveillumination\2.1.0\driveillumination.dll.
                            string appVersion = deviceVersion.major.ToString() + "." + deviceVersion.minor.ToString() + "." + deviceVersion.patch.ToString();

                            string deviceDLLPath = Path.Combine(Path.Combine(Path.Combine(launcher.getData()["app_dir"], "driveillumination"), appVersion), "driveillumination.dll");

                            if (!File.Exists(deviceDLLPath))
                            {
                                bool startFirmwareUpdate = false;
                                bool startOnlineUpdate = false;
                                // The dialog must run on the main window's UI thread. Invoke
                                // blocks until it closes, so both flags are set before they are
                                // read.
                                launcher.getMainWindow().Dispatcher.Invoke(new Action(() =>
                                {
                                    UnsupportedFirmwareWindow error = new UnsupportedFirmwareWindow(deviceVersion);
                                    error.Owner = launcher.getMainWindow();
                                    error.ShowDialog();
                                    startFirmwareUpdate = error.FirmwareUpdate;
                                    startOnlineUpdate = error.OnlineUpdate;
                                }));

                                if (startFirmwareUpdate)
                                {
                                    // Asks the running application to restart into its bootloader,
                                    // then keeps the device as in the mode-0 case.
                                    DriveIlluminationDevice.getInstance().sendMessage(BootloaderDeviceModeMessage.START_BOOTLOADER, null);
                                    DriveIlluminationDevice.getInstance().ConnectionStateChanged += this.OnConnectionChanged;
                                    DeviceDispatcher.launcher = launcher;
                                    return this;
                                }
                                else
                                {
                                    // The user's choice reaches the launcher as an exception type:
                                    // online update, or cancel when neither button was used.
                                    if (startOnlineUpdate)
                                    {
                                        throw new HandlerResultOnlineUpdateException();
                                    }
                                    else
                                    {
                                        throw new HandlerResultCancelException();
                                    }
                                }
                            }

                            // Stored so the resolver can find dependencies embedded in the device
                            // DLL while its types are loaded and instantiated.
                            currentDeviceDLLAssembly = Assembly.LoadFile(deviceDLLPath);

                            HandlerInterfaceV2 deviceDLLLoaded = null;

                            try
                            {
                                // Instantiates every type assignable to HandlerInterfaceV2; the
                                // last one created wins. Any exception from loading or creating a
                                // type ends the search and keeps whatever handler was already
                                // found.
                                foreach (Type type in currentDeviceDLLAssembly.GetTypes())
                                {
                                    if (typeof(HandlerInterfaceV2).IsAssignableFrom(type))
                                    {
                                        object result = Activator.CreateInstance(type);

                                        if (result is HandlerInterfaceV2)
                                        {
                                            deviceDLLLoaded = (HandlerInterfaceV2)result;
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                
                            }

                            // Cleared so the resolver stops searching this DLL.
                            currentDeviceDLLAssembly = null;

                            // Releases the singleton without closing the link, then passes the
                            // same device and connection to the loaded handler.
                            DriveIlluminationDevice.dispose(false);


                            HandlerResultInterface result2 = null;
                            if (deviceDLLLoaded != null)
                            {
                                result2 = deviceDLLLoaded.handleDevice(launcher, device);
                            }

                            // A missing handler and a handler that returns null lead to the same
                            // dialog as a missing DLL.
                            if (result2 == null)
                            {
                                bool startFirmwareUpdate = false;
                                bool startOnlineUpdate = false;
                                launcher.getMainWindow().Dispatcher.Invoke(new Action(() =>
                                {
                                    UnsupportedFirmwareWindow error = new UnsupportedFirmwareWindow(deviceVersion);
                                    error.Owner = launcher.getMainWindow();
                                    error.ShowDialog();
                                    startFirmwareUpdate = error.FirmwareUpdate;
                                    startOnlineUpdate = error.OnlineUpdate;
                                }));

                                if (startFirmwareUpdate)
                                {
                                    DriveIlluminationDevice.getInstance().sendMessage(BootloaderDeviceModeMessage.START_BOOTLOADER, null);
                                    DriveIlluminationDevice.getInstance().ConnectionStateChanged += this.OnConnectionChanged;
                                    DeviceDispatcher.launcher = launcher;
                                    return this;
                                }
                                else
                                {
                                    if (startOnlineUpdate)
                                    {
                                        throw new HandlerResultOnlineUpdateException();
                                    }
                                    else
                                    {
                                        throw new HandlerResultCancelException();
                                    }
                                }
                            }
                            else
                            {
                                return result2;
                            }
                        }
                        
                    }

                    // Reached when the mode probe or the version reply is not usable. The device
                    // is disposed and null is returned; a DA's link stays open for the next plug-in.
                    DriveIlluminationDevice.dispose(device.name != "DA");

                }
                catch (HandlerResultOnlineUpdateException e)
                {
                    // The two user-choice exceptions are rethrown without logging. Only unexpected
                    // errors are written to the log.
                    throw e;
                }
                catch (HandlerResultCancelException e)
                {
                    throw e;
                }
                catch(Exception e)
                {
                    ErrorLogger.write(e, "DriveIllumination_Dispatcher::handleDevice - error handling device: " + e.ToString());
                    throw e;
                }
                
            }

            return null;
        }

        public bool showMainMenuItems()
        {
            return true;
        }

        public UserControl getWindow()
        {
            UserControl win = null;

            // The key is the directory plus "_firmwareupdate", for example
            // "driveassistant_firmwareupdate". Its value is handed to the FirmwareUpdate page and
            // blanked in the launcher data. Without the key, the selection page is shown.
            if(launcher.getData().ContainsKey(directory + "_firmwareupdate"))
            {
                string fireware = launcher.getData()[directory + "_firmwareupdate"];
                launcher.setData(directory + "_firmwareupdate", "");
                win = new FirmwareUpdate(fireware);
            } else
            {
                win = new FirmwareUpdateSelection();
            }

            return win;
        }

        /// <summary>Liefert den angezeigten Namen des Geräts zurück.</summary>
        public string getDeviceName()
        {
            return "Drive Illumination";
        }


        /**
         * Device app connection rebooted, no bootloader anymore --> close communication
         * */

        private void OnConnectionChanged(object sender, EventArgs args)
        {
            // Releases the launcher's close lock, drops the stored launcher and closes the device
            // link, in that order. Finished is then raised and its subscribers dropped.
            DeviceDispatcher.launcher.allowClose();
            DeviceDispatcher.launcher = null;
            DriveIlluminationDevice.dispose(true);

            if (this.Finished != null)
            {
                this.Finished(this, EventArgs.Empty);
            }
            this.Finished = null;
        }

        /// <summary>
        /// Plain property holder used by the older handleDevice overload to present a port-based
        /// device as a V2 device.
        /// </summary>
        [Serializable()]
        public class DeviceInterfaceImplV2 : DeviceInterfaceV2
        {
            public DeviceInterfaceImplV2() : base()
            {
            }

            public string name { get; set; }

            public DataConnectionInterface connection { get; set; }

            public string language { get; set; }
        }

        /// <summary>
        /// Raised from OnConnectionChanged when a kept device's connection changes state.
        /// </summary>
        public event System.EventHandler Finished;
    }
}
