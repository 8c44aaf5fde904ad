/*
 * Combines package definitions from the main file and from one file per extra update server. It
 * also keeps two small INI files beside them: the user's package selection, and the installed
 * state, which maps package keys to installed timestamps. reload must run before the definitions
 * or the selection are read, and again after definition files change on disk. The selection falls
 * back to each definition's install-by-default flag. uninstall removes a package's state entry and
 * logs the removal.
 */
using System;
using System.Collections.Generic;
using System.IO;

using OnlineUpdate.configuration;
using OnlineUpdate.util;

namespace OnlineUpdate
{
    public class PackageManager
    {
                
        private string appDir;
        private string locale;

        private PackageDefinitionFile packages;
        private IniFile selection;

        public PackageManager(string appDir, string locale)
        {
            this.appDir = appDir;            
            this.locale = locale;

            this.reload();
        }

        /// <summary>
        /// Rebuilds the definitions from disk on each call. Packages.ini is loaded first, then the
        /// files for servers from index 1 on, named Packages.&lt;Name&gt;.ini, are merged into it.
        /// Missing files are skipped.
        /// </summary>
        public void reload()
        {
            UpdateConfigurationFile config = new UpdateConfigurationFile(appDir);

            packages = new PackageDefinitionFile();
            string filename =Path.Combine(appDir, "Packages.ini");
            if (File.Exists(filename))
            {
                packages.load(filename, locale);
            }

            for (int i = 1; i < config.UpdateServerList.Count; i++)
            {
                filename = Path.Combine(appDir, "Packages.*.ini".Replace("*", config.UpdateServerList[i].Name));

                if (File.Exists(filename))
                {
                    PackageDefinitionFile addpacks = new PackageDefinitionFile();
                    addpacks.load(filename, locale);
                    packages.merge(addpacks);
                }

            }




            // A missing selection file leaves the selection empty, so only the definition defaults
            // apply.
            selection = new IniFile();
            if (File.Exists(Path.Combine(appDir, "Packages.selection")))
            {                
                selection.load(Path.Combine(appDir, "Packages.selection"));
            }
        }

        public Dictionary<string,bool> getPackageSelection()
        {
            Dictionary<string,bool> packages=new Dictionary<string,bool>();
            
            IniFile.Section packagesSection=selection.getSection("packages");
            if (packagesSection!=null)
            {
                // The user's stored choices come first, and the defaults below never override
                // them.
                foreach (string key in packagesSection.Values.Keys)
                {
                    packages.Add(key, packagesSection.getBool(key,false)==true);
                }
            }

            // Definitions whose default is null or true, and which the user never chose, are added
            // as selected; those with false stay absent. For example, A null, B false and C true,
            // with the file holding C=false, give A=true, C=false and no entry for B.
            foreach (PackageDefinition p in this.packages.PackagesByPackageName.Values)
            {
                if (p.InstallDefault == null && packages.ContainsKey(p.PackageName)==false)
                {
                    packages.Add(p.PackageName, true);
                }
                if (p.InstallDefault == true && packages.ContainsKey(p.PackageName) == false)
                {
                    packages.Add(p.PackageName, true);
                }
            }

            return packages;
        }

        public void setPackageSelection(Dictionary<string, bool> packages)
        {            
            IniFile.Section packagesSection = selection.getSection("packages");
            if (packagesSection == null)
            {
                packagesSection = selection.addSection("packages");
            } 
            else
            {   
                // Clearing first makes the saved section match the given dictionary exactly, so
                // packages left out lose their stored choice.
                packagesSection.clear(); 
            }
            foreach (string key in packages.Keys)
            {
                packagesSection.setBool(key, packages[key]);                
            }
            selection.save(Path.Combine(appDir, "Packages.selection"));

            

        }

        public void addPackageSelection(string package)
        {
            IniFile.Section packagesSection = selection.getSection("packages");
            if (packagesSection == null)
            {
                packagesSection = selection.addSection("packages");
            }
            // Unlike setPackageSelection, this keeps the other stored choices. The whole file is
            // rewritten on each call.
            packagesSection.setBool(package,true);

            selection.save(Path.Combine(appDir, "Packages.selection"));
        }


        /// <summary>
        /// Returns the keys whose merged selection is true, with defaults applied as in
        /// getPackageSelection.
        /// </summary>
        public List<string> getSelectedPackages()
        {
            List<string> packages = new List<string>();

            Dictionary<string, bool> packageSelection = getPackageSelection();

            foreach (KeyValuePair<string, bool> pair in packageSelection)
            {
                if (pair.Value)
                {
                    packages.Add(pair.Key);
                }
            }

            return packages;
        }


        public Dictionary<string, PackageDefinition> PackagesByPackageName
        {
            get { return packages.PackagesByPackageName; }
        }

        public Dictionary<string, PackageDefinition> PackagesByDeviceName
        {
            get { return packages.PackagesByDeviceName; }
        }

        /// <summary>
        /// Reads Packages.state. Besides package keys it may hold the OnlineUpdate.ini hash that
        /// UpdateManager stores under that name. With no file or no section, the dictionary is
        /// empty.
        /// </summary>
        public Dictionary<string,long> getInstalledPackageTimestamps()
        {
            Dictionary<string, long> packageimestamps=new Dictionary<string,long>();
            
            string filename=Path.Combine(appDir, "Packages.state");
            if (File.Exists(filename))
            {
                IniFile timestamps=new IniFile();
                timestamps.load(filename);
                if (timestamps.containsSection("package_timestamp")) {
                    foreach (KeyValuePair<string, string> pair in timestamps.getSection("package_timestamp").Values) 
                    {
                        packageimestamps[pair.Key] = Convert.ToInt64(pair.Value);                   
                    }
                }
            }
 
            return packageimestamps;
        }

        public void setInstalledPackageTimestamps(Dictionary<string, long> packageStamps)
        {
            // A new file object holding only the given pairs replaces Packages.state, so any entry
            // not in the dictionary is dropped.
            IniFile timestamps=new IniFile();
            IniFile.Section section = timestamps.addSection("package_timestamp");
            foreach (KeyValuePair<string, long> pair in packageStamps) 
            {                
                section.setString(pair.Key, pair.Value.ToString());
            }

            string filename=Path.Combine(appDir, "Packages.state");
            timestamps.save(filename);
        }



        public void uninstall(string packageName)
        {
                         
            // For a package missing from the definitions no job runs, but its state entry is still
            // removed and the removal is logged.
            if (PackagesByPackageName.ContainsKey(packageName))
            {
                PackageDefinition package = PackagesByPackageName[packageName];
                if (package.Uninstall != null && package.Uninstall != "")
                {
                    OnlineUpdate.tool.DeleteJob.doDeleteJob(package.Uninstall, appDir);
                }
            }

            Dictionary<string,long> packagestamps=getInstalledPackageTimestamps();
            packagestamps.Remove(packageName);
            setInstalledPackageTimestamps(packagestamps);

            

            System.IO.StreamWriter sw=System.IO.File.AppendText(System.IO.Path.Combine(appDir,"Packages.log"));
            // The log line is "-" plus the key and the current local time in yyyyMMddHHmm form.
            sw.WriteLine("-"+packageName+"_"+DateTime.Now.ToString("yyyyMMddHHmm"));
            sw.Flush();
            sw.Close();

        }



        

 


    }
}
