/*
 * A one-byte message carrying a sign value, read and written through NumberConvert, with
 * SETFLASHSIGN as its command code.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveIllumination_Dispatcher.communication.messages
{
	public class BootloaderFlashSignMessage
	{
		public int sign;
	
    		public BootloaderFlashSignMessage()
    		{
    		}
    		
    		public BootloaderFlashSignMessage(byte[] buffer)
    		{
    			// The buffer must be exactly 1 byte.
    			if(buffer.Length != getSize()) throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
    
    			fromBuffer(buffer, 0);
    		}
    		
    		public BootloaderFlashSignMessage(BootloaderFlashSignMessage obj)
    		{
    			sign=obj.sign;
    		}
    		
    		public static int getSize()
    		{
    			return 1;
    		}
    		
    		public void fromBuffer(byte[] buffer, int position)
    		{
    			// position + 1 must not pass the buffer end, so an empty buffer always throws.
    			if(position + getSize() > buffer.Length) throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
    			
    			sign = NumberConvert.getUInt8(buffer, position);
    			position += 1;
    		}
    		
    		public byte[] getBuffer()
    		{
    			List<byte> buffer = new List<byte>();
    			
    			buffer.AddRange(NumberConvert.toBufferUInt8(sign));
    			
    			return buffer.ToArray();
    		}
    		
    		public bool Equals(BootloaderFlashSignMessage obj)
    		{
    			// Equality compares sign only, and obj must be non-null.
    			if(sign.Equals(obj.sign)) return true;
    
    			return false;
    		}
	
		public static byte SETFLASHSIGN = 6;
	}
}
