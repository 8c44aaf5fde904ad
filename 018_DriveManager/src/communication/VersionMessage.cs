/*
 * Decodes and encodes the 32-byte version record that DeviceDetection expects as the payload of a
 * GETVERSION reply. The record holds a device number, hardware and bootloader major/minor values,
 * a serial number, eight option bytes, major/minor/patch values and timestamp fields from year to
 * minute. fromBuffer and getBuffer walk the fields in the same order. The copy constructor gives
 * the new instance its own options array, and Equals compares every field, including each of the
 * eight options.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Launcher.Communication;

namespace DriveManager.communication
{
    public class VersionMessage
    {
        /// <summary>
        /// Sum of the field widths in read order: device 4, hardware and bootloader bytes 4,
        /// serialnumber 4, options 8, major/minor/patch/year at 2 each = 8, month/day/hour/minute
        /// 4; the total is 32.
        /// </summary>
        public const int SIZE = 4 + 1 * 4 + 4 + (1 * 8) + (2 * 4) + (1 * 4);

        public static byte GETVERSION = 1;

        /// <summary>
        /// Stored as long, which holds the full unsigned 32-bit range read by getUInt32.
        /// </summary>
        public long device;
        public int hardware_major;
        public int hardware_minor;
        public int bootloader_major;
        public int bootloader_minor;
        public long serialnumber;
        public int major;
        public int minor;
        public int patch;
        public int timestamp_year;
        public int timestamp_month;
        public int timestamp_day;
        public int timestamp_hour;
        public int timestamp_minute;
        /// <summary>
        /// Starts as eight zeros; fromBuffer replaces the whole array with the one returned by
        /// getUInt8Array.
        /// </summary>
        public int[] options = new int[8];

        ///// Message Methoden zum speichern und vergleichen

        public VersionMessage()
        {
        }

        public VersionMessage(byte[] buffer)
        {
            // Only an exact 32-byte array is accepted, and DeviceDetection passes the reply
            // payload here as is.
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");

            fromBuffer(buffer, 0);
        }

        public VersionMessage(VersionMessage obj)
        {
            device = obj.device;
            hardware_major = obj.hardware_major;
            hardware_minor = obj.hardware_minor;
            bootloader_major = obj.bootloader_major;
            bootloader_minor = obj.bootloader_minor;
            serialnumber = obj.serialnumber;
            // A new array rather than a shared reference, so changing one instance's options
            // leaves the other untouched; obj.options must have at least eight entries.
            options = new int[8];
            options[0] = obj.options[0];
            options[1] = obj.options[1];
            options[2] = obj.options[2];
            options[3] = obj.options[3];
            options[4] = obj.options[4];
            options[5] = obj.options[5];
            options[6] = obj.options[6];
            options[7] = obj.options[7];
            major = obj.major;
            minor = obj.minor;
            patch = obj.patch;
            timestamp_year = obj.timestamp_year;
            timestamp_month = obj.timestamp_month;
            timestamp_day = obj.timestamp_day;
            timestamp_hour = obj.timestamp_hour;
            timestamp_minute = obj.timestamp_minute;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "VersionMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");

            // Offsets within the record: device 0–3, hardware 4–5, bootloader 6–7, serialnumber
            // 8–11, options 12–19, major 20–21, minor 22–23, patch 24–25, year 26–27, month 28,
            // day 29, hour 30, minute 31.
            device = NumberConvert.getUInt32(buffer, position); position += 4;
            hardware_major = NumberConvert.getUInt8(buffer, position); position += 1;
            hardware_minor = NumberConvert.getUInt8(buffer, position); position += 1;
            bootloader_major = NumberConvert.getUInt8(buffer, position); position += 1;
            bootloader_minor = NumberConvert.getUInt8(buffer, position); position += 1;
            serialnumber = NumberConvert.getUInt32(buffer, position); position += 4;
            options = NumberConvert.getUInt8Array(buffer, position, 8); position += 8;
            major = NumberConvert.getUInt16(buffer, position); position += 2;
            minor = NumberConvert.getUInt16(buffer, position); position += 2;
            patch = NumberConvert.getUInt16(buffer, position); position += 2;
            timestamp_year = NumberConvert.getUInt16(buffer, position); position += 2;
            timestamp_month = NumberConvert.getUInt8(buffer, position); position += 1;
            timestamp_day = NumberConvert.getUInt8(buffer, position); position += 1;
            timestamp_hour = NumberConvert.getUInt8(buffer, position); position += 1;
            timestamp_minute = NumberConvert.getUInt8(buffer, position); position += 1;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            // Append order mirrors fromBuffer exactly, so any change to the layout has to be made
            // in both methods and in SIZE.
            buffer.AddRange(NumberConvert.toBufferUInt32(device));
            buffer.AddRange(NumberConvert.toBufferUInt8(hardware_major));
            buffer.AddRange(NumberConvert.toBufferUInt8(hardware_minor));
            buffer.AddRange(NumberConvert.toBufferUInt8(bootloader_major));
            buffer.AddRange(NumberConvert.toBufferUInt8(bootloader_minor));
            buffer.AddRange(NumberConvert.toBufferUInt32(serialnumber));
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

        public bool Equals(VersionMessage obj)
        {
            // Options are compared index by index from 0 to 7; an options array shorter than eight
            // on either side, or a null argument, throws.
            if (device.Equals(obj.device)
                && hardware_major.Equals(obj.hardware_major)
                && hardware_minor.Equals(obj.hardware_minor)
                && bootloader_major.Equals(obj.bootloader_major)
                && bootloader_minor.Equals(obj.bootloader_minor)
                && serialnumber.Equals(obj.serialnumber)
                && options[0].Equals(obj.options[0])
                && options[1].Equals(obj.options[1])
                && options[2].Equals(obj.options[2])
                && options[3].Equals(obj.options[3])
                && options[4].Equals(obj.options[4])
                && options[5].Equals(obj.options[5])
                && options[6].Equals(obj.options[6])
                && options[7].Equals(obj.options[7])
                && major.Equals(obj.major)
                && minor.Equals(obj.minor)
                && patch.Equals(obj.patch)
                && timestamp_year.Equals(obj.timestamp_year)
                && timestamp_month.Equals(obj.timestamp_month)
                && timestamp_day.Equals(obj.timestamp_day)
                && timestamp_hour.Equals(obj.timestamp_hour)
                && timestamp_minute.Equals(obj.timestamp_minute))
                return true;

            return false;
        }

        /// <summary>
        /// Every call throws, so values come only from a constructor, fromBuffer or direct
        /// assignment.
        /// </summary>
        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
