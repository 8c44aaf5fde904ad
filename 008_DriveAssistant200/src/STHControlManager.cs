/*
 * Loads a locale-specific XAML resource dictionary into shared static state and serves text
 * lookups from it; init must run before getText, or the null RESOURCES makes the lookup throw.
 */
using System.Windows;
using DriveAssistant_2_0_0.util;

namespace DriveAssistant_2_0_0
{
    public class STHControlManager
    {
        public static ResourceDictionary RESOURCES;

        public static bool AUTOUPDATE_ONLOAD = true;

        public static void init(string locale) 
        {
            RESOURCES = new ResourceDictionary();
            RESOURCES.Source = UITool.getResourceURI("res\\lang\\sthcontrols_" + locale + ".xaml");
        }
        public static double SCALE = 1.0;

        public static string getText(string resourceid) 
        {
            // Appending an empty string turns the stored object into text and a null value into an
            // empty string.
            return RESOURCES[resourceid] + "";
        }
    }
}
