/*
 * Holds process-wide static settings: locale-specific control texts, an auto-update flag, a scale
 * factor, and fixed version, build-time and changelog values. init must run before getText,
 * because RESOURCES stays null until init assigns it.
 */
using DriveAssistant_2_0_1.ddd;
using DriveAssistant_2_0_1.locale;
using System;
using System.Windows;
using SystemParameters = System.Windows.SystemParameters;

namespace DriveAssistant_2_0_1
{
    public class VALLATECControlManager
    {
        public static ResourceDictionary RESOURCES;

        public static bool AUTOUPDATE_ONLOAD = true;

        public static double SCALE = 1.0;

        public static void init(String locale)
        {
            RESOURCES = new ResourceDictionary();

            // The locale code is spliced into the file name, so each locale selects its own XAML
            // file.
            RESOURCES.Source = util.UITool.getResourceURI(@"res\lang\sthcontrols_" + locale + ".xaml");
        }

        public static String getText(String resourceid)
        {
            // A missing key yields an empty string instead of null.
            if (RESOURCES[resourceid] != null)
            {
                return RESOURCES[resourceid].ToString();
            }

            return "";

        }
    }

    public class Version
    {
        public static int VERSION_INFO_SOFTWARE_MAJOR = 2;
        public static int VERSION_INFO_SOFTWARE_MINOR = 0;
        public static int VERSION_INFO_SOFTWARE_PATCH = 1;
        

        /// <summary>
        /// The build time is split into separate integer fields, one per calendar or clock part.
        /// </summary>
        public static int VERSION_INFO_TIMESTAMP_DAY = 11;
        public static int VERSION_INFO_TIMESTAMP_MONTH = 10;
        public static int VERSION_INFO_TIMESTAMP_YEAR = 2020;
        public static int VERSION_INFO_TIMESTAMP_HOUR = 10;
        public static int VERSION_INFO_TIMESTAMP_MINUTE = 12;
        

        /// <summary>
        /// Changelog text is kept once per language, English and German.
        /// </summary>
        public static String CHANGELOG_ENGLISH = @"Logic Switches enhanced";
        public static String CHANGELOG_DEUTSCH = @"Logische Schalter als Taster";
    }

    
}
