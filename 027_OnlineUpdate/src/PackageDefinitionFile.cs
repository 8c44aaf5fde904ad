using System;
using System.Collections.Generic;

using OnlineUpdate.util;

namespace OnlineUpdate
{
    // Packages[.<server>].ini: one section per package, named by the package:
    // name (name.<locale> for a translation), device (comma list of device types from
    // devices.ini), default (true|false; absent means the package is required) and
    // uninstall (a DeleteJob list).
    public class PackageDefinitionFile
    {
        public PackageDefinitionFile()
        {
            PackagesByPackageName = new Dictionary<string, PackageDefinition>();
            PackagesByDeviceName = new Dictionary<string, PackageDefinition>();
        }

        public void load(string path, string locale)
        {
            IniFile ini = new IniFile();
            ini.load(path);
            foreach (IniFile.Section section in ini.Sections)
            {
                PackageDefinition package = new PackageDefinition();
                package.PackageName = section.Name;
                package.Name = section.getString("name." + locale, section.getString("name", section.Name));
                package.DeviceName = section.getString("device", "");
                if (section.Values.ContainsKey("default"))
                {
                    package.InstallDefault = section.getBool("default", false);
                }
                package.Uninstall = section.getString("uninstall", "");
                add(package);
            }
        }

        public void merge(PackageDefinitionFile other)
        {
            foreach (PackageDefinition package in other.PackagesByPackageName.Values)
            {
                add(package);
            }
        }

        private void add(PackageDefinition package)
        {
            PackagesByPackageName[package.PackageName] = package;
            foreach (string device in package.DeviceName.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                PackagesByDeviceName[device] = package;
            }
        }

        public Dictionary<string, PackageDefinition> PackagesByPackageName { get; internal set; }
        public Dictionary<string, PackageDefinition> PackagesByDeviceName { get; internal set; }
    }
}
