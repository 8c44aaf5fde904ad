using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace DriveAssistant.util
{
    /// <summary>
    /// One process-wide table; loading a second file adds to it and a duplicate name throws
    /// ArgumentException.
    /// </summary>
    public class StringResource
    {
        private static Dictionary<String, String> strings = new Dictionary<String, String>(500);

        /// <summary>
        /// Load string data from a file
        /// </summary>
        public static Boolean loadFromFile(String xmlFilename)
        {
            // first, we try loading data from file
            Boolean successful = false;
            if (File.Exists(xmlFilename))
            {
                String xml = File.ReadAllText(xmlFilename);
                loadFromString(xml);
                successful = true;
            }

            return successful;
        }

        public static void loadFromString(String xml)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                String rKey = "";
                // repeat until end of file
                while (reader.Read())
                {
                    // check type of the node
                    switch (reader.NodeType)
                    {
                        // new node found
                        case XmlNodeType.Element:
                            // Text is stored under the name of the element read most recently; an
                            // element without a name attribute gives a null key, and Add then
                            // throws.
                            rKey = reader.GetAttribute("name");
                            break;
                        // text belonging to a node found
                        case XmlNodeType.Text:
                            // Save the string to dictionary
                            strings.Add(rKey, reader.Value.Replace("\\n", "\n"));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Resource IDs can be nested. In this case, however, this function will only
        /// query the last node.
        /// </summary>
        public static String getString(String res)
        {
            String result = "";
            try
            {
                // some string IDs changed between the DA3 releases 8.x and 9.0, so we try to find old IDs and convert them to the new ones

                // replace the modeX string with mode
                Regex modeRegex = new Regex(@"^mode\d+.");
                // The '.' in the pattern matches any character. Removing index 4 turns
                // "mode2.gain" into "mode.gain".
                if (modeRegex.IsMatch(res))
                {
                    res = res.Remove(4, 1);
                    if (res.StartsWith("mode.stear."))
                    {
                        res = "mode." + res.Substring("mode.stear.".Length);
                    }
                }

                // replace system.rcout.X with system.rcout
                Regex systemRegex = new Regex(@"^system.rcout.\d+.");
                if (systemRegex.IsMatch(res))
                {
                    // Index 14 skips past "system.rcout." so the next '.' after the digits is
                    // found; "system.rcout.3.min" becomes "system.rcout.min".
                    res = "system.rcout" + res.Substring(res.IndexOf('.', 14));
                }

                // An unknown ID throws KeyNotFoundException and is returned as an empty string.
                result = strings[res];
            }
            catch
            {
                // return empty string
            }
            return result;
        }

        public static void clear()
        {
            strings.Clear();
        }
    }
}
