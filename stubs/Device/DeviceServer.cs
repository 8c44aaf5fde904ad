// Stand-in for a Drive Assistant / Drive Illumination device, reached over TCP loopback as the
// launcher's TCP link (wifi.enable) reaches a device. Not the device firmware: it answers the "v"
// probe and the framed messages (Launcher's MessageCoder) by the ids and layouts the message
// classes use, with the device id and version given at its start, and keeps what is set:
// a SET stores its payload and is answered with the same id and payload, a later GET returns it;
// a GET of something never set returns a zeroed payload of the layout's size with its version.
// START_BOOTLOADER and START_APPLICATION switch the mode and get no reply; in the bootloader
// GETVERSION carries the bootloader version and each WRITEFLASH page is kept and acknowledged (page, result 0),
// as a firmware update expects; "bootloader" at the start starts it there. DAISYCHAIN messages
// go to the sub-devices given at the start. Any other message is answered with its own id and data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Launcher.Communication;
using Launcher.Device;

namespace Device
{
    public class DeviceState
    {
        public long deviceId;
        public int major, minor, patch;
        public long serial;
        public int mode = 1;
        private DateTime built = DateTime.Now;
        private Dictionary<int, byte[]> store = new Dictionary<int, byte[]>();
        /// <summary>the pages the bootloader wrote, by page number</summary>
        public Dictionary<int, byte[]> flash = new Dictionary<int, byte[]>();

        public DeviceState(long deviceId, string version, long serial)
        {
            this.deviceId = deviceId;
            this.serial = serial;
            int[] v = version.Split('.').Select(s => Convert.ToInt32(s)).ToArray();
            major = v[0];
            minor = v.Length > 1 ? v[1] : 0;
            patch = v.Length > 2 ? v[2] : 0;
        }

        public bool isDI { get { return deviceId / 100 == 4; } }

        /// <summary>set id -> the get id it answers to</summary>
        private Dictionary<int, int> setIds
        {
            get
            {
                return isDI ? new Dictionary<int, int> { { 12, 11 }, { 13, 11 }, { 16, 15 }, { 22, 21 }, { 23, 21 }, { 61, 60 } }
                            : new Dictionary<int, int> { { 12, 11 }, { 22, 21 }, { 61, 60 }, { 101, 100 } };
            }
        }

        /// <summary>get id -> {payload size, version in the first two bytes (0: none)}</summary>
        private Dictionary<int, int[]> layouts
        {
            get
            {
                return isDI ? new Dictionary<int, int[]> { { 10, new[] { 45, 1 } }, { 11, new[] { 65, 2 } }, { 15, new[] { 1016, 2 } }, { 21, new[] { 340, 2 } }, { 60, new[] { 430, 0 } }, { 250, new[] { 35, 0 } } }
                            : new Dictionary<int, int[]> { { 10, new[] { 83, 8 } }, { 11, new[] { major > 2 || (major == 2 && minor >= 1) ? 297 : 157, 2 } },
                                { 15, new[] { 10, 2 } }, { 17, new[] { 38, 1 } }, { 21, new[] { 70, 2 } }, { 60, new[] { 430, 0 } }, { 100, new[] { 2, 0 } }, { 250, new[] { 35, 0 } } };
            }
        }

        /// <summary>mode configurations are kept per mode (byte 2 of request and payload)</summary>
        private static int key(int getId, byte[] data)
        {
            return getId == 21 && data != null && data.Length > 2 ? getId << 8 | data[2] : getId << 8;
        }

        public byte[] versionData()
        {
            List<byte> b = new List<byte>();
            b.AddRange(NumberConvert.toBufferUInt32(deviceId));
            // hardware 1.0, bootloader 1.2 (400), 1.1 (401), 1.0 (others): the ones the firmware update accepts
            b.AddRange(new byte[] { 1, 0, 1, (byte)(deviceId == 400 ? 2 : deviceId == 401 ? 1 : 0) });
            b.AddRange(NumberConvert.toBufferUInt32(serial));
            b.AddRange(new byte[8]);
            b.AddRange(NumberConvert.toBufferUInt16(major));
            b.AddRange(NumberConvert.toBufferUInt16(minor));
            b.AddRange(NumberConvert.toBufferUInt16(patch));
            b.AddRange(NumberConvert.toBufferUInt16(built.Year));
            b.AddRange(new byte[] { (byte)built.Month, (byte)built.Day, (byte)built.Hour, (byte)built.Minute });
            return b.ToArray();
        }

        /// <summary>the reply to a message, null when the device sends none</summary>
        public Message handle(byte id, byte[] data)
        {
            lock (this)
            {
                switch (id)
                {
                    case 0: return new Message { messageID = id, data = new byte[] { (byte)mode } };
                    case 1: return new Message { messageID = id, data = versionData() };
                    case 3 when mode == 0:
                        flash[NumberConvert.getUInt16(data, 0)] = data.Skip(3).ToArray();
                        return new Message { messageID = id, data = new byte[] { data[0], data[1], 0 } };
                    case 2: mode = 0; return null;
                    case 18: mode = 1; return null;
                    case 254: return new Message { messageID = id, data = new byte[2] };
                }
                if (setIds.ContainsKey(id))
                {
                    store[key(setIds[id], data)] = data;
                    return new Message { messageID = id, data = data };
                }
                if (id == 14 || (id == 16 && !isDI))
                {
                    int getId = id == 14 ? 11 : 15;
                    foreach (int k in store.Keys.Where(k => k >> 8 == getId || (getId == 11 && k >> 8 == 21)).ToList())
                        store.Remove(k);
                }
                else if (layouts.ContainsKey(id))
                {
                    byte[] stored;
                    if (store.TryGetValue(key(id, data), out stored))
                        return new Message { messageID = id, data = stored };
                    byte[] reply = new byte[layouts[id][0]];
                    if (layouts[id][1] != 0)
                        NumberConvert.toBufferUInt16(layouts[id][1]).CopyTo(reply, 0);
                    if (id == 21 && data != null && data.Length > 2)
                        reply[2] = data[2];
                    if (id == 250 && data != null && data.Length > 0)
                        reply[0] = data[0];
                    return new Message { messageID = id, data = reply };
                }
                return new Message { messageID = id, data = data };
            }
        }
    }

    /// <summary>a socket as the link MessageCoder reads and writes; one byte can be put back</summary>
    public class SocketLink : DataConnectionInterface
    {
        private NetworkStream stream;
        private int pushedBack = -1;

        public SocketLink(NetworkStream stream) { this.stream = stream; }

        public int readTimeout { get { return stream.ReadTimeout; } set { stream.ReadTimeout = value; } }
        public int writeTimeout { get { return stream.WriteTimeout; } set { stream.WriteTimeout = value; } }
        public Dictionary<string, string> info { get; } = new Dictionary<string, string>();

        public bool writeBytes(byte[] buffer) { stream.Write(buffer, 0, buffer.Length); stream.Flush(); return true; }
        public bool available() { return pushedBack >= 0 || stream.DataAvailable; }
        public void pushBack(byte b) { pushedBack = b; }
        public byte readByte()
        {
            if (pushedBack >= 0)
            {
                byte b = (byte)pushedBack;
                pushedBack = -1;
                return b;
            }
            int data = stream.ReadByte();
            if (data == -1)
                throw new Exception("connection closed");
            return (byte)data;
        }
        public void close() { stream.Close(); }
    }

    public class DeviceServer
    {
        public const byte DAISYCHAINMESSAGE = 253;

        private TcpListener listener;
        private DeviceState device;
        private Dictionary<int, DeviceState> daisyChain;

        public DeviceServer(int port, DeviceState device, Dictionary<int, DeviceState> daisyChain = null)
        {
            this.device = device;
            this.daisyChain = daisyChain ?? new Dictionary<int, DeviceState>();
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void stop()
        {
            listener.Stop();
        }

        private void serve(TcpClient client)
        {
            using (client)
            {
                SocketLink link = new SocketLink(client.GetStream());
                MessageCoder coder = new MessageCoder(link);
                try
                {
                    while (true)
                    {
                        byte b = link.readByte();
                        if (b == 'v')
                        {
                            link.writeBytes(Encoding.ASCII.GetBytes("\r" + (device.isDI ? "DI" : "DA") + " V" + device.major + "." + device.minor + "." + device.patch + "\rok"));
                        }
                        else if (b == Message.HEADERSYNC)
                        {
                            link.pushBack(b);
                            Message request = coder.readMessage(false);
                            if (request == null)
                                continue;
                            Message reply = request.messageID == DAISYCHAINMESSAGE ? daisy(request.data) : device.handle(request.messageID, request.data);
                            if (reply != null)
                                coder.sendMessage(reply.messageID, reply.data);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>DAISYCHAIN: u8 daisyid, u8 msgid, u16 size, payload; the reply carries the same header</summary>
        private Message daisy(byte[] data)
        {
            if (data == null || data.Length < 4 || !daisyChain.ContainsKey(data[0]))
                return new Message { messageID = 9, data = new byte[] { DAISYCHAINMESSAGE, 1, 0, 0, 0 } };
            byte[] inner = data.Length > 4 ? data.Skip(4).ToArray() : null;
            Message reply = daisyChain[data[0]].handle(data[1], inner);
            if (reply == null)
                return null;
            List<byte> buffer = new List<byte> { data[0], reply.messageID };
            buffer.AddRange(NumberConvert.toBufferUInt16(reply.data != null ? reply.data.Length : 0));
            if (reply.data != null)
                buffer.AddRange(reply.data);
            return new Message { messageID = DAISYCHAINMESSAGE, data = buffer.ToArray() };
        }
    }

    public class Program
    {
        /// <summary>Device &lt;port&gt; &lt;device id&gt; &lt;major.minor.patch&gt; [bootloader] [&lt;daisy id&gt;=&lt;device id&gt;:&lt;major.minor.patch&gt; ...]</summary>
        public static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: Device <port> <device id> <major.minor.patch> [bootloader] [<daisy id>=<device id>:<major.minor.patch> ...]");
                Console.WriteLine("  e.g. Device 5000 201 2.1.1   (200/201 Drive Assistant, 400/401 Drive Illumination)");
                return;
            }
            int port = Convert.ToInt32(args[0]);
            Dictionary<int, DeviceState> daisyChain = new Dictionary<int, DeviceState>();
            foreach (string arg in args.Skip(3).Where(a => a != "bootloader"))
            {
                string[] parts = arg.Split('=', ':');
                daisyChain[Convert.ToInt32(parts[0])] = new DeviceState(Convert.ToInt64(parts[1]), parts[2], port * 100 + Convert.ToInt32(parts[0]));
            }
            DeviceState main = new DeviceState(Convert.ToInt64(args[1]), args[2], port) { mode = args.Contains("bootloader") ? 0 : 1 };
            DeviceServer server = new DeviceServer(port, main, daisyChain);
            server.start();
            Console.WriteLine("device " + args[1] + " " + args[2] + " on 127.0.0.1:" + server.Port + "; Enter ends");
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            server.stop();
        }
    }
}
