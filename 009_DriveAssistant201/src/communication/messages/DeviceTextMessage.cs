/*
 * Holds a two-byte count followed by a fixed 1000-byte raw area, 1002 bytes in all. fromBuffer and
 * getBuffer always move the full CONFIG_SIZE area, so configsize is carried as a separate value
 * and is not used to size the transfer here. GETDEVICETEXT and SETDEVICETEXT are byte codes kept
 * with the layout.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class DeviceTextMessage
    {
        /// <summary>
        /// 2 bytes of configsize plus CONFIG_SIZE (1000) bytes of config = 1002.
        /// </summary>
        public const int SIZE = 1002;

        public static byte GETDEVICETEXT = 100;
        public static byte SETDEVICETEXT = 101;

        public const int CONFIG_SIZE = 1000;

        public int configsize;
        public byte[] config = new byte[CONFIG_SIZE];

        public DeviceTextMessage()
        {
        }

        public DeviceTextMessage(byte[] buffer)
        {
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            fromBuffer(buffer,0);
        }

        public DeviceTextMessage(DeviceTextMessage obj)
        {
            configsize = obj.configsize;
            // The array is cloned so the copy and the source do not share mutable bytes; a null
            // source array stays null.
            config = obj.config == null ? null : (byte[])obj.config.Clone();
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
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            configsize = Launcher.Communication.NumberConvert.getUInt16(buffer, position);
            position += 2;
            // The config reference is replaced by the array returned from NumberConvert.getBuffer
            // rather than filled in place.
            config = Launcher.Communication.NumberConvert.getBuffer(buffer, position, CONFIG_SIZE);
            position += CONFIG_SIZE;

        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt16(configsize));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBuffer(config,CONFIG_SIZE));

            return buffer.ToArray();
        }

        public bool Equals(DeviceTextMessage obj)
        {
            // StructuralEqualityComparer compares the arrays element by element instead of by
            // reference, so two separately built messages holding the same bytes compare equal.
            if (configsize.Equals(obj.configsize) &&
                System.Collections.StructuralComparisons.StructuralEqualityComparer.Equals(config, obj.config))
            { return true; }
            return false;
        }


        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
