/*
 * Encodes a two-byte profile record, one byte of functioncount followed by one byte of activation,
 * which DigiLEDConfigMessage holds ten times. fromBuffer can read the record at any offset inside
 * a larger buffer, and the outer message decodes each of its slices that way.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
	public class DigiLEDConfigProfile : IMessageData
	{
		/// <summary>
		/// Must stay in step with DigiLEDConfigMessage, which multiplies this by ten to find where
		/// configsize begins.
		/// </summary>
		public const int SIZE = 2;
		
		public int functioncount;
		public int activation;
		
		public DigiLEDConfigProfile() 
		{
		
		}

		public DigiLEDConfigProfile(byte[] buffer) 
		{
			if(buffer.Length != getSize())
			{
				throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
			}
			fromBuffer(buffer, 0);
		}
		
		public DigiLEDConfigProfile(DigiLEDConfigProfile obj) 
		{
            functioncount = obj.functioncount;
            activation = obj.activation;
		}
		
		public int getSize() { return SIZE; }
		
		public string getName() { return "DigiLEDConfigProfile"; }
		
		/// <summary>
		/// Checks its own bounds, but position is a copy, so the outer message advances past the
		/// record by itself.
		/// </summary>
		public void fromBuffer(byte[] buffer, int position)
		{
			if(position + getSize() > buffer.Length)
			{
				throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize() + " bytes)");
			}
			functioncount = NumberConvert.getUInt8(buffer, position);
			position += 1;
			activation = NumberConvert.getUInt8(buffer, position);
			position += 1;
		}
		
		public byte[] getBuffer()
		{
			List<byte> bytes = new List<byte>();
			bytes.AddRange(NumberConvert.toBufferUInt8(functioncount));
			bytes.AddRange(NumberConvert.toBufferUInt8(activation));
			return bytes.ToArray();
		}
		
		/// <summary>
		/// obj must be non-null, because its fields are read directly.
		/// </summary>
		public bool Equals(DigiLEDConfigProfile obj) 
		{
			if( functioncount.Equals(obj.functioncount) && 
				activation.Equals(obj.activation)  )
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Always throws; DigiLEDConfigMessage.setDefaultValues assigns the profile fields directly
		/// instead of calling this.
		/// </summary>
		public void setDefaultValues()
		{
			throw new Exception("No default values available for this message");
		}
	}
}
