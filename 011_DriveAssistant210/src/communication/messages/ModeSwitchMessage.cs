/*
 * Carries a single mode value that fromBuffer reads from one byte and getBuffer writes back as one
 * byte, so the two methods mirror each other. The buffer constructor requires exactly SIZE bytes
 * and parses from offset 0. The copy constructor and Equals both work on mode alone, and
 * setDefaultValues always throws.
 */
using Launcher.Communication;
using System;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class ModeSwitchMessage
    {
        public static Byte SET_MODE = 0x18;

        public const int SIZE = 1;


        public int mode;

        public ModeSwitchMessage()
        {
        }
        public ModeSwitchMessage(byte[] buffer)
        {
            // The array must hold exactly one byte, so parsing can always start at offset 0.
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }
        public ModeSwitchMessage(ModeSwitchMessage obj)
        {
            this.mode = obj.mode;
        }
        public int getSize()
        {
            return SIZE;
        }
        public string getName()
        {
            return "ModeSwitchMessage";
        }
        public void fromBuffer(byte[] buffer,int position)
        {
            // Checks the byte at position exists: position 3 on a 4-byte buffer passes (3 + 1 =
            // 4), while position 4 throws.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }
            this.mode = NumberConvert.getUInt8(buffer,position);
            // position is a by-value parameter, so this advance is not seen by the caller, who
            // must add getSize() to move to the next message.
            position = position + 1;
        }
        public byte[] getBuffer()
        {
            System.Collections.Generic.List<byte> buffer = new System.Collections.Generic.List<byte>();
            // Uses the same UInt8 width that fromBuffer reads, so a buffer from getBuffer can be
            // parsed back into an equal message.
            buffer.AddRange(NumberConvert.toBufferUInt8(this.mode));

            return buffer.ToArray();
        }
        public bool Equals(ModeSwitchMessage obj)
        {
            if (
                (this.mode == obj.mode)
            ) return true;
            return false;
        }
        public void setDefaultValues()
        {
            // There are no defaults, so callers must set mode themselves.
            throw new Exception("No default values available for this message");
        }
   }
}
