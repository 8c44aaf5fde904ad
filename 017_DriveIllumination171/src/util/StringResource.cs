using FenroNor.component;
using FenroNor.util;

namespace DriveIllumination_1_7_1.util
{
	/// <summary>
	/// The plug-in's texts, the role the Drive Assistant's LocaleManager has there: the string table
	/// res/lang/&lt;locale&gt;.xml of this assembly, and the loaded language dictionary.
	/// </summary>
	public class StringResource
	{
		private static StringResourceFile localeResource = new StringResourceFile();

		public static void loadFromResource(string language)
		{
			loadFromString(UITool.getStringResource(new StringResource(), "res/lang/" + language + ".xml"));
		}

		public static void loadFromString(string xml)
		{
			localeResource.clear();
			localeResource.loadFromString(xml);
		}

		public static void clear()
		{
			localeResource.clear();
		}

		/// <summary>
		/// The text of a key; "" for a missing key.
		/// </summary>
		public static string getString(string res)
		{
			return localeResource.getString(res);
		}

		/// <summary>
		/// A text of the language dictionary; "" if it holds no text of that key.
		/// </summary>
		public static string getResourceString(string res)
		{
			object resource = (DeviceInterface.dict != null) ? DeviceInterface.dict[res] : null;
			return (resource is string) ? (string)resource : "";
		}
	}
}
