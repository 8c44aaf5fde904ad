/*
 * Wraps a single mode value sent as one unsigned byte under code 24, so SIZE is 1 and getBuffer
 * returns a one-element array. The byte-array constructor requires exactly one byte. fromBuffer
 * reads the byte at any valid offset of a longer buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class ModeSwitchMessage
    {
        public static byte SET_MODE = 24;

        public const int SIZE = 1;

        public int mode = 0;

        public ModeSwitchMessage()
        {

        }

        public ModeSwitchMessage(byte[] buffer)
        {
            if ( buffer.Length != this.getSize() )
            {
                throw (new Exception("messagesize(" + this.getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)"));
            }
            this.fromBuffer(buffer, 0);
        }

        public ModeSwitchMessage(ModeSwitchMessage obj)
        {
this.mode = obj.mode;

        }

        public int getSize()
        {
            return SIZE;
        }

        public String getName()
        {
            return "ModeSwitchMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Example: a 4-byte buffer accepts positions 0 to 3; position 4 needs 5 bytes and
            // throws.
            if (position + this.getSize() > buffer.Length)
            {
                throw (new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + this.getSize().ToString() + " bytes)"));
            }

// After parsing, the int field holds 0–255; any other value set directly is left to toBufferUInt8
// when written.
this.mode = NumberConvert.getUInt8(buffer, position);
position += 1;

        }

        public byte[] getBuffer()
        {
            List<Byte> buffer = new List<Byte>();

buffer.AddRange(NumberConvert.toBufferUInt8(this.mode));

            return buffer.ToArray();
        }

        /// <summary>
        /// Compares the single field. This overloads object.Equals rather than overriding it, so
        /// calls through an object reference still compare references.
        /// </summary>
        public Boolean Equals(ModeSwitchMessage obj)
        {
            if (this.mode.Equals(obj.mode)) 
            {
                return true;
            }
            return false;
        }

        public void setDefaultValues()
        {
            throw(new Exception("No default values available for this message"));
        }
    }
}
