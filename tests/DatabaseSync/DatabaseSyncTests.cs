extern alias DA;
using System;
using System.Collections.Generic;
using System.IO;
using DatabaseSync.util;
using Tests.util;
using Xunit;

namespace Tests.DatabaseSync
{
    public class DatabaseSyncTests : IDisposable
    {
        private static readonly List<String> EXTENSIONS = new List<String>() { ".daconf", ".daprofile" };

        private readonly String root = Path.Combine(Path.GetTempPath(), "dbsync-" + Guid.NewGuid().ToString("N"));
        private readonly String serverData;
        private readonly String localDatabase;
        private readonly String url;
        private readonly SyncServer.SyncServer server;

        public DatabaseSyncTests()
        {
            serverData = Path.Combine(root, "server");
            localDatabase = Path.Combine(root, "user", "DriveAssistant", "database");
            Directory.CreateDirectory(serverData);
            File.WriteAllText(Path.Combine(serverData, "users.txt"), "anna secret\n");
            File.WriteAllText(Path.Combine(serverData, "devices.txt"), "anna RW DriveAssistant 1001\nanna RO DriveAssistant 2002\n");

            int port = TestUtil.freePort();
            server = new SyncServer.SyncServer(port, serverData);
            server.start();
            url = "http://localhost:" + port + "/syncronize/";
        }

        public void Dispose()
        {
            server.stop();
            Directory.Delete(root, true);
        }

        private String serverFile(String serial, String name)
        {
            return Path.Combine(serverData, "DriveAssistant", serial, name);
        }

        private String localFile(String serial, String name)
        {
            return Path.Combine(localDatabase, serial, name);
        }

        private void write(String path, String text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        [Fact]
        public void AFullSyncOfOneDeviceExchangesFilesDeletesAndDeviceInfo()
        {
            write(serverFile("1001", "server.daconf"), "from server");
            write(serverFile("1001", "changed.daconf"), "new on server");
            write(serverFile("1001", "gone.daconf"), "deleted on the pc");
            write(serverFile("1001", "DeleteLog.txt"), "old.daconf\n");
            write(localFile("1001", "local.daconf"), "from pc");
            write(localFile("1001", "changed.daconf"), "old on pc");
            write(localFile("1001", "old.daconf"), "deleted elsewhere");
            write(localFile("1001", "DeleteLog.txt"), "gone.daconf\n");
            write(localFile("1001", "DeviceInfo.txt"), "Serial: 1001\nName: Anna's car\n");

            Assert.Equal(DatabaseSyncronize.VERSION, DatabaseSyncronize.syncVersion(url));
            Assert.Equal(new List<String>() { "RW 1001", "RO 2002" }, DatabaseSyncronize.syncDatabase(url, "DriveAssistant", "anna", "secret"));

            ConfigurationDatabase.Database db = ConfigurationDatabase.getDatabase(localDatabase, "1001", EXTENSIONS);
            Assert.Equal("Anna's car", db.deviceInfo["Name"]);
            DatabaseSyncronize.syncDatabaseDeviceInfo("DriveAssistant", db, url, "anna", "secret");
            DatabaseSyncronize.syncDeleteFileDatabase("DriveAssistant", db, url, true, "anna", "secret");
            DatabaseSyncronize.uploadDatabaseFiles("DriveAssistant", db, url, "anna", "secret");
            DatabaseSyncronize.downloadFileDatabase("DriveAssistant", db, url, "anna", "secret");

            Assert.Equal("Serial: 1001\nName: Anna's car\n", File.ReadAllText(serverFile("1001", "DeviceInfo.txt")));
            Assert.Equal("from pc", File.ReadAllText(serverFile("1001", "local.daconf")));
            Assert.False(File.Exists(serverFile("1001", "gone.daconf")));
            Assert.False(File.Exists(localFile("1001", "old.daconf")));
            Assert.False(File.Exists(localFile("1001", "DeleteLog.txt")));
            Assert.Equal("from server", File.ReadAllText(localFile("1001", "server.daconf")));
            Assert.Equal("new on server", File.ReadAllText(localFile("1001", "changed.daconf")));
        }

        [Fact]
        public void AConfigurationDeletedInTheDatabaseListIsDeletedOnTheServerAndNotDownloadedAgain()
        {
            write(serverFile("1001", "deleted.daconf"), "on both");
            write(localFile("1001", "deleted.daconf"), "on both");

            DA::DriveAssistant_2_0_1.util.ConfigurationDatabase.deleteFile(localFile("1001", "deleted.daconf"));
            ConfigurationDatabase.Database db = ConfigurationDatabase.getDatabase(localDatabase, "1001", EXTENSIONS);
            DatabaseSyncronize.syncDeleteFileDatabase("DriveAssistant", db, url, true, "anna", "secret");
            DatabaseSyncronize.downloadFileDatabase("DriveAssistant", db, url, "anna", "secret");

            Assert.False(File.Exists(serverFile("1001", "deleted.daconf")));
            Assert.False(File.Exists(localFile("1001", "deleted.daconf")));
        }

        [Fact]
        public void AReadOnlyDeviceGetsNoUploadButItsServerFiles()
        {
            write(serverFile("2002", "DeviceInfo.txt"), "Serial: 2002\nName: Bob's boat\n");
            write(serverFile("2002", "server.daconf"), "from server");
            write(serverFile("2002", "kept.daconf"), "kept");
            write(localFile("2002", "local.daconf"), "from pc");
            write(localFile("2002", "DeleteLog.txt"), "kept.daconf\n");

            ConfigurationDatabase.Database db = ConfigurationDatabase.getDatabase(localDatabase, "2002", EXTENSIONS);
            Assert.Empty(db.deviceInfo);
            File.WriteAllBytes(localFile("2002", "DeviceInfo.txt"), DatabaseSyncronize.downloadFile(url + "download.php", "DriveAssistant", "2002", "DeviceInfo.txt", "anna", "secret"));
            db = ConfigurationDatabase.getDatabase(localDatabase, "2002", EXTENSIONS);
            Assert.Equal("Bob's boat", db.deviceInfo["Name"]);

            write(localFile("2002", "DeviceInfo.txt"), "Name: renamed on the pc\n");
            DatabaseSyncronize.syncDatabaseDeviceInfo("DriveAssistant", db, url, "anna", "secret");
            DatabaseSyncronize.syncDeleteFileDatabase("DriveAssistant", db, url, false, "anna", "secret");
            Assert.Throws<Exception>(() => DatabaseSyncronize.uploadDatabaseFiles("DriveAssistant", db, url, "anna", "secret"));
            DatabaseSyncronize.uploadFile(url + "upload.php", "DriveAssistant", "2002", localFile("2002", "local.daconf"), "anna", "secret");
            DatabaseSyncronize.downloadFileDatabase("DriveAssistant", db, url, "anna", "secret");

            Assert.Equal("Serial: 2002\nName: Bob's boat\n", File.ReadAllText(localFile("2002", "DeviceInfo.txt")));
            Assert.True(File.Exists(serverFile("2002", "kept.daconf")));
            Assert.True(File.Exists(localFile("2002", "DeleteLog.txt")));
            Assert.False(File.Exists(serverFile("2002", "local.daconf")));
            Assert.Equal("from server", File.ReadAllText(localFile("2002", "server.daconf")));
        }

        [Fact]
        public void AWrongPasswordAndASerialLeavingTheDatabaseFolderAreRefused()
        {
            Exception ex = Assert.Throws<Exception>(() => DatabaseSyncronize.syncDatabase(url, "DriveAssistant", "anna", "wrong"));
            Assert.StartsWith("Server replys error: ", ex.Message);

            Assert.Throws<ArgumentException>(() => ConfigurationDatabase.getDatabase(localDatabase, "../escape", EXTENSIONS));
            Assert.False(Directory.Exists(Path.Combine(localDatabase, "..", "escape")));
        }
    }
}
