/*
 * Stores an activation value and an RC channel number and maps them to a two-byte message, with
 * activation first. The byte-array constructor requires exactly two bytes, fromBuffer reads them
 * from any offset that leaves room for both, and getBuffer writes them back in the same order.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_2_0_1.communication.messages
{
    using Launcher.Communication;

    public class LogicSwitchConfiguration
    {
        public const int SIZE = 1 + 1;

        /// <summary>
        /// Members without an explicit value count up from the one before: DISABLED is 0 and
        /// FROM_STATE4 is 13. RC_CHAN_LOW restarts at 30, so RC_CHAN_TOGGLE_HIGH is 34, and SWITCH
        /// is set to 35; the values 14 to 29 have no name.
        /// </summary>
        public enum FUNCTION { DISABLED, ALWAYS_OFF, ALWAYS_ON, MODE0, MODE1, MODE2,

            ON_STATE1, FROM_STATE1,
            ON_STATE2, FROM_STATE2,
            ON_STATE3, FROM_STATE3,
            ON_STATE4, FROM_STATE4,

            RC_CHAN_LOW = 30, RC_CHAN_MID, RC_CHAN_HIGH, RC_CHAN_TOGGLE_LOW, RC_CHAN_TOGGLE_HIGH,
            
            SWITCH = 35
        };

        /// <summary>
        /// Kept as a plain int read from one byte, so any byte value is held here whether or not it
        /// names a FUNCTION member.
        /// </summary>
        public int activation;
        public int rcchannel;

        public LogicSwitchConfiguration() { }

        public LogicSwitchConfiguration(byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }

        public LogicSwitchConfiguration(LogicSwitchConfiguration obj)
        {
            this.activation = obj.activation;
            this.rcchannel = obj.rcchannel;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "LogicSwitchConfiguration";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Example: position 3 in a 4-byte buffer gives 3 + 2 = 5 > 4 and throws before either
            // field is read.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            this.activation = NumberConvert.getUInt8(buffer, position);
            position += 1;

            this.rcchannel = NumberConvert.getUInt8(buffer, position);
            position += 1;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            buffer.AddRange(NumberConvert.toBufferUInt8(this.activation));

            buffer.AddRange(NumberConvert.toBufferUInt8(this.rcchannel));

            return buffer.ToArray();
        }

        /// <summary>
        /// Compares the two fields one by one; a null argument throws.
        /// </summary>
        public bool Equals(LogicSwitchConfiguration obj)
        {
            if (activation.Equals(obj.activation) && rcchannel.Equals(obj.rcchannel))
            {
                return true;
            }
            return false;
        }

        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
