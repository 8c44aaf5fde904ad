using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace DriveManager.communication
{
    /// <summary>
    /// Static helper that lists COM ports, either quickly by name only or in detail via WMI, with
    /// an optional cache of the detailed list.
    /// </summary>
    public class COMPortInfo
    {
        /// <summary>
        /// One serial port; Name is always of the form "COMn", which PortComparer relies on.
        /// </summary>
        public class Device
        {
            // COM Port
            public string Name { get; set; }
            public string Description { get; set; }
            public string Manufacturer { get; set; }
            // Bluetooth Device (if applicable)
            public string BluetoothName { get; set; }
            public string BluetoothAdress { get; set; }
            public Boolean isBluetooth { get; set; }
            public Boolean isBluetoothIncomming { get; set; }
            public Boolean isBluetoothOutgoing { get; set; }
        }
        public class DeviceList : List<Device> { }

        /// <summary>
        /// Private constructor; all members are static.
        /// </summary>
        private COMPortInfo() { }

        // Caching
        static Boolean caching = false;
        /// <summary>
        /// Null until the first cached detailed scan; after that it is updated incrementally.
        /// </summary>
        static DeviceList cachingDeviceList = null;

        public static bool Cache
        {
            get { return COMPortInfo.caching; }
            set { COMPortInfo.caching = value; }
        }
        
        /// <summary>
        /// Synchronized on the type, so this cannot run while getDetailedList is running in another
        /// thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void startBackgroundCaching()
        {
            Cache = true;

            Thread thread = new Thread(new ThreadStart(delegate()
            {
                Thread.CurrentThread.Name = "COMPortInfo::BackgroundCaching";
                // A foreground thread keeps the process alive until the first WMI scan ends.
                Thread.CurrentThread.IsBackground = false;
                getDetailedList();
            }));
            thread.Start();
        }

        /// <summary>
        /// Reads port names only, with no WMI query, so it is cheap enough to run on every cached
        /// refresh.
        /// </summary>
        public static DeviceList getQuickList()
        {
            DeviceList devices = new DeviceList();
            foreach (string p in System.IO.Ports.SerialPort.GetPortNames())
            {
                Device d = new Device();
                d.Name = p;
                d.Description = "";
                d.Manufacturer = "";
                devices.Add(d);
            }
            devices.Sort(new PortComparer());
            return devices;
        }

        /// <summary>
        /// Without caching every call runs a full WMI scan. With caching the first call scans, and
        /// later calls rescan only when a port name has appeared; removed ports are dropped from
        /// the cached list without a scan.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static DeviceList getDetailedList()
        {
            DeviceList result = null;

            if (!caching)
            {
                result = getDetailedListInternal();
            }
            else
            {
                if (cachingDeviceList == null) // Inital caching
                {
                    cachingDeviceList = getDetailedListInternal();
                }
                else // Second loop incremental
                {
                    // Find new ports (insert delayds)
                    DeviceList deviceList = getQuickList();
                    // Ports are compared by Name only, so a port whose description changed under
                    // the same name is not noticed.
                    var newElements = deviceList.Except(cachingDeviceList, new PortEqualityComparer());
                    var delElements = cachingDeviceList.Except(deviceList, new PortEqualityComparer());

                    if (newElements.Count() != 0) // new ports
                    {
                        // A full rescan is needed because a quick-list entry has no description or
                        // Bluetooth data.
                        cachingDeviceList = getDetailedListInternal();
                    }

                    if (delElements.Count() != 0) // deleted ports (we can be quick)
                    {
                        List<string> deletePorts = new List<string>();
                        foreach (Device del in delElements)
                        {
                            deletePorts.Add(del.Name);
                        }
                        // Removes only the first matching entry per name; the break also stops the
                        // enumeration before the modified list is iterated again.
                        foreach (string delPort in deletePorts)
                        {
                            foreach (Device cp in cachingDeviceList)
                            {
                                if (cp.Name == delPort)
                                {
                                    cachingDeviceList.Remove(cp);
                                    break;
                                }
                            }
                        }
                    }
                }
                // Callers get the cached instance itself, not a copy, so later refreshes change
                // the list they hold.
                result = cachingDeviceList;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private static DeviceList getDetailedListInternal()
        {
            DeviceList devices = new DeviceList();
            // Get Serial Ports
            ConnectionOptions options = ProcessConnection.ProcessConnectionOptions();
            ManagementScope connectionScope = ProcessConnection.ConnectionScope(Environment.MachineName, options, "\\root\\CIMV2");
            // The GUID selects the Ports device class, and ConfigManagerErrorCode = 0 keeps only
            // devices that are working.
            ObjectQuery objectQuery = new ObjectQuery("SELECT Caption, DeviceID, Manufacturer FROM Win32_PnPEntity WHERE ConfigManagerErrorCode = 0 AND ClassGuid = \"{4d36e978-e325-11ce-bfc1-08002be10318}\"");
            ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(connectionScope, objectQuery);
            using (managementObjectSearcher)
            {
                string sDevice = null;
                foreach (ManagementObject managementObjectSerial in managementObjectSearcher.Get())
                {
                    try
                    {
                        if (managementObjectSerial != null)
                        {

                            object callResult = managementObjectSerial["Caption"];

                            if (callResult != null)
                            {
                                sDevice = callResult.ToString();

                                // Only entries whose caption holds "(COM" are ports; the name is
                                // taken from the last "(COM", so "Serial (COM12)" gives "COM12".
                                if (sDevice.Contains("(COM"))
                                {
                                    Boolean Seen = false;

                                    Device device = new Device();
                                    device.Name = sDevice.Substring(sDevice.LastIndexOf("(COM")).Replace("(", string.Empty).Replace(")", string.Empty);
                                    device.Description = sDevice;
                                    // Check if it's bluetooth
                                    try
                                    {
                                        object setRes = managementObjectSerial["DeviceID"];
                                        if (setRes != null)
                                        {
                                            string DeviceID = setRes.ToString();
                                            if (DeviceID.StartsWith(@"BTHENUM\"))
                                            {                                            
                                                // The address is the text after the last '&' up to
                                                // the first '_'. If that text has no '_', Substring
                                                // throws and the device is still added as a plain
                                                // port.
                                                string macLong = DeviceID.Substring(DeviceID.LastIndexOf('&') + 1);
                                                macLong = macLong.Substring(0, macLong.IndexOf('_'));
                                                device.isBluetooth = true;
                                                // An all-zero address marks an incoming Bluetooth
                                                // port, which has no remote device to name.
                                                if (macLong != "000000000000")
                                                {
                                                    // resolve the name
                                                    string foundName = null;
                                                    try
                                                    {
                                                        // Looks up the paired device whose DeviceID starts
                                                        // with BTHENUM\DEV_ plus the address; backslashes
                                                        // and quotes are escaped for the WQL LIKE string.
                                                        ObjectQuery macQuery = new ObjectQuery(@"SELECT Caption FROM Win32_PnPEntity WHERE DeviceID LIKE 'BTHENUM\\DEV_" + macLong.Replace("\\", "\\\\").Replace("'", "\\'") + "%'");
                                                        ManagementObjectSearcher searcher = new ManagementObjectSearcher(connectionScope, macQuery);
                                                        foreach (ManagementObject result in searcher.Get())
                                                        {
                                                            foundName = (string)result["Caption"];
                                                            break;
                                                        }
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }

                                                    device.isBluetoothOutgoing = true;
                                                    device.BluetoothName = foundName;
                                                    // Splits the address into 2-character groups, so
                                                    // "001122AABBCC" becomes "00:11:22:AA:BB:CC"; the
                                                    // trim removes any colon added at an empty last
                                                    // group.
                                                    List<string> parts = new List<String>(Regex.Split(macLong, "(?<=\\G.{2})", RegexOptions.Singleline));
                                                    device.BluetoothAdress = String.Join(":", parts).Trim(' ', ':');
                                                }
                                                else
                                                {
                                                    device.isBluetoothIncomming = true;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // dont care
                                    }
                                    // Manufacturer
                                    try
                                    {
                                        object setRes = managementObjectSerial["Manufacturer"];
                                        if (setRes != null)
                                        {
                                            device.Manufacturer = setRes.ToString();
                                        }
                                    }
                                    catch
                                    {
                                        // dont care
                                    }

                                    // Seen is never set, so every matching port is added.
                                    if (!Seen)
                                    {
                                        devices.Add(device);
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // Sort throws if any name is not "COM" followed by digits.
            devices.Sort(new PortComparer());
            return devices;
        }

        internal class ProcessConnection
        {
            public static ConnectionOptions ProcessConnectionOptions()
            {
                ConnectionOptions options = new ConnectionOptions();
                // Connects to the local machine under the caller's identity with privileges
                // enabled.
                options.Impersonation = ImpersonationLevel.Impersonate;
                options.Authentication = AuthenticationLevel.Default;
                options.EnablePrivileges = true;
                return options;
            }

            public static ManagementScope ConnectionScope(string machineName, ConnectionOptions options, string path)
            {
                ManagementScope connectScope = new ManagementScope();
                connectScope.Path = new ManagementPath(@"\\" + machineName + path);
                connectScope.Options = options;
                // Connect is called here, so a WMI connection failure throws out of
                // getDetailedListInternal, unlike the per-device failures that are ignored.
                connectScope.Connect();
                return connectScope;
            }
        }
        
        /// <summary>
        /// Patterns are tried in list order and the first port whose description contains the
        /// pattern wins. Returns "" when nothing matches or the list is empty.
        /// </summary>
        public static string findPort(List<string> automaticPortDescriptions) 
        {
            DeviceList detailedList = getDetailedList();
            foreach (string automaticPortDescription in automaticPortDescriptions) {
                foreach (Device device in detailedList) {
                    if (device.Description.Contains(automaticPortDescription))
                    {
                        return device.Name;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Sorts by the number after "COM", so COM10 comes after COM9, not after COM1.
        /// </summary>
        public class PortComparer : IComparer<Device>
        {
            public int Compare(Device x, Device y)
            {
                String cx = x.Name.Substring(3);
                String cy = y.Name.Substring(3);
                return Convert.ToInt32(cx).CompareTo(Convert.ToInt32(cy));
            }
        }

        public class PortEqualityComparer : IEqualityComparer<Device>
        {
            public bool Equals(Device x, Device y)
            {
                return (x.Name == y.Name);
            }
            public int GetHashCode(Device obj)
            {
                return obj.Name.GetHashCode();
            }
        }
    }
}
