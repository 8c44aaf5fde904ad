// Stand-in for the database sync server that DatabaseSync (DatabaseSyncronize) talks to, and for the
// device registration (register.php) of the Drive Assistant plug-in. A small HTTP server on
// localhost that keeps everything in a data folder:
//   users.txt                      one "username password" per line
//   devices.txt                    one "username RW|RO devicetype serial" per line
//   <devicetype>\<serial>\         the device's database files, autobackup\, DeviceInfo.txt and
//                                  DeleteLog.txt (files deleted on the server, sent to every client)
// Start: SyncServer <port> <data folder>; clients use http://localhost:<port>/syncronize/
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace SyncServer
{
	public class SyncServer
	{
		public const int VERSION = 3;

		private const String SYNC_HEADER = "Database sync\n";
		private const String REGISTER_HEADER = "Device Registration\n";
		private const String OK = "result: ok\n";

		private HttpListener listener = new HttpListener();
		private String dataPath;
		private Thread thread;

		public static void Main(String[] args)
		{
			SyncServer server = new SyncServer(Convert.ToInt32(args[0]), args.Length > 1 ? args[1] : "data");
			server.start();
			Console.WriteLine("Sync server on http://localhost:" + args[0] + "/syncronize/, data in " + server.dataPath);
			server.thread.Join();
		}

		public SyncServer(int port, String dataPath)
		{
			this.dataPath = Path.GetFullPath(dataPath);
			Directory.CreateDirectory(this.dataPath);
			listener.Prefixes.Add("http://localhost:" + port + "/");
		}

		public void start()
		{
			listener.Start();
			thread = new Thread(run);
			thread.Start();
		}

		public void stop()
		{
			listener.Close();
			thread.Join();
		}

		private void run()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					handle(context);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		private void handle(HttpListenerContext context)
		{
			String request = context.Request.Url.Segments[context.Request.Url.Segments.Length - 1];
			byte[] body;
			using (MemoryStream stream = new MemoryStream())
			{
				context.Request.InputStream.CopyTo(stream);
				body = stream.ToArray();
			}
			Console.WriteLine(request);

			if (request == "version.php")
			{
				reply(context, SYNC_HEADER + VERSION + "\n" + OK);
				return;
			}

			NameValueCollection form = request == "upload.php"
				? parseMultipart(body, context.Request.ContentType)
				: HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));

			if (request == "register.php")
			{
				reply(context, REGISTER_HEADER + register(form));
				return;
			}

			if (!login(form["username"], form["password"]))
			{
				reply(context, SYNC_HEADER + "result: error, login failed\n");
				return;
			}

			if (request == "syncdatabase.php")
			{
				StringBuilder list = new StringBuilder();
				foreach (String[] device in readDevices())
				{
					if (device[0] == form["username"] && device[2] == form["device_type"])
						list.Append(device[1] + " " + device[3] + "\n");
				}
				reply(context, SYNC_HEADER + list + OK);
				return;
			}

			String access = getAccess(form["username"], form["device_type"], form["device_serial"]);
			String devicePath = Path.Combine(dataPath, form["device_type"] ?? "", form["device_serial"] ?? "");
			if (access == null || !isInsideFolder(dataPath, devicePath))
			{
				reply(context, SYNC_HEADER + "result: error, no access\n");
				return;
			}
			Boolean writable = access == "RW";
			String deleteLogPath = Path.Combine(devicePath, "DeleteLog.txt");
			String deviceInfoPath = Path.Combine(devicePath, "DeviceInfo.txt");

			switch (request)
			{
				case "download.php":
					String downloadPath = Path.Combine(devicePath, form["filename"]);
					if (isInsideFolder(devicePath, downloadPath) && File.Exists(downloadPath))
						reply(context, File.ReadAllBytes(downloadPath));
					else
						context.Response.StatusCode = 404;
					break;

				case "syncdeviceinfo.php":
					if (writable && form["device_info"] != null && form["device_info"].Trim() != "")
						File.WriteAllText(deviceInfoPath, form["device_info"]);
					reply(context, SYNC_HEADER + (File.Exists(deviceInfoPath) ? File.ReadAllText(deviceInfoPath) : "") + OK);
					break;

				case "syncdelete.php":
					List<String> deleted = readLines(deleteLogPath);
					if (writable)
					{
						foreach (String name in splitLines(form["databasefiles"]))
						{
							String deletePath = Path.Combine(devicePath, name);
							if (!isInsideFolder(devicePath, deletePath))
								continue;
							File.Delete(deletePath);
							if (!deleted.Contains(name))
								deleted.Add(name);
						}
						Directory.CreateDirectory(devicePath);
						File.WriteAllText(deleteLogPath, toText(deleted));
					}
					reply(context, SYNC_HEADER + toText(deleted) + OK);
					break;

				case "syncupload.php":
					if (!writable)
					{
						reply(context, SYNC_HEADER + "result: error, read only\n");
						break;
					}
					List<String> wanted = new List<String>();
					foreach (String name in splitLines(form["databasefiles"]))
					{
						String uploadPath = Path.Combine(devicePath, name);
						if (isInsideFolder(devicePath, uploadPath) && !File.Exists(uploadPath))
							wanted.Add(name);
					}
					reply(context, SYNC_HEADER + toText(wanted) + OK);
					break;

				case "upload.php":
					String[] pathParts = form["filename"].Split('/', '\\');
					String fileName = (form["autobackup"] == "true" ? "autobackup/" : "") + pathParts[pathParts.Length - 1];
					String targetPath = Path.Combine(devicePath, fileName);
					if (!writable || form["upload"] == null || !isInsideFolder(devicePath, targetPath))
					{
						reply(context, SYNC_HEADER + "result: error, upload refused\n");
						break;
					}
					Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
					File.WriteAllBytes(targetPath, Convert.FromBase64String(form["upload"]));
					List<String> stillDeleted = readLines(deleteLogPath);
					if (stillDeleted.Remove(fileName))
						File.WriteAllText(deleteLogPath, toText(stillDeleted));
					reply(context, SYNC_HEADER + OK);
					break;

				case "syncdownload.php":
					StringBuilder files = new StringBuilder();
					foreach (String name in listFiles(devicePath))
						files.Append(md5(Path.Combine(devicePath, name)) + " " + name + "\n");
					reply(context, SYNC_HEADER + files + OK);
					break;

				default:
					context.Response.StatusCode = 404;
					break;
			}
		}

		private String register(NameValueCollection form)
		{
			if (!login(form["username"], form["password"]))
				return "result: error, login failed\n";
			String devicePath = Path.Combine(dataPath, form["device_type"] ?? "", form["device_serial"] ?? "");
			if (!isInsideFolder(dataPath, devicePath))
				return "result: error, invalid serial\n";
			if (getAccess(null, form["device_type"], form["device_serial"]) != null)
				return "result: error, device already registered\n";

			File.AppendAllText(Path.Combine(dataPath, "devices.txt"), form["username"] + " RW " + form["device_type"] + " " + form["device_serial"] + "\n");
			Directory.CreateDirectory(devicePath);
			File.WriteAllText(Path.Combine(devicePath, "DeviceInfo.txt"), form["device_info"] ?? "");
			return OK;
		}

		private Boolean login(String username, String password)
		{
			foreach (String line in readLines(Path.Combine(dataPath, "users.txt")))
			{
				int split = line.IndexOf(' ');
				if (split > 0 && line.Substring(0, split) == username && line.Substring(split + 1) == password)
					return true;
			}
			return false;
		}

		/// <summary>
		/// RW or RO for the user's device, null if the user has none of that type and serial; a
		/// null user asks for any user.
		/// </summary>
		private String getAccess(String username, String deviceType, String deviceSerial)
		{
			foreach (String[] device in readDevices())
			{
				if ((username == null || device[0] == username) && device[2] == deviceType && device[3] == deviceSerial)
					return device[1];
			}
			return null;
		}

		private List<String[]> readDevices()
		{
			List<String[]> devices = new List<String[]>();
			foreach (String line in readLines(Path.Combine(dataPath, "devices.txt")))
			{
				String[] device = line.Split(' ', 4);
				if (device.Length == 4)
					devices.Add(device);
			}
			return devices;
		}

		private static List<String> listFiles(String devicePath)
		{
			List<String> files = new List<String>();
			if (!Directory.Exists(devicePath))
				return files;
			foreach (String file in Directory.GetFiles(devicePath))
			{
				String name = Path.GetFileName(file);
				if (name != "DeviceInfo.txt" && name != "DeleteLog.txt")
					files.Add(name);
			}
			String autobackupPath = Path.Combine(devicePath, "autobackup");
			if (Directory.Exists(autobackupPath))
			{
				foreach (String file in Directory.GetFiles(autobackupPath))
					files.Add("autobackup/" + Path.GetFileName(file));
			}
			return files;
		}

		private static List<String> readLines(String path)
		{
			return splitLines(File.Exists(path) ? File.ReadAllText(path) : "");
		}

		private static List<String> splitLines(String text)
		{
			List<String> lines = new List<String>();
			foreach (String line in (text ?? "").Split('\n'))
			{
				if (line.Trim() != "")
					lines.Add(line.Trim());
			}
			return lines;
		}

		private static String toText(List<String> lines)
		{
			StringBuilder text = new StringBuilder();
			foreach (String line in lines)
				text.Append(line + "\n");
			return text.ToString();
		}

		private static bool isInsideFolder(String basePath, String path)
		{
			String fullBase = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
		}

		private static String md5(String path)
		{
			using (MD5 md5 = MD5.Create())
				return Convert.ToHexString(md5.ComputeHash(File.ReadAllBytes(path))).ToLowerInvariant();
		}

		private static void reply(HttpListenerContext context, String text)
		{
			context.Response.ContentType = "text/plain; charset=utf-8";
			reply(context, Encoding.UTF8.GetBytes(text));
		}

		private static void reply(HttpListenerContext context, byte[] data)
		{
			context.Response.ContentLength64 = data.Length;
			context.Response.OutputStream.Write(data, 0, data.Length);
		}

		/// <summary>
		/// The parts of a multipart/form-data body; the file part is kept as base64 text. Line
		/// breaks may be CRLF or LF (the client writes Environment.NewLine).
		/// </summary>
		private static NameValueCollection parseMultipart(byte[] body, String contentType)
		{
			NameValueCollection form = new NameValueCollection();
			byte[] boundary = Encoding.ASCII.GetBytes("--" + contentType.Substring(contentType.IndexOf("boundary=") + "boundary=".Length));
			int start = indexOf(body, boundary, 0);
			if (start < 0)
				return form;
			start += boundary.Length;
			byte[] newLine = body[start] == '\r' ? new byte[] { 13, 10 } : new byte[] { 10 };
			byte[] headerEnd = new byte[newLine.Length * 2];
			newLine.CopyTo(headerEnd, 0);
			newLine.CopyTo(headerEnd, newLine.Length);

			int next;
			while ((next = indexOf(body, boundary, start)) >= 0)
			{
				int partStart = start + newLine.Length;
				int contentStart = indexOf(body, headerEnd, partStart);
				if (contentStart < 0 || contentStart > next)
					break;
				String headers = Encoding.UTF8.GetString(body, partStart, contentStart - partStart);
				contentStart += headerEnd.Length;
				int contentLength = next - newLine.Length - contentStart;
				String name = Regex.Match(headers, "name=\"([^\"]*)\"").Groups[1].Value;
				if (headers.Contains("filename="))
					form[name] = Convert.ToBase64String(body, contentStart, contentLength);
				else
					form[name] = Encoding.UTF8.GetString(body, contentStart, contentLength);
				start = next + boundary.Length;
			}
			return form;
		}

		private static int indexOf(byte[] data, byte[] pattern, int start)
		{
			for (int i = start; i <= data.Length - pattern.Length; i++)
			{
				int j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j])
					j++;
				if (j == pattern.Length)
					return i;
			}
			return -1;
		}
	}
}
