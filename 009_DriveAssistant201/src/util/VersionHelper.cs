/*
 * Turns the fields of a VersionMessage into display strings and file names, and orders version
 * strings. DirectorySort orders path names by the dotted numbers in their last segment so that
 * higher versions come first. compareVersion gives a numeric three-way result for two dotted
 * versions. Device codes are mapped to names and firmware file names by fixed if-chains. Maximum
 * values used as markers in the version and timestamp fields are shown as "empty", "Testing" or
 * "-".
 */
using DriveAssistant_2_0_1.communication.messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DriveAssistant_2_0_1.util
{
    public class VersionHelper
    {
        #region helper
        /// <summary>
        /// Comparer for descending version order that looks only at the text after the last
        /// backslash.
        /// </summary>
        public class DirectorySort : IComparer<String>
        {
            public int Compare(string x, string y)
            {
                // LastIndexOf returns -1 when there is no backslash, so adding 1 keeps the whole
                // string.
                x = x.Substring(x.LastIndexOf("\\")+1);
                y = y.Substring(y.LastIndexOf("\\")+1);

                string[] x_parts = x.Split('.');
                string[] y_parts = y.Split('.');

                // Names with more dotted parts sort first, so "1.2.3" comes before "2.0", since
                // 2.CompareTo(3) is -1.
                if (x_parts.Count() != y_parts.Count())
                {
                    return y_parts.Count().CompareTo(x_parts.Count());
                }

                if (x_parts.Count() == 0)
                {
                    return y.CompareTo(x);
                }

                for (int i = 0; i < x_parts.Count(); i++)
                {
                    // The operands are swapped so larger numbers come first: "1.10" sorts before
                    // "1.9" because 9.CompareTo(10) is -1. A non-numeric part makes
                    // Convert.ToInt32 throw FormatException.
                    int result = Convert.ToInt32(y_parts[i]).CompareTo(Convert.ToInt32(x_parts[i]));
                    if (result != 0)
                    {
                        return result;
                    }
                }

                return 0;
            }
        }
        #endregion

        public static int getDeviceServoCount(VersionMessage version)
        {
            return 2;
        }

        public static bool isMLINK(VersionMessage version)
        {
            return false;
        }

        #region device specific
        /// <summary>
        /// Gibt die Seriennummer des in version angegebenen Gerätes in einem lesbaren Format zurück
        /// z.B.: 0F19B93F -> 0F 19 B9 3F
        /// </summary>
        /// <param name="version">Aktuell angeschlossenes Gerät</param>
        /// <returns>Seriennummer (z.B. 0F 19 B9 3F)</returns>
        public static string getDeviceSerialString(VersionMessage version)
        {
            // X08 pads to eight uppercase hex digits without spaces, so 0xB93F gives "0000B93F".
            return version.serialnumber.ToString("X08");
        }

        public static string getDeviceSerialStringDisplay(VersionMessage version)
        {
            string serial = version.serialnumber.ToString("X08");
            // Inserting from the right keeps the lower indexes valid: "0F19B93F" becomes "0F19B9
            // 3F", then "0F19 B9 3F", then "0F 19 B9 3F".
            return serial.Insert(6, " ").Insert(4, " ").Insert(2, " ");
        }

        public static string getDeviceFirmwareFileString(VersionMessage version)
        {
            string filename = "";

            // Only device codes 200 and 201 have a firmware file, and any other code returns an
            // empty string.
            if (version.device == 200)
            {
                filename = "firmware.upd";
            }
            else if (version.device == 201)
            {
                filename = "firmware_v2.upd";
            }

            return filename;
        }

        public static string getDeviceIDString(VersionMessage version)
        {
            return "";
        }

        /// <summary>
        /// Gibt den Namen des in version angegebenen Gerätes zurück
        /// </summary>
        /// <param name="version">Aktuell angeschlossenes Gerät</param>
        /// <returns>Name</returns>
        public static string getDeviceNameString(VersionMessage version)
        {
            String name = "";

            if (version.device == 200)
            {
                name = "Drive Assistant";
            }
            else if (version.device == 201)
            {
                name = "Drive Assistant";
            }
            else if (version.device == 400)
            {
                name = "Drive Illumination";
            }
            else if (version.device == 401)
            {
                name = "Drive Illumination mini";
            }
            else if (version.device == 600)
            {  
                name = "Drive Sensor";
            }
            else if (version.device == 800)
            {
                name = "Drive Sound";
            }
            else
            {
                // Unmapped codes keep the number visible, so code 300 gives "Unknown device 300".
                name = "Unknown device " + version.device;
            }

            return name;
        }
        #endregion

        #region versions
        public static string getHardwareVersionString(VersionMessage version)
        {
            return version.hardware_major + "." + version.hardware_minor;
        }

        public static string getBootloaderVersionString(VersionMessage version)
        {
            return version.bootloader_major + "." + version.bootloader_minor;
        }

        public static string getSoftwareVersionString(VersionMessage version)
        {
            String software = "";

            // 65535 in all three fields prints "empty". A patch of 65535 alone prints major.minor
            // with a "Testing" prefix, so 2, 1, 65535 gives "Testing 2.1".
            if (version.major == 65535 && version.minor == 65535 && version.patch == 65535)
            {
                software = "empty";
            }
            else if (version.patch == 65535)
            {
                software = "Testing " + version.major + "." + version.minor;
            }
            else
            {
                software = version.major + "." + version.minor + "." + version.patch;
            }


            return software;
        }

        public static string getSoftwareDateString(VersionMessage version)
        {
            // A timestamp with year 65535 and every other field at 255 prints as "-".
            if (version.timestamp_year == 65535 && version.timestamp_month == 255 && version.timestamp_minute == 255 && version.timestamp_hour == 255 && version.timestamp_day == 255)
            {
                return "-";
            }
            // Formats as DD.MM.YYYY, HH:MM with zero padding on each field.
            return version.timestamp_day.ToString("D2") + "." + version.timestamp_month.ToString("D2") + "." + version.timestamp_year.ToString("D4") + ", " + version.timestamp_hour.ToString("D2") + ":" + version.timestamp_minute.ToString("D2");
        }

        public static string getSoftwareTimestampString(VersionMessage version)
        {
            // Produces a 12-digit YYYYMMDDHHMM string with no separators, which sorts in time
            // order as text while years have four digits.
            return version.timestamp_year.ToString("D4") + version.timestamp_month.ToString("D2") + version.timestamp_day.ToString("D2") + version.timestamp_hour.ToString("D2") + version.timestamp_minute.ToString("D2");
        }

        #endregion

        /// <summary>
        /// Compares dotted numeric parts left to right and returns 1, -1 or 0, e.g. "1.10" against
        /// "1.9" gives 1. Only as many parts as v1 has are compared; a part that v2 lacks counts as 0.
        /// </summary>
        public static int compareVersion(string v1, string v2)
        {
            // Identical strings return 0 before any parsing, so even two equal non-numeric strings
            // compare equal.
            if (v1 == v2)
            {
                return 0;
            }

            string[] v1_parts = v1.Split('.');
            string[] v2_parts = v2.Split('.');

            for (int i = 0; i < v1_parts.Length; i++)
            {
                // A non-numeric or empty part, such as in "1..2", throws FormatException.
                int p1 = Convert.ToInt32(v1_parts[i]);
                int p2 = i < v2_parts.Length ? Convert.ToInt32(v2_parts[i]) : 0;
                if (p1 > p2)
                {
                    return 1;
                }
                else if (p1 < p2)
                {
                    return -1;
                }
            }

            return 0;
        }
    }
}
