using System;
using System.Collections.Generic;
using DriveManager.communication.connection;
using System.IO.Ports;
using Launcher.Communication;

namespace DriveManager.communication.connection
{
    /// <summary>
    /// Serial port connection. A write goes out in one call with no packet splitting, and
    /// single-wire echo bytes are discarded on read.
    /// </summary>
    public class SerialConnection : IConnection
    {
        private SerialPort device;
        protected Dictionary<string, string> deviceinfo = new Dictionary<string, string>();
        private bool singleWire;
        private int singleWireCount = 0;
        private int dataBytesSend = 0;
        private int dataBytesReceived = 0;
        private MessageCoder messageCoder;

        public SerialConnection(SerialPort serialDevice, string name)
        {
            device = serialDevice;
            deviceinfo.Add("DEVICE_TYPE","SERIAL");
            deviceinfo.Add("DEVICE_PORT",name);
            setSingleWire(false);
            messageCoder = new MessageCoder(this);
        }

        public int getBaseReadTimeOut()
        {
            // A base of zero adds no extra allowance to the read timeout for serial links.
            return 0;
        }

        public int readTimeout
        {
            get
            {
                if (device == null)
                {
                    return 0;
                }
                else
                {
                    return device.ReadTimeout;
                }
            }
            set
            {
                if (device != null)
                {
                    device.ReadTimeout = value;
                }
            }
        }

        public int writeTimeout
        {
            get
            {
                if (device == null)
                {
                    return 0;
                }
                else
                {
                    return device.WriteTimeout;
                }
            }
            set
            {
                if (device != null)
                {
                    device.WriteTimeout = value;
                }
            }
        }

        public bool writeBytes(byte[] buffer)
        {
            if (singleWire)
            {
                lock (this)
                {
                    // On a single-wire link, every byte written comes back as an echo. Counting
                    // them here lets readByte drop them before reading the reply.
                    singleWireCount += buffer.Length;
                }
            }
            dataBytesSend += buffer.Length;
            // Counters are updated before Write, so they include bytes even if Write throws, for
            // example on a timeout.
            device.Write(buffer, 0, buffer.Length);
            return true;
        }

        public bool available()
        {
            return device.BytesToRead > 0;
        }

        public byte readByte()
        {
            if (singleWire)
            {
                lock (this)
                {
                    // Drops the echoed bytes under the same lock that writeBytes uses to update
                    // the count.
                    while (singleWireCount > 0)
                    {
                        // SerialPort.ReadByte throws TimeoutException once ReadTimeout runs out;
                        // the -1 check handles end of stream.
                        if (device.ReadByte() == -1)
                        {
                            throw new Exception("Error receiving data");
                        }
                        singleWireCount--;
                    }
                }
            }
            int data = device.ReadByte();
            if (data == -1)
            {
                throw new Exception("Error receiving data");
            }
            dataBytesReceived++;
            return (byte)data;
        }

        public SerialPort SerialPort
        {
            get
            {
                return device;
            }
        }

        public void close()
        {
            // The port is closed but the reference is kept, so the timeout properties still reach
            // the closed port.
            device.Close();
        }

        public void setSingleWire(bool singleWire)
        {
            this.singleWire = singleWire;
            // Remove and then Add keeps exactly one DEVICE_SINGLEWIRE entry; Add alone would throw
            // on a duplicate key.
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
