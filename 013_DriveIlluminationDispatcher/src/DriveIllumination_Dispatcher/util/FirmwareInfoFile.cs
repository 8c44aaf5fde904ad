/*
 * Reads a UTF-8 text file of "key: value" lines into a dictionary and answers lookups with a
 * default for absent keys. A missing file yields an empty set, so every get returns its default.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Launcher.Communication;
using Launcher.Device;
using DriveIllumination_Dispatcher.communication.messages;
using System.IO;

namespace DriveIllumination_Dispatcher.util
{
    public class FirmwareInfoFile
    {
        private Dictionary<string, string> data = new Dictionary<string, string>();

        public FirmwareInfoFile(string file)
        {
            if (File.Exists(file))
            {
                string[] lines = File.ReadAllLines(file, Encoding.UTF8);

                foreach (var item in lines)
                {
                    // Lines with no colon, or starting with one, are skipped.
                    int index = item.IndexOf(':');
                    if(index > 0)
                    {
                        string key = item.Substring(0, index);

                        // Skips the colon and one following character. "version: 1.2" gives key
                        // "version" and value "1.2". A line ending at the colon makes Substring
                        // throw.
                        string value = item.Substring(index + 2);

                        // A repeated key makes Add throw, so the constructor fails.
                        this.data.Add(key, value);
                    }
                }
            }
        }

        public string get(string key)
        {
            // Absent keys read as an empty string.
            return this.get(key, "");
        }

        public string get(string key, string defaultValue)
        {
            if (!this.data.ContainsKey(key))
            {
                return defaultValue;
            }

            return this.data[key];
        }
    }
}
