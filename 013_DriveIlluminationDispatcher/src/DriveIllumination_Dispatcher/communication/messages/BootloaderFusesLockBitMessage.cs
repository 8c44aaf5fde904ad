/*
 * A seven-byte message of single-byte fields: the lock bits, the low, high and extended fuses, and
 * three signature bytes. fromBuffer reads them in that order through NumberConvert, and getBuffer
 * writes them in the same order. GETFUSESLOCKBITS is its command code.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveIllumination_Dispatcher.communication.messages
{
	public class BootloaderFusesLockBitMessage
	{
		public int lockbits;
		public int fuse_low;
		public int fuse_high;
		public int fuse_ext;
		public int signature1;
		public int signature2;
		public int signature3;
	
    		public BootloaderFusesLockBitMessage()
    		{
    		}
    		
    		public BootloaderFusesLockBitMessage(byte[] buffer)
    		{
    			// A buffer of any length other than 7 bytes throws before parsing.
    			if(buffer.Length != getSize()) throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
    
    			fromBuffer(buffer, 0);
    		}
    		
    		/// <summary>
    		/// All seven fields are ints, so this is a full independent copy.
    		/// </summary>
    		public BootloaderFusesLockBitMessage(BootloaderFusesLockBitMessage obj)
    		{
    			lockbits=obj.lockbits;
    			fuse_low=obj.fuse_low;
    			fuse_high=obj.fuse_high;
    			fuse_ext=obj.fuse_ext;
    			signature1=obj.signature1;
    			signature2=obj.signature2;
    			signature3=obj.signature3;
    		}
    		
    		public static int getSize()
    		{
    			return 7;
    		}
    		
    		public void fromBuffer(byte[] buffer, int position)
    		{
    			// For example, position 1 in a 7-byte buffer gives 1 + 7 = 8 > 7, which throws.
    			if(position + getSize() > buffer.Length) throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
    			
    			// Offsets from position: lockbits 0, fuse_low 1, fuse_high 2, fuse_ext 3,
    			// signature1 4, signature2 5, signature3 6.
    			lockbits = NumberConvert.getUInt8(buffer, position);
    			position += 1;
    			fuse_low = NumberConvert.getUInt8(buffer, position);
    			position += 1;
    			fuse_high = NumberConvert.getUInt8(buffer, position);
    			position += 1;
    			fuse_ext = NumberConvert.getUInt8(buffer, position);
    			position += 1;
    			signature1 = NumberConvert.getUInt8(buffer, position);
    			position += 1;
    			signature2 = NumberConvert.getUInt8(buffer, position);
    			position += 1;
    			signature3 = NumberConvert.getUInt8(buffer, position);
    			position += 1;
    		}
    		
    		public byte[] getBuffer()
    		{
    			List<byte> buffer = new List<byte>();
    			
    			// This order must stay the same as in fromBuffer, because the receiver reads the
    			// bytes by position alone.
    			buffer.AddRange(NumberConvert.toBufferUInt8(lockbits));
    			buffer.AddRange(NumberConvert.toBufferUInt8(fuse_low));
    			buffer.AddRange(NumberConvert.toBufferUInt8(fuse_high));
    			buffer.AddRange(NumberConvert.toBufferUInt8(fuse_ext));
    			buffer.AddRange(NumberConvert.toBufferUInt8(signature1));
    			buffer.AddRange(NumberConvert.toBufferUInt8(signature2));
    			buffer.AddRange(NumberConvert.toBufferUInt8(signature3));
    			
    			return buffer.ToArray();
    		}
    		
    		public bool Equals(BootloaderFusesLockBitMessage obj)
    		{
    			// Every field must match, and obj must be non-null.
    			if(lockbits.Equals(obj.lockbits) && fuse_low.Equals(obj.fuse_low) && fuse_high.Equals(obj.fuse_high) && fuse_ext.Equals(obj.fuse_ext) && signature1.Equals(obj.signature1) && signature2.Equals(obj.signature2) && signature3.Equals(obj.signature3)) return true;
    
    			return false;
    		}
	
		public static byte GETFUSESLOCKBITS = 5;
	}
}
