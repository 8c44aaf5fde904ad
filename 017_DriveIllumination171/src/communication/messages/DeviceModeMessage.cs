/*
 * Carries one mode byte. fromBuffer reads it from an offset into a larger buffer, getBuffer writes
 * it back, and the byte constructor accepts only a one-byte array. The static byte constants sit
 * outside the encoding, because getBuffer writes only mode.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
	public class DeviceModeMessage : IMessageData
	{
		public const int SIZE = 1;
		
        public static byte GETDEVICEMODE = 0;
        public static byte START_BOOTLOADER = 2;
        public static byte RESTART_APPLICATION = 18;
        
		/// <summary>
		/// Held in an int but read and written as a single byte through the UInt8 helpers of
		/// NumberConvert.
		/// </summary>
		public int mode;
		
        
		public DeviceModeMessage() 
		{
		
		}

		public DeviceModeMessage(byte[] buffer) 
		{
			if(buffer.Length != getSize())
			{
				throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
			}
			fromBuffer(buffer, 0);
		}
		
		public DeviceModeMessage(DeviceModeMessage obj) 
		{
            mode = obj.mode;
		}
		
		public int getSize() { return SIZE; }
		
		public string getName() { return "DeviceModeMessage"; }
		
		/// <summary>
		/// Example: a 1-byte buffer passes at position 0 but throws at position 1, since 1 + 1 &gt;
		/// 1.
		/// </summary>
		public void fromBuffer(byte[] buffer, int position)
		{
			if(position + getSize() > buffer.Length)
			{
				throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize() + " bytes)");
			}
			mode = NumberConvert.getUInt8(buffer, position);
			position += 1;
		}
		
		public byte[] getBuffer()
		{
			List<byte> bytes = new List<byte>();
			bytes.AddRange(NumberConvert.toBufferUInt8(mode));
			return bytes.ToArray();
		}
		
		public bool Equals(DeviceModeMessage obj) 
		{
			if( mode.Equals(obj.mode))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Always throws, so there is no default mode to fall back on.
		/// </summary>
		public void setDefaultValues()
		{
			throw new Exception("No default values available for this message");
		}
	}
}
