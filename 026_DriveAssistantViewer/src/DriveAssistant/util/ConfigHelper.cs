/*
 * Reads a zip-packed configuration file into memory. Only the root entries Comment.txt,
 * Configuration.txt and DeviceInfo.txt are used. The comment is kept as UTF-8 text, the
 * configuration becomes integer key=value pairs in loadedValues, and the device info becomes text
 * "key: value" pairs in loadedInfo. Each call builds both dictionaries anew.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows;

namespace DriveAssistant.util
{
    class ConfigHelper
    {
        public String comment = "";
        /// <summary>
        /// Null until loadFromFile has run.
        /// </summary>
        public Dictionary<String, Int64> loadedValues;
        public Dictionary<String, String> loadedInfo;

        public void loadFromFile(String filename)
        {
            // data container
            ZipInputStream s = new ZipInputStream(File.OpenRead(filename));
            ZipEntry theEntry;
            String deviceInfo = null;
            String setup = null;
            loadedValues = new Dictionary<string, long>(500);
            loadedInfo = new Dictionary<string, string>();

            // read all available zip entries
            while ((theEntry = s.GetNextEntry()) != null)
            {
                if (theEntry.IsFile)
                {
                    MemoryStream entryData = new MemoryStream();
                    // copy stream to byte array
                    s.CopyTo(entryData);
                    entryData.Flush();

                    // process comment
                    if (theEntry.Name == "Comment.txt")
                    {
                        // GetBuffer exposes the stream's internal array, which can be longer than
                        // the data, so the byte count is bounded by Length.
                        comment = Encoding.UTF8.GetString(entryData.GetBuffer(), 0, (int)entryData.Length);
                    }

                    // process setup
                    if (theEntry.Name == "Configuration.txt")
                    {
                        setup = (new ASCIIEncoding()).GetString(entryData.GetBuffer(), 0, (int)entryData.Length);
                    }

                    // process device info
                    if (theEntry.Name == "DeviceInfo.txt")
                    {
                        deviceInfo = (new ASCIIEncoding()).GetString(entryData.GetBuffer(), 0, (int)entryData.Length);
                    }

                    entryData.Close();
                }
            }
            s.Close();

            // process setup entries
            if (setup != null)
            {
                // Split with no arguments breaks on any whitespace, so each pair must be written
                // without spaces, such as gain=40.
                String[] setupLines = setup.Split();
                foreach (string s2 in setupLines)
                {
                    String[] dataLine = s2.Split('=');
                    // Tokens with no '=' or with more than one are skipped; a non-numeric value
                    // makes Convert.ToInt64 throw, and a repeated key makes Add throw.
                    if (dataLine != null && dataLine.Length == 2)
                    {
                        String key = dataLine[0].Trim();
                        Int64 val = Convert.ToInt64(dataLine[1]);
                        loadedValues.Add(key, val);
                    }
                }
            }

            // process device info entries
            if (deviceInfo != null)
            {
                // Splitting on CR and LF separately leaves empty strings between CRLF pairs, which
                // the length check below drops.
                String[] setupLines = deviceInfo.Split('\r', '\n');
                foreach (string s2 in setupLines)
                {
                    String[] dataLine = s2.Split(':');
                    // Only lines with exactly one colon are kept, so a value that itself contains
                    // a colon is skipped; a repeated key makes Add throw.
                    if (dataLine != null && dataLine.Length == 2)
                    {
                        String key = dataLine[0].Trim();
                        String val = dataLine[1].Trim();
                        loadedInfo.Add(key, val);
                    }
                }
            }
        }
    }
}
