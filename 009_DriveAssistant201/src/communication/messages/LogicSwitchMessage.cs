/*
 * Carries a switch identifier and a value, each one unsigned byte, as a two-byte body, with
 * SETLOGICSWITCH kept as its byte code. fromBuffer and getBuffer read and write switchid first,
 * then value.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class LogicSwitchMessage
    {
        /// <summary>
        /// switchid 1 byte + value 1 byte = 2.
        /// </summary>
        public const int SIZE = 2;

        public static byte SETLOGICSWITCH = 151;

        public int switchid;
        public int value;

        public LogicSwitchMessage()
        {
        }

        public LogicSwitchMessage(byte[] buffer)
        {
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            fromBuffer(buffer,0);
        }

        public LogicSwitchMessage(LogicSwitchMessage obj)
        {
            switchid = obj.switchid;
            value = obj.value;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "LogicSwitchMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            // switchid comes from position and value from position + 1; a buffer of length 5
            // accepts positions 0 through 3, and position 4 throws because 4 + 2 > 5.
            switchid = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
            position += 1;
            value = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
            position += 1;

        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(switchid));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(value));

            return buffer.ToArray();
        }

        public bool Equals(LogicSwitchMessage obj)
        {
            // Both bytes must match, so the same value on a different switchid compares unequal.
            if (switchid.Equals(obj.switchid) &&
                value.Equals(obj.value))
            { return true; }
            return false;
        }


        /// <summary>
        /// Always throws; a switch message has no preset values here.
        /// </summary>
        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
