/*
 * Holds a fixed four-byte record with two one-byte fields and a 16-bit data size, and converts it
 * to and from raw bytes through NumberConvert. The array constructor demands a buffer of exactly
 * this length, while fromBuffer reads the same layout starting at any offset of a longer buffer.
 * getBuffer writes the fields in the order fromBuffer reads them, so a parsed record serializes
 * back to the same byte layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Launcher.Communication;

namespace DriveManager.communication
{
    public class DaisyChainMessage
    {
        /// <summary>
        /// Encoded length is 1 + 1 + 2 = 4 bytes, matching the three reads in fromBuffer.
        /// </summary>
        public const int SIZE = 4;

        public static byte DAISYCHAINMESSAGE = 253;

        public int daisyid;
        public int messageid;
        public int messagedatasize;

        ///// Message Methoden zum speichern und vergleichen

        public DaisyChainMessage()
        {
        }

        public DaisyChainMessage(byte[] buffer)
        {
            // A 3- or 5-byte array is rejected here; to read from inside a longer buffer, call
            // fromBuffer with an offset instead.
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");

            fromBuffer(buffer, 0);
        }

        public DaisyChainMessage(DaisyChainMessage obj)
        {
            daisyid = obj.daisyid;
            messageid = obj.messageid;
            messagedatasize = obj.messagedatasize;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "DaisyChainMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Example: a 6-byte buffer accepts positions 0 to 2; position 3 would need bytes 3 to
            // 6, so it throws before anything is read.
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");

            daisyid = NumberConvert.getUInt8(buffer, position); position += 1;
            messageid = NumberConvert.getUInt8(buffer, position); position += 1;
            messagedatasize = NumberConvert.getUInt16(buffer, position); position += 2;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(NumberConvert.toBufferUInt8(daisyid));
            buffer.AddRange(NumberConvert.toBufferUInt8(messageid));
            buffer.AddRange(NumberConvert.toBufferUInt16(messagedatasize));

            return buffer.ToArray();
        }

        /// <summary>
        /// This overload takes this type only, so object.Equals and GetHashCode keep their default
        /// behaviour; a null argument throws.
        /// </summary>
        public bool Equals(DaisyChainMessage obj)
        {
            if (daisyid.Equals(obj.daisyid)
                && messageid.Equals(obj.messageid)
                && messagedatasize.Equals(obj.messagedatasize))
                return true;

            return false;
        }

        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
