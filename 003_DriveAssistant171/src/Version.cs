/*
 * Holds static build timestamp fields, the major, minor and patch numbers, and short English and
 * German changelog text. DeviceInterface checks the device's reported version against these
 * numbers and adds them to the device name.
 */
using System;

namespace DriveAssistant_1_7_1
{
	public class Version
	{
		public static int VERSION_INFO_TIMESTAMP_YEAR = 2019,
						  VERSION_INFO_TIMESTAMP_MONTH = 10,
						  VERSION_INFO_TIMESTAMP_DAY = 19,
						  VERSION_INFO_TIMESTAMP_HOUR = 9,
						  VERSION_INFO_TIMESTAMP_MINUTE = 17,

						  VERSION_INFO_SOFTWARE_MAJOR = 1,
                          VERSION_INFO_SOFTWARE_MINOR = 7,
						  VERSION_INFO_SOFTWARE_PATCH = 1;

		public static String CHANGELOG_ENGLISH = "Extensions for Drive Illumination";

        public static string CHANGELOG_DEUTSCH = "Erweiterungen für Drive Illumination";

	}
}
