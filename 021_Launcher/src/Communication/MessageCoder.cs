using System;
using System.Runtime.CompilerServices;
using Launcher.Device;

namespace Launcher.Communication
{
    /// <summary>
    /// Frames messages on a DataConnectionInterface: a 5-byte header (sync byte, message ID, size
    /// low byte, size high byte, CRC) followed by size data bytes. The CRC covers the header with
    /// its CRC byte set to 0, followed by the data.
    /// </summary>
    public class MessageCoder
    {
        private DataConnectionInterface connection;
        /// <summary>
        /// Kept so that readMessage can resend the last request when a read fails.
        /// </summary>
        private byte lastSendMessageID = 0;
        private byte[] lastSendMessageData = null;

        public MessageCoder(DataConnectionInterface connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Send a message and wait for a result
        /// </summary>
        /// <param name="messageID">the messageID of the message to send</param>
        /// <param name="data">any data that should accompany the message</param>
        /// <param name="retry">should we retry if something fails</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public Message sendMessageAndReceive(byte messageID, byte[] data = null, bool retry = true)
        {
            // Synchronized on this instance, so another thread's send or read cannot slip in
            // between this request and its reply.
            this.sendMessage(messageID, data);
            return this.readMessage(retry);
        }

        /// <summary>
        /// send a message with optional data
        /// </summary>
        /// <param name="data">the data to send. It will automatically prepend the size information to the data</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool sendMessage(byte messageID, byte[] data = null)
        {
            bool success = true;

            // store lastsendmessage so that we can retry a send
            this.lastSendMessageID = messageID;
            // Only the array reference is stored, so changing the array after this call changes
            // what a retry resends.
            this.lastSendMessageData = data;

            try
            {
                int size = data != null ? data.Length : 0;

                // The size is always little endian and only its low 16 bits are sent, so data must
                // stay under 65536 bytes; 300 bytes gives 0x2C, 0x01. The CRC slot is 0 while the
                // CRC is computed, which is what readMessage expects.
                byte[] buffer = {Message.HEADERSYNC, messageID, (byte)(size & 0xFF), (byte)((size & 0xFF00) >> 8), 0};

                IButtonCRC crc = new IButtonCRC();
                crc.update(buffer);
                if (data != null)
                {
                    crc.update(data);
                }
                buffer[4] = crc.getCRC();

                // send header
                this.connection.writeBytes(buffer);

                if (data != null)
                {
                    // send data
                    this.connection.writeBytes(data);
                }
            }
            catch (Exception)
            {
                // Any exception from the connection becomes a false return instead of propagating.
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Read a message
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public Message readMessage(bool retry = true)
        {
            Message message = null;
            try
            {
                // read sync byte
                while (this.connection.readByte() != Message.HEADERSYNC)
                {
                    // resync
                    System.Threading.Thread.Sleep(10);
                }

                byte[] header = new byte[5];
                header[0] = Message.HEADERSYNC;
                header[1] = this.connection.readByte(); // messageID
                header[2] = this.connection.readByte(); // size low-byte
                header[3] = this.connection.readByte(); // size high-byte
                header[4] = this.connection.readByte(); // crc

                message = new Message();

                message.messageID = header[1];

                // Little endian size: header bytes 0x2C, 0x01 give 300.
                int size = header[3] << 8 | header[2];

                // A zero size leaves data null rather than empty.
                if (size > 0)
                {
                    message.data = new byte[size];
                }

                byte crc = header[4];
                // Cleared so the recomputed CRC covers the same bytes the sender hashed.
                header[4] = 0;

                if (message.data != null)
                {
                    this.readBytes(message.data, message.data.Length);
                }

                IButtonCRC o_crc = new IButtonCRC();
                o_crc.update(header);
                if (message.data != null)
                {
                    o_crc.update(message.data);
                }

                if (o_crc.getCRC() != crc)
                {
                    throw new Exception("Error reading message: crc failed!");
                }
            }
            catch (Exception)
            {
                // Any failure, including a CRC mismatch, resends the last message once and reads
                // again with retry off; a second failure returns null. If nothing has been sent
                // yet, message ID 0 with no data is sent.
                if (retry)
                {
                    sendMessage(lastSendMessageID, lastSendMessageData);
                    return this.readMessage(false);
                }
                else
                    return null;
            }
            return message;
        }

        /// <summary>
        /// Read a fixed length of data from the connection and return it in the supplied array
        /// </summary>
        /// <param name="data">the byte array where the data should be placed</param>
        /// <param name="length">the number of bytes that should be read from the connection and placed in the array</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void readBytes(byte[] data, int length)
        {
            try
            {
                for (int i = 0; i < length; i++)
                {
                    data[i] = this.connection.readByte();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
