/*
 * Holds the release number and build timestamp as mutable static integers, plus a short changelog
 * line in two languages.
 */
namespace DriveAssistant_1_9_1
{
	using System;

	public class Version
	{

		public Version()
		{
		}

		public static int VERSION_INFO_SOFTWARE_MAJOR = 1;
		public static int VERSION_INFO_SOFTWARE_MINOR = 9;
		public static int VERSION_INFO_SOFTWARE_PATCH = 1;
		/// <summary>
		/// The build timestamp is kept in separate fields and is never combined or validated here.
		/// </summary>
		public static int VERSION_INFO_TIMESTAMP_DAY = 24;
		public static int VERSION_INFO_TIMESTAMP_HOUR = 15;
		public static int VERSION_INFO_TIMESTAMP_MINUTE = 14;
		public static int VERSION_INFO_TIMESTAMP_MONTH = 7;
		public static int VERSION_INFO_TIMESTAMP_YEAR = 2020;

		/// <summary>
		/// The same release note is stored in English and in German.
		/// </summary>
		public static String CHANGELOG_ENGLISH = "Calibrate neutral position";
		public static String CHANGELOG_DEUTSCH = "Neutrallage kalibrierbar";
	}
}
