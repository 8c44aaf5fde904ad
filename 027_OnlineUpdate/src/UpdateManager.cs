/*
 * Talks to each configured update server over HTTP to find what is out of date, then brings the
 * application directory up to date: package definition files, package archives and news files.
 * checkUpdatesAvailable only reports, while update runs the full sequence and returns an
 * UpdateResult. Each request posts client details plus the server's group and password to a PHP
 * endpoint under the server URL. Installed versions are recorded through PackageManager as
 * timestamps. Progress is published through UpdateStateChanged and TransferProgressChanged, and
 * CancelUpdate lets another caller stop a running update between steps or during a transfer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.IO;


using OnlineUpdate.configuration;
using OnlineUpdate.util;
using OnlineUpdate.tool;

using Microsoft.Win32;

using System.Diagnostics;

namespace OnlineUpdate
{
    public class UpdateManager
    {
        public const int RETRY_COUNT = 3;

        public event EventHandler<UpdateManagerEventArgs> UpdateStateChanged;
        public event EventHandler<HTTPEventArgs> TransferProgressChanged;

        private string appDir;        
        private string locale;
        


        private PackageManager packageManager;
        private string osProductName;
        private string userName;


        /// <summary>
        /// Reads registry values that are later sent with each request. If a key is absent,
        /// OpenSubKey returns null and the GetValue call throws, so the empty catch leaves the
        /// field as an empty string.
        /// </summary>
        public UpdateManager(string appDir, string locale)
        {                        
            this.appDir = appDir;
            this.locale = locale;

            this.UpdateConfiguration = new UpdateConfigurationFile(appDir);

            this.packageManager=new PackageManager(appDir,locale);

            osProductName = "";
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
                osProductName = (string)key.GetValue("ProductName", "");
            }
            catch { }

            

            userName = "";
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\CysaLor\\Drive Manager");
                userName = (string)key.GetValue("Username", "");
            }
            catch { }
            
            CancelUpdate = false;
            UpdateRunning = false;
        }




        public string DisplayName
        {
            get { return UpdateConfiguration.DisplayName; }
        }

        /// <summary>
        /// Returns true when the local OnlineUpdate.ini differs from its recorded hash or any
        /// server reports a change. Every server is queried, even after the first hit.
        /// </summary>
        public bool checkUpdatesAvailable()
        {
            bool updatesAvailable = false;

            if (checkIniFileChanged())
            {
                updatesAvailable=true;
            }
            foreach (UpdateServer server in UpdateConfiguration.UpdateServerList)
            {

                UpdateCheckResult up = checkUpdateAvailableOnServer(server, false);
                if (up.NewInstallerNeeded || up.NewsUpdate || up.PackageDefinitionUpdate || up.PackageUpdate)
                {
                    updatesAvailable = true;
                    
                }                
            }
            return updatesAvailable;
        }

        /// <summary>
        /// Asks one server's state.php and compares the answers with local files. The update flag
        /// only changes the action sent. Flags that are not set stay false, PackageUpdate included.
        /// </summary>
        private UpdateCheckResult checkUpdateAvailableOnServer(UpdateServer server, bool update)
        {
            UpdateCheckResult updatecheck=new UpdateCheckResult();
            updatecheck.NewInstallerNeeded=false;
            updatecheck.PackageDefinitionUpdate=false;
            updatecheck.NewsUpdate=false;
            
            NameValueCollection attr=getHTTPInfoAttributes();

            attr["action"]=(update ? "update":"check");

            if (String.IsNullOrEmpty(server.Group)==false) {               
               attr["group"]=server.Group;
            }
            
            if (String.IsNullOrEmpty(server.Password)==false) {
                attr["password"]=server.Password;
            }
            
            HTTP client=new HTTP();
            client.TransferProgressChanged+=new EventHandler<HTTPEventArgs>(OnTransferProgressChanged);
            // The answer is parsed as INI text whose updateserver section carries the version,
            // news and packages values.
            string state = client.downloadString(server.URL+"state.php",attr);


            IniFile stateDef=new IniFile();
            stateDef.loadFromString(state);

            IniFile.Section section=stateDef.getSection("updateserver");         


            // A server protocol version above 3 means this client is too old.
            if (Convert.ToInt32(section.getNumber("version",0))>3)
            {
                updatecheck.NewInstallerNeeded=true;
            }

            string postfix="";
            if (server.Name!=null && server.Name!="") {
                postfix="."+server.Name;
            }
            
            // A missing local news file gives -1, so any server news value of 0 or more asks for a
            // download. The server value defaults to -1.
            long latestnews=NewsManager.getTimestampFromNewsFile(Path.Combine(appDir,"News"+postfix+"."+NewsManager.LANGUAGES[0]+".txt"));
            if (Convert.ToInt64(section.getString("news", "-1")) > latestnews)
            {
                updatecheck.NewsUpdate=true;
            }

            // The server's packages value is compared as text with the MD5 of the local definition
            // file, which is the file updatePackageDefinition writes.
            string packageMd5=FileUtil.fileToMD5(Path.Combine(appDir, "Packages"+postfix+".ini"));
            if (section.getString("packages", "")!=packageMd5)
            {
                updatecheck.PackageDefinitionUpdate = true;
            } 
            else
            {   
                // Package timestamps are only compared when the definitions match. After a
                // definition change, update() runs this check again once the new file is loaded.
                Dictionary<string, long> remotepackages = getPackageListFromServer(server);
                Dictionary<string, long> installedpackages = packageManager.getInstalledPackageTimestamps();

                List<string> wanted = packageManager.getSelectedPackages();

                // A wanted package that is not installed, or whose remote timestamp is newer, sets
                // the flag. One hit is enough, so the loop stops there.
                foreach (KeyValuePair<string, long> remoteentry in remotepackages)
                {
                    if (wanted.Contains(remoteentry.Key))
                    {
                        
                        if (installedpackages.ContainsKey(remoteentry.Key))
                        {
                            if (remoteentry.Value > installedpackages[remoteentry.Key])
                            {
                                updatecheck.PackageUpdate = true;
                                break;
                            }

                        }
                        else
                        {
                            updatecheck.PackageUpdate = true;
                            break;
                        }
                    }
                }
                
                
            }


            return updatecheck;
        }

        /// <summary>
        /// list.php without a package parameter answers with a packages section that maps each
        /// package key to its latest timestamp.
        /// </summary>
        private Dictionary<string, long> getPackageListFromServer(UpdateServer server)
        {
            Dictionary<string, long> packages = new Dictionary<string, long>(); 

            NameValueCollection attr=getHTTPInfoAttributes();
               
            if (String.IsNullOrEmpty(server.Group)==false) {               
                attr["group"]=server.Group;
            }
            
            if (String.IsNullOrEmpty(server.Password)==false) {
                attr["password"]=server.Password;
            }
                     
            HTTP client=new HTTP();
            client.TransferProgressChanged+=new EventHandler<HTTPEventArgs>(OnTransferProgressChanged);
            string packagelist = client.downloadString(server.URL + "list.php", attr);

            IniFile packageIni=new IniFile();
            packageIni.loadFromString(packagelist);

            IniFile.Section packageSection = packageIni.getSection("packages");
            foreach (string key in packageSection.Values.Keys)
            {
                packages.Add(key, Convert.ToInt64(packageSection.getString(key, "")));
            }

            return packages;


        }

        /// <summary>
        /// Launches OnlineUpdater.exe from the application directory. When the directory is not
        /// writable, the runas verb asks for elevation, which needs UseShellExecute set to true.
        /// </summary>
        public void startUpdater(string arguments)
        {
            Process updater = new Process();            

            updater.StartInfo.UseShellExecute = true;
            updater.StartInfo.CreateNoWindow = true;
            updater.StartInfo.FileName = System.IO.Path.Combine(appDir, "OnlineUpdater.exe");
            updater.StartInfo.Arguments = arguments;
            if (!FileUtil.hasWritePermission(appDir))
            {
                updater.StartInfo.Verb = "runas";
            }
            updater.StartInfo.WorkingDirectory = appDir;
            updater.Start();
        }



        /// <summary>
        /// The file's MD5 as a long is kept in the installed-state dictionary under the key
        /// OnlineUpdate.ini. With no stored value the hash is compared against 0, so a first run
        /// reports a change.
        /// </summary>
        public bool checkIniFileChanged()
        {
            long currentHash = FileUtil.fileToMD5Long(Path.Combine(appDir, "OnlineUpdate.ini"));
            Dictionary<string, long> packageTimestamps = packageManager.getInstalledPackageTimestamps();
            long oldHash=0;
            if (packageTimestamps.ContainsKey("OnlineUpdate.ini"))
            {
                oldHash = packageTimestamps["OnlineUpdate.ini"];             
            }
            return (currentHash!=oldHash);
        }

        public UpdateResult update()
        {
            UpdateResult result = UpdateResult.NO_UPDATES;
            try
            {

                

                // When the configuration changed, the state is replaced by the new hash alone.
                // This forgets every installed package timestamp, so all wanted packages count as
                // missing, and all news files are deleted, so news is fetched again.
                if (checkIniFileChanged())
                {
                    Dictionary<string, long> packageTimestamps = new Dictionary<string, long>();
                    packageTimestamps["OnlineUpdate.ini"] = FileUtil.fileToMD5Long(Path.Combine(appDir, "OnlineUpdate.ini"));
                    packageManager.setInstalledPackageTimestamps(packageTimestamps);
                    NewsManager newsManager = new NewsManager(appDir, "");
                    newsManager.deleteAllNews();
                }
                                                
                //check udates
                UpdateManagerEventArgs eventargs = new UpdateManagerEventArgs();
                Dictionary<UpdateServer, UpdateCheckResult> checkResults=new Dictionary<UpdateServer, UpdateCheckResult>();


                // Cancel requests made before this call are discarded. UpdateRunning lets the
                // transfer handler turn later requests into transfer cancellation.
                CancelUpdate = false;
                
                UpdateRunning = true;

                // Definitions and selection are reloaded so that files changed on disk since
                // construction are used.
                packageManager.reload();
                

                eventargs.CurrentAction=UpdateManagerEventArgs.Action.CHECK_SERVER_STATE;           
                fireUpdateStateChanged(eventargs);
                foreach (UpdateServer server in UpdateConfiguration.UpdateServerList)
                {

                    // A server that needs a newer installer ends the whole update before anything
                    // is downloaded.
                    UpdateCheckResult checkResult = checkUpdateAvailableOnServer(server, true);
                    checkResults.Add(server, checkResult);
                    if (checkResult.NewInstallerNeeded)
                    {
                        UpdateRunning = false;
                        return UpdateResult.NEW_INSTALLER_NEEDED;
                    }                                        
                }

                
                if (CancelUpdate)
                {
                    UpdateRunning = false;
                    return UpdateResult.CANCELED;
                }

                bool packageDefChanged = false;
                foreach (KeyValuePair<UpdateServer,UpdateCheckResult> entry in checkResults)
                {
                    if (entry.Value.PackageDefinitionUpdate)
                    {
                        eventargs.CurrentAction = UpdateManagerEventArgs.Action.UPDATE_PACKAGEDEFINITION;
                        fireUpdateStateChanged(eventargs);                        
                        // The downloaded definitions change the MD5 comparison for that server, so
                        // its package check, skipped in the first pass, only happens in the
                        // recheck below.
                        updatePackageDefinition(entry.Key);
                        packageDefChanged = true;

                        
                    }
                }

                if (packageDefChanged)
                {
                    // Reloading picks up the new definition files and their defaults before every
                    // server is checked again.
                    packageManager.reload();
                    checkResults.Clear();
                    foreach (UpdateServer server in UpdateConfiguration.UpdateServerList)
                    {
                        UpdateCheckResult checkResult = checkUpdateAvailableOnServer(server, true);
                        checkResults.Add(server, checkResult);
                    }

                    // The result is overwritten if packages are installed later, and news only
                    // sets a result when nothing else did. So the precedence is packages, then
                    // definitions, then news.
                    result = UpdateResult.PACKAGE_DEFINITION_UPDATED;
                }
                if (CancelUpdate)
                {
                    UpdateRunning = false;
                    return UpdateResult.CANCELED;
                }




                //get missing packages
                Dictionary<String,List<PackageUpdate>> updatePackages=new Dictionary<String,List<PackageUpdate>>();

                foreach (KeyValuePair<UpdateServer,UpdateCheckResult> entry in checkResults) {
                    if (entry.Value.PackageUpdate)
                    {                                                                        
                        Dictionary<string, long> remotepackages = getPackageListFromServer(entry.Key);
                        Dictionary<string, long> installedpackages = packageManager.getInstalledPackageTimestamps();
                        List<string> wanted = packageManager.getSelectedPackages();

                        foreach (KeyValuePair<string, long> remotepack in remotepackages)
                        {
                            if (wanted.Contains(remotepack.Key))
                            {
                                bool missing=false;

                                long packageTimestamp = -1;
                                if (installedpackages.ContainsKey(remotepack.Key))
                                {
                                    packageTimestamp = installedpackages[remotepack.Key];
                                    if (remotepack.Value > packageTimestamp)
                                    {
                                        //this package was updated
                                        missing = true;
                                    }
                                }
                                else
                                {
                                    missing = true;
                                }

                                if (missing)
                                {                                                                     

                                    // Only archive timestamps newer than the installed one are
                                    // queued, and a missing package uses -1, so all of its
                                    // archives are queued. For example, installed 100 with server
                                    // files 90,100,110,120 queues 110 and 120.
                                    List<long> packages=getPackageContentFromServer(entry.Key,remotepack.Key).FindAll(e => (e>packageTimestamp));
                                    // Lists from several servers for the same key are merged. A
                                    // key is added even when no timestamp passes the filter, so
                                    // the process stop below still runs.
                                    if (updatePackages.ContainsKey(remotepack.Key) == false)
                                    {
                                        updatePackages.Add(remotepack.Key, new List<PackageUpdate>());
                                    }
                                    foreach (long packTimestamp in packages)
                                    {
                                        PackageUpdate update = new PackageUpdate();
                                        update.Server = entry.Key;
                                        update.Timestamp = packTimestamp;
                                        updatePackages[remotepack.Key].Add(update);
                                    }
                                    // Any package judged missing makes the result
                                    // PACKAGES_UPDATED, replacing a definition result.
                                    result = UpdateResult.PACKAGES_UPDATED;
                                   

                                }
                            }
                        }


                        


                    }
                }
                if (updatePackages.Count > 0)
                {
                    // The named process must be stopped before files are replaced. If it cannot be
                    // stopped, the update aborts with an exception.
                    if (!ProcessCheck.killRunning("DriveManager", 15000))
                    {                        
                        throw new Exception("DriveManager is running and cannot be stopped");
                    }

                    foreach (KeyValuePair<string, List<PackageUpdate>> pack in updatePackages)
                    {
                        // Total archive count, shown together with UpdateNumber in progress
                        // events.
                        eventargs.UpdateCount += pack.Value.Count;
                    }
                    
                    foreach (string package in updatePackages.Keys.OrderBy(o => o))
                    {


                        // Packages go in key order and each package's archives oldest first, so
                        // archives are applied in sequence and the stored timestamp ends at the
                        // newest one.
                        foreach (PackageUpdate update in updatePackages[package].OrderBy(o => o.Timestamp).ToList())
                        {
                            downloadAndInstallPackage(update.Server, package, update.Timestamp, eventargs);
                        
                            if (CancelUpdate)
                            {
                                UpdateRunning = false;
                                return UpdateResult.CANCELED;
                            }

                        }



                    }
                }
                if (CancelUpdate)
                {
                    UpdateRunning = false;
                    return UpdateResult.CANCELED;
                }

                foreach (KeyValuePair<UpdateServer, UpdateCheckResult> entry in checkResults)
                {
                    if (entry.Value.NewsUpdate)
                    {
                        eventargs.CurrentAction = UpdateManagerEventArgs.Action.DOWNLOAD_NEWS;
                        fireUpdateStateChanged(eventargs);
                        // Both languages are fetched for any server whose news is newer.
                        foreach (string lang in NewsManager.LANGUAGES)
                        {
                            updateNews(entry.Key, lang);
                        }
                        if (result==UpdateResult.NO_UPDATES) {
                            result=UpdateResult.NEWS_UPDATED;
                        }
                    }
                }

                eventargs.CurrentAction = UpdateManagerEventArgs.Action.FINISHED;
                fireUpdateStateChanged(eventargs);
                
            }
            catch (Exception e)
            {
                // Clears the running flag before rethrowing, so the transfer handler no longer
                // treats this run as active.
                UpdateRunning = false;
                throw e;
            }
            
            UpdateRunning = false;
            return result;
        }

        /// <summary>
        /// package.php returns the definition text, which is written verbatim to Packages.ini or
        /// Packages.&lt;Name&gt;.ini, the files PackageManager.reload reads.
        /// </summary>
        private void updatePackageDefinition(UpdateServer server)
        {
            string postfix = "";
            if (server.Name != null && server.Name != "")
            {
                postfix = "." + server.Name;
            }

            //Packagelisten holen            
            NameValueCollection attr=getHTTPInfoAttributes();
               
            if (String.IsNullOrEmpty(server.Group)==false) {               
                attr["group"]=server.Group;
            }
            
            if (String.IsNullOrEmpty(server.Password)==false) {
                attr["password"]=server.Password;
            }

            HTTP client=new HTTP();
            client.TransferProgressChanged+=new EventHandler<HTTPEventArgs>(OnTransferProgressChanged);
            string packagedefinition = client.downloadString(server.URL + "package.php", attr);
                     
            File.WriteAllText(Path.Combine(appDir, "Packages" + postfix + ".ini"), packagedefinition);

        }

        private List<long> getPackageContentFromServer(UpdateServer server, string  package)
        {
            List<long> content=new List<long>();

            NameValueCollection attr=getHTTPInfoAttributes();
               
            if (String.IsNullOrEmpty(server.Group)==false) {               
                attr["group"]=server.Group;
            }
            
            if (String.IsNullOrEmpty(server.Password)==false) {
                attr["password"]=server.Password;
            }
            
            attr["package"] = package;
            
            HTTP client=new HTTP();
            client.TransferProgressChanged+=new EventHandler<HTTPEventArgs>(OnTransferProgressChanged);
            string packagelist = client.downloadString(server.URL + "list.php", attr);
            
            IniFile packages=new IniFile();
            packages.loadFromString(packagelist);

            IniFile.Section section=packages.getSection(package);

            // The files value is a comma-separated list of archive timestamps: "100,110" gives
            // [100,110]. An empty value splits into one empty string, which yields an empty list.
            string[] files = section.getString("files", "").Split(',');
            if (String.IsNullOrEmpty(files[0]) == false)
            {
                foreach (string s in files)
                {
                    content.Add(Convert.ToInt64(s));
                }
            }
            return content;
            
        }

        private void updateNews(UpdateServer server, string lang)
        {
            
            string postfix = "";
            if (server.Name != null && server.Name != "")
            {
                postfix = "."+server.Name;
            }


            
            
               
            NameValueCollection attr=getHTTPInfoAttributes();
               
            attr["lang"]=lang;

            if (String.IsNullOrEmpty(server.Group)==false) {               
                attr["group"]=server.Group;
            }
            if (String.IsNullOrEmpty(server.Password)==false) {
                attr["password"]=server.Password;
            }

            HTTP client=new HTTP();
            client.TransferProgressChanged+=new EventHandler<HTTPEventArgs>(OnTransferProgressChanged);
            string news = client.downloadString(server.URL+"news.php",attr);
                    
            // The file name matches what NewsManager reads: News.<lang>.txt for a server without a
            // name, News.<Name>.<lang>.txt otherwise.
            File.WriteAllText(Path.Combine(appDir,"News"+postfix+"."+lang+".txt"),news);

        }

        private void downloadAndInstallPackage(UpdateServer server, string package, long timestamp, UpdateManagerEventArgs eventArgs)
        {
            NameValueCollection attr=getHTTPInfoAttributes();

            
        
            if (String.IsNullOrEmpty(server.Group)==false) {               
                attr["group"]=server.Group;
            }
            if (String.IsNullOrEmpty(server.Password)==false) {
                attr["password"]=server.Password;
            }
            // Archive path on the server. For example, package core with timestamp 110 gives
            // core/core_110.zip.
            attr["file"]=package+"/"+package+"_"+timestamp+".zip";
            
            eventArgs.CurrentAction = UpdateManagerEventArgs.Action.DOWNLOAD_UPDATE;
            // Incremented before the event is raised, so the first download reports 1 out of
            // UpdateCount.
            eventArgs.UpdateNumber++;

            if (packageManager.PackagesByPackageName.ContainsKey(package))
            {
                // Events show the definition's display name when the key is known, and the key
                // itself otherwise.
                eventArgs.PackageName = packageManager.PackagesByPackageName[package].Name;
            }
            else
            {
                eventArgs.PackageName = package;
            }

            eventArgs.UpdateTimestamp = timestamp;
            fireUpdateStateChanged(eventArgs);

            HTTP client=new HTTP();
            client.TransferProgressChanged+=new EventHandler<HTTPEventArgs>(OnTransferProgressChanged);
            // The whole archive is held in memory before it is installed.
            byte[] data=client.downloadData(server.URL+"download.php",attr);
        
            eventArgs.CurrentAction = UpdateManagerEventArgs.Action.INSTALL_UPDATE;
            fireUpdateStateChanged(eventArgs);
                
                // The timestamp and log line below are written only after the archive installed
                // without throwing.
                ZipInstaller.install(data, appDir);
                
                

                Dictionary<string,long> packagestamps=packageManager.getInstalledPackageTimestamps();
                packagestamps[package]=timestamp;
                packageManager.setInstalledPackageTimestamps(packagestamps);



                StreamWriter sw = File.AppendText(Path.Combine(appDir, "Packages.log"));
                // A "+" line with key and timestamp marks an install, the counterpart of the "-"
                // lines written by PackageManager.uninstall.
                sw.WriteLine("+" + package + "_" + timestamp);
                sw.Flush();
                sw.Close();
            
        }

        /// <summary>
        /// Set by another caller to stop update(). It is checked between stages and after each
        /// archive, and OnTransferProgressChanged turns it into transfer cancellation.
        /// </summary>
        public bool CancelUpdate { get; set; }
        public bool UpdateRunning { get; internal set; }

        /// <summary>
        /// One args object is reused and changed in place for every event of a run, so handlers see
        /// its current values.
        /// </summary>
        private void fireUpdateStateChanged(UpdateManagerEventArgs args)
        {
            if (UpdateStateChanged != null)
            {
                UpdateStateChanged(this, args);
            }
        }

        /// <summary>
        /// Forwards progress with the HTTP client as sender. Cancel is only requested while
        /// update() runs, so a checkUpdatesAvailable call is not affected.
        /// </summary>
        private void OnTransferProgressChanged(object sender, HTTPEventArgs e)
        {
            if (TransferProgressChanged != null)
            {
                TransferProgressChanged(sender, e);
            }
            if (UpdateRunning && CancelUpdate)
            {
                e.Cancel = true;
            }
        }

        public UpdateConfigurationFile UpdateConfiguration { get; internal set; }

        /// <summary>
        /// Builds a fresh collection for each request, so request-specific keys such as group,
        /// password, package or file never carry over to the next request.
        /// </summary>
        private NameValueCollection getHTTPInfoAttributes()
        {
            NameValueCollection attr=new NameValueCollection();

                attr["client_os"]="Windows";
                attr["client_type"] = osProductName;
                attr["client_name"] = System.Environment.MachineName;
                attr["username"] = userName;

            return attr;
        }

        /// <summary>
        /// One server's answer from checkUpdateAvailableOnServer. update() keeps one per server,
        /// keyed by the server.
        /// </summary>
        private class UpdateCheckResult
        {
            public bool NewInstallerNeeded { get; internal set; }
            public bool PackageDefinitionUpdate { get; internal set; }
            public bool PackageUpdate { get; internal set; }
            public bool NewsUpdate { get; internal set; }
        }
        /// <summary>
        /// One archive to fetch: the server it came from and its timestamp.
        /// </summary>
        private class PackageUpdate
        {
            public UpdateServer Server { get; set; }
            public long Timestamp { get; set; }
        }

    }

}
