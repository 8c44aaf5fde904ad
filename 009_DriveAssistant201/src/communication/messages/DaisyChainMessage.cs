/*
 * Encodes and decodes a four-byte header of two one-byte identifiers followed by a two-byte data
 * size. Bytes come in through the array constructor or fromBuffer and go out through getBuffer.
 * Both walk the fields in the same order, so a change to one must be mirrored in the other and in
 * SIZE. The static DAISYCHAINMESSAGE byte is kept alongside the layout as a message code.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class DaisyChainMessage
    {
        /// <summary>
        /// 1 byte daisyid + 1 byte messageid + 2 bytes messagedatasize = 4; fromBuffer and
        /// getBuffer must stay in step with this count.
        /// </summary>
        public const int SIZE = 4;

        public static byte DAISYCHAINMESSAGE = 0xFD;

        public int daisyid;
        public int messageid;
        public int messagedatasize;

        public DaisyChainMessage()
        {
        }

        public DaisyChainMessage(byte[] buffer)
        {
            // Demands an exact length and parses from offset 0, unlike fromBuffer, which accepts a
            // longer buffer and a starting offset.
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            fromBuffer(buffer,0);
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
            // Rejects a read that would run past the end: a 6-byte buffer at position 3 needs 3 +
            // 4 = 7 bytes and throws.
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            daisyid = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
            // position is a local copy of the argument, so the caller's offset is not advanced; a
            // caller stepping through a larger buffer must add getSize() itself.
            position += 1;
            messageid = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
            position += 1;
            messagedatasize = Launcher.Communication.NumberConvert.getUInt16(buffer, position);
            position += 2;

        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(daisyid));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(messageid));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt16(messagedatasize));

            return buffer.ToArray();
        }

        public bool Equals(DaisyChainMessage obj)
        {
            if (daisyid.Equals(obj.daisyid) &&
                messageid.Equals(obj.messageid) &&
                messagedatasize.Equals(obj.messagedatasize))
            { return true; }
            return false;
        }


        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
