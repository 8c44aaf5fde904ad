using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DriveManager.communication.connection;
using DriveManager.communication.transportserver;
using System.Threading;
using Launcher.Communication;

namespace DriveManager.communication.connection
{
    /// <summary>
    /// Connection through the relay server: messages travel as text commands and are not framed
    /// byte streams.
    /// </summary>
    public class TransportserverConnection : IConnection
    {
        private List<byte> receiveBytes = new List<byte>();
        private int dataBytesSend;
        private int dataBytesReceived;
        private string clientID;
        private Dictionary<string, string> deviceinfo = new Dictionary<string, string>();

        /// <summary>
        /// The manager instance is only fetched here and not stored; later calls fetch it again.
        /// </summary>
        public TransportserverConnection(string id, string name)
        {
            clientID = id;
            deviceinfo.Add("DEVICE_TYPE", "TRANSPORTSERVER");
            deviceinfo.Add("DEVICE_ID", id);
            deviceinfo.Add("DEVICE_NAME", name);
            setSingleWire(false);

            TransportServerManager manager = TransportServerManager.getInstance();
        }

        public bool writeBytes(byte[] buffer)
        {
            // A single 'v' byte gets a canned version reply queued locally, and nothing is sent.
            // Any other raw write is dropped but still reports success.
            if ((buffer.Length == 1) && (buffer[0] == 'v'))
            {
                receiveBytes.AddRange(Encoding.ASCII.GetBytes("\rTRANSPORTSERVER AV0.00\\rok"));
            }
            return true;
        }

        public bool available()
        {
            return receiveBytes.Count > 0;
        }

        /// <summary>
        /// Returns 0 when the queue is empty rather than blocking or throwing.
        /// </summary>
        public byte readByte()
        {
            byte data = 0;
            if (receiveBytes.Count > 0)
            {
                data = receiveBytes.First();
                receiveBytes.RemoveAt(0);
            }
            return data;
        }

        public void close()
        {
            // Disposes the shared manager, not only this client's part of it.
            TransportServerManager.dispose();
        }

        public int getBaseReadTimeOut()
        {
            return 30000;
        }

        /// <summary>
        /// The timeout setters ignore their values, so these fixed numbers are always reported.
        /// </summary>
        public int readTimeout { get { return 2000; } set { } }

        public int writeTimeout { get { return 0; } set { } }

        public void setSingleWire(bool singleWire)
        {
        }

        public Message sendMessageAndReceive(byte messageID, byte[] data = null, bool retry = true)
        {
            sendMessage(messageID, data);
            return readMessage(true);
        }

        public bool sendMessage(byte messageID, byte[] data = null)
        {
            // Blocks the caller until the task callback signals FINISHED or ERROR. The result is
            // not checked, so this always returns true.
            EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);

            // Command format: "send <decimal id>|<base64 data>". The data part is empty when data
            // is null.
            string command = "send " + messageID.ToString() + "|" + (data != null ? Convert.ToBase64String(data) : "");

            TransportServerManagerTask task = TransportServerManager.getInstance().sendCommand(clientID, command, OnSendMessageSTateChanged);
            task.UserData = waitHandle;
            waitHandle.WaitOne();

            return true;
        }

        private void OnSendMessageSTateChanged(object sender, TransportServerManagerTaskEventArgs e)
        {
            if ((e.Task.State == TransportServerManagerTaskState.FINISHED) || (e.Task.State == TransportServerManagerTaskState.ERROR))
            {
                (e.Task.UserData as EventWaitHandle).Set();
            }
        }

        public Message readMessage(bool retry = true)
        {
            EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);

            string command = "receive";

            TransportServerManagerTask task = TransportServerManager.getInstance().sendCommand(clientID, command, OnReceiveMessageSTateChanged);
            task.UserData = waitHandle;
            waitHandle.WaitOne();

            if (task.State == TransportServerManagerTaskState.FINISHED)
            {
                if(!string.IsNullOrEmpty(task.Result) && task.Result.StartsWith("OK "))
                {
                    // The result has the form "OK <id>|<base64>". For example, "OK 12|AQI=" gives
                    // ID 12 and data {1,2}. If there is no '|', IndexOf returns -1 and Substring
                    // throws.
                    string msgIdString = task.Result.Substring("OK ".Length, task.Result.IndexOf('|') - "OK ".Length);
                    string msgData = task.Result.Substring(task.Result.IndexOf('|') + 1);

                    byte msgID = Convert.ToByte(msgIdString);
                    byte[] data = null;
                    // An empty data part gives a message with null data rather than an empty
                    // array.
                    if (msgData.Length > 0)
                    {
                        data = Convert.FromBase64String(msgData);
                    }

                    return new Message{messageID = msgID, data = data};
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // Returns null for an ERROR state or for any result that does not start with "OK
                // ".
                return null;
            }
        }

        private void OnReceiveMessageSTateChanged(object sender, TransportServerManagerTaskEventArgs e)
        {
            if ((e.Task.State == TransportServerManagerTaskState.FINISHED) || (e.Task.State == TransportServerManagerTaskState.ERROR))
            {
                (e.Task.UserData as EventWaitHandle).Set();
            }
        }

        public int bytesSend {get{return dataBytesSend;}}

        public int bytesReceived {get{return dataBytesReceived;}}

        public Dictionary<string, string> info
        {
            get
            {
                return deviceinfo;
            }
        }

    }
}
