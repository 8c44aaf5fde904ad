using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using OnlineUpdate;
using OnlineUpdate.util;
using Tests.util;
using Xunit;

namespace Tests.OnlineUpdate
{
    /// <summary>
    /// A temporary app folder and the update server stand-in on loopback, serving a folder with
    /// the required package Core (two zips), the optional package Extra and news.
    /// </summary>
    public class OnlineUpdateTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string app;
        private readonly string served;
        private readonly string servedUrl;
        private readonly List<UpdateServer.Server> servers = new List<UpdateServer.Server>();

        public OnlineUpdateTests()
        {
            app = Directory.CreateDirectory(Path.Combine(root, "app")).FullName;
            served = serve("server", "Core", "Extra");
            servedUrl = url(served);
            configure("url=" + servedUrl);
        }

        public void Dispose()
        {
            servers.ForEach(s => s.stop());
            Directory.Delete(root, true);
        }

        private string serve(string name, string required, string optional)
        {
            string dir = Directory.CreateDirectory(Path.Combine(root, name)).FullName;
            File.WriteAllText(Path.Combine(dir, "Packages.ini"), "[" + required + "]\nname=" + required + " package\n"
                + "[" + optional + "]\nname=Extra package\nname.deutsch=Zusatzpaket\ndevice=DX\ndefault=false\nuninstall=extra\n");
            File.WriteAllText(Path.Combine(dir, "News.deutsch.txt"), "_ENTRY_:202403011200 Neu\nText\n_ENTRY_:202401011200 Alt\n");
            File.WriteAllText(Path.Combine(dir, "News.english.txt"), "_ENTRY_:202403011200 New\nText\n");
            addZip(dir, required, 202401010000, "core.txt");
            addZip(dir, required, 202402010000, "core2.txt");
            addZip(dir, optional, 202401010000, "extra/extra.txt");
            return dir;
        }

        private string url(string dir)
        {
            int port = TestUtil.freePort();
            UpdateServer.Server server = new UpdateServer.Server(port, dir);
            server.start();
            servers.Add(server);
            return "http://localhost:" + port + "/";
        }

        // Writes OnlineUpdate.ini and records it in Packages.state, as after the first update.
        private void configure(string ini)
        {
            File.WriteAllText(Path.Combine(app, "OnlineUpdate.ini"), "[onlineupdate]\nname=Test\n" + ini + "\n");
            new PackageManager(app, "english").setInstalledPackageTimestamps(new Dictionary<string, long> {
                { "OnlineUpdate.ini", FileUtil.fileToMD5Long(Path.Combine(app, "OnlineUpdate.ini")) } });
        }

        private static void addZip(string dir, string package, long timestamp, string file)
        {
            string zip = Path.Combine(Directory.CreateDirectory(Path.Combine(dir, package)).FullName, package + "_" + timestamp + ".zip");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(archive.CreateEntry(file).Open()))
                {
                    writer.Write(package + timestamp);
                }
            }
        }

        private string[] appFile(string name)
        {
            return File.ReadAllLines(Path.Combine(app, name));
        }

        [Fact]
        public void UpdateInstallsTheSelectedPackagesAndTheNews()
        {
            UpdateManager manager = new UpdateManager(app, "english");
            List<UpdateManagerEventArgs.Action> actions = new List<UpdateManagerEventArgs.Action>();
            int count = 0;
            manager.UpdateStateChanged += (s, e) => { actions.Add(e.CurrentAction); count = e.UpdateCount; };

            Assert.Equal(UpdateResult.PACKAGES_UPDATED, manager.update());

            Assert.Equal("Core202401010000", File.ReadAllText(Path.Combine(app, "core.txt")));
            Assert.Equal("Core202402010000", File.ReadAllText(Path.Combine(app, "core2.txt")));
            Assert.False(File.Exists(Path.Combine(app, "extra", "extra.txt")));
            Assert.Equal(202402010000, new PackageManager(app, "english").getInstalledPackageTimestamps()["Core"]);
            Assert.Equal(new[] { "+Core_202401010000", "+Core_202402010000" }, appFile("Packages.log"));
            Assert.Equal(2, count);
            Assert.Equal(UpdateManagerEventArgs.Action.FINISHED, actions.Last());
            Assert.Contains(UpdateManagerEventArgs.Action.DOWNLOAD_NEWS, actions);

            List<NewsEntry> news = NewsManager.loadNewsFromFile(Path.Combine(app, "News.deutsch.txt"));
            Assert.Equal(new[] { "Neu", "Alt" }, news.Select(n => n.Title));
            Assert.Equal(new[] { 202403011200L, 202401011200L }, news.Select(n => n.Date));
            Assert.Equal("Text\n", news[0].Text);
            Assert.Equal(202403011200, NewsManager.getTimestampFromNewsFile(Path.Combine(app, "News.english.txt")));
        }

        [Fact]
        public void ACheckFindsOnlyANewerPackage()
        {
            UpdateManager manager = new UpdateManager(app, "english");
            Assert.True(manager.checkUpdatesAvailable());
            manager.update();
            Assert.False(manager.checkUpdatesAvailable());
            Assert.Equal(UpdateResult.NO_UPDATES, manager.update());

            addZip(served, "Core", 202405010000, "core.txt");
            Assert.True(manager.checkUpdatesAvailable());
            Assert.Equal(UpdateResult.PACKAGES_UPDATED, manager.update());
            Assert.Equal("Core202405010000", File.ReadAllText(Path.Combine(app, "core.txt")));
            Assert.Equal("+Core_202405010000", appFile("Packages.log").Last());
        }

        [Fact]
        public void ASelectedPackageIsInstalledAndUninstalled()
        {
            new UpdateManager(app, "english").update();
            PackageManager packages = new PackageManager(app, "deutsch");
            Assert.Equal(new[] { "Core" }, packages.getSelectedPackages());
            Assert.Equal("Zusatzpaket", packages.PackagesByDeviceName["DX"].Name);
            Assert.Null(packages.PackagesByPackageName["Core"].InstallDefault);

            packages.addPackageSelection("Extra");
            Assert.Equal(UpdateResult.PACKAGES_UPDATED, new UpdateManager(app, "english").update());
            Assert.True(File.Exists(Path.Combine(app, "extra", "extra.txt")));

            packages.uninstall("Extra");
            Assert.False(Directory.Exists(Path.Combine(app, "extra")));
            Assert.False(packages.getInstalledPackageTimestamps().ContainsKey("Extra"));
            Assert.Matches("^-Extra_\\d{12}$", appFile("Packages.log").Last());

            packages.setPackageSelection(new Dictionary<string, bool> { { "Extra", false } });
            Assert.Equal(new[] { "Core" }, new PackageManager(app, "english").getSelectedPackages());
        }

        [Fact]
        public void ANamedServerAddsItsPackagesAndNewsUnderItsName()
        {
            string partner = serve("partner", "Base", "Plus");
            configure("url=" + servedUrl + "\nservers=partner\n[partner]\nurl=" + url(partner));

            new UpdateManager(app, "english").update();

            Assert.True(File.Exists(Path.Combine(app, "Packages.partner.ini")));
            Assert.True(File.Exists(Path.Combine(app, "News.partner.english.txt")));
            PackageManager packages = new PackageManager(app, "english");
            Assert.Equal(new[] { "Base", "Core" }, packages.getSelectedPackages().OrderBy(p => p));
            Assert.Equal(202402010000, packages.getInstalledPackageTimestamps()["Base"]);
        }

        [Fact]
        public void AServerErrorStopsTheUpdate()
        {
            configure("url=" + servedUrl + "missing/");
            string state = File.ReadAllText(Path.Combine(app, "Packages.state"));

            UpdateManager manager = new UpdateManager(app, "english");
            Assert.ThrowsAny<Exception>(() => manager.checkUpdatesAvailable());
            Assert.ThrowsAny<Exception>(() => manager.update());
            Assert.False(manager.UpdateRunning);
            Assert.Equal(state, File.ReadAllText(Path.Combine(app, "Packages.state")));
        }
    }
}
