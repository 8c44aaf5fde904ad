using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace OnlineUpdate.util
{
    public class IniFile
    {
        public class Section
        {
            public Section(string name)
            {
                Name = name;
                Values = new Dictionary<string, string>();
            }

            public string Name { get; internal set; }
            public Dictionary<string, string> Values { get; internal set; }

            public string getString(string key, string def)
            {
                return Values.ContainsKey(key) ? Values[key] : def;
            }

            public void setString(string key, string value)
            {
                Values[key] = value;
            }

            public bool getBool(string key, bool def)
            {
                bool value;
                return bool.TryParse(getString(key, ""), out value) ? value : def;
            }

            public void setBool(string key, bool value)
            {
                setString(key, value ? "true" : "false");
            }

            public long getNumber(string key, long def)
            {
                long value;
                return long.TryParse(getString(key, ""), out value) ? value : def;
            }

            public void clear()
            {
                Values.Clear();
            }
        }

        private List<Section> sections = new List<Section>();

        public List<Section> Sections
        {
            get { return sections; }
        }

        public void load(string path)
        {
            loadFromString(File.ReadAllText(path, Encoding.UTF8));
        }

        public void loadFromString(string text)
        {
            sections.Clear();
            Section current = null;
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    current = getSection(name) ?? addSection(name);
                }
                else if (current != null && line.Contains("=") && !line.StartsWith(";"))
                {
                    int index = line.IndexOf('=');
                    current.setString(line.Substring(0, index).Trim(), line.Substring(index + 1).Trim());
                }
            }
        }

        public void save(string path)
        {
            StringBuilder text = new StringBuilder();
            foreach (Section section in sections)
            {
                text.Append("[" + section.Name + "]\r\n");
                foreach (KeyValuePair<string, string> pair in section.Values)
                {
                    text.Append(pair.Key + "=" + pair.Value + "\r\n");
                }
            }
            File.WriteAllText(path, text.ToString());
        }

        public Section getSection(string name)
        {
            return sections.Find(s => s.Name == name);
        }

        public Section addSection(string name)
        {
            Section section = new Section(name);
            sections.Add(section);
            return section;
        }

        public bool containsSection(string name)
        {
            return getSection(name) != null;
        }
    }
}
