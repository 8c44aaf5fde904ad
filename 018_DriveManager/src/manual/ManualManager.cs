using System.Collections.Generic;
using System.IO;

namespace DriveManager.manual
{
    /// <summary>
    /// The manuals menu, read from app_dir\manual\manual.ini: a [locale] section per language
    /// (deutsch, english) holding, in menu order, "separator=&lt;heading&gt;" and
    /// "&lt;document, relative to app_dir&gt;=&lt;text&gt;" lines; ';' starts a comment.
    /// </summary>
    public class ManualManager
    {
        public class Item
        {
            public string text;
        }

        public class SeparatorItem : Item
        {
        }

        public class ManualItem : Item
        {
            public string manualFile;
        }

        private static List<Item> items = new List<Item>();

        public static void load(string iniPath, string locale)
        {
            items = new List<Item>();
            if (!File.Exists(iniPath))
            {
                return;
            }
            string section = null;
            foreach (string raw in File.ReadAllLines(iniPath))
            {
                string line = raw.Trim();
                if (line == "" || line.StartsWith(";"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2);
                    continue;
                }
                int eq = line.IndexOf('=');
                if (section != locale || eq < 0)
                {
                    continue;
                }
                string key = line.Substring(0, eq).Trim();
                string value = line.Substring(eq + 1).Trim();
                if (key == "separator")
                {
                    items.Add(new SeparatorItem { text = value });
                }
                else
                {
                    items.Add(new ManualItem { text = value, manualFile = key });
                }
            }
        }

        public static IEnumerable<Item> getList()
        {
            return items;
        }

        /// <summary>true when no document is listed</summary>
        public static bool isEmpty()
        {
            return !items.Exists(i => i is ManualItem);
        }
    }
}
