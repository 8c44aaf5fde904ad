/*
 * Encodes a single 16-bit counter as a two-byte record, using the same construct, parse, serialize
 * and compare pattern as the other message classes in this namespace. The array constructor needs
 * exactly two bytes, and fromBuffer reads them at a given offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Launcher.Communication;

namespace DriveManager.communication
{
    public class DebugMessage
    {
        public const int SIZE = 2;

        public static byte DEBUGMESSAGE = 254;

        public int overrun_count;

        ///// Message Methoden zum speichern und vergleichen

        public DebugMessage()
        {
        }

        public DebugMessage(byte[] buffer)
        {
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");

            fromBuffer(buffer, 0);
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
            // With position equal to buffer.Length - 1 only one byte remains, so this throws
            // instead of reading past the end.
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");

            overrun_count = NumberConvert.getUInt16(buffer, position); position += 2;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(NumberConvert.toBufferUInt16(overrun_count));

            return buffer.ToArray();
        }

        public bool Equals(DebugMessage obj)
        {
            // Only overrun_count is compared, and a null argument throws.
            if (overrun_count.Equals(obj.overrun_count))
                return true;

            return false;
        }

        /// <summary>
        /// Every call throws, so an instance gets its value only from a constructor, fromBuffer or
        /// direct assignment.
        /// </summary>
        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
