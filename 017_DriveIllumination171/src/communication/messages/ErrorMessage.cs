/*
 * Decodes and encodes a five-byte error report: a one-byte error_message_id followed by a two-byte
 * error_id and a two-byte error_additional_data. fromBuffer reads at an offset after a bounds
 * check and getBuffer writes the same sequence. The static ERROR value marks the message kind and
 * sits outside the payload.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
	public class ErrorMessage : IMessageData
	{
		/// <summary>
		/// 1 + 2 + 2 = 5 bytes. The first field is a single byte, so the two 16-bit fields start at
		/// offsets 1 and 3.
		/// </summary>
		public const int SIZE = 5;
		
        public static byte ERROR = 9;
        
		public int error_message_id;
		public int error_id;
		public int error_additional_data;
		
        
		public ErrorMessage() 
		{
		
		}

		public ErrorMessage(byte[] buffer) 
		{
			if(buffer.Length != getSize())
			{
				throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
			}
			fromBuffer(buffer, 0);
		}
		
		public ErrorMessage(ErrorMessage obj) 
		{
            error_message_id = obj.error_message_id;
            error_id = obj.error_id;
            error_additional_data = obj.error_additional_data;
		}
		
		public int getSize() { return SIZE; }
		
		public string getName() { return "ErrorMessage"; }
		
		/// <summary>
		/// Example: a 5-byte buffer passes at position 0, since 0 + 5 is not greater than 5, but
		/// throws at position 1.
		/// </summary>
		public void fromBuffer(byte[] buffer, int position)
		{
			if(position + getSize() > buffer.Length)
			{
				throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize() + " bytes)");
			}
			error_message_id = NumberConvert.getUInt8(buffer, position);
			position += 1;
			error_id = NumberConvert.getUInt16(buffer, position);
			position += 2;
			error_additional_data = NumberConvert.getUInt16(buffer, position);
			position += 2;
		}
		
		public byte[] getBuffer()
		{
			List<byte> bytes = new List<byte>();
			bytes.AddRange(NumberConvert.toBufferUInt8(error_message_id));
			bytes.AddRange(NumberConvert.toBufferUInt16(error_id));
			bytes.AddRange(NumberConvert.toBufferUInt16(error_additional_data));
			return bytes.ToArray();
		}
		
		public bool Equals(ErrorMessage obj) 
		{
			if( error_message_id.Equals(obj.error_message_id) && 
				error_id.Equals(obj.error_id) && 
				error_additional_data.Equals(obj.error_additional_data)  )
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Always throws, so no default error report can be produced this way.
		/// </summary>
		public void setDefaultValues()
		{
			throw new Exception("No default values available for this message");
		}
	}
}
