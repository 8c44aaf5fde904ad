/*
 * Holds a device text message of 1002 bytes: a 2-byte configsize field followed by a 1000-byte
 * config block. Instances are created empty, parsed from a buffer of exactly that size, or copied
 * from another instance. fromBuffer and getBuffer handle the fields in the same order, so each
 * reverses the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class DeviceTextMessage
    {
        /// <summary>
        /// SIZE is the 2-byte configsize field plus CONFIG_SIZE, so 2 + 1000 = 1002.
        /// </summary>
        public const int SIZE = 1002;
        public const int CONFIG_SIZE = 1000;

        public static byte GETDEVICETEXT = 100;
        public static byte SETDEVICETEXT = 101;

        public int configsize = 0;
        public byte[] config = new byte[CONFIG_SIZE];

        public DeviceTextMessage()
        {
        }

        public DeviceTextMessage(byte[] buffer)
        {
            // The size must match exactly here, so a 1003-byte buffer throws, while fromBuffer
            // accepts a longer buffer.
            if (buffer.Length != this.getSize())
                throw new Exception("messagesize(" + this.getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)");
            this.fromBuffer(buffer, 0);
        }

        public DeviceTextMessage(DeviceTextMessage obj)
        {
            this.configsize = obj.configsize;
            // Cloning keeps the copy from sharing its config bytes with obj.
            this.config = obj.config == null ? null : (byte[])obj.config.Clone();
        }


        public int getSize()
        {
            return SIZE;
        }
        public string getName()
        {
            return "DeviceTextMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Example: a 1010-byte buffer at position 9 needs 9 + 1002 = 1011 bytes, so it throws.
            if (position + this.getSize() > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + this.getSize().ToString() + " bytes)");

            // Fields are read in the same order getBuffer writes them.
            this.configsize = NumberConvert.getUInt16(buffer, position);
            position += 2;

            this.config = NumberConvert.getBuffer(buffer, position, CONFIG_SIZE);
            position += CONFIG_SIZE;

        }
        public byte[] getBuffer()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(NumberConvert.toBufferUInt16(this.configsize));
            bytes.AddRange(NumberConvert.toBuffer(this.config, CONFIG_SIZE));

            return bytes.ToArray();
        }

        public bool Equals(DeviceTextMessage obj)
        {
            // config is compared element by element, not by reference.
            if (this.configsize.Equals(obj.configsize)
                && StructuralComparisons.StructuralEqualityComparer.Equals(this.config, obj.config))
                return true;
            return false;
        }

        public void setDefaultValues()
        {
            // Calling this always throws.
            throw new Exception("No default values available for this message");
        }
    }
}
