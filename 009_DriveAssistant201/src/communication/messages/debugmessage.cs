/*
 * Wraps a single unsigned 16-bit overrun_count as a two-byte body, with DEBUGMESSAGE as its byte
 * code. The array constructor needs exactly two bytes, fromBuffer reads them at an offset, and
 * getBuffer writes them back.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class DebugMessage
    {
        /// <summary>
        /// Only overrun_count is encoded, two bytes wide.
        /// </summary>
        public const int SIZE = 2;

        public static byte DEBUGMESSAGE = 0xFE;

        public int overrun_count;

        public DebugMessage()
        {
        }

        public DebugMessage(byte[] buffer)
        {
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            fromBuffer(buffer,0);
        }

        public DebugMessage(DebugMessage obj)
        {
            overrun_count = obj.overrun_count;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "DebugMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Needs position + 2 bytes: a three-byte buffer allows positions 0 and 1, and position
            // 2 throws because 2 + 2 > 3.
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            overrun_count = Launcher.Communication.NumberConvert.getUInt16(buffer, position);
            position += 2;

        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt16(overrun_count));

            return buffer.ToArray();
        }

        public bool Equals(DebugMessage obj)
        {
            if (overrun_count.Equals(obj.overrun_count))
            { return true; }
            return false;
        }


        /// <summary>
        /// Always throws; there are no preset values for this message.
        /// </summary>
        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
