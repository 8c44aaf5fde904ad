/*
 * Loads a locale-specific XAML resource dictionary into shared static state and looks up texts in
 * it by key, so init must run before getText.
 */
using System;
using System.Windows;
using FenroNor.util;

namespace FenroNor.component
{
    public class VALLATECControlManager
    {
        public static ResourceDictionary RESOURCES;
        public static Boolean AUTOUPDATE_ONLOAD = true;
        public static double SCALE              = 1.0d;
        public static void init(String locale)
        {
            RESOURCES = new ResourceDictionary();
            // For example, locale "de" loads res\lang\sthcontrols_de.xaml.
            RESOURCES.Source = UITool.getResourceURI("res\\lang\\sthcontrols_" + locale + ".xaml");
        }
        public static String getText(String resourceid)
        {
            Object obj = RESOURCES[resourceid];
            if (obj != null) return obj.ToString();
            // Unknown keys return an empty string, not null.
            return "";
        }
    }
}
