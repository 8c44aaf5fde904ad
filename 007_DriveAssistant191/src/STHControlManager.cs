/*
 * Loads a locale-specific XAML resource dictionary and returns its entries as strings. init must
 * run before getText, because RESOURCES stays null until then.
 */
namespace DriveAssistant_1_9_1
{
	using DriveAssistant_1_9_1.util;
	using System;
	using System.Windows;
	using System.Windows.Threading;

	public class STHControlManager
	{

		public static bool AUTOUPDATE_ONLOAD = true;
		public static ResourceDictionary RESOURCES;
		public static double SCALE = 1.0;

		public static void init(String locale)
		{
			RESOURCES = new ResourceDictionary();
			RESOURCES.Source = UITool.getResourceURI("res\\lang\\sthcontrols_" + locale + ".xaml");
		}

		public static String getText(String resourceid)
		{
			// String.Concat turns a missing key's null entry into an empty string, so an unknown
			// id gives "" instead of throwing.
			return String.Concat(RESOURCES[resourceid]);
		}
	}
}
