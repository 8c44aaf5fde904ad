/*
 * Turns the fields of a BootloaderVersionMessage into display strings, file names and per-model
 * settings, and orders version strings. Device id 401 selects the mini variant in each
 * model-dependent helper, and any other id gets the default values.
 */
using System;
using System.Collections.Generic;
using DriveIllumination_Dispatcher.communication.messages;

namespace DriveIllumination_Dispatcher.util
{
    public class VersionHelper
    {
        public static string getDeviceSerialString(BootloaderVersionMessage version)
        {            
            // Eight uppercase hex digits with leading zeros, e.g. 0x1A2B3C4D gives "1A2B3C4D".
            return version.serialnumber.ToString("X08");
        }

        public static string getDeviceSerialStringDisplay(BootloaderVersionMessage version)
        {            
            // The inserts run from the right so earlier positions do not shift. "1A2B3C4D" becomes
            // "1A2B3C 4D", then "1A2B 3C 4D", then "1A 2B 3C 4D".
            return version.serialnumber.ToString("X08").Insert(6, " ").Insert(4, " ").Insert(2, " ");
        }

        /// <summary>
        /// The .upd extension sends a file down the FirmwareUpdateFile path of
        /// FirmwareUpdater.updateFromFile, with flags 1. The .hex names below are parsed as Intel
        /// HEX instead.
        /// </summary>
        public static string getDeviceFirmwareFileString(BootloaderVersionMessage version)
        {
            string file = "firmware_maxi.upd";

            if (version.device == 401)
                file = "firmware_mini.upd";

            return file;
        }

        public static string getDeviceFirmwareUncryptedFileString(BootloaderVersionMessage version)
        {
            string file = "firmware_maxi.hex";

            if (version.device == 401)
                file = "firmware_mini.hex";

            return file;
        }

        public static int getDeviceFirmwarePageSize(BootloaderVersionMessage version)
        {
            int pageSize = 1024;

            if (version.device == 401)
                pageSize = 2048;

            return pageSize;
        }


        
        /// <summary>
        /// The LED outputs the device drives: 12, of which the mini has 6 (a guess; the plug-in's
        /// LED page hides the others).
        /// </summary>
        public static int getDeviceLEDCount(BootloaderVersionMessage version)
        {
            int count = 12;

            if (version.device == 401)
                count = 6;

            return count;
        }

        /// <summary>
        /// Returns an empty string whatever the version holds; getDeviceIDString below does the
        /// same.
        /// </summary>
        public static string getDeviceBaseIDString(BootloaderVersionMessage version)
        {            
            return "";
        }

        public static string getDeviceIDString(BootloaderVersionMessage version)
        {            
            return "";
        }

        public static string getDeviceNameString(BootloaderVersionMessage version)
        {
            string device = "Drive Illumination";

            if (version.device == 401)
                device = "Drive Illumination mini";

            return device;
        }

        public static string getHardwareVersionString(BootloaderVersionMessage version)
        {
            return "" + version.hardware_major+"."+version.hardware_minor;
        }

        public static string getBootloaderVersionString(BootloaderVersionMessage version)
        {
            return ""+version.bootloader_major+"."+ version.bootloader_minor;
        }

        public static string getSoftwareVersionString(BootloaderVersionMessage version)
        {
            string versionstring = "";

            // no software
            if (version.major == 0xFFFF && version.minor == 0xFFFF && version.patch == 0xFFFF)
                versionstring = "empty";
            else if (version.patch == 0xFFFF)
                versionstring = "Testing " + version.major + "." + version.minor;
            else
                versionstring = version.major + "." + version.minor + "." + version.patch;

            return versionstring;
        }


        public static string getSoftwareDateString(BootloaderVersionMessage version)
        {
            // When all checked fields hold their all-ones value (year 0xFFFF, the rest 0xFF), the
            // result is "-". Otherwise it is day.month.year, hour:minute, zero-padded to 2 or 4
            // digits.
            if (version.timestamp_year == 0xFFFF && version.timestamp_month == 0xFF && version.timestamp_minute == 0xFF && version.timestamp_hour == 0xFF && version.timestamp_day == 0xFF)
                return "-";
            
            return version.timestamp_day.ToString("D2") + "." + version.timestamp_month.ToString("D2") + "." + version.timestamp_year.ToString("D4")+", "+ version.timestamp_hour.ToString("D2")+":"+ version.timestamp_minute.ToString("D2");
        }

        public static string getSoftwareTimestampString(BootloaderVersionMessage version)
        {
            // Year, month, day, hour and minute joined with no separators, giving 12 digits when
            // each value fits its width. Unset 0xFF fields are not special-cased here.
            return version.timestamp_year.ToString("D4") + version.timestamp_month.ToString("D2") + version.timestamp_day.ToString("D2") + version.timestamp_hour.ToString("D2") + version.timestamp_minute.ToString("D2");
        }


        /// <summary>
        /// Orders folder paths by their last part read as a version, newest first, e.g. "1.10"
        /// before "1.9"; more parts sort first.
        /// </summary>
        public class DirectorySort : IComparer<string>
        {
            /// <summary>
            /// Only the text after the last backslash is compared, and Convert.ToInt32 throws
            /// FormatException on a non-numeric part. Example: "fw\1.10" and "fw\1.9" tie on 1,
            /// then 9.CompareTo(10) is -1, so "1.10" sorts first.
            /// </summary>
            public int Compare(string x, string y)
            {
                string[] xparts = x.Substring(x.LastIndexOf("\\") + 1).Split('.');
                string[] yparts = y.Substring(y.LastIndexOf("\\") + 1).Split('.');
                if (xparts.Length != yparts.Length)
                    return yparts.Length.CompareTo(xparts.Length);
                for (int i = 0; i < xparts.Length; i++)
                {
                    int result = Convert.ToInt32(yparts[i]).CompareTo(Convert.ToInt32(xparts[i]));
                    if (result != 0)
                        return result;
                }
                return 0;
            }
        }

        /// <summary>
        /// Compares part by part as numbers, so "1.10" is greater than "1.9". Only v1's parts are
        /// walked; missing parts of v2 count as 0. "1.2" against "1.2.3" gives 0. Non-numeric
        /// parts such as "empty" or "Testing 1" make Convert.ToInt32 throw FormatException.
        /// </summary>
        public static int compareVersion(string v1, string v2) 
        {
            // This shortcut returns 0 for identical strings before any parsing, so two equal
            // non-numeric strings such as "empty" do not throw.
            if (v1 == v2)
                return 0;

            string[] digit1 = v1.Split('.');
            string[] digit2 = v2.Split('.');

            // Example: "1.2.3" against "1.2" reaches i = 2 with d1 = 3 and d2 = 0, so the result
            // is 1.
            for (int i = 0; i < digit1.Length; i++)
            {
                int d1 = Convert.ToInt32(digit1[i]);
                int d2 = i < digit2.Length ? Convert.ToInt32(digit2[i]) : 0;
                if (d1 > d2)
                    return 1;
                else if (d1 < d2)
                    return -1;
            }

            return 0;
        }
    }
}
