/*
 * Holds four one-byte settings (stear, throttle, mode, gain) and converts them to and from a
 * 4-byte message buffer. The byte-array constructor checks for an exact length and then reads
 * through fromBuffer. getBuffer writes the same fields in the same order, so the field order in
 * the two methods must be kept in step.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class ChannelMapping
    {
        /// <summary>
        /// Byte count of the message, with one byte for each of the four fields read in fromBuffer.
        /// </summary>
        public const int SIZE = 4;

        /// <summary>
        /// receiver channel numbers: CH01 is 0; NONE (18) maps no channel
        /// </summary>
        public enum CHANNEL
        {
            /// <summary>
            /// CH18 takes 17 by implicit numbering, so NONE sits one past the last channel.
            /// </summary>
            CH01 = 0, CH02, CH03, CH04, CH05, CH06, CH07, CH08, CH09, CH10, CH11, CH12, CH13, CH14, CH15, CH16, CH17, CH18, NONE = 18
        }

        /// <summary>
        /// The channel fields are plain ints that each take one byte in the buffer, and nothing in
        /// this class limits them to the CHANNEL values.
        /// </summary>
        public int stear;
        public int throttle;
        public int mode;
        public int gain;

        // default constructor
        public ChannelMapping()
        {

        }

        // constructor over a buffer
        public ChannelMapping(byte[] buffer)
        {
            // size check
            if (buffer.Length != getSize())
            {
                // This constructor demands an exact length, while fromBuffer accepts a longer
                // buffer read from an offset, so a 5-byte array throws here.
                throw new Exception("messagesize(" + getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)");
            }

            // convert
            fromBuffer(buffer, 0);

        }

        // copy constructor
        public ChannelMapping(ChannelMapping obj)
        {
            // Copies field by field, and a null obj throws NullReferenceException.
            stear = obj.stear;
            throttle = obj.throttle;
            mode = obj.mode;
            gain = obj.gain;
            
        }

        // total message size
        public int getSize()
        {
            return SIZE;
        }

        // get message type
        public string getName()
        {
            return "ChannelMapping";
        }

        // deserialize from buffer
        public void fromBuffer(byte[] buffer, int position)
        {
            // size check
            if (position + getSize() > buffer.Length)
            {
                // For a 10-byte buffer, position 6 passes (6 + 4 = 10) and position 7 throws, so
                // all four bytes must lie inside the buffer.
                throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize().ToString() + " bytes)");
            }

            // Fields are read in the fixed order stear, throttle, mode, gain, one byte each, and
            // position is a local copy, so the caller's offset does not move.
            stear = NumberConvert.getUInt8(buffer, position);
            position++;
            throttle = NumberConvert.getUInt8(buffer, position);
            position++;
            mode = NumberConvert.getUInt8(buffer, position);
            position++;
            gain = NumberConvert.getUInt8(buffer, position);
            position++;
            
        }

        // serialize to buffer
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            // Written in the same order that fromBuffer reads, which keeps serializing and
            // deserializing in step.
            buffer.AddRange(NumberConvert.toBufferUInt8(stear));
            buffer.AddRange(NumberConvert.toBufferUInt8(throttle));
            buffer.AddRange(NumberConvert.toBufferUInt8(mode));
            buffer.AddRange(NumberConvert.toBufferUInt8(gain));
            

            return buffer.ToArray();
        }

        // check for equality
        public bool Equals(ChannelMapping obj)
        {
            // True only when all four fields match by value.
            if (stear.Equals(obj.stear) && throttle.Equals(obj.throttle) && mode.Equals(obj.mode) && gain.Equals(obj.gain)) 
            {
                return true;
            }
            return false;
        }

        public void setDefaultValues()
        {
            // Always throws, so no caller can use it to reset this message.
            throw new Exception("No default values available for this message");
        }
    }
}
