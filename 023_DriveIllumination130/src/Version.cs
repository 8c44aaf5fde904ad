/*
 * Holds the software version numbers, a timestamp and changelog texts as static fields.
 * handleDevice requires the device's reported major, minor and patch to equal these, and
 * getDeviceName shows them.
 */
namespace DriveIllumination_1_7_1
{
    using communication;
    using communication.messages;
    using Microsoft.Win32;
    using pages.digiled.function.management;
    using FenroNor.component.data.provider;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using util;

    public class Version
    {
        public static string CHANGELOG_DEUTSCH = "Digital LED Unterstützung";
        public static string CHANGELOG_ENGLISH = "Support for digital LEDs";
        /// <summary>
        /// These are mutable static fields, not constants, so changing them at run time also
        /// changes which device version handleDevice accepts.
        /// </summary>
        public static int VERSION_INFO_SOFTWARE_MAJOR = 1;
        public static int VERSION_INFO_SOFTWARE_MINOR = 7;
        public static int VERSION_INFO_SOFTWARE_PATCH = 1;
        public static int VERSION_INFO_TIMESTAMP_DAY = 3;
        public static int VERSION_INFO_TIMESTAMP_HOUR = 12;
        public static int VERSION_INFO_TIMESTAMP_MINUTE = 7;
        public static int VERSION_INFO_TIMESTAMP_MONTH = 3;
        public static int VERSION_INFO_TIMESTAMP_YEAR = 2020;
    }
}
