/*
 * Represents a five-byte error report made of a one-byte id followed by two unsigned 16-bit
 * values, an error id and extra data. The array constructor and fromBuffer decode it at fixed
 * offsets, and getBuffer encodes it in the same order. ERROR is kept as the byte code for the
 * message.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class ErrorMessage
    {
        /// <summary>
        /// 1 byte error_message_id + 2 bytes error_id + 2 bytes error_additional_data = 5.
        /// </summary>
        public const int SIZE = 5;

        public static byte ERROR = 9;

        /// <summary>
        /// A single byte on the wire, whereas error_id and error_additional_data each take two; int
        /// holds all three.
        /// </summary>
        public int error_message_id;
        public int error_id;
        public int error_additional_data;

        public ErrorMessage()
        {
        }

        public ErrorMessage(byte[] buffer)
        {
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            fromBuffer(buffer,0);
        }

        /// <summary>
        /// All three fields are ints, so the copy is fully independent of obj.
        /// </summary>
        public ErrorMessage(ErrorMessage obj)
        {
            error_message_id = obj.error_message_id;
            error_id = obj.error_id;
            error_additional_data = obj.error_additional_data;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "ErrorMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            // Offsets from position: error_message_id at 0, error_id at 1, error_additional_data
            // at 3. A read at position 2 therefore needs a buffer of at least 2 + 5 = 7 bytes.
            error_message_id = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
            position += 1;
            error_id = Launcher.Communication.NumberConvert.getUInt16(buffer, position);
            position += 2;
            error_additional_data = Launcher.Communication.NumberConvert.getUInt16(buffer, position);
            position += 2;

        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(error_message_id));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt16(error_id));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt16(error_additional_data));

            return buffer.ToArray();
        }

        public bool Equals(ErrorMessage obj)
        {
            if (error_message_id.Equals(obj.error_message_id) &&
                error_id.Equals(obj.error_id) &&
                error_additional_data.Equals(obj.error_additional_data))
            { return true; }
            return false;
        }


        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
