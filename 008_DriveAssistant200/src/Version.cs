/*
 * Holds the software's version numbers, the parts of its build timestamp and a one-line changelog
 * in German and English, all as public static fields, so the empty constructor adds nothing and
 * callers read everything statically.
 */
using System;

namespace DriveAssistant_2_0_0
{
    public class Version
    {
        public Version() { }

        public static int VERSION_INFO_SOFTWARE_MAJOR = 2;

        public static int VERSION_INFO_SOFTWARE_MINOR = 0;

        public static int VERSION_INFO_SOFTWARE_PATCH = 0;

        /// <summary>
        /// Each timestamp part is a separate int, and no DateTime is built from them here.
        /// </summary>
        public static int VERSION_INFO_TIMESTAMP_DAY = 30;

        public static int VERSION_INFO_TIMESTAMP_HOUR = 6;

        public static int VERSION_INFO_TIMESTAMP_MINUTE = 57;

        public static int VERSION_INFO_TIMESTAMP_MONTH = 7;

        public static int VERSION_INFO_TIMESTAMP_YEAR = 2020;


        /** Description of the new feature(Deutsch).*/
        public static string CHANGELOG_DEUTSCH = "Multi-Signaleingang unterstützt";
        
        /** Description of the new feature(English).*/
        public static string CHANGELOG_ENGLISH = "Multi signal input supported";

    }
}
