/*
 * Holds a one-byte device mode and converts it to and from its wire form. The byte-array
 * constructor or fromBuffer reads the byte at a given offset through NumberConvert, and getBuffer
 * writes it back the same way. No member of this class reads the three static byte values.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    /// <summary>
    /// DeviceModeMessage
    /// </summary>
    public class DeviceModeMessage
    {
        public const int SIZE = 1;
        public int mode;

        public static byte GETDEVICEMODE = 0x00;
        public static byte START_BOOTLOADER = 0x02;
        public static byte RESTART_APPLICATION = 0x12;

        // Konstruktor
        public DeviceModeMessage()
        {
        }
        public DeviceModeMessage(byte[] buffer)
        {
            // The whole array must be exactly SIZE (1) bytes, so a 2-byte array throws here even
            // though fromBuffer alone would accept it.
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }
        public DeviceModeMessage(DeviceModeMessage obj)
        {
            this.mode = obj.mode;
        }

        // Grˆﬂe auslesen
        public int getSize()
        {
            return SIZE;
        }

        // Namen auslesen
        public string getName()
        {
            return "DeviceModeMessage";
        }

        // Nachricht füllen
        public void fromBuffer(byte[] buffer, int position)
        {
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            // mode is kept as an int but read and written as an unsigned 8-bit value, so only 0 to
            // 255 fit the field.
            mode = NumberConvert.getUInt8(buffer, position); position += 1;

        }

        // Buffer auslesen
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            buffer.AddRange(NumberConvert.toBufferUInt8(mode));


            return buffer.ToArray();
        }

        // Vergleich
        public bool Equals(DeviceModeMessage obj)
        {
            // Only mode is compared, and obj must not be null because its field is read directly.
            if (mode.Equals(obj.mode))
            {
                return true;
            }

            return false;
        }

        // Default-Werte
        public void setDefaultValues()
        {
            // Always throws, so this message cannot be reset to defaults.
            throw new Exception("No default values available for this message");
        }

    }
}
