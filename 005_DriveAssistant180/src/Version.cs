/*
 * Holds the software version number and its timestamp as public static integer fields, plus short
 * changelog text.
 */
using System;

namespace DriveAssistant_1_8_0 {
	public class Version {

		public static int VERSION_INFO_SOFTWARE_MAJOR = 1;
		public static int VERSION_INFO_SOFTWARE_MINOR = 8;
		public static int VERSION_INFO_SOFTWARE_PATCH = 0;
		/// <summary>
		/// The timestamp is split into separate integer fields from year down to minute.
		/// </summary>
		public static int VERSION_INFO_TIMESTAMP_YEAR = 2020;
		public static int VERSION_INFO_TIMESTAMP_MONTH = 4;
		public static int VERSION_INFO_TIMESTAMP_DAY = 5;
		public static int VERSION_INFO_TIMESTAMP_HOUR = 9;
		public static int VERSION_INFO_TIMESTAMP_MINUTE = 20;

		/// <summary>
		/// Parallel changelog strings in English and German.
		/// </summary>
		public static String CHANGELOG_ENGLISH = "Support for Drive Sensor";
		public static String CHANGELOG_DEUTSCH = "Unterstützung Drive Sensor";
	}
}
