/*
 * Keeps a per-device store of saved configuration files under userDataPath\Database\<device
 * serial>, with an autobackup subfolder. File names start with a 12-digit timestamp and a space,
 * which addFile splits back into date and name so lists can be sorted newest first. Device details
 * go to DeviceInfo.txt and deletions to DeleteLog.txt in the same folder. Every path depends on
 * the device's version info: without it, getDeviceDatabaseDirectory returns the Database folder
 * itself and creates nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using System.IO;
using DriveAssistant_2_0_1.util;
using System.Windows;

namespace DriveAssistant_2_0_1.util {
    public class ConfigurationDatabase {


        /// <summary>
        /// Nothing is written when no device version info is present. This copy is UTF-8 text,
        /// whereas ConfigHelper writes the same layout as ASCII inside archives.
        /// </summary>
        public static void writeDeviceInfo(String deviceName, String deviceDescription, String username) {
            VersionMessage vm = DriveAssistantDevice.getInstance().versionInfo;

            if (vm == null) {
                return;
            }


            String di = "DriveAssistant Device Information\n";

            di += "Device: Drive Assistant " + VersionHelper.getHardwareVersionString(vm) + "\n";
            di += "Serial: " + VersionHelper.getDeviceSerialString(vm) + "\n";
            di += "Software: " + VersionHelper.getSoftwareVersionString(vm) + "\n";
            di += "Timestamp: " + System.DateTime.Now.ToString("yyyyMMddHHmm") + "\n";
            if (username != null && username != "") {
                di += "User: " + username + "\n";
            }
            if (deviceName != null && deviceName != "") {
                di += "Name: " + deviceName + "\n";
            }
            if (deviceDescription != null && deviceDescription != "") {
                di += "Description: " + deviceDescription.Replace("\r", "").Replace("\n", "\\n") + "\n";
            }

            File.WriteAllText(System.IO.Path.Combine(getDeviceDatabaseDirectory(), "DeviceInfo.txt"), di, Encoding.UTF8);
        }



        /// <summary>
        /// fileExtension is used as a Directory.GetFiles search pattern, such as "*.ext". Files
        /// whose names are too short to carry a timestamp are dropped by addFile.
        /// </summary>
        public static List<Config> getDeviceConfigList(bool addAutobackup, string fileExtension) {
            List<Config> list = new List<Config>();

            foreach (String file in Directory.GetFiles(getDeviceDatabaseDirectory(), fileExtension)) {
                addFile(list, file);
            }
            if (addAutobackup) {
                foreach (String file in Directory.GetFiles(System.IO.Path.Combine(getDeviceDatabaseDirectory(), "autobackup"), fileExtension)) {
                    addFile(list, file);
                }
            }

            // Dates are fixed-width digit strings, so descending string order is newest first.
            list.Sort((x, y) => y.date.CompareTo(x.date));

            return list;
        }
        private static void addFile(List<Config> list, String file) {
            String fn = System.IO.Path.GetFileNameWithoutExtension(file);
            // The name needs more than 13 characters: for "<12 digits> Test" the first 12 become
            // the date, character 12 (the space) is skipped and "Test" is the name.
            if (fn.Length > 13) {
                String date = fn.Substring(0, 12);
                String name = fn.Substring(13);

                Config config = new Config();
                config.filename = file;
                config.name = name.Trim();
                config.date = date;

                list.Add(config);
            }

        }


        public static String getDeviceDatabaseFilename(String description, bool autoBackup) {
            String prefix = System.DateTime.Now.ToString("yyyyMMddHHmm");

            // Combining with "" leaves the device folder itself for normal saves. No extension is
            // appended; the caller adds one.
            String filename = System.IO.Path.Combine(System.IO.Path.Combine(getDeviceDatabaseDirectory(), (autoBackup) ? "autobackup" : ""), prefix + " " + description);

            return filename;
        }

        public static String getDeviceDatabaseDirectory() {
            String directory = getDatabaseDirectory();
            VersionMessage vm = DriveAssistantDevice.getInstance().versionInfo;
            if (vm != null) {
                // Creates the Database folder, the serial folder and its autobackup subfolder on
                // each call, so later writes and GetFiles calls find them.
                System.IO.Directory.CreateDirectory(directory);
                directory = System.IO.Path.Combine(directory, VersionHelper.getDeviceSerialString(vm));
                System.IO.Directory.CreateDirectory(directory);
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(directory, "autobackup"));
            }

            return directory;
        }

        /// <summary>
        /// Removes a file of the list (Config.filename holds its full path) and notes its name,
        /// relative to the device's folder, in DeleteLog.txt, from which the database sync sends
        /// the deletion to the server.
        /// </summary>
        public static void deleteFile(String filename) {
            File.Delete(filename);
            String directory = System.IO.Path.GetDirectoryName(filename);
            String name = System.IO.Path.GetFileName(filename);
            // For ".../<serial>/autobackup/x" the log goes to "<serial>/DeleteLog.txt" with the
            // name "autobackup/x".
            if (System.IO.Path.GetFileName(directory) == "autobackup") {
                directory = System.IO.Path.GetDirectoryName(directory);
                name = "autobackup/" + name;
            }
            File.AppendAllText(System.IO.Path.Combine(directory, "DeleteLog.txt"), name + "\n");
        }

        public static String getDatabaseDirectory() {
            return System.IO.Path.Combine(DeviceInterface.userDataPath, "Database");
        }


        public class Config {
            public String filename;
            public String date;
            public String name;
        }

    }
}
