/*
 * Wraps a SerialPort as a DataConnectionInterface. Writes go straight to the port, and reads
 * return one byte at a time. The info property exposes a fixed dictionary holding the port type,
 * the port name and the single-wire flag. In single-wire mode every written byte is counted, and
 * the next readByte first reads and drops that many bytes before it returns a byte.
 */
using Launcher.Communication;
using Launcher.Device;
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace DriveIllumination_Dispatcher.communication
{
    public class USBConnection : DataConnectionInterface
    {
        SerialPort device = null;

        private Dictionary<string, string> deviceinfo = new Dictionary<string, string>();

        /// <summary>
        /// The port is stored without a check, so every later member needs serialDevice to be
        /// non-null; the info dictionary is filled once here and never changes.
        /// </summary>
        public USBConnection(SerialPort serialDevice, string name, bool singleWire)
        {
            device = serialDevice;

            deviceinfo.Add("DEVICE_TYPE", "SERIAL");
            deviceinfo.Add("DEVICE_PORT", name);
            deviceinfo.Add("DEVICE_SINGLEWIRE", (singleWire ? "true" : "false"));

            this.singleWire = singleWire;
        }

        public int readTimeout
        {
            set
            {
                device.ReadTimeout = value;
            }
            get
            {
                return device.ReadTimeout;
            }
        }

        public int writeTimeout
        {
            set
            {
                device.WriteTimeout = value;
            }
            get
            {
                return device.WriteTimeout;
            }
        }

        private bool singleWire = false;
        private int singleWireCount = 0;

        public bool writeBytes(byte[] buffer)
        {
            // The count adds up across writes until the next readByte. For example, writing 2
            // bytes and then 3 bytes means 5 bytes are dropped on that read.
            if (singleWire) singleWireCount += (buffer.Length);
            device.Write(buffer, 0, buffer.Length);
            return true;
        }

        public bool available()
        {
            // This does not account for singleWireCount, so it can report true when the only
            // buffered bytes are ones that readByte will drop.
            return (device.BytesToRead > 0);
        }

        public byte readByte()
        {
            // The count is lowered only after a successful read. If the port throws part way
            // through, singleWireCount still holds the number of bytes left to drop.
            while(singleWireCount > 0)
            {
                if (device.ReadByte() == -1) throw new Exception("Error receiving data");
                --singleWireCount;
            }

            // With 3 bytes written earlier, this is the fourth byte read in this call.
            int b = device.ReadByte();
            if (b == -1) throw new Exception("Error receiving data");
            return (byte)b;
        }

        public void close()
        {
            device.Close();
        }

        public Dictionary<string, string> info
        {
            get
            {
                return deviceinfo;
            }
        }
    }
}
