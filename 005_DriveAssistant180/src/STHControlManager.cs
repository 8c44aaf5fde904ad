/*
 * Loads a locale-specific XAML resource dictionary into a shared static field and reads text from
 * it; init must run before getText, because getText reads RESOURCES.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using DriveAssistant_1_8_0.util;

namespace DriveAssistant_1_8_0 {
	/// <summary>
	/// Manager class for accessing common control resources (automaticupdate)
	/// </summary>
	public class STHControlManager {

		public static bool AUTOUPDATE_ONLOAD = true;
		public static double SCALE = 1.0;
		public static ResourceDictionary RESOURCES;

		public static void init(String locale) {
			RESOURCES = new ResourceDictionary();
			// For a locale of "en", the relative path becomes res\lang\sthcontrols_en.xaml.
			RESOURCES.Source = UITool.getResourceURI("res\\lang\\sthcontrols_" + locale + ".xaml");
		}

		public static String getText(String resourceid) {
			// Concat turns the looked-up object into a string, and a null entry, such as a missing
			// key, becomes an empty string.
			return String.Concat(RESOURCES[resourceid]);
		}
	}
}
