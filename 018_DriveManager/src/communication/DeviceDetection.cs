/*
 * Probes an IConnection for a device. It first sends a single "v" and decides on single-wire mode
 * from what comes back, then requests a version message and keeps a valid reply as deviceInfo.
 * getDeviceTypeInfo maps the reported device number to an entry loaded from the file given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Launcher.Device;
using Launcher.Communication;

using DriveManager.communication.connection;
using System.IO.Ports;

namespace DriveManager.communication
{
    public class DeviceDetection
    {
        private DeviceTypeInfo deviceType = new DeviceTypeInfo();

        /// <summary>
        /// Info über Gerät
        /// </summary>
        public VersionMessage deviceInfo { get; set; }

        public DeviceDetection(string deviceinfoFilename)
        {
            deviceType.loadDeviceInfo(deviceinfoFilename);
        }

        public bool search(IConnection comm)
        {
            bool found = false;

            deviceInfo = null;

            comm.readTimeout = comm.getBaseReadTimeOut() + 50;
            comm.writeTimeout = comm.getBaseReadTimeOut() + 50;

            while (comm.available()) comm.readByte();
            
            // do SingleWire Check
            List<byte> buffer = new List<byte>();
            try
            {
                comm.writeBytes(System.Text.Encoding.ASCII.GetBytes("v"));

                // After the first byte arrives, the timeout drops to 50 ms, so reading stops soon
                // after the response ends; the resulting exception, or reaching 100 bytes, ends
                // the loop.
                while (buffer.Count < 100)
                {
                    int b = comm.readByte();
                    buffer.Add((byte)b);

                    comm.readTimeout = 50;
                }
            }
            catch
            {
            }

            if (buffer.Count > 1)
            {
                // A reply that begins with the "v" just sent is treated as the line echoing its
                // own output, and the connection is switched to single-wire mode.
                if (ASCIIEncoding.ASCII.GetString(buffer.ToArray()).StartsWith("v"))
                    comm.setSingleWire(true);

                comm.readTimeout = comm.getBaseReadTimeOut() + 200;

                // do device read
                Message message = null;

                try
                {
                    message = comm.sendMessageAndReceive(VersionMessage.GETVERSION, null, false);
                }
                catch
                {
                }

                if ((message != null)
                    && (message.data != null)
                    && (message.messageID == VersionMessage.GETVERSION))
                {
                    // A payload that is not exactly 32 bytes makes this constructor throw out of
                    // search, because this line is outside any try.
                    deviceInfo = new VersionMessage(message.data);

                    found = true;
                }
            }

            // Late or extra bytes are drained so that they cannot be read as the start of the next
            // reply.
            while (comm.available())
                comm.readByte();


            return found;
        }

        public DeviceType getDeviceTypeInfo()
        {
            // Call this only after search has returned true; otherwise deviceInfo is null and this
            // line throws.
            return deviceType.getDeviceTypeInfo(deviceInfo.device);
        }
    }
}
