/*
 * Frames and exchanges binary messages over an IConnection. Each frame is a five-byte header (sync
 * byte, message ID, payload length low byte then high byte, CRC byte) followed by the payload.
 * sendMessage builds the header and CRC, readMessage skips input until a sync byte and verifies
 * the CRC, and sendMessageAndReceive runs the two in sequence. Every method is Synchronized, so
 * calls on one instance lock that instance, and another caller's exchange cannot interleave with a
 * send and its reply.
 */
using System;
using System.Threading;
using System.Runtime.CompilerServices;

using Launcher.Communication;

using DriveManager.communication.connection;
using Launcher.Device;

namespace DriveManager.communication
{
    public class DeviceCommunication
    {
        private IConnection comm;

        public DeviceCommunication(IConnection comm)
        {
            this.comm = comm;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void clearInputBuffer()
        {
            while (comm.available())
                comm.readByte();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void setSingleWire(bool singleWire)
        {
            comm.setSingleWire(singleWire);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool getSingleWire()
        {
            bool singleWire = false;

            // Single-wire state is read back from the connection's info table rather than stored
            // here, and only the exact string "true" counts as on.
            if (comm.info["DEVICE_SINGLEWIRE"] == "true")
                singleWire = true;

            return singleWire;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public Message sendMessageAndReceive(byte messageID, byte[] data = null)
        {
            sendMessage(messageID, data);

            return readMessage();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void sendMessage(byte messageID, byte[] data = null)
        {
            int datasize = (data != null) ? data.Length : 0;
            byte[] buffer = new byte[5];
            buffer[0] = Message.HEADERSYNC;
            buffer[1] = messageID;
            // Only the low 16 bits of the length reach the header; for example, a 300-byte payload
            // gives buffer[2] = 0x2C and buffer[3] = 0x01.
            buffer[2] = (byte)(datasize & 0xFF);
            buffer[3] = (byte)((datasize & 0xFF00) >> 8);
            // The CRC byte stays zero while the checksum runs over header and payload, and is
            // filled in afterwards; readMessage zeroes it the same way before recomputing.
            buffer[4] = 0;

            IButtonCRC crc = new IButtonCRC();

            crc.update(buffer);

            if (data != null)
                crc.update(data);

            buffer[4] = crc.getCRC();

            writeBytes(buffer);
            if (data != null)
                writeBytes(data);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public Message readMessage()
        {
            Message message = null;

            // Bytes before the sync byte are dropped, with a 10 ms pause after each one; the loop
            // ends only on a sync byte or when readByte throws.
            while (readByte() != Message.HEADERSYNC)
            {
                Thread.Sleep(10);
            }

            byte[] header = new byte[5];
            header[0] = Message.HEADERSYNC;
            header[1] = readByte();
            header[2] = readByte();
            header[3] = readByte();
            header[4] = readByte();

            message = new Message();
            message.messageID = header[1];
            // A length of 0 leaves message.data null rather than an empty array, so callers must
            // test for null.
            int datasize = ((ushort)(header[3] << 8) | header[2]);
            if (datasize > 0)
                message.data = new byte[datasize];

            byte crc = header[4];
            header[4] = 0;

            if (message.data != null)
                readBytes(message.data, message.data.Length);

            IButtonCRC crcChecksum = new IButtonCRC();
            crcChecksum.update(header);

            if (message.data != null)
                crcChecksum.update(message.data);

            // The check runs after the payload is read, so a frame that fails it has already been
            // consumed from the input.
            if (crcChecksum.getCRC() != crc)
                throw new Exception("Error reading message: crc failed!");

            return message;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private byte readByte()
        {
            return comm.readByte();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void readBytes(byte[] data, int length)
        {
            try
            {
                for (int n = 0; n < length; n++)
                    data[n] = readByte();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void writeBytes(byte[] data)
        {
            try
            {
                comm.writeBytes(data);
            }
            catch
            {
                throw;
            }
        }
    }
}
