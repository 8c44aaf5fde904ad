// Stand-in for the online update server that OnlineUpdate's UpdateManager and NewsManager talk to.
// It answers the five scripts from a folder:
//   Packages.ini                   the package definition (package.php; its md5 in state.php)
//   News.<lang>.txt                the news (news.php; the first entry's timestamp in state.php)
//   <package>/<package>_<ts>.zip   the package files (list.php, download.php)
// Start: UpdateServer <port> <folder>; it listens on http://localhost:<port>/ (loopback).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace UpdateServer
{
    public class Server
    {
        // The server version state.php reports; above 3 a client needs a new installer.
        public const int VERSION = 1;

        private HttpListener listener = new HttpListener();
        private string folder;

        public Server(int port, string folder)
        {
            this.folder = Path.GetFullPath(folder);
            listener.Prefixes.Add("http://localhost:" + port + "/");
        }

        public static void Main(string[] args)
        {
            Server server = new Server(Convert.ToInt32(args[0]), args.Length > 1 ? args[1] : ".");
            server.start();
            Console.WriteLine("Update server on http://localhost:" + args[0] + "/, serving " + server.folder + ". Enter stops it.");
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            server.stop();
        }

        public void start()
        {
            listener.Start();
            new Thread(run) { IsBackground = true }.Start();
        }

        public void stop()
        {
            listener.Close();
        }

        private void run()
        {
            while (listener.IsListening)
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
                    NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                    form.Add(context.Request.QueryString);
                    byte[] answer = handle(context.Request.Url.AbsolutePath, form);
                    if (answer == null)
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        context.Response.ContentLength64 = answer.Length;
                        context.Response.OutputStream.Write(answer, 0, answer.Length);
                    }
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private byte[] handle(string script, NameValueCollection form)
        {
            switch (script)
            {
                case "/state.php":
                    return text("[updateserver]\nversion=" + VERSION + "\nnews=" + newsTimestamp() + "\npackages=" + md5(Path.Combine(folder, "Packages.ini")) + "\n");
                case "/list.php":
                    string package = form["package"];
                    if (package == null)
                    {
                        StringBuilder list = new StringBuilder("[packages]\n");
                        foreach (string dir in Directory.GetDirectories(folder).Select(Path.GetFileName).OrderBy(d => d))
                        {
                            List<long> stamps = timestamps(dir);
                            if (stamps.Count > 0)
                            {
                                list.Append(dir + "=" + stamps.Max() + "\n");
                            }
                        }
                        return text(list.ToString());
                    }
                    return text("[" + package + "]\nfiles=" + string.Join(",", timestamps(package)) + "\n");
                case "/package.php":
                    return file("Packages.ini") ?? new byte[0];
                case "/news.php":
                    return file("News." + form["lang"] + ".txt") ?? new byte[0];
                case "/download.php":
                    return file(form["file"]);
            }
            return null;
        }

        // The timestamps of the package's zips, oldest first.
        private List<long> timestamps(string package)
        {
            List<long> stamps = new List<long>();
            string dir = Path.Combine(folder, package);
            if (Directory.Exists(dir))
            {
                foreach (string zip in Directory.GetFiles(dir, package + "_*.zip"))
                {
                    long stamp;
                    if (long.TryParse(Path.GetFileNameWithoutExtension(zip).Substring(package.Length + 1), out stamp))
                    {
                        stamps.Add(stamp);
                    }
                }
            }
            stamps.Sort();
            return stamps;
        }

        private long newsTimestamp()
        {
            byte[] news = file("News.deutsch.txt");
            if (news != null)
            {
                foreach (string line in Encoding.UTF8.GetString(news).Split('\n'))
                {
                    if (line.StartsWith("_ENTRY_:"))
                    {
                        return Convert.ToInt64(line.Substring(8, 12));
                    }
                }
            }
            return -1;
        }

        private string md5(string path)
        {
            return File.Exists(path) ? Convert.ToHexString(MD5.HashData(File.ReadAllBytes(path))).ToLowerInvariant() : "";
        }

        // A file of the folder, null when it is missing or lies outside the folder.
        private byte[] file(string name)
        {
            if (name == null)
            {
                return null;
            }
            string path = Path.GetFullPath(Path.Combine(folder, name));
            if (!path.StartsWith(folder + Path.DirectorySeparatorChar) || !File.Exists(path))
            {
                return null;
            }
            return File.ReadAllBytes(path);
        }

        private static byte[] text(string s)
        {
            return Encoding.UTF8.GetBytes(s);
        }
    }
}
