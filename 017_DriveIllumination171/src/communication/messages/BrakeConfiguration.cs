/*
 * Serializes the brake light settings as a fixed 6-byte message through NumberConvert. fromBuffer
 * and getBuffer walk the four fields in one shared order, and the byte-array constructor passes a
 * buffer of exactly that length to fromBuffer. Copying and value comparison cover the same four
 * fields, and setDefaultValues always throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
    public class BrakeConfiguration : IMessageData
    {
        //! number of bytes needed to serialize the message
        public const int SIZE = 6;

        // message-content
        public int switchpoint;
        /// <summary>
        /// Layout: switchpoint is signed at 0-1, limittime is one byte at 2, maxtime is at 3-4 and
        /// additional_activation is at 5. 2+1+2+1 gives the SIZE of 6.
        /// </summary>
        public int limittime;
        public int maxtime;
        public int additional_activation;

        public BrakeConfiguration()
        {
        }

        public BrakeConfiguration(byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)");
            }

            fromBuffer(buffer, 0);
        }

        public BrakeConfiguration(BrakeConfiguration obj)
        {
            switchpoint = obj.switchpoint;
            limittime = obj.limittime;
            maxtime = obj.maxtime;
            additional_activation = obj.additional_activation;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "BrakeConfiguration";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Checked before reading, so a failed call leaves the fields unchanged. Example:
            // position 2 in a 7-byte buffer needs 8 bytes and throws.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize().ToString() + " bytes)");
            }

            switchpoint = NumberConvert.getInt16(buffer, position);
            position += 2;
            limittime = NumberConvert.getUInt8(buffer, position);
            position += 1;
            maxtime = NumberConvert.getUInt16(buffer, position);
            position += 2;
            additional_activation = NumberConvert.getUInt8(buffer, position);
            position += 1;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            // The order must match fromBuffer exactly. Moving the one-byte limittime would shift
            // maxtime and every later byte.
            buffer.AddRange(NumberConvert.toBufferInt16(switchpoint));
            buffer.AddRange(NumberConvert.toBufferUInt8(limittime));
            buffer.AddRange(NumberConvert.toBufferUInt16(maxtime));
            buffer.AddRange(NumberConvert.toBufferUInt8(additional_activation));
            return buffer.ToArray();
        }

        /// <summary>
        /// A null argument throws NullReferenceException as soon as its fields are read.
        /// </summary>
        public bool Equals(BrakeConfiguration obj)
        {
            if (switchpoint.Equals(obj.switchpoint) &&
                limittime.Equals(obj.limittime) &&
                maxtime.Equals(obj.maxtime) &&
                additional_activation.Equals(obj.additional_activation))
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
