/*
 * Carries two two-byte sizes, datasize_send then datasize_response, as a four-byte payload
 * belonging to the TRANSMISSION_TEST command byte. fromBuffer decodes them from an offset into a
 * larger buffer, getBuffer encodes them in the same order, and Equals compares both.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
	public class TransmissionTestMessage : IMessageData
	{
		public const int SIZE = 4;
		
        public static byte TRANSMISSION_TEST = 252;
        
		/// <summary>
		/// Both fields use the UInt16 helpers, so they occupy offsets 0 and 2 of the payload.
		/// </summary>
		public int datasize_send;
		public int datasize_response;
		
        
		public TransmissionTestMessage() 
		{
		
		}

		/// <summary>
		/// Throws unless the array is exactly four bytes long.
		/// </summary>
		public TransmissionTestMessage(byte[] buffer) 
		{
			if(buffer.Length != getSize())
			{
				throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
			}
			fromBuffer(buffer, 0);
		}
		
		public TransmissionTestMessage(TransmissionTestMessage obj) 
		{
            datasize_send = obj.datasize_send;
            datasize_response = obj.datasize_response;
		}
		
		public int getSize() { return SIZE; }
		
		public string getName() { return "TransmissionTestMessage"; }
		
		public void fromBuffer(byte[] buffer, int position)
		{
			if(position + getSize() > buffer.Length)
			{
				throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize() + " bytes)");
			}
			datasize_send = NumberConvert.getUInt16(buffer, position);
			position += 2;
			datasize_response = NumberConvert.getUInt16(buffer, position);
			position += 2;
		}
		
		public byte[] getBuffer()
		{
			List<byte> bytes = new List<byte>();
			bytes.AddRange(NumberConvert.toBufferUInt16(datasize_send));
			bytes.AddRange(NumberConvert.toBufferUInt16(datasize_response));
			return bytes.ToArray();
		}
		
		/// <summary>
		/// obj is dereferenced directly, so passing null raises a NullReferenceException.
		/// </summary>
		public bool Equals(TransmissionTestMessage obj) 
		{
			if( datasize_send.Equals(obj.datasize_send) && 
				datasize_response.Equals(obj.datasize_response)  )
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Always throws; both sizes start at zero in a new instance and are left for the caller to
		/// set.
		/// </summary>
		public void setDefaultValues()
		{
			throw new Exception("No default values available for this message");
		}
	}
}
