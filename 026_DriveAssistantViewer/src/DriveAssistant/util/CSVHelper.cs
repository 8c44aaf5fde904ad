/*
 * Turns a loaded configuration into table rows, as laid out by a definition file for one software
 * version. The constructor loads the shared German string table and reads csvexport.ini, keeping
 * each line's key and optional display type at the same index. getNames and getValues both return
 * arrays of that length, so callers pair labels with values by index. Keys carry a generic "mode."
 * part, which getValues rewrites per mode number and getNames reduces before looking up labels.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DriveAssistant.util
{
    public class CSVHelper
    {
        /// <summary>
        /// Definition keys, one per line of csvexport.ini; a blank line becomes an empty key and
        /// always yields an empty value.
        /// </summary>
        private String[] Content;
        /// <summary>
        /// Display type for the key at the same index; it is null unless the trimmed line split on
        /// single spaces into exactly two tokens.
        /// </summary>
        private String[] Type;

        public CSVHelper(String versioninfopath)
        {
            // load language file first
            StringResource.clear();
            // The string table is static and shared, so this clears whatever an earlier helper
            // loaded before reading the new version's file.
            if (!StringResource.loadFromFile(Path.Combine(versioninfopath, "strings_de.xml")))
            {
                throw new Exception("No language files found");
            }

            String filename = Path.Combine(versioninfopath, "csvexport.ini");
            if (!File.Exists(filename))
                throw new Exception("No definition file found");

            Content = File.ReadAllLines(filename);
            Type = new String[Content.Length];
            for (int i = 0; i < Content.Length; i++)
            {
                // Split up line to value and type
                String[] temp = Content[i].Trim().Split(' ');

                // Get real config variable name
                if (temp.Count() >= 1)
                    Content[i] = temp[0].Trim();
                else
                    Content[i] = "";

                // Get type of data behind 
                if (temp.Count() == 2)
                    Type[i] = temp[1].Trim();
            }
        }

        public String[] getNames()
        {
            String[] values = new String[Content.Length];
            for (int i = 0; i < Content.Length; i++)
            {
                // For example mode.stear.gain and mode.throttle.gain both look up mode.gain; a key
                // missing from the string table gives an empty label.
                String tempContent = Content[i].Replace("mode.stear.", "mode.");
                tempContent = tempContent.Replace("mode.throttle.", "mode.");
                values[i] = StringResource.getString(tempContent);
            }
            return values;
        }

        public String[] getValues(Dictionary<String, Int64> config, int mode = 0)
        {
            String[] values = new String[Content.Length];
            for (int i = 0; i < Content.Length; i++)
            {
                // With key mode.stear.gain, mode 2 reads mode2.stear.gain and mode 0 reads
                // stear.gain; Replace acts on every occurrence of "mode." in the key.
                String temp = Content[i];

                // modify key to mode specific one if there is one to replace
                if (mode != 0)
                    temp = temp.Replace("mode.", "mode" + mode + ".");
                else
                    temp = temp.Replace("mode.", "");

                if (temp != "" && config.ContainsKey(temp))
                {
                    // we found a value for that key,
                    // now we want to convert to its textual representation
                    if (Type[i] != null && Type[i].StartsWith("SELECTION="))
                    {
                        // A malformed list, or a stored number with no listed pair, ends in the
                        // catch and leaves this entry null rather than empty.
                        try
                        {
                            Dictionary<Int64, String> types = new Dictionary<Int64, String>();
                            // The text after SELECTION= is a semicolon-separated list of
                            // number:resourceKey pairs, so SELECTION=0:a;1:b shows the string for
                            // b when the stored value is 1.
                            foreach (String s in Type[i].Substring("SELECTION=".Length).Split(';'))
                            {
                                // split up into value and string to display
                                String[] val = s.Split(':');
                                types[Convert.ToInt64(val[0])] = StringResource.getString(val[1]);
                            }
                            Int64 sel = Convert.ToInt64(config[temp]);
                            values[i] = types[sel];
                        }
                        catch (Exception)
                        {
                            // who cares ;-)
                        }
                    }
                    else
                    {
                        // Keys without a SELECTION type show the raw integer.
                        values[i] = config[temp].ToString();
                    }
                }
                else
                {
                    values[i] = "";
                }
            }
            return values;
        }
    }
}
