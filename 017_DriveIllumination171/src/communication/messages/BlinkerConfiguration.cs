/*
 * Holds the blinker timing and count settings as a fixed 11-byte message and converts it to and
 * from bytes through NumberConvert. A message can be built empty, from a buffer of exactly the
 * right length, or as a copy of another message. fromBuffer reads the fields in a fixed order and
 * getBuffer writes them in that same order, so the two must stay in step for a round trip to give
 * back the same values. setDefaultValues always throws, so any caller that asks for defaults must
 * handle the exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
    public class BlinkerConfiguration : IMessageData
    {
        //! number of bytes needed to serialize the message
        public const int SIZE = 11;

        /// <summary>
        /// Byte layout: ontime at 0-1, offtime at 2-3 and switchpoint at 4-5. Then limitcount,
        /// maxcount, the two additional activations and warning_activation take one byte each at 6
        /// to 10, which adds up to the 11 of SIZE.
        /// </summary>
        public int ontime;
        public int offtime;
        public int switchpoint;
        public int limitcount;
        public int maxcount;
        public int additional_activation_left;
        public int additional_activation_right;
        public int warning_activation;


        public BlinkerConfiguration()
        {
        }


        /// <summary>
        /// Needs a buffer of exactly 11 bytes. fromBuffer on its own accepts trailing bytes after
        /// the message, but this constructor does not.
        /// </summary>
        public BlinkerConfiguration(byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)");
            }
            fromBuffer(buffer, 0);
        }


        public BlinkerConfiguration(BlinkerConfiguration obj)
        {
            ontime = obj.ontime;
            offtime = obj.offtime;
            switchpoint = obj.switchpoint;
            limitcount = obj.limitcount;
            maxcount = obj.maxcount;
            additional_activation_left = obj.additional_activation_left;
            additional_activation_right = obj.additional_activation_right;
            warning_activation = obj.warning_activation;
        }


        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "BlinkerConfiguration";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Checked before any field changes, so a buffer that is too short leaves the object as
            // it was. Example: a 20-byte buffer read at position 10 needs 21 bytes and throws.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize().ToString() + " bytes)");
            }

            ontime = NumberConvert.getUInt16(buffer, position);
            position += 2;
            offtime = NumberConvert.getUInt16(buffer, position);
            position += 2;
            // Read through the signed 16-bit converter, unlike the two unsigned fields before it.
            switchpoint = NumberConvert.getInt16(buffer, position);
            position += 2;
            
            limitcount = NumberConvert.getUInt8(buffer, position);
            position += 1;
            maxcount = NumberConvert.getUInt8(buffer, position);
            position += 1;
            additional_activation_left = NumberConvert.getUInt8(buffer, position);
            position += 1;
            additional_activation_right = NumberConvert.getUInt8(buffer, position);
            position += 1;
            warning_activation = NumberConvert.getUInt8(buffer, position);
            position += 1;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            buffer.AddRange(NumberConvert.toBufferUInt16(ontime));
            buffer.AddRange(NumberConvert.toBufferUInt16(offtime));
            buffer.AddRange(NumberConvert.toBufferInt16(switchpoint));

            buffer.AddRange(NumberConvert.toBufferUInt8(limitcount));
            buffer.AddRange(NumberConvert.toBufferUInt8(maxcount));
            buffer.AddRange(NumberConvert.toBufferUInt8(additional_activation_left));
            buffer.AddRange(NumberConvert.toBufferUInt8(additional_activation_right));
            buffer.AddRange(NumberConvert.toBufferUInt8(warning_activation));

            return buffer.ToArray();
        }

        /// <summary>
        /// Compares all eight fields by value. It is an overload, not an override of object.Equals,
        /// and a null argument throws NullReferenceException when its fields are read.
        /// </summary>
        public bool Equals(BlinkerConfiguration obj)
        {
            if (ontime.Equals(obj.ontime) &&
                offtime.Equals(obj.offtime) &&
                switchpoint.Equals(obj.switchpoint) &&
                limitcount.Equals(obj.limitcount) &&
                maxcount.Equals(obj.maxcount) &&
                additional_activation_left.Equals(obj.additional_activation_left) &&
                additional_activation_right.Equals(obj.additional_activation_right) &&
                warning_activation.Equals(obj.warning_activation))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
