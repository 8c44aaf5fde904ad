/*
 * Builds an in-memory view of one device folder under a database root. The view holds the folder
 * path, the files in that folder and in its autobackup subfolder whose names end with one of the
 * given extensions, and the key/value pairs from DeviceInfo.txt. getDatabase creates the
 * autobackup folder if it is absent, so every device folder it loads ends up with one.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DatabaseSync.util
{
	public class ConfigurationDatabase
	{

		public class Database
		{
			public String path;
			public String deviceSerial;
			public Dictionary<String, String> deviceInfo = new Dictionary<string, string>();
			public List<String> configFiles = new List<string>();
			public List<String> autoBackupFiles = new List<string>();
		}

		public static Database getDatabase(String databasePath, String deviceID, List<String> fileExtensions)
		{
			Database db = new Database();

			db.deviceSerial = deviceID;
			db.path = Path.Combine(databasePath, deviceID);

			// Rejects a deviceID that resolves outside databasePath, such as "..\\other", before
			// any folder is created.
			if (!isInsideFolder(databasePath, db.path))
				throw new ArgumentException("Invalid device serial: " + deviceID);

			String autobackupPath = Path.Combine(db.path, "autobackup");

			Directory.CreateDirectory(autobackupPath);

			foreach (String filename in Directory.GetFiles(db.path))
			{
				if (isInList(filename, fileExtensions))
					db.configFiles.Add(filename);
			}

			foreach (String filename in Directory.GetFiles(autobackupPath))
			{
				if (isInList(filename, fileExtensions))
					db.autoBackupFiles.Add(filename);
			}


			try
			{
				StreamReader reader = new StreamReader(Path.Combine(db.path, "DeviceInfo.txt"));
				String line;
				while ((line = reader.ReadLine()) != null)
				{
					// Splits at the first colon only, so "Name: a:b" gives key "Name" and value
					// "a:b". A repeated key makes Add throw; the empty catch swallows that and
					// reading stops there.
					if (line.Contains(":"))
					{
						String key = line.Substring(0, line.IndexOf(":"));
						String value = line.Substring(line.IndexOf(":") + 1).Trim();
						db.deviceInfo.Add(key, value);
					}
				}

				reader.Close();
				reader.Dispose();

			}
			catch { }

			return db;
		}

		private static bool isInsideFolder(String basePath, String path)
		{
			// Appending one separator makes C:\db match C:\db\x but not C:\dbx, and the comparison
			// ignores case.
			String fullBase = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			String fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
		}

		private static bool isInList(String filename, List<String> fileExtensions)
		{
			foreach (String ext in fileExtensions)
			{
				if (filename.ToLower().EndsWith(ext.ToLower()))
					return true;
			}
			return false;
		}
	}
}
