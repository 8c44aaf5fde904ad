/*
 * Decodes and encodes a 32-byte version report. It covers device identity, hardware and bootloader
 * revisions, a serial number, eight option bytes, a three-part firmware version and a build
 * timestamp. fromBuffer reads the fields with a running offset, and getBuffer writes them in the
 * same sequence. The copy constructor and Equals walk every field, including each option entry.
 * setDefaultValues offers no defaults, so an instance is filled from received bytes or field by
 * field.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
	public class VersionMessage : IMessageData
	{
		/// <summary>
		/// Sum of the field widths: 4 + 4 * 1 + 4 + 8 + 4 * 2 + 4 * 1 = 32. Adding or resizing a
		/// field means changing this constant, fromBuffer and getBuffer together.
		/// </summary>
		public const int SIZE = 32;
		
        /// <summary>
        /// Command byte for this request; getBuffer does not include it.
        /// </summary>
        public static byte GETVERSION = 1;
        
		/// <summary>
		/// Held in a long because an unsigned 32-bit value can exceed the range of int; the same
		/// applies to serialnumber.
		/// </summary>
		public long device;
		public int hardware_major;
		public int hardware_minor;
		public int bootloader_major;
		public int bootloader_minor;
		public long serialnumber;
		/// <summary>
		/// Eight one-byte options. fromBuffer replaces this array with the one returned by
		/// getUInt8Array, while Equals and the copy constructor index 0 to 7, so the array must
		/// keep at least eight entries.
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
		
        
		public VersionMessage() 
		{
		
		}

		public VersionMessage(byte[] buffer) 
		{
			if(buffer.Length != getSize())
			{
				throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
			}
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
            // A fresh array keeps the copy independent of obj.options.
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
		
		public int getSize() { return SIZE; }
		
		public string getName() { return "VersionMessage"; }
		
		public void fromBuffer(byte[] buffer, int position)
		{
			if(position + getSize() > buffer.Length)
			{
				throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize() + " bytes)");
			}
			// Offsets from position: device at 0, hardware at 4 and 5, bootloader at 6 and 7,
			// serialnumber at 8, options at 12 to 19, major at 20, minor at 22, patch at 24 and
			// timestamp_year at 26, then month, day, hour and minute at 28 to 31.
			device = NumberConvert.getUInt32(buffer, position);
			position += 4;
			hardware_major = NumberConvert.getUInt8(buffer, position);
			position += 1;
			hardware_minor = NumberConvert.getUInt8(buffer, position);
			position += 1;
			bootloader_major = NumberConvert.getUInt8(buffer, position);
			position += 1;
			bootloader_minor = NumberConvert.getUInt8(buffer, position);
			position += 1;
			serialnumber = NumberConvert.getUInt32(buffer, position);
			position += 4;
			options = NumberConvert.getUInt8Array(buffer, position, 8);
			position += 8;
			major = NumberConvert.getUInt16(buffer, position);
			position += 2;
			minor = NumberConvert.getUInt16(buffer, position);
			position += 2;
			patch = NumberConvert.getUInt16(buffer, position);
			position += 2;
			timestamp_year = NumberConvert.getUInt16(buffer, position);
			position += 2;
			timestamp_month = NumberConvert.getUInt8(buffer, position);
			position += 1;
			timestamp_day = NumberConvert.getUInt8(buffer, position);
			position += 1;
			timestamp_hour = NumberConvert.getUInt8(buffer, position);
			position += 1;
			timestamp_minute = NumberConvert.getUInt8(buffer, position);
			position += 1;
		}
		
		public byte[] getBuffer()
		{
			List<byte> bytes = new List<byte>();
			bytes.AddRange(NumberConvert.toBufferUInt32(device));
			bytes.AddRange(NumberConvert.toBufferUInt8(hardware_major));
			bytes.AddRange(NumberConvert.toBufferUInt8(hardware_minor));
			bytes.AddRange(NumberConvert.toBufferUInt8(bootloader_major));
			bytes.AddRange(NumberConvert.toBufferUInt8(bootloader_minor));
			bytes.AddRange(NumberConvert.toBufferUInt32(serialnumber));
			// The options go out in one call on the whole array, matching the single getUInt8Array
			// read in fromBuffer.
			bytes.AddRange(NumberConvert.toBufferUInt8(options));
			bytes.AddRange(NumberConvert.toBufferUInt16(major));
			bytes.AddRange(NumberConvert.toBufferUInt16(minor));
			bytes.AddRange(NumberConvert.toBufferUInt16(patch));
			bytes.AddRange(NumberConvert.toBufferUInt16(timestamp_year));
			bytes.AddRange(NumberConvert.toBufferUInt8(timestamp_month));
			bytes.AddRange(NumberConvert.toBufferUInt8(timestamp_day));
			bytes.AddRange(NumberConvert.toBufferUInt8(timestamp_hour));
			bytes.AddRange(NumberConvert.toBufferUInt8(timestamp_minute));
			return bytes.ToArray();
		}
		
		/// <summary>
		/// Compares options entry by entry rather than by array reference; obj must be non-null.
		/// </summary>
		public bool Equals(VersionMessage obj) 
		{
			if( device.Equals(obj.device) && 
				hardware_major.Equals(obj.hardware_major) && 
				hardware_minor.Equals(obj.hardware_minor) && 
				bootloader_major.Equals(obj.bootloader_major) && 
				bootloader_minor.Equals(obj.bootloader_minor) && 
				serialnumber.Equals(obj.serialnumber) && 
				options[0].Equals(obj.options[0]) && 
				options[1].Equals(obj.options[1]) && 
				options[2].Equals(obj.options[2]) && 
				options[3].Equals(obj.options[3]) && 
				options[4].Equals(obj.options[4]) && 
				options[5].Equals(obj.options[5]) && 
				options[6].Equals(obj.options[6]) && 
				options[7].Equals(obj.options[7]) && 
				major.Equals(obj.major) && 
				minor.Equals(obj.minor) && 
				patch.Equals(obj.patch) && 
				timestamp_year.Equals(obj.timestamp_year) && 
				timestamp_month.Equals(obj.timestamp_month) && 
				timestamp_day.Equals(obj.timestamp_day) && 
				timestamp_hour.Equals(obj.timestamp_hour) && 
				timestamp_minute.Equals(obj.timestamp_minute)  )
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Always throws; a new instance has zero in every scalar field and eight zero options.
		/// </summary>
		public void setDefaultValues()
		{
			throw new Exception("No default values available for this message");
		}
	}
}
