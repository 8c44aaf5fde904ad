// Stand-in for the transport server that Drive Manager's TransportServerManager talks to over
// HTTP POST. Not the real server: each client it lists is a device reached over TCP (e.g.
// stubs/Device). sendcommand.php hands a command to the client, which carries it out against its
// device ("send <id>|<base64>" writes a frame, "receive" reads one and answers "OK <id>|<base64>");
// receiveresponse.php gives WORKING while it runs, then "OK <client's answer>" once;
// clientlist.php lists the clients as id|name|channel|host|port|last seen|"online".
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Device;
using Launcher.Communication;

namespace TransportServer
{
    public class Client
    {
        public string id, name, host;
        public int port;
        public DateTime lastSeen;
        public bool working;
        public string response;
        private TcpClient tcp;
        private MessageCoder coder;
        private object link = new object();

        /// <summary>the device link, opened on first use; false when the device does not answer</summary>
        public bool online()
        {
            if (tcp != null && tcp.Connected)
                return true;
            lock (link)
            {
                try
                {
                    tcp = new TcpClient();
                    tcp.Connect(host, port);
                    tcp.ReceiveTimeout = 3000;
                    coder = new MessageCoder(new SocketLink(tcp.GetStream()));
                    lastSeen = DateTime.Now;
                    return true;
                }
                catch
                {
                    tcp = null;
                    return false;
                }
            }
        }

        public string execute(string command)
        {
            lock (link)
            {
                try
                {
                    if (command.StartsWith("send "))
                    {
                        string[] parts = command.Substring("send ".Length).Split('|');
                        byte[] data = parts[1].Length > 0 ? Convert.FromBase64String(parts[1]) : null;
                        return coder.sendMessage(Convert.ToByte(parts[0]), data) ? "OK" : "ERROR send failed";
                    }
                    if (command == "receive")
                    {
                        Message message = coder.readMessage(false);
                        if (message == null)
                            return "ERROR no message";
                        return "OK " + message.messageID + "|" + (message.data != null ? Convert.ToBase64String(message.data) : "");
                    }
                    return "ERROR unknown command";
                }
                finally
                {
                    lastSeen = DateTime.Now;
                }
            }
        }
    }

    public class TransportServer
    {
        private HttpListener listener = new HttpListener();
        private Dictionary<string, Client> clients = new Dictionary<string, Client>();

        public TransportServer(int port)
        {
            listener.Prefixes.Add("http://localhost:" + port + "/");
        }

        public void addClient(string id, string name, string host, int port)
        {
            clients[id] = new Client { id = id, name = name, host = host, port = port };
        }

        public void start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => answer(context));
                    }
                }
                catch
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void stop()
        {
            listener.Close();
        }

        private void answer(HttpListenerContext context)
        {
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            string page = context.Request.Url.AbsolutePath.TrimStart('/');
            string reply;
            switch (page)
            {
                case "sendcommand.php": reply = "TRANSPORTSERVER SENDCOMMAND\n" + sendCommand(form["id"], form["command"]); break;
                case "receiveresponse.php": reply = "TRANSPORTSERVER RECEIVERESPONSE\n" + receiveResponse(form["id"]); break;
                case "clientlist.php": reply = "TRANSPORTSERVER CLIENTLIST\n" + clientList(); break;
                default: context.Response.StatusCode = 404; reply = ""; break;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string sendCommand(string id, string command)
        {
            Client client;
            if (id == null || !clients.TryGetValue(id, out client) || !client.online())
                return "ERROR_NOT_ONLINE";
            if (string.IsNullOrEmpty(command))
                return "ERROR:no command";
            lock (client)
            {
                if (client.working || client.response != null)
                    return "ERROR_BUSSY";
                client.working = true;
            }
            new Thread(() =>
            {
                string response = client.execute(command);
                lock (client)
                {
                    client.response = response;
                    client.working = false;
                }
            }) { IsBackground = true }.Start();
            return "OK";
        }

        private string receiveResponse(string id)
        {
            Client client;
            if (id == null || !clients.TryGetValue(id, out client) || !client.online())
                return "ERROR_NOT_ONLINE";
            lock (client)
            {
                if (client.working)
                    return "WORKING";
                if (client.response == null)
                    return "NO_COMMAND";
                string response = client.response;
                client.response = null;
                return "OK " + response;
            }
        }

        private string clientList()
        {
            return string.Join("\n", clients.Values.Select(c =>
            {
                string online = c.online() ? "online" : "";
                return c.id + "|" + c.name + "|DEVICE|" + c.host + "|" + c.port + "|" + c.lastSeen.ToString("yyyy-MM-dd HH:mm:ss") + "|" + online;
            }));
        }

        /// <summary>TransportServer &lt;port&gt; &lt;id&gt;=&lt;host&gt;:&lt;port&gt;[:&lt;name&gt;] ...</summary>
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: TransportServer <port> <id>=<host>:<port>[:<name>] ...");
                Console.WriteLine("  e.g. TransportServer 8092 1001=localhost:5000:Drive");
                return;
            }
            TransportServer server = new TransportServer(Convert.ToInt32(args[0]));
            foreach (string arg in args.Skip(1))
            {
                string[] parts = arg.Split('=', ':');
                server.addClient(parts[0], parts.Length > 3 ? parts[3] : parts[0], parts[1], Convert.ToInt32(parts[2]));
            }
            server.start();
            Console.WriteLine("transport server on http://localhost:" + args[0] + "/; Enter ends");
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            server.stop();
        }
    }
}
