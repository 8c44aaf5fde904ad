using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Launcher.Communication;

namespace DriveManager.communication.connection
{
    /// <summary>
    /// TCP connection. Writes go out in chunks of at most 256 bytes with a 30 ms pause after each
    /// one.
    /// </summary>
    public class TCPConnection : IConnection
    {
        private const int CONNECT_TIMEOUT = 4000;
        private const int PACKET_SIZE_MAX = 256;
        private const int PACKET_DELAY = 30;

        private TcpClient connection;
        private bool singleWire;
        private int singleWireCount = 0;
        private int dataBytesSend = 0;
        private int dataBytesReceived = 0;
        private MessageCoder messageCoder;
        private Dictionary<string, string> deviceinfo = new Dictionary<string, string>();

        public TCPConnection(string address, int port, string name)
        {
            deviceinfo.Add("DEVICE_TYPE","TCP");
            deviceinfo.Add("DEVICE_ADDRESS",address);
            deviceinfo.Add("DEVICE_PORT",port.ToString());
            deviceinfo.Add("DEVICE_NAME",name);
            deviceinfo.Add("DEVICE_CONNECT_TIMEOUT", CONNECT_TIMEOUT.ToString());
            deviceinfo.Add("DEVICE_PACKET_SIZE_MAX", PACKET_SIZE_MAX.ToString());
            deviceinfo.Add("DEVICE_PACKET_DELAY", PACKET_DELAY.ToString());
            setSingleWire(false);
            messageCoder = new MessageCoder(this);

            connect(address, port);
        }

        public void connect(string address, int port)
        {
            connection = new TcpClient();
            // Connects asynchronously so the 4000 ms limit applies. A plain Connect could block
            // far longer.
            IAsyncResult result = connection.BeginConnect(address, port, null, null);
            using (WaitHandle h = result.AsyncWaitHandle)
            {
                if (!result.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(CONNECT_TIMEOUT), false))
                {
                    // Closes the half-open client before throwing, so the socket is not left open.
                    connection.Close();
                    throw new TimeoutException();
                }

                // EndConnect throws any error from the connection attempt, such as a refused
                // connection.
                connection.EndConnect(result);
            }
        }

        public bool writeBytes(byte[] buffer)
        {
            while (buffer.Length != 0)
            {
                byte[] data = null;
                int count = buffer.Length;
                if (count > PACKET_SIZE_MAX)
                {
                    count = PACKET_SIZE_MAX;
                }
                data = buffer.Take(count).ToArray();
                buffer = buffer.Skip(count).ToArray();
                if (singleWire)
                {
                    lock (this)
                    {
                        // Counts bytes that the single-wire echo will return, so readByte can
                        // discard them. The lock keeps this from overlapping that discard.
                        singleWireCount += data.Length;
                    }
                }
                dataBytesSend += data.Length;
                connection.GetStream().Write(data, 0, data.Length);
                connection.GetStream().Flush();
                Thread.Sleep(PACKET_DELAY);
            }
            return true;
        }

        public bool available()
        {
            return connection.GetStream().DataAvailable;
        }

        public byte readByte()
        {
            if (singleWire)
            {
                lock (this)
                {
                    while (singleWireCount > 0)
                    {
                        // A stream end (-1) while skipping echo bytes means the peer closed the
                        // connection.
                        if (connection.GetStream().ReadByte() == -1)
                        {
                            throw new Exception("Error receiving data");
                        }
                        singleWireCount--;
                    }
                }
            }
            int data = connection.GetStream().ReadByte();
            if (data == -1)
            {
                throw new Exception("Error receiving data");
            }
            dataBytesReceived++;
            return (byte)data;
        }

        public void close()
        {
            if (connection != null)
            {
                connection.Close();
            }
            connection = null;
        }

        public int getBaseReadTimeOut()
        {
            return 400;
        }

        public int readTimeout
        {
            get
            {
                if (connection == null)
                {
                    return 0;
                }
                // The socket timeout is kept 2000 ms above the value callers set. Setting 400
                // stores 2400 and reads back as 400.
                return connection.ReceiveTimeout - 2000;
            }
            set
            {
                if (connection != null)
                {
                    connection.ReceiveTimeout = value + 2000;
                }
            }
        }

        public int writeTimeout
        {
            get
            {
                if (connection == null)
                {
                    return 0;
                }
                // Uses the same 2000 ms margin as readTimeout.
                return connection.SendTimeout - 2000;
            }
            set
            {
                if (connection != null)
                {
                    connection.SendTimeout = value + 2000;
                }
            }
        }

        public void setSingleWire(bool singleWire)
        {
            this.singleWire = singleWire;
            deviceinfo.Remove("DEVICE_SINGLEWIRE");
            deviceinfo.Add("DEVICE_SINGLEWIRE", singleWire ? "true" : "false");
        }

        #region MessageCoder

        public Message sendMessageAndReceive(byte messageID, byte[] data = null, bool retry = true)
        {
            return messageCoder.sendMessageAndReceive(messageID, data, retry);
        }

        public bool sendMessage(byte messageID, byte[] data = null)
        {
            return messageCoder.sendMessage(messageID, data);
        }

        public Message readMessage(bool retry = true)
        {
            return messageCoder.readMessage(retry);
        }

        #endregion MessageCoder

        public int bytesSend { get { return dataBytesSend; } }

        public int bytesReceived { get { return dataBytesReceived;; } }

        public Dictionary<string, string> info
        {
            get
            {
                return deviceinfo;
            }
        }
    }
}
