/*
 * Holds four channel numbers, stear, throttle, mode and gain, and converts them to and from a
 * fixed four-byte message with one byte each, in that order. fromBuffer and getBuffer define that
 * layout between them, so they must change together.
 */
using System;
using System.Collections.Generic;

using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class ChannelMapping
    {
        public const int SIZE = 1 + 1 + 1 + 1;

        public int stear;
        public int throttle;
        public int mode;
        public int gain;

        public ChannelMapping() { }

        public ChannelMapping(byte[] buffer)
        {
            // This is stricter than fromBuffer: a 5-byte array throws here even though its first 4
            // bytes would parse.
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }

        public ChannelMapping(ChannelMapping obj)
        {
            this.stear = obj.stear;
            this.throttle = obj.throttle;
            this.mode = obj.mode;
            this.gain = obj.gain;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "ChannelMapping";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // With a 10-byte buffer, position 6 reads bytes 6 to 9, while position 7 gives 7 + 4 =
            // 11 > 10 and throws before any field changes.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            this.stear = NumberConvert.getUInt8(buffer, position);
            position += 1;

            this.throttle = NumberConvert.getUInt8(buffer, position);
            position += 1;

            this.mode = NumberConvert.getUInt8(buffer, position);
            position += 1;

            this.gain = NumberConvert.getUInt8(buffer, position);
            position += 1;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            buffer.AddRange(NumberConvert.toBufferUInt8(this.stear));
            buffer.AddRange(NumberConvert.toBufferUInt8(this.throttle));
            buffer.AddRange(NumberConvert.toBufferUInt8(this.mode));
            buffer.AddRange(NumberConvert.toBufferUInt8(this.gain));
            return buffer.ToArray();
        }

        /// <summary>
        /// This overloads object.Equals rather than overriding it, so code that uses default
        /// equality still compares references. A null argument throws on the first field access.
        /// </summary>
        public bool Equals(ChannelMapping obj)
        {
            if (stear.Equals(obj.stear) && throttle.Equals(obj.throttle) && mode.Equals(obj.mode) && gain.Equals(obj.gain))
            {
                return true;
            }
            return false;
        }

        public void setDefaultValues()
        {
            // Always throws; there is no default mapping, so callers must set each field
            // themselves.
            throw new Exception("No default values available for this message");
        }
    }
}
