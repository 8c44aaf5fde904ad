/*
 * Wraps a single two-byte overrun_count as a message payload. fromBuffer decodes it and getBuffer
 * encodes it through NumberConvert, and the byte constructor accepts only a two-byte array.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
	public class DebugMessage : IMessageData
	{
		public const int SIZE = 2;
		
        /// <summary>
        /// Command byte for this message; it is not part of the two encoded bytes.
        /// </summary>
        public static byte DEBUGMESSAGE = 254;
        
		public int overrun_count;
		
        
		public DebugMessage() 
		{
		
		}

		public DebugMessage(byte[] buffer) 
		{
			if(buffer.Length != getSize())
			{
				throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
			}
			fromBuffer(buffer, 0);
		}
		
		public DebugMessage(DebugMessage obj) 
		{
            overrun_count = obj.overrun_count;
		}
		
		public int getSize() { return SIZE; }
		
		public string getName() { return "DebugMessage"; }
		
		public void fromBuffer(byte[] buffer, int position)
		{
			if(position + getSize() > buffer.Length)
			{
				throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize() + " bytes)");
			}
			overrun_count = NumberConvert.getUInt16(buffer, position);
			position += 2;
		}
		
		public byte[] getBuffer()
		{
			List<byte> bytes = new List<byte>();
			bytes.AddRange(NumberConvert.toBufferUInt16(overrun_count));
			return bytes.ToArray();
		}
		
		/// <summary>
		/// obj is dereferenced directly, so passing null raises a NullReferenceException.
		/// </summary>
		public bool Equals(DebugMessage obj) 
		{
			if( overrun_count.Equals(obj.overrun_count))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Always throws, so a new instance keeps overrun_count at zero until the caller sets it.
		/// </summary>
		public void setDefaultValues()
		{
			throw new Exception("No default values available for this message");
		}
	}
}
