using System.Collections.Generic;
using DriveIllumination_1_7_1.communication;
using DriveIllumination_1_7_1.communication.messages;
using DriveIllumination_Dispatcher.communication.messages;
using DriveIllumination_Dispatcher.util;
using StringResource = DriveIllumination_1_7_1.util.StringResource;

namespace DriveAssistant_2_0_1.util
{
	/// <summary>
	/// The Drive Illumination's rows for the PDF export: every configuration value with its name.
	/// </summary>
	public partial class PDFWriter
	{
		private partial string getTitle()
		{
			BootloaderVersionMessage version = new BootloaderVersionMessage(DriveIlluminationDevice.getInstance().versionInfo.getBuffer());
			return VersionHelper.getDeviceNameString(version) + " " + VersionHelper.getDeviceSerialStringDisplay(version);
		}

		private partial List<string[]> getRows()
		{
			List<string[]> rows = new List<string[]>();
			rows.Add(new string[] { StringResource.getResourceString("CONFIGURATION"), "" });
			Dictionary<string, long> values = DriveIlluminationDevice.getInstance().getConfigValues();
			foreach(string key in ConfigurationDefaultValues.getDefaults().Keys)
			{
				string name = StringResource.getString(key);
				long value;
				rows.Add(new string[] { (name != "") ? name : key, values.TryGetValue(key, out value) ? value.ToString() : "" });
			}
			return rows;
		}
	}
}
