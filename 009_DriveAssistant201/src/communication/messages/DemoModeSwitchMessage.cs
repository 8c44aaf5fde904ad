/*
 * Wraps a single one-byte command value and converts it to and from a one-byte buffer, using the
 * same parse, serialize and compare pattern as the other message classes in this namespace.
 * SETDEMOMODE is a byte code kept with the class.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class DemoModeSwitchMessage
    {
        /// <summary>
        /// Only the command byte is encoded, so the array constructor accepts a buffer of exactly
        /// one byte and nothing else.
        /// </summary>
        public const int SIZE = 1;

        public static byte SETDEMOMODE = 30;

        public int command;

        public DemoModeSwitchMessage()
        {
        }

        public DemoModeSwitchMessage(byte[] buffer)
        {
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            fromBuffer(buffer,0);
        }

        public DemoModeSwitchMessage(DemoModeSwitchMessage obj)
        {
            command = obj.command;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "DemoModeSwitchMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            // command is taken through the unsigned 8-bit reader from the single byte at position.
            command = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
            position += 1;

        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(command));

            return buffer.ToArray();
        }

        public bool Equals(DemoModeSwitchMessage obj)
        {
            if (command.Equals(obj.command))
            { return true; }
            return false;
        }


        /// <summary>
        /// Always throws, so callers cannot use it to fill this message with preset values.
        /// </summary>
        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
