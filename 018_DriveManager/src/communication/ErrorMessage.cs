/*
 * Decodes and encodes a five-byte record: one 8-bit field followed by two 16-bit fields, in that
 * order. It follows the same pattern as the other message classes here: an exact-length array
 * constructor, an offset-based fromBuffer, getBuffer in the same field order, a copy constructor
 * and a field-by-field Equals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Launcher.Communication;

namespace DriveManager.communication
{
    public class ErrorMessage
    {
        /// <summary>
        /// 1 + 2 + 2 = 5 bytes, one per byte read in fromBuffer.
        /// </summary>
        public const int SIZE = 5;

        public static byte ERROR = 9;

        public int error_message_id;
        public int error_id;
        public int error_additional_data;

        ///// Message Methoden zum speichern und vergleichen

        public ErrorMessage()
        {
        }

        public ErrorMessage(byte[] buffer)
        {
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");

            fromBuffer(buffer, 0);
        }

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

            // Offsets from position p are: error_message_id at p, error_id at p+1 and p+2,
            // error_additional_data at p+3 and p+4; for example, p = 2 needs a buffer of at least
            // 7 bytes.
            error_message_id = NumberConvert.getUInt8(buffer, position); position += 1;
            error_id = NumberConvert.getUInt16(buffer, position); position += 2;
            error_additional_data = NumberConvert.getUInt16(buffer, position); position += 2;
        }

        public byte[] getBuffer()
        {
            // Fields are appended in the order fromBuffer reads them, so serializing a parsed
            // message reproduces the same layout.
            List<byte> buffer = new List<byte>();
            buffer.AddRange(NumberConvert.toBufferUInt8(error_message_id));
            buffer.AddRange(NumberConvert.toBufferUInt16(error_id));
            buffer.AddRange(NumberConvert.toBufferUInt16(error_additional_data));

            return buffer.ToArray();
        }

        public bool Equals(ErrorMessage obj)
        {
            // All three fields must match; a null argument throws.
            if (error_message_id.Equals(obj.error_message_id)
                && error_id.Equals(obj.error_id)
                && error_additional_data.Equals(obj.error_additional_data))
                return true;

            return false;
        }

        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
