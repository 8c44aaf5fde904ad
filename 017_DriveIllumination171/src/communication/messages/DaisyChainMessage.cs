/*
 * Packs and unpacks a four-byte header: a one-byte daisyid, a one-byte messageid and a two-byte
 * messagedatasize, in that order, through NumberConvert. The byte-array constructor and fromBuffer
 * decode this layout, getBuffer encodes it in the same order, and Equals compares the three
 * fields.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
	public class DaisyChainMessage : IMessageData
	{
		public const int SIZE = 4;
		
        /// <summary>
        /// Command byte for this message type; getBuffer does not write it, so it travels outside
        /// the four payload bytes.
        /// </summary>
        public static byte DAISYCHAINMESSAGE = 253;
        
		public int daisyid;
		public int messageid;
		public int messagedatasize;
		
        
		public DaisyChainMessage() 
		{
		
		}

		/// <summary>
		/// Needs a buffer of exactly SIZE bytes, unlike fromBuffer, which accepts a longer buffer
		/// and an offset.
		/// </summary>
		public DaisyChainMessage(byte[] buffer) 
		{
			if(buffer.Length != getSize())
			{
				throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
			}
			fromBuffer(buffer, 0);
		}
		
		public DaisyChainMessage(DaisyChainMessage obj) 
		{
            daisyid = obj.daisyid;
            messageid = obj.messageid;
            messagedatasize = obj.messagedatasize;
		}
		
		public int getSize() { return SIZE; }
		
		public string getName() { return "DaisyChainMessage"; }
		
		/// <summary>
		/// position is passed by value, so the advances below stay local, and a caller reading
		/// several records from one buffer must add getSize() itself. Example: a 10-byte buffer at
		/// position 8 throws, because 8 + 4 &gt; 10.
		/// </summary>
		public void fromBuffer(byte[] buffer, int position)
		{
			if(position + getSize() > buffer.Length)
			{
				throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize() + " bytes)");
			}
			daisyid = NumberConvert.getUInt8(buffer, position);
			position += 1;
			messageid = NumberConvert.getUInt8(buffer, position);
			position += 1;
			messagedatasize = NumberConvert.getUInt16(buffer, position);
			position += 2;
		}
		
		public byte[] getBuffer()
		{
			List<byte> bytes = new List<byte>();
			bytes.AddRange(NumberConvert.toBufferUInt8(daisyid));
			bytes.AddRange(NumberConvert.toBufferUInt8(messageid));
			bytes.AddRange(NumberConvert.toBufferUInt16(messagedatasize));
			return bytes.ToArray();
		}
		
		public bool Equals(DaisyChainMessage obj) 
		{
			if( daisyid.Equals(obj.daisyid) && 
				messageid.Equals(obj.messageid) && 
				messagedatasize.Equals(obj.messagedatasize)  )
			{
				return true;
			}
			return false;
		}
		
		public void setDefaultValues()
		{
			throw new Exception("No default values available for this message");
		}
	}
}
