using System;
using System.Collections.Generic;
using System.IO;

using OnlineUpdate.util;

namespace OnlineUpdate.configuration
{
    // app_dir\OnlineUpdate.ini: [onlineupdate] holds name, the main server's url, group and
    // password, and servers, a comma list of further servers, each a section of the same keys.
    public class UpdateConfigurationFile
    {
        public UpdateConfigurationFile(string appDir)
        {
            UpdateServerList = new List<UpdateServer>();
            DisplayName = "";
            string filename = Path.Combine(appDir, "OnlineUpdate.ini");
            if (!File.Exists(filename))
            {
                return;
            }
            IniFile ini = new IniFile();
            ini.load(filename);
            IniFile.Section main = ini.getSection("onlineupdate");
            if (main == null)
            {
                return;
            }
            DisplayName = main.getString("name", "");
            UpdateServerList.Add(readServer(main, ""));
            foreach (string name in main.getString("servers", "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                if (ini.containsSection(name))
                {
                    UpdateServerList.Add(readServer(ini.getSection(name), name));
                }
            }
            Loaded = true;
        }

        private UpdateServer readServer(IniFile.Section section, string name)
        {
            UpdateServer server = new UpdateServer();
            server.URL = section.getString("url", "");
            if (!server.URL.EndsWith("/"))
            {
                server.URL += "/";
            }
            server.Group = section.getString("group", "");
            server.Password = section.getString("password", "");
            server.Name = name;
            return server;
        }

        public List<UpdateServer> UpdateServerList { get; internal set; }
        public bool Loaded { get; internal set; }
        public string DisplayName { get; internal set; }
    }
}
