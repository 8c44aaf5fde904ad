using System.Collections.Generic;
using System.Linq;
using Launcher.Device;
using Launcher.Communication;

namespace DriveManager.communication.connection
{
    /// <summary>
    /// Wraps another connection and tunnels every message inside a DAISYCHAINMESSAGE addressed to
    /// daisyid.
    /// </summary>
    public class DaisyChainConnection : IConnection
    {
        private IConnection connection;
        private int daisyid;

        public DaisyChainConnection(IConnection connection, int daisyid)
        {
            this.connection = connection;
            this.daisyid = daisyid;
        }

        public int bytesSend
        {
            get { return connection.bytesSend; }
        }

        public int bytesReceived
        {
            get { return connection.bytesReceived; }
        }

        public int readTimeout
        {
            get
            {
                return connection.readTimeout;
            }
            set
            {
                connection.readTimeout = value;
            }
        }

        public int writeTimeout
        {
            get
            {
                return connection.writeTimeout;
            }
            set
            {
                connection.writeTimeout = value;
            }
        }

        public Dictionary<string, string> info
        {
            get { return connection.info; }
        }

        public bool available()
        {
            return connection.available();
        }

        public int getBaseReadTimeOut()
        {
            // Allows 100 ms more than the inner link for the extra hop.
            return connection.getBaseReadTimeOut() + 100;
        }

        public void close()
        {
            connection.close();
        }

        public byte readByte()
        {
            return connection.readByte();
        }

        /// <summary>
        /// Returns null when the inner message is missing or is not a daisy-chain frame. The first
        /// 4 bytes are the daisy header; the rest, if any, is the payload.
        /// </summary>
        public Message readMessage(bool retry = true)
        {
            lock (this)
            {
                Message result = null;
                Message data = connection.readMessage(retry);
                if (data != null && data.messageID == DaisyChainMessage.DAISYCHAINMESSAGE)
                {
                    DaisyChainMessage daisymessage = new DaisyChainMessage();
                    daisymessage.fromBuffer(data.data, 0);

                    byte[] daisydata = null;
                    if (data.data != null && data.data.Length > 4)
                    {
                        daisydata = data.data.Skip(4).ToArray();
                    }

                    result = new Message();
                    result.messageID = (byte) daisymessage.messageid;
                    result.data = daisydata;
                }
                return result;
            }
        }

        public bool sendMessage(byte messageID, byte[] data = null)
        {
            lock (this)
            {
                // Layout: daisy header with id, message id and payload size, then the payload.
                List<byte> buffer = new List<byte>();

                DaisyChainMessage daisymessage = new DaisyChainMessage();
                daisymessage.daisyid = this.daisyid;
                daisymessage.messageid = messageID;
                daisymessage.messagedatasize = data != null ? data.Length : 0;
                buffer.AddRange(daisymessage.getBuffer());
                if (data != null)
                {
                    buffer.AddRange(data);
                }
                return connection.sendMessage(
                    DaisyChainMessage.DAISYCHAINMESSAGE,
                    buffer.ToArray());
            }
        }

        /// <summary>
        /// The lock is taken again by the inner calls; this works because Monitor locks are
        /// re-entrant, and it keeps the send and its reply paired.
        /// </summary>
        public Message sendMessageAndReceive(byte messageID, byte[] data = null, bool retry = true)
        {
            lock (this)
            {
                sendMessage(messageID, data);
                return readMessage(retry);
            }
        }

        public void setSingleWire(bool singleWire)
        {
            connection.setSingleWire(singleWire);
        }

        public bool writeBytes(byte[] buffer)
        {
            return connection.writeBytes(buffer);
        }
    }
}
