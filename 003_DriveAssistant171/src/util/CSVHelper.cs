/*
 * Reads a list of configuration fields from csvexport.ini in the versioned program folder under
 * the launcher's app directory. It turns that list into localized column titles and into matching
 * value cells for one mode configuration. Each ini line holds a field key and, after a space, an
 * optional type; both arrays are filled in the constructor and later read by index, so names and
 * values stay in the same column order.
 */
using System;
using DriveAssistant_2_0_1.communication.messages;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_2_0_1.util {
    /// <summary>
    /// Construction reads the ini file at once, so a missing file throws here rather than in
    /// getNames or getValues.
    /// </summary>
    public class CSVHelper {
        public CSVHelper() {
            String workingDir = System.IO.Path.Combine(DeviceInterface.launcher.getData()["app_dir"], "driveassistant");
            String programDir = Version.VERSION_INFO_SOFTWARE_MAJOR.ToString() + "." + DriveAssistant_2_0_1.Version.VERSION_INFO_SOFTWARE_MINOR.ToString() + "." + DriveAssistant_2_0_1.Version.VERSION_INFO_SOFTWARE_PATCH.ToString();
            Content = System.IO.File.ReadAllLines(System.IO.Path.Combine(System.IO.Path.Combine(workingDir, programDir), "csvexport.ini"));

            // Type[i] stays null unless the line splits into exactly two parts; any line with a
            // second or further space keeps only its key and gets no type.
            Type = new string[Content.Length];
            for (int i = 0; i < Content.Length; i++) {
                String[] parts = Content[i].Trim().Split(' ');
                if (parts.Count() >= 1) {
                    // A blank line gives an empty key, which getValues later writes as an empty
                    // cell.
                    Content[i] = parts[0].Trim();
                } else {
                    Content[i] = "";
                }
                if (parts.Count() == 2) {
                    Type[i] = parts[1].Trim();
                }
            }
        }

        private string[] Content;
        private string[] Type;

        /// <summary>
        /// Builds the column titles in ini order. The steering and throttle subkeys are folded into
        /// a shared locale key, so "mode.stear.x" and "mode.throttle.x" both look up "mode.x".
        /// </summary>
        public string[] getNames() {
            string[] ret = new string[Content.Length];
            int i = 0;
            foreach (String c in Content) {
                string key = c.Replace("mode.stear.", "mode.");
                key = key.Replace("mode.throttle.", "mode.");
                ret[i] = LocaleManager.getString(key);
                i++;
            }
            return ret;
        }

        /// <summary>
        /// Produces one cell per ini line from the flat key/value map that ReflectionHelper builds
        /// with the "mode" prefix. Unknown or blank keys give "". A "SELECTION=" type turns the
        /// number into a localized label: with "SELECTION=0:a;1:b" and a value of 1, the cell holds
        /// the string for key "b".
        /// </summary>
        public string[] getValues(ModeConfiguration config) {
            Dictionary<string, long> d = ReflectionHelper.analyse("mode", config);
            string[] ret = new string[Content.Length];
            for (int i = 0; i < Content.Length; i++) {
                string c = Content[i];
                if (c != "" && d.ContainsKey(c)) {
                    string t = Type[i];
                    if (t != null && t.StartsWith("SELECTION=")) {
                        try {
                            Dictionary<long, string> l = new Dictionary<long, string>();
                            string[] parts = t.Substring("SELECTION=".Length).Split(';');
                            foreach (String p in parts) {
                                string[] ps = p.Split(':');
                                l[System.Convert.ToInt64(ps[0])] = LocaleManager.getString(ps[1]);
                            }
                            long k = System.Convert.ToInt64(d[c]);
                            ret[i] = l[k];
                        } catch { }
                    } else {
                        ret[i] = d[c].ToString();
                    }
                } else {
                    ret[i] = "";
                }
            }


            return ret;
        }

        /// <summary>
        /// Mode 2 and 3 pick their own configuration; any other number, including 0 or 4, falls
        /// back to mode1.
        /// </summary>
        public string[] getValues(Configuration config, int mode) {
            ModeConfiguration modeConfig = config.mode1;
            if (mode == 2) {
                modeConfig = config.mode2;
            }
            if (mode == 3) {
                modeConfig = config.mode3;
            }

            return getValues(modeConfig);
        }


    }
}
