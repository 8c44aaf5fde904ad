/*
 * Exposes the program's version as public static fields that are read without creating an
 * instance.
 */
using System;
namespace DriveAssistant_2_0_1 {
	public class Version {

		public Version() {

		}
		
		/// <summary>
		/// Major, minor and patch parts of the software version number.
		/// </summary>
		public static int VERSION_INFO_SOFTWARE_MAJOR = 2;
		public static int VERSION_INFO_SOFTWARE_MINOR = 1;
		public static int VERSION_INFO_SOFTWARE_PATCH = 0;

		/// <summary>
		/// Build timestamp kept as separate integer parts, not as one date value.
		/// </summary>
		public static int VERSION_INFO_TIMESTAMP_YEAR = 2021;
		public static int VERSION_INFO_TIMESTAMP_MONTH = 3;
		public static int VERSION_INFO_TIMESTAMP_DAY = 28;
		public static int VERSION_INFO_TIMESTAMP_HOUR = 22;
		public static int VERSION_INFO_TIMESTAMP_MINUTE = 20;
		
		/// <summary>
		/// The same changelog line in German and English.
		/// </summary>
		public static String CHANGELOG_DEUTSCH = "Logikschalter per RC";
		public static String CHANGELOG_ENGLISH = "Logic switches via rc";

	}
}
