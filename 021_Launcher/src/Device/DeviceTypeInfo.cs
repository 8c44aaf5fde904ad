using System;
using System.Collections.Generic;

namespace Launcher.Device
{
    /// <summary>
    /// Lookup of device types by ID, filled from a text file with one entry per line.
    /// </summary>
    public class DeviceTypeInfo
    {
        private Dictionary<long, DeviceType> deviceList = new Dictionary<long, DeviceType>();

        /// <summary>
        /// Each non-blank line is ID:Type:Name, e.g. "12:ab:cd" gives ID 12, Type "ab", Name "cd";
        /// fields after the third are ignored. Returns false if the file is missing or a line fails
        /// to parse, and entries from lines before that line stay loaded.
        /// </summary>
        public bool loadDeviceInfo(string filename)
        {
            // Earlier entries are dropped even when this load then fails.
            deviceList.Clear();

            if (System.IO.File.Exists(filename))
            {
                foreach (string line in System.IO.File.ReadAllLines(filename))
                {
                    string trimmed = line.Trim();
                    if (trimmed != "")
                    {
                        try
                        {
                            string[] split = trimmed.Split(new char[] {':'});
                            DeviceType deviceType = new DeviceType();
                            // The ID must parse as a 32-bit int; anything else, or fewer than
                            // three fields, makes the load return false.
                            deviceType.ID = Convert.ToInt32(split[0]);
                            deviceType.Name = split[2];
                            deviceType.Type = split[1];
                            // Indexer assignment, so a repeated ID keeps the entry from the later
                            // line instead of throwing.
                            deviceList[deviceType.ID] = deviceType;
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// get the device type info for the supplied device id 
        /// </summary>
        /// <param name="id">the id of the device you want information about</param>
        /// <returns>an non null instance if we have information about the device</returns>
        public DeviceType getDeviceTypeInfo(long id)
        {
            if (deviceList.ContainsKey(id))
            {
                return deviceList[id];
            }
            return null;
        }

    }

    public class DeviceType
    {
        /// <summary>
        /// get the id of the device type
        /// </summary>
        public long ID
        {
            get;
            set;
        }

        /// <summary>
        /// name of firmware
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// type of device (and firmware)
        /// </summary>
        public string Type
        {
            get;
            set;
        }

    }
}
