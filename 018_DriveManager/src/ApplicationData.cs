using System;
using System.Globalization;
using Microsoft.Win32;

namespace DriveManager
{
    /// <summary>
    /// Program-wide values: the program folder, the HKCU registry key (one per instance) and the
    /// time of the last update check.
    /// </summary>
    public class ApplicationData
    {
        public static string ApplicationPath { get; set; }

        /// <summary>from -instance=&lt;name&gt;; "" when there is none</summary>
        public static string InstanceName { get; set; } = "";

        public static string RegistryPath
        {
            get
            {
                return @"SOFTWARE\CysaLor\Drive Manager" + (InstanceName != "" ? @"\" + InstanceName : "");
            }
        }

        /// <summary>DateTime.MinValue when no check was ever stored</summary>
        public static DateTime getLastUpdated()
        {
            string value = Registry.CurrentUser.CreateSubKey(RegistryPath).GetValue("LastUpdated", "").ToString();
            DateTime lastUpdated;
            if (DateTime.TryParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out lastUpdated))
            {
                return lastUpdated;
            }
            return DateTime.MinValue;
        }

        public static void setLastUpdated()
        {
            Registry.CurrentUser.CreateSubKey(RegistryPath).SetValue("LastUpdated", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }
    }
}
