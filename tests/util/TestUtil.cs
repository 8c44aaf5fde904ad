using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;

namespace Tests.util
{
    public static class TestUtil
    {
        /// <summary>a loopback port that nothing listens on, for a stand-in server</summary>
        public static int freePort()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        /// <summary>a plug-in's shipped file, read from its assembly the way a pack URI finds it</summary>
        public static string shipped(Assembly assembly, string path)
        {
            ResourceManager resources = new ResourceManager(assembly.GetName().Name + ".g", assembly);
            using (StreamReader reader = new StreamReader(resources.GetStream(path)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
