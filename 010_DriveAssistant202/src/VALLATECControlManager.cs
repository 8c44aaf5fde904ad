/*
 * Loads a locale-specific XAML resource dictionary into shared static state and looks up its
 * strings; init must run before getText, since RESOURCES starts null.
 */
using System;
using System.Windows;
using DriveAssistant_2_0_2.util;

namespace DriveAssistant_2_0_2
{
    public class VALLATECControlManager
    {
        public static bool AUTOUPDATE_ONLOAD = true;

        public static ResourceDictionary RESOURCES = null;

        public static double SCALE = 1;

        public static void init(string locale)
        {
            VALLATECControlManager.RESOURCES = new ResourceDictionary();
            // A locale of "de" selects sthcontrols_de.xaml.
            VALLATECControlManager.RESOURCES.Source = UITool.getResourceURI(@"res\lang\sthcontrols_"+locale+ @".xaml");
        }

        public static String getText(String resourceid)
        {
            // A missing key yields an empty string.
            return RESOURCES[resourceid]?.ToString() ?? @"";
        }
    }
}
