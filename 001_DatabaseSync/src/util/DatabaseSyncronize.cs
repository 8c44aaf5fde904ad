/*
 * Talks to the sync server over HTTP. The list endpoints reply with a first line starting
 * "Database sync", then data lines, then "result: ok"; any other reply raises an exception that
 * carries the raw text. Each call posts the credentials and device type, and per-device calls also
 * send the serial of a ConfigurationDatabase.Database. Relative paths from the server are joined
 * to the device folder and must pass isInsideFolder before a file is read, written or deleted. The
 * delete, download, upload and device-info calls each mirror one part of a device folder.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.IO;

namespace DatabaseSync.util
{
	public class DatabaseSyncronize
	{
		public const int VERSION = 3;

		/// <summary>
		/// Uses the same containment test as ConfigurationDatabase: a server path such as "../x"
		/// resolves above db.path and is refused.
		/// </summary>
		private static bool isInsideFolder(String basePath, String path)
		{
			String fullBase = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			String fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
		}


		/// <summary>
		/// GETs version.php and returns the last data line parsed as an integer. It returns -1 when
		/// the reply has no data line, and a non-numeric data line makes Convert.ToInt32 throw.
		/// </summary>
		public static int syncVersion(String serverURL)
		{
			int ver = -1;
			using (WebClient client = new WebClient())
			{

				var serverResponse = System.Text.Encoding.UTF8.GetString(client.DownloadData(serverURL + "version.php"));

				// The match is exact: the reply must end with "result: ok" followed by a single
				// \n, so an ending of \r\n or trailing spaces counts as an error.
				if (serverResponse.StartsWith("Database sync") && serverResponse.EndsWith("result: ok\n"))
				{
					using (StringReader reader = new StringReader(serverResponse))
					{
						String line = reader.ReadLine();
						while (line != null)
						{
							// Header, footer and blank lines are skipped; with the lines "Database
							// sync", "2", "3", "result: ok" the result is 3.
							if ((!line.StartsWith("Database sync")) && (!line.StartsWith("result: ok")) && (!line.Equals("")))
							{
								ver = Convert.ToInt32(line);
							}

							line = reader.ReadLine();
						}
					}
				}
				else
				{
					// Sync Fehler
					throw new Exception("Server replys error: " + serverResponse);
				}
			}
			return ver;
		}

		/// <summary>
		/// Posts the credentials plus a description of this client to syncdatabase.php. Returns the
		/// data lines verbatim and in order; an empty list means the server listed nothing.
		/// </summary>
		public static System.Collections.Generic.List<String> syncDatabase(String serverURL, String deviceType, String username, String password)
		{
			System.Collections.Generic.List<String> retVal = new System.Collections.Generic.List<String>();

			using (WebClient client = new WebClient())
			{
				String osname = "";

				// The OS product name is optional: if the registry key or value cannot be read,
				// client_type is sent as an empty string.
				try
				{
					Microsoft.Win32.RegistryKey registry = Microsoft.Win32.Registry
					.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
					osname = (string)registry.GetValue("ProductName");
				} catch { }
				String computername = Environment.MachineName;

				NameValueCollection form = new NameValueCollection();

				form["username"] = username;
				form["password"] = password;
				form["device_type"] = deviceType;
				form["client_os"] = "Windows";
				form["client_type"] = osname;
				form["client_name"] = computername;

				var serverResponse = System.Text.Encoding.UTF8.GetString(client.UploadValues(serverURL + "syncdatabase.php", form));

				if (serverResponse.StartsWith("Database sync") && serverResponse.EndsWith("result: ok\n"))
				{
					using (StringReader reader = new StringReader(serverResponse))
					{
						String line = reader.ReadLine();
						while (line != null)
						{
							if ((!line.StartsWith("Database sync")) && (!line.StartsWith("result: ok")) && (!line.Equals("")))
							{
								// DEVICE DATA
								retVal.Add(line);
							}

							line = reader.ReadLine();
						}
					}
				} else
				{
					// Sync Fehler
					throw new Exception("Server replys error: " + serverResponse);
				}

			}
			return retVal;
		}

		/// <summary>
		/// Uploads the contents of the local DeleteLog.txt, only when uploadEnabled is true. Then
		/// deletes each local file named in the server's reply.
		/// </summary>
		public static void syncDeleteFileDatabase(String deviceType, ConfigurationDatabase.Database db, String serverURL, Boolean uploadEnabled, String username, String password)
		{

			String databaseFiles = "";

			String deleteFilesPath = Path.Combine(db.path, "DeleteLog.txt");

			// With upload disabled or no log file, an empty databasefiles field is sent, and the
			// server's delete list is still applied locally.
			if ((uploadEnabled) && (File.Exists(deleteFilesPath)))
			{
				databaseFiles = File.ReadAllText(deleteFilesPath);
			}

			using (WebClient client = new WebClient())
			{
				NameValueCollection form = new NameValueCollection();

				form["username"] = username;
				form["password"] = password;
				form["device_type"] = deviceType;
				form["device_serial"] = db.deviceSerial;
				form["databasefiles"] = databaseFiles;

				var serverResponse = System.Text.Encoding.UTF8.GetString(client.UploadValues(serverURL + "syncdelete.php", form));

				if (serverResponse.StartsWith("Database sync") && serverResponse.EndsWith("result: ok\n"))
				{
					// The log is removed only after the server accepts it, so a failed request
					// keeps it for the next run. uploadEnabled is checked again so that a log
					// which was not sent is also kept.
					if ((uploadEnabled) && (File.Exists(deleteFilesPath)))
					{
						File.Delete(deleteFilesPath);
					}

					using (StringReader reader = new StringReader(serverResponse))
					{
						String line = reader.ReadLine();
						while (line != null)
						{
							if ((!line.StartsWith("Database sync")) && (!line.StartsWith("result: ok")) && (!line.Equals("")))
							{
								// Server paths use forward slashes and are converted. A listed
								// file that is missing locally is skipped without error.
								String fileNameToDelete = Path.Combine(db.path, line.Replace("/", "\\"));
								if (isInsideFolder(db.path, fileNameToDelete) && File.Exists(fileNameToDelete))
								{
									File.Delete(fileNameToDelete);
								}
							}

							line = reader.ReadLine();
						}
					}
				}
				else
				{
					// Sync Fehler
					throw new Exception("Server replys error: " + serverResponse);
				}
			}
		}
		/// <summary>
		/// Asks syncdownload.php for the server's file list and fetches each listed file that is
		/// missing locally or whose hash differs.
		/// </summary>
		public static void downloadFileDatabase(String deviceType, ConfigurationDatabase.Database db, String serverURL, String username, String password)
		{
			using (WebClient client = new WebClient())
			{
				NameValueCollection form = new NameValueCollection();

				form["username"] = username;
				form["password"] = password;
				form["device_type"] = deviceType;
				form["device_serial"] = db.deviceSerial;

				var serverResponse = System.Text.Encoding.UTF8.GetString(client.UploadValues(serverURL + "syncdownload.php", form));

				if (serverResponse.StartsWith("Database sync") && serverResponse.EndsWith("result: ok\n"))
				{
					try
					{

						using (StringReader reader = new StringReader(serverResponse))
						{
							String line = reader.ReadLine();
							while (line != null)
							{
								if ((!line.StartsWith("Database sync")) && (!line.StartsWith("result: ok")) && (!line.Equals("")))
								{
									// Each data line is a 32-character hash, one separator
									// character, then the relative path, so "<32 chars>
									// autobackup/a.cfg" gives filename "autobackup/a.cfg". A
									// shorter line makes Substring throw, and the catch below
									// reports that as a server error.
									String hash = line.Substring(0, 32);
									String filename = line.Substring(33);

									String fileNameToDownload = Path.Combine(db.path, filename.Replace("/", "\\"));

									Boolean download = false;

									// A path outside the device folder is never fetched. A missing
									// file or a hash that differs from FileUtil.fileToMD5 triggers
									// a fetch; an equal hash skips the file.
									if (!isInsideFolder(db.path, fileNameToDownload)) { download = false; }
									else if (!File.Exists(fileNameToDownload)) { download = true; }
									else if (FileUtil.fileToMD5(fileNameToDownload) != hash) { download = true; }

									if (download)
									{
										Byte[] file = downloadFile(serverURL + "download.php", deviceType, db.deviceSerial, filename, username, password);
										// WriteAllBytes replaces the whole file but does not
										// create folders, so a listed path inside a subfolder
										// needs that folder to exist already; getDatabase creates
										// autobackup.
										File.WriteAllBytes(fileNameToDownload, file);
									}
								}

								line = reader.ReadLine();
							}
						}
					}
					catch (Exception)
					{
						// Any failure while processing the list, including a failed download or
						// write, is reported with the list reply text instead of the original
						// exception. Files already written stay in place.
						throw new Exception("Server replys error: " + serverResponse);
					}
				}
				else
				{
					// Sync Fehler
					throw new Exception("Server replys error: " + serverResponse);
				}
			}
		}

		/// <summary>
		/// Sends the local inventory as newline-separated names: top-level files as bare names and
		/// backups with an autobackup/ prefix, for example "a.cfg\nautobackup/b.cfg\n". The server
		/// replies with the paths it wants, and each one that exists inside db.path is sent through
		/// uploadFile.
		/// </summary>
		public static void uploadDatabaseFiles(String deviceType, ConfigurationDatabase.Database db, String serverURL, String username, String password)
		{

			var databaseFiles = new System.Text.StringBuilder();


			// These lists were captured when getDatabase ran, so files added to the folder
			// afterwards are not reported until the Database is built again.
			foreach (String conffile in db.configFiles)
			{
				databaseFiles.Append(Path.GetFileName(conffile));
				databaseFiles.Append("\n");
			}

			foreach (String abfile in db.autoBackupFiles)
			{
				databaseFiles.Append("autobackup/");
				databaseFiles.Append(Path.GetFileName(abfile));
				databaseFiles.Append("\n");
			}

			using (WebClient client = new WebClient())
			{
				NameValueCollection form = new NameValueCollection();

				form["username"] = username;
				form["password"] = password;
				form["device_type"] = deviceType;
				form["device_serial"] = db.deviceSerial;
				form["databasefiles"] = databaseFiles.ToString();

				var serverResponse = System.Text.Encoding.UTF8.GetString(client.UploadValues(serverURL + "syncupload.php", form));

				if (serverResponse.StartsWith("Database sync") && serverResponse.EndsWith("result: ok\n"))
				{
					using (StringReader reader = new StringReader(serverResponse))
					{
						String line = reader.ReadLine();
						while (line != null)
						{
							if ((!line.StartsWith("Database sync")) && (!line.StartsWith("result: ok")) && (!line.Equals("")))
							{
								String fileNameToUpload = Path.Combine(db.path, line.Replace("/", "\\"));
								if (isInsideFolder(db.path, fileNameToUpload) && File.Exists(fileNameToUpload))
								{
									uploadFile(serverURL + "upload.php", deviceType, db.deviceSerial, fileNameToUpload, username, password);
								}
							}

							line = reader.ReadLine();
						}
					}
				}
				else
				{
					// Sync Fehler
					throw new Exception("Server replys error: " + serverResponse);
				}
			}
		}

		/// <summary>
		/// Sends the local DeviceInfo.txt text and overwrites the file with the body of the
		/// server's reply. db.deviceInfo in memory is not updated; only the file changes.
		/// </summary>
		public static void syncDatabaseDeviceInfo(String deviceType, ConfigurationDatabase.Database db, String serverURL, String username, String password)
		{
			String deviceInfo = "";

			deviceInfo = FileUtil.ReadAllText(Path.Combine(db.path, "DeviceInfo.txt"));

			using (WebClient client = new WebClient())
			{
				NameValueCollection form = new NameValueCollection();

				form["username"] = username;
				form["password"] = password;
				form["device_type"] = deviceType;
				form["device_serial"] = db.deviceSerial;
				form["device_info"] = deviceInfo;

				var serverResponse = System.Text.Encoding.UTF8.GetString(client.UploadValues(serverURL + "syncdeviceinfo.php", form));

				if (serverResponse.StartsWith("Database sync") && serverResponse.EndsWith("result: ok\n"))
				{
					// Skips "Database sync" plus one more character, taken as the newline. With
					// the reply "Database sync\nName: X\nresult: ok\n" the file gets "Name: X\n".
					// Any text after the marker on the first line is written to the file as well.
					String value = serverResponse.Substring("Database sync".Length + 1);
					value = value.Substring(0, value.Length - "result: ok\n".Length);
					File.WriteAllText(Path.Combine(db.path, "DeviceInfo.txt"), value);
				}
				else
				{
					// Sync Fehler
					throw new Exception("Server replys error: " + serverResponse);
				}
			}
		}

		/// <summary>
		/// Posts the identifying fields plus the relative filename to the full URL given (callers
		/// pass the download.php address). Returns the raw response bytes without checking for the
		/// reply markers.
		/// </summary>
		public static Byte[] downloadFile(String serverURL, String deviceType, String deviceSerial, String filename, String username, String password)
		{
			Byte[] response = null;

			using (WebClient client = new WebClient())
			{
				NameValueCollection form = new NameValueCollection();

				form["username"] = username;
				form["password"] = password;
				form["device_type"] = deviceType;
				form["device_serial"] = deviceSerial;
				form["filename"] = filename;

				response = client.UploadValues(serverURL, form);
			}

			return response;
		}
		/// <summary>
		/// Builds a multipart/form-data body in memory: one part per form field, then the file
		/// part, then the closing boundary. Posts it and returns the reply decoded with the system
		/// default encoding. The whole body is buffered first so ContentLength is known before the
		/// request stream opens.
		/// </summary>
		public static String uploadFile(String serverURL, String deviceType, String deviceSerial, String filename, String username, String password)
		{
			NameValueCollection form = new NameValueCollection();

			form["username"] = username;
			form["password"] = password;
			form["device_type"] = deviceType;
			form["device_serial"] = deviceSerial;
			// uploadDatabaseFiles passes the full local path here, so that full path is sent both
			// in this field and as the filename attribute of the file part.
			form["filename"] = filename;

			// Flags a file whose parent folder name ends with "autobackup", compared
			// case-insensitively; for example ...\SN1\AutoBackup\x.cfg gives "true".
			var autobackup = Path.GetDirectoryName(filename).ToLower().EndsWith("autobackup");

			form.Add("autobackup", autobackup ? "true" : "false");

			var request = System.Net.WebRequest.Create(serverURL);
			request.Method = "POST";
			// The boundary is dashes plus the current tick count in hex. The header uses it bare,
			// and the body lines prefix it with two more dashes, as multipart requires.
			var boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x", System.Globalization.NumberFormatInfo.InvariantInfo);
			request.ContentType = "multipart/form-data; boundary=" + boundary;
			boundary = "--" + boundary;

			using (var requestStream = new System.IO.MemoryStream())
			{

				for (int i = 0; i < form.Keys.Count; i++)
				{
					var key = form.GetKey(i);
					var value = form.Get(key);

					byte[] tempBuffer = System.Text.Encoding.ASCII.GetBytes(boundary + Environment.NewLine);
					requestStream.Write(tempBuffer, 0, tempBuffer.Length);

					// The doubled {1} ends the header line and adds the blank line that separates
					// a part's headers from its value.
					tempBuffer = System.Text.Encoding.ASCII.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"{1}{1}", key, Environment.NewLine));
					requestStream.Write(tempBuffer, 0, tempBuffer.Length);

					tempBuffer = System.Text.Encoding.UTF8.GetBytes(value + Environment.NewLine);
					requestStream.Write(tempBuffer, 0, tempBuffer.Length);
				}

				byte[] finalBuffer = System.Text.Encoding.ASCII.GetBytes(boundary + Environment.NewLine);
				requestStream.Write(finalBuffer, 0, finalBuffer.Length);

				finalBuffer = System.Text.Encoding.UTF8.GetBytes($"Content-Disposition: form-data; name=\"upload\"; filename=\"{filename}\"{Environment.NewLine}");
				requestStream.Write(finalBuffer, 0, finalBuffer.Length);

				finalBuffer = System.Text.Encoding.ASCII.GetBytes(string.Format("Content-Type: {0}{1}{1}", "application/octet-stream", Environment.NewLine));
				requestStream.Write(finalBuffer, 0, finalBuffer.Length);

				System.IO.FileStream fileStream = new System.IO.FileStream(filename, System.IO.FileMode.Open);
				fileStream.CopyTo(requestStream);
				fileStream.Close();

				finalBuffer = System.Text.Encoding.ASCII.GetBytes(Environment.NewLine);
				requestStream.Write(finalBuffer, 0, finalBuffer.Length);

				// The closing delimiter is the boundary followed by "--".
				finalBuffer = System.Text.Encoding.ASCII.GetBytes(boundary + "--");
				requestStream.Write(finalBuffer, 0, finalBuffer.Length);

				// Rewinds the buffer so its full length can be set on the request and its contents
				// copied from the start.
				requestStream.Position = 0;
				request.ContentLength = requestStream.Length;

				var outStream = request.GetRequestStream();

				long fileLength = requestStream.Length;
				byte[] buffer = new byte[65536];
				int bytesRead;
				long totalBytesRead = 0;
				// Copies the buffered body to the request stream in 64 KB chunks.
				while ((bytesRead = requestStream.Read(buffer, 0, buffer.Length)) > 0)
				{
					outStream.Write(buffer, 0, bytesRead);
					totalBytesRead += bytesRead;
				}

				using (var response = request.GetResponse())
				{
					using (var responseStream = response.GetResponseStream())
					{
						using (var memStream = new System.IO.MemoryStream())
						{
							responseStream.CopyTo(memStream);

							// uploadDatabaseFiles discards this reply text.
							return System.Text.Encoding.Default.GetString(memStream.ToArray());
						}
					}
				}
			}
		}
	}
}
