/*
 * Holds a logic switch setup, made of an activation code, an RC channel number and a from/to
 * range, and converts it to and from a 6-byte message buffer. The byte-array constructor checks
 * for an exact length and hands the reading to fromBuffer. getBuffer writes the fields in the same
 * order and widths that fromBuffer reads them: two one-byte fields followed by two two-byte
 * fields. Equals compares all four fields, and setDefaultValues has no defaults to apply.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class LogicSwitchConfiguration
    {
        public enum FUNCTION
        {
            /// <summary>
            /// Codes 26–29, 31–32 and 34 are unused, and ON_STATE/FROM_STATE pairs step by two from
            /// 6, so state n has ON code 4 + 2n (state 3 gives 10) and FROM code one higher.
            /// </summary>
            DISABLED = 0, ALWAYS_OFF = 1, ALWAYS_ON = 2, MODE0 = 3, MODE1 = 4, MODE2 = 5, ON_STATE1 = 6, FROM_STATE1 = 7, ON_STATE2 = 8, FROM_STATE2 = 9,
            ON_STATE3 = 10, FROM_STATE3 = 11, ON_STATE4 = 12, FROM_STATE4 = 13, ON_STATE5 = 14, FROM_STATE5 = 15,
            ON_STATE6 = 16, FROM_STATE6 = 17, ON_STATE7 = 18, FROM_STATE7 = 19, ON_STATE8 = 20, FROM_STATE8 = 21,
            ON_STATE9 = 22, FROM_STATE9 = 23, ON_STATE10 = 24, FROM_STATE10 = 25, RC_CHAN = 30, RC_CHAN_TOGGLE = 33, SWITCH = 35, MOTOR_DETECTION = 36
        }

        /// <summary>
        /// 6 bytes, made of 1 for activation, 1 for rcchannel and 2 for each of the two range
        /// bounds.
        /// </summary>
        public const int SIZE = 6;

        /// <summary>
        /// Stored as a plain int, and nothing in this class ties it to the FUNCTION values.
        /// </summary>
        public int activation;
        public int rcchannel;
        /// <summary>
        /// The range bounds take two bytes each in the buffer, unlike the one-byte activation and
        /// channel fields.
        /// </summary>
        public int rcchannel_range_from;
        public int rcchannel_range_to;

        // default constructor
        public LogicSwitchConfiguration()
        {

        }

        // constructor over a buffer
        public LogicSwitchConfiguration(byte[] buffer)
        {
            // size check
            if (buffer.Length != getSize())
            {
                // Only an array of exactly 6 bytes is accepted here.
                throw new Exception("messagesize(" + getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)");
            }

            // convert
            fromBuffer(buffer, 0);

        }

        // copy constructor
        public LogicSwitchConfiguration(LogicSwitchConfiguration obj)
        {
            activation = obj.activation;
            rcchannel = obj.rcchannel;
            rcchannel_range_from = obj.rcchannel_range_from;
            rcchannel_range_to = obj.rcchannel_range_to;
            
        }

        // total message size
        public int getSize()
        {
            return SIZE;
        }

        // get message type
        public string getName()
        {
            return "LogicSwitchConfiguration";
        }

        // deserialize from buffer
        public void fromBuffer(byte[] buffer, int position)
        {
            // size check
            if (position + getSize() > buffer.Length)
            {
                // In an 8-byte buffer, position 2 is the last offset that passes (2 + 6 = 8).
                throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize().ToString() + " bytes)");
            }

            activation = NumberConvert.getUInt8(buffer, position);
            position++;
            rcchannel = NumberConvert.getUInt8(buffer, position);
            position++;
            // position advances by 2 after each 16-bit read, so the bounds start at offsets +2 and
            // +4 from the message start.
            rcchannel_range_from = NumberConvert.getUInt16(buffer, position);
            position += 2;
            rcchannel_range_to = NumberConvert.getUInt16(buffer, position);
            position += 2;
            
        }

        // serialize to buffer
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            buffer.AddRange(NumberConvert.toBufferUInt8(activation));
            buffer.AddRange(NumberConvert.toBufferUInt8(rcchannel));
            // Uses the same order and widths as fromBuffer, so changing one means changing the
            // other and SIZE.
            buffer.AddRange(NumberConvert.toBufferUInt16(rcchannel_range_from));
            buffer.AddRange(NumberConvert.toBufferUInt16(rcchannel_range_to));
            

            return buffer.ToArray();
        }

        // check for equality
        public bool Equals(LogicSwitchConfiguration obj)
        {
            // True only when all four fields match by value.
            if (activation.Equals(obj.activation) && rcchannel.Equals(obj.rcchannel) && rcchannel_range_from.Equals(obj.rcchannel_range_from) && rcchannel_range_to.Equals(obj.rcchannel_range_to)) 
            {
                return true;
            }
            return false;
        }

        public void setDefaultValues()
        {
            // Always throws, because this message has no defaults to fall back to.
            throw new Exception("No default values available for this message");
        }
    }
}
