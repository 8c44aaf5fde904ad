/*
 * Maps a five-byte record of one-byte id, size, version, activation and ledcount. fromBuffer reads
 * these fields in that order and getBuffer writes them in the same order. The byte constructor
 * requires exactly five bytes, and Equals compares all five fields. Unlike the message classes
 * beside it, this type has no static command byte.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
	public class DigiLEDFunction : IMessageData
	{
		public const int SIZE = 5;
		
		public int id;
		/// <summary>
		/// A data field decoded from the record, separate from SIZE and getSize(), which stay at 5
		/// whatever this field holds.
		/// </summary>
		public int size;
		public int version;
		public int activation;
		public int ledcount;
		
		public DigiLEDFunction() 
		{
		
		}

		public DigiLEDFunction(byte[] buffer) 
		{
			if(buffer.Length != getSize())
			{
				throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
			}
			fromBuffer(buffer, 0);
		}
		
		public DigiLEDFunction(DigiLEDFunction obj) 
		{
            id = obj.id;
            size = obj.size;
            version = obj.version;
            activation = obj.activation;
            ledcount = obj.ledcount;
		}
		
		public int getSize() { return SIZE; }
		
		public string getName() { return "DigiLEDFunction"; }
		
		/// <summary>
		/// Each field takes one byte, so the offset advances by 1 five times and the read ends 5
		/// bytes past the start.
		/// </summary>
		public void fromBuffer(byte[] buffer, int position)
		{
			if(position + getSize() > buffer.Length)
			{
				throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize() + " bytes)");
			}
			id = NumberConvert.getUInt8(buffer, position);
			position += 1;
			size = NumberConvert.getUInt8(buffer, position);
			position += 1;
			version = NumberConvert.getUInt8(buffer, position);
			position += 1;
			activation = NumberConvert.getUInt8(buffer, position);
			position += 1;
			ledcount = NumberConvert.getUInt8(buffer, position);
			position += 1;
		}
		
		public byte[] getBuffer()
		{
			List<byte> bytes = new List<byte>();
			bytes.AddRange(NumberConvert.toBufferUInt8(id));
			bytes.AddRange(NumberConvert.toBufferUInt8(size));
			bytes.AddRange(NumberConvert.toBufferUInt8(version));
			bytes.AddRange(NumberConvert.toBufferUInt8(activation));
			bytes.AddRange(NumberConvert.toBufferUInt8(ledcount));
			return bytes.ToArray();
		}
		
		/// <summary>
		/// obj is read without a null check, so it must be a real instance.
		/// </summary>
		public bool Equals(DigiLEDFunction obj) 
		{
			if( id.Equals(obj.id) && 
				size.Equals(obj.size) && 
				version.Equals(obj.version) && 
				activation.Equals(obj.activation) && 
				ledcount.Equals(obj.ledcount)  )
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Always throws, so a new instance starts with every field at zero and the caller must
		/// fill it.
		/// </summary>
		public void setDefaultValues()
		{
			throw new Exception("No default values available for this message");
		}
	}
}
