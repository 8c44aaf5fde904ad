using System;

namespace DriveAssistant_2_0_2
{
    /// <summary>
    /// Class to track the Version info of driveassistant
    /// </summary>
    public class Version
    {
        /// <summary>
        /// Major version
        /// </summary>
        public static int VERSION_INFO_SOFTWARE_MAJOR = 2;

        /// <summary>
        /// Minor version
        /// </summary>
        public static int VERSION_INFO_SOFTWARE_MINOR = 0;

        /// <summary>
        /// 'bugfix' version
        /// </summary>
        public static int VERSION_INFO_SOFTWARE_PATCH = 2;

        /// <summary>
        /// The build timestamp is kept as separate fields next to the version numbers; update them
        /// together when the version changes.
        /// </summary>
        public static int VERSION_INFO_TIMESTAMP_YEAR = 2020;

        public static int VERSION_INFO_TIMESTAMP_MONTH = 10;

        public static int VERSION_INFO_TIMESTAMP_DAY = 18;

        public static int VERSION_INFO_TIMESTAMP_HOUR = 11;

        public static int VERSION_INFO_TIMESTAMP_MINUTE = 1;

        /// <summary>
        /// The German and English changelogs hold the same text, so edit both together.
        /// </summary>
        public static string CHANGELOG_DEUTSCH = @"Motor Anlasserkennung, 20 logische Schalter";

        public static string CHANGELOG_ENGLISH = @"Motor starting detection, 20 logic switches";

    }
}
