/*
 * Carries trim settings for one servo in 8 bytes under code 28. The layout is two unsigned bytes
 * for servo and type, then unsigned 16-bit minimum, position and maximum. fromBuffer and getBuffer
 * follow this order, SIZE is 1+1+3×2, and the copy constructor and Equals cover the same five
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class RCServoTrimMessage
    {
        public static byte RCSERVO_TRIM = 28;

        public const int SIZE = 8;

        public int servo = 0;
        public int type = 0;
        public int minimum = 0;
        /// <summary>
        /// This field shares its name with the read-offset parameter of fromBuffer.
        /// </summary>
        public int position = 0;
        public int maximum = 0;

        public RCServoTrimMessage()
        {

        }

        public RCServoTrimMessage(byte[] buffer)
        {
            if ( buffer.Length != this.getSize() )
            {
                throw (new Exception("messagesize(" + this.getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)"));
            }
            this.fromBuffer(buffer, 0);
        }

        public RCServoTrimMessage(RCServoTrimMessage obj)
        {
this.servo = obj.servo;
this.type = obj.type;
this.minimum = obj.minimum;
this.position = obj.position;
this.maximum = obj.maximum;

        }

        public int getSize()
        {
            return SIZE;
        }

        public String getName()
        {
            return "RCServoTrimMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // position here is the parameter, the read offset, not the field.
            if (position + this.getSize() > buffer.Length)
            {
                throw (new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + this.getSize().ToString() + " bytes)"));
            }

this.servo = NumberConvert.getUInt8(buffer, position);
position += 1;
this.type = NumberConvert.getUInt8(buffer, position);
position += 1;
this.minimum = NumberConvert.getUInt16(buffer, position);
position += 2;
// Stores into the field through this.position while reading at the parameter position. Without
// this., the parameter would shadow the field and the offset would be overwritten.
this.position = NumberConvert.getUInt16(buffer, position);
// Advances the parameter, which still tracks the offset; the field keeps the decoded value.
position += 2;
this.maximum = NumberConvert.getUInt16(buffer, position);
position += 2;

        }

        public byte[] getBuffer()
        {
            List<Byte> buffer = new List<Byte>();

buffer.AddRange(NumberConvert.toBufferUInt8(this.servo));
buffer.AddRange(NumberConvert.toBufferUInt8(this.type));
buffer.AddRange(NumberConvert.toBufferUInt16(this.minimum));
// Here position refers to the field, since getBuffer has no parameter of that name.
buffer.AddRange(NumberConvert.toBufferUInt16(this.position));
buffer.AddRange(NumberConvert.toBufferUInt16(this.maximum));

            return buffer.ToArray();
        }

        public Boolean Equals(RCServoTrimMessage obj)
        {
            // minimum, position and maximum are compared as stored; nothing here checks that
            // minimum ≤ position ≤ maximum.
            if (this.servo.Equals(obj.servo) && this.type.Equals(obj.type) && this.minimum.Equals(obj.minimum) && this.position.Equals(obj.position) && this.maximum.Equals(obj.maximum)) 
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
