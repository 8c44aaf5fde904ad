/*
 * Wraps one command value sent as a single unsigned byte under code 29. SIZE is 1, getBuffer
 * yields one byte and fromBuffer reads one byte at the given offset. The byte-array constructor,
 * copy constructor and Equals all handle that single field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class TeachinControlMessage
    {
        public static byte TEACHIN_SETSTATE = 29;

        public const int SIZE = 1;

        public int command = 0;

        public TeachinControlMessage()
        {

        }

        public TeachinControlMessage(byte[] buffer)
        {
            // A zero-length or two-byte buffer throws here; only one byte is accepted.
            if ( buffer.Length != this.getSize() )
            {
                throw (new Exception("messagesize(" + this.getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)"));
            }
            this.fromBuffer(buffer, 0);
        }

        public TeachinControlMessage(TeachinControlMessage obj)
        {
this.command = obj.command;

        }

        public int getSize()
        {
            return SIZE;
        }

        public String getName()
        {
            return "TeachinControlMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Example: position 0 on an empty buffer needs 1 byte, so it throws.
            if (position + this.getSize() > buffer.Length)
            {
                throw (new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + this.getSize().ToString() + " bytes)"));
            }

// The byte, 0–255, is stored in an int; the position increment that follows has no effect outside
// this method.
this.command = NumberConvert.getUInt8(buffer, position);
position += 1;

        }

        public byte[] getBuffer()
        {
            List<Byte> buffer = new List<Byte>();

buffer.AddRange(NumberConvert.toBufferUInt8(this.command));

            return buffer.ToArray();
        }

        public Boolean Equals(TeachinControlMessage obj)
        {
            if (this.command.Equals(obj.command)) 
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
