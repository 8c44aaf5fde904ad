using System;
using System.Collections.Generic;
using System.Linq;
using DriveManager.communication.connection;
using Launcher.Communication;
using BelraTro;
using System.Threading;

namespace DriveManager.communication.connection
{
    /// <summary>
    /// Bluetooth LE connection. A background thread splits each write into packets of at most 16
    /// bytes, with a 10 ms pause after each one.
    /// </summary>
    public class BTLEConnection : IConnection
    {
        public const int PACKET_SIZE_MAX = 16;
        public const int PACKET_DELAY = 10;
        private byte[] sendDataBuffer;
        private ManualResetEvent sendDataAvailable = new ManualResetEvent(false);
        private ManualResetEvent sendDataFinished = new ManualResetEvent(false);

        private IBTLEDevice device;
        private bool singleWire;
        private int singleWireCount = 0;
        private int dataBytesSend = 0;
        private int dataBytesReceived = 0;
        private MessageCoder messageCoder;
        private Dictionary<string, string> deviceinfo = new Dictionary<string, string>();

        public BTLEConnection(IBTLEDevice btleDevice, string address, string name)
        {
            device = btleDevice;
            deviceinfo.Add("DEVICE_TYPE","BTLE");
            deviceinfo.Add("DEVICE_NAME",name);
            deviceinfo.Add("DEVICE_ADDRESS", address);
            deviceinfo.Add("DEVICE_PACKET_SIZE_MAX", PACKET_SIZE_MAX.ToString());
            deviceinfo.Add("DEVICE_PACKET_DELAY", PACKET_DELAY.ToString());
            setSingleWire(false);
            messageCoder = new MessageCoder(this);

            // The send thread runs until close sets device to null and signals it.
            new Thread(sendThread).Start();
        }

        public int getBaseReadTimeOut()
        {
            return 100;
        }

        public int readTimeout
        {
            get
            {
                if (device == null)
                {
                    return 0;
                }
                return device.ReadTimeout;
            }
            set
            {
                if (device != null)
                {
                    device.ReadTimeout = value;
                }
            }
        }

        public int writeTimeout { get; set; }

        private void sendThread()
        {
            Thread.CurrentThread.Name = "BTLEConnection Sendthread";
            try
            {
                while (device != null)
                {
                    sendDataAvailable.WaitOne();
                    sendDataAvailable.Reset();

                    if (device != null)
                    {
                        // sendDataBuffer is only set by writeBytes just before it signals, so it
                        // is not null here. Example: 40 bytes go out as 16 + 16 + 8.
                        while (sendDataBuffer.Length != 0)
                        {
                            byte[] data = null;
                            int count = sendDataBuffer.Length;
                            if (count > PACKET_SIZE_MAX)
                            {
                                count = PACKET_SIZE_MAX;
                            }
                            data = sendDataBuffer.Take(count).ToArray();
                            sendDataBuffer = sendDataBuffer.Skip(count).ToArray();
                            if (singleWire)
                            {
                                // Single-wire links echo every sent byte, so readByte must discard
                                // this many bytes first. The lock stops this update from
                                // overlapping that discard.
                                lock (this)
                                {
                                    singleWireCount += data.Length;
                                }
                            }
                            dataBytesSend += data.Length;
                            device.writeBytes(data);
                            Thread.Sleep(PACKET_DELAY);
                        }
                        sendDataBuffer = null;
                    }

                    // Signalled even after close, so a writer blocked in writeBytes wakes up.
                    sendDataFinished.Set();
                }
            }
            catch { }
        }

        /// <summary>
        /// Synchronous: hands the buffer to the send thread and waits until every packet has gone
        /// out.
        /// </summary>
        public bool writeBytes(byte[] buffer)
        {
            if (device == null)
            {
                throw new Exception("BTLE write failed, connection already closed");
            }
            sendDataBuffer = buffer;
            sendDataAvailable.Set();
            sendDataFinished.WaitOne();
            sendDataFinished.Reset();

            return true;
        }

        public bool available()
        {
            return device.available();
        }

        public byte readByte()
        {
            if (singleWire)
            {
                lock (this)
                {
                    // Skips the echoed copies of this side's own sent bytes before returning real
                    // reply data.
                    while (singleWireCount > 0)
                    {
                        device.readByte();
                        singleWireCount--;
                    }
                }
            }
            dataBytesReceived++;
            return device.readByte();
        }

        public void close()
        {
            if (device != null)
            {
                device.disconnect();
            }
            device = null;
            // Wakes both waiting sides so that neither the send thread nor a pending writeBytes
            // stays blocked after disconnect.
            sendDataAvailable.Set();
            sendDataFinished.Set();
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
