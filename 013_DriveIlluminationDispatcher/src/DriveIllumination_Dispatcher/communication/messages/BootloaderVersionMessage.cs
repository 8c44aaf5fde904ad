/*
 * A 32-byte reply carrying the device id, the hardware and bootloader versions, a serial number,
 * eight option bytes, a firmware major, minor and patch, and a build timestamp. fromBuffer reads
 * the fields at fixed offsets through NumberConvert, and getBuffer appends them in the same order.
 * The copy constructor and Equals work field by field, and they treat options as exactly eight
 * entries. GETVERSION is its command code.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveIllumination_Dispatcher.communication.messages
{
	public class BootloaderVersionMessage
	{
		/// <summary>
		/// This is stored as long, which holds any unsigned 32-bit value without a sign change.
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
		/// This starts with 8 entries, but fromBuffer replaces the array with the one returned by
		/// NumberConvert.
		/// </summary>
		public int[] options = new int[8];
	
    		public BootloaderVersionMessage()
    		{
    		}
    		
    		public BootloaderVersionMessage(byte[] buffer)
    		{
    			// The buffer must be exactly 32 bytes.
    			if(buffer.Length != getSize()) throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
    
    			fromBuffer(buffer, 0);
    		}
    		
    		public BootloaderVersionMessage(BootloaderVersionMessage obj)
    		{
    			device=obj.device;
    			hardware_major=obj.hardware_major;
    			hardware_minor=obj.hardware_minor;
    			bootloader_major=obj.bootloader_major;
    			bootloader_minor=obj.bootloader_minor;
    			serialnumber=obj.serialnumber;
    			// A new array is made, so the copy does not share options with obj. Indices 0 to 7
    			// are read, so obj.options needs at least 8 entries.
    			options=new int[8];
    			options[0]=obj.options[0];
    			options[1]=obj.options[1];
    			options[2]=obj.options[2];
    			options[3]=obj.options[3];
    			options[4]=obj.options[4];
    			options[5]=obj.options[5];
    			options[6]=obj.options[6];
    			options[7]=obj.options[7];
    			major=obj.major;
    			minor=obj.minor;
    			patch=obj.patch;
    			timestamp_year=obj.timestamp_year;
    			timestamp_month=obj.timestamp_month;
    			timestamp_day=obj.timestamp_day;
    			timestamp_hour=obj.timestamp_hour;
    			timestamp_minute=obj.timestamp_minute;
    		}
    		
    		public static int getSize()
    		{
    			return 32;
    		}
    		
    		public void fromBuffer(byte[] buffer, int position)
    		{
    			// For example, position 4 in a 32-byte buffer gives 4 + 32 = 36 > 32, which
    			// throws.
    			if(position + getSize() > buffer.Length) throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
    			
    			// Byte offsets: device 0, hardware_major 4, hardware_minor 5, bootloader_major 6,
    			// bootloader_minor 7, serialnumber 8, options 12 to 19, major 20, minor 22, patch
    			// 24, timestamp_year 26, month 28, day 29, hour 30, minute 31. The field sizes are
    			// 4 + 1 + 1 + 1 + 1 + 4 + 8 + 2 + 2 + 2 + 2 + 1 + 1 + 1 + 1, which gives 32.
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
    			// Eight bytes are read here, which take up offsets 12 to 19.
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
    			List<byte> buffer = new List<byte>();
    			
    			// The order must match fromBuffer exactly, because the fields are found by offset
    			// alone.
    			buffer.AddRange(NumberConvert.toBufferUInt32(device));
    			buffer.AddRange(NumberConvert.toBufferUInt8(hardware_major));
    			buffer.AddRange(NumberConvert.toBufferUInt8(hardware_minor));
    			buffer.AddRange(NumberConvert.toBufferUInt8(bootloader_major));
    			buffer.AddRange(NumberConvert.toBufferUInt8(bootloader_minor));
    			buffer.AddRange(NumberConvert.toBufferUInt32(serialnumber));
    			// The whole options array is appended, so the result is 32 bytes only while
    			// options holds 8 entries.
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
    		
    		public bool Equals(BootloaderVersionMessage obj)
    		{
    			// Options are compared only at indices 0 to 7, so both arrays need at least 8
    			// entries. obj must be non-null.
    			if(device.Equals(obj.device) && hardware_major.Equals(obj.hardware_major) && hardware_minor.Equals(obj.hardware_minor) && bootloader_major.Equals(obj.bootloader_major) && bootloader_minor.Equals(obj.bootloader_minor) && serialnumber.Equals(obj.serialnumber) && options[0].Equals(obj.options[0]) && options[1].Equals(obj.options[1]) && options[2].Equals(obj.options[2]) && options[3].Equals(obj.options[3]) && options[4].Equals(obj.options[4]) && options[5].Equals(obj.options[5]) && options[6].Equals(obj.options[6]) && options[7].Equals(obj.options[7]) && major.Equals(obj.major) && minor.Equals(obj.minor) && patch.Equals(obj.patch) && timestamp_year.Equals(obj.timestamp_year) && timestamp_month.Equals(obj.timestamp_month) && timestamp_day.Equals(obj.timestamp_day) && timestamp_hour.Equals(obj.timestamp_hour) && timestamp_minute.Equals(obj.timestamp_minute)) return true;
    
    			return false;
    		}
	
		public static byte GETVERSION = 1;
	}
}
