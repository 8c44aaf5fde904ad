/*
 * Encodes a servo command as 5 bytes under code 19. The layout is an unsigned byte for the servo,
 * a signed 16-bit relative position and an unsigned 16-bit absolute position. fromBuffer and
 * getBuffer walk these fields in the same order, and the copy constructor and Equals cover the
 * same three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class DirectServoControlMessage
    {
        public static byte DIRECTSERVO_CONTROL = 19;

        public const int SIZE = 5;

        public int servo = 0;
        /// <summary>
        /// Signed 16-bit on the wire, unlike the other two fields, so negative offsets can be
        /// carried.
        /// </summary>
        public int position_relative = 0;
        /// <summary>
        /// Unsigned 16-bit on the wire, which gives a range of 0 to 65535.
        /// </summary>
        public int position_absolute = 0;

        public DirectServoControlMessage()
        {

        }

        public DirectServoControlMessage(byte[] buffer)
        {
            if ( buffer.Length != this.getSize() )
            {
                throw (new Exception("messagesize(" + this.getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)"));
            }
            this.fromBuffer(buffer, 0);
        }

        public DirectServoControlMessage(DirectServoControlMessage obj)
        {
            this.servo = obj.servo;
            this.position_relative = obj.position_relative;
            this.position_absolute = obj.position_absolute;
        }

        public int getSize()
        {
            return SIZE;
        }

        public String getName()
        {
            return "DirectServoControlMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Example: position 3 on an 8-byte buffer needs 3+5=8 bytes and passes; position 4
            // needs 9 and throws.
            if (position + this.getSize() > buffer.Length)
            {
                throw (new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + this.getSize().ToString() + " bytes)"));
            }

this.servo = NumberConvert.getUInt8(buffer, position);
position += 1;
// Reads message bytes 1–2; the absolute position follows at bytes 3–4.
this.position_relative = NumberConvert.getInt16(buffer, position);
position += 2;
this.position_absolute = NumberConvert.getUInt16(buffer, position);
position += 2;

        }

        public byte[] getBuffer()
        {
            List<Byte> buffer = new List<Byte>();

buffer.AddRange(NumberConvert.toBufferUInt8(this.servo));
buffer.AddRange(NumberConvert.toBufferInt16(this.position_relative));
buffer.AddRange(NumberConvert.toBufferUInt16(this.position_absolute));

            return buffer.ToArray();
        }

        public Boolean Equals(DirectServoControlMessage obj)
        {
            if (this.servo.Equals(obj.servo) && this.position_relative.Equals(obj.position_relative) && this.position_absolute.Equals(obj.position_absolute)) 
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
