/*
 * Holds a device's version record and maps it to and from a fixed 32-byte layout. The layout holds
 * a device identifier, hardware and bootloader versions, a serial number, eight option bytes, a
 * three-part version and a time stamp of year, month, day, hour and minute. fromBuffer walks the
 * fields in declaration order with a running offset, and getBuffer appends them in that same order
 * with matching widths, so the two must be edited together. The byte-array constructor requires
 * exactly 32 bytes, and the copy constructor gives the copy its own options array.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    /// <summary>
    /// VersionMessage
    /// </summary>
    public class VersionMessage
    {
        /// <summary>
        /// The sum of the field widths: 4+1+1+1+1+4+8+2+2+2+2+1+1+1+1 = 32.
        /// </summary>
        public const int SIZE = 32;
        /// <summary>
        /// device and serialnumber are long because they hold unsigned 32-bit values, which can
        /// exceed the range of int.
        /// </summary>
        public long device;
        public int hardware_major;
        public int hardware_minor;
        public int bootloader_major;
        public int bootloader_minor;
        public long serialnumber;
        /// <summary>
        /// Eight entries, one per option byte. Equals and the copy constructor index 0 to 7.
        /// </summary>
        public int[] options = new int[8];
        public int major;
        public int minor;
        public int patch;
        public int timestamp_year;
        public int timestamp_month;
        public int timestamp_day;
        public int timestamp_hour;
        public int timestamp_minute;

        /// <summary>
        /// No member of this class reads this value.
        /// </summary>
        public static byte GETVERSION = 0x01;

        // Konstruktor
        public VersionMessage()
        {
        }
        public VersionMessage(byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }
        public VersionMessage(VersionMessage obj)
        {
            this.device = obj.device;
            this.hardware_major = obj.hardware_major;
            this.hardware_minor = obj.hardware_minor;
            this.bootloader_major = obj.bootloader_major;
            this.bootloader_minor = obj.bootloader_minor;
            this.serialnumber = obj.serialnumber;
            // A fresh array, so changing options on the copy does not affect obj.
            this.options = new int[8];
            this.options[0] = obj.options[0];
            this.options[1] = obj.options[1];
            this.options[2] = obj.options[2];
            this.options[3] = obj.options[3];
            this.options[4] = obj.options[4];
            this.options[5] = obj.options[5];
            this.options[6] = obj.options[6];
            this.options[7] = obj.options[7];
            this.major = obj.major;
            this.minor = obj.minor;
            this.patch = obj.patch;
            this.timestamp_year = obj.timestamp_year;
            this.timestamp_month = obj.timestamp_month;
            this.timestamp_day = obj.timestamp_day;
            this.timestamp_hour = obj.timestamp_hour;
            this.timestamp_minute = obj.timestamp_minute;

        }

        // Grˆﬂe auslesen
        public int getSize()
        {
            return SIZE;
        }

        // Namen auslesen
        public string getName()
        {
            return "VersionMessage";
        }

        // Nachricht füllen
        public void fromBuffer(byte[] buffer, int position)
        {
            // Checked once up front. For example, position 8 in a 40-byte buffer passes (8+32=40),
            // while position 9 throws.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            // Offsets past position are device 0-3, hardware 4-5, bootloader 6-7 and serial 8-11.
            device = NumberConvert.getUInt32(buffer, position); position += 4;
            hardware_major = NumberConvert.getUInt8(buffer, position); position += 1;
            hardware_minor = NumberConvert.getUInt8(buffer, position); position += 1;
            bootloader_major = NumberConvert.getUInt8(buffer, position); position += 1;
            bootloader_minor = NumberConvert.getUInt8(buffer, position); position += 1;
            serialnumber = NumberConvert.getUInt32(buffer, position); position += 4;
            // Replaces the options field with the array NumberConvert returns for the eight bytes
            // at offsets 12 to 19.
            options = NumberConvert.getUInt8Array(buffer, position, 8); position += 8;
            // major, minor, patch and the year take two bytes each at offsets 20 to 27, and month,
            // day, hour and minute follow at offsets 28 to 31.
            major = NumberConvert.getUInt16(buffer, position); position += 2;
            minor = NumberConvert.getUInt16(buffer, position); position += 2;
            patch = NumberConvert.getUInt16(buffer, position); position += 2;
            timestamp_year = NumberConvert.getUInt16(buffer, position); position += 2;
            timestamp_month = NumberConvert.getUInt8(buffer, position); position += 1;
            timestamp_day = NumberConvert.getUInt8(buffer, position); position += 1;
            timestamp_hour = NumberConvert.getUInt8(buffer, position); position += 1;
            timestamp_minute = NumberConvert.getUInt8(buffer, position); position += 1;
        }

        // Buffer auslesen
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            // Must mirror fromBuffer field for field. A changed width or order here shifts every
            // later field when the bytes are read back with fromBuffer.
            buffer.AddRange(NumberConvert.toBufferUInt32(device));
            buffer.AddRange(NumberConvert.toBufferUInt8(hardware_major));
            buffer.AddRange(NumberConvert.toBufferUInt8(hardware_minor));
            buffer.AddRange(NumberConvert.toBufferUInt8(bootloader_major));
            buffer.AddRange(NumberConvert.toBufferUInt8(bootloader_minor));
            buffer.AddRange(NumberConvert.toBufferUInt32(serialnumber));
            // Writes the options array in one call, between serialnumber and major, to match bytes
            // 12 to 19 of the layout.
            buffer.AddRange(NumberConvert.toBufferUInt8(options));
            buffer.AddRange(NumberConvert.toBufferUInt16(major));
            buffer.AddRange(NumberConvert.toBufferUInt16(minor));
            buffer.AddRange(NumberConvert.toBufferUInt16(patch));
            buffer.AddRange(NumberConvert.toBufferUInt16(timestamp_year));
            buffer.AddRange(NumberConvert.toBufferUInt8(timestamp_month));
            buffer.AddRange(NumberConvert.toBufferUInt8(timestamp_day));
            buffer.AddRange(NumberConvert.toBufferUInt8(timestamp_hour));
            buffer.AddRange(NumberConvert.toBufferUInt8(timestamp_minute));

            return buffer.ToArray();
        }

        // Vergleich
        public bool Equals(VersionMessage obj)
        {
            // Compares all scalar fields and each of the eight option entries by value rather than
            // the array references. obj must not be null.
            if (device.Equals(obj.device) && hardware_major.Equals(obj.hardware_major) && hardware_minor.Equals(obj.hardware_minor) && bootloader_major.Equals(obj.bootloader_major) && bootloader_minor.Equals(obj.bootloader_minor) && serialnumber.Equals(obj.serialnumber) && options[0].Equals(obj.options[0]) && options[1].Equals(obj.options[1]) && options[2].Equals(obj.options[2]) && options[3].Equals(obj.options[3]) && options[4].Equals(obj.options[4]) && options[5].Equals(obj.options[5]) && options[6].Equals(obj.options[6]) && options[7].Equals(obj.options[7]) && major.Equals(obj.major) && minor.Equals(obj.minor) && patch.Equals(obj.patch) && timestamp_year.Equals(obj.timestamp_year) && timestamp_month.Equals(obj.timestamp_month) && timestamp_day.Equals(obj.timestamp_day) && timestamp_hour.Equals(obj.timestamp_hour) && timestamp_minute.Equals(obj.timestamp_minute))
            {
                return true;
            }

            return false;
        }

        // Default-Werte
        public void setDefaultValues()
        {
            // Always throws, so callers must fill the fields from a buffer or set them directly.
            throw new Exception("No default values available for this message");
        }

    }
}
