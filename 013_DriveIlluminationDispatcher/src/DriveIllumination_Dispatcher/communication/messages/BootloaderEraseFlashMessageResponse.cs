/*
 * The three-byte reply to an erase request: a 16-bit page followed by a one-byte result. It is
 * read and written through NumberConvert in that fixed order and shares command code 4 with the
 * request.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveIllumination_Dispatcher.communication.messages
{
	public class BootloaderEraseFlashMessageResponse
	{
		public int page;
		public int result;
	
    		public BootloaderEraseFlashMessageResponse()
    		{
    		}
    		
    		public BootloaderEraseFlashMessageResponse(byte[] buffer)
    		{
    			// The reply must fill the buffer exactly, so the length is 3 bytes.
    			if(buffer.Length != getSize()) throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
    
    			fromBuffer(buffer, 0);
    		}
    		
    		public BootloaderEraseFlashMessageResponse(BootloaderEraseFlashMessageResponse obj)
    		{
    			page=obj.page;
    			result=obj.result;
    		}
    		
    		public static int getSize()
    		{
    			return 3;
    		}
    		
    		public void fromBuffer(byte[] buffer, int position)
    		{
    			if(position + getSize() > buffer.Length) throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
    			
    			// The page is at offset 0 (2 bytes) and the result at offset 2 (1 byte); getBuffer
    			// must append the fields in this same order.
    			page = NumberConvert.getUInt16(buffer, position);
    			position += 2;
    			result = NumberConvert.getUInt8(buffer, position);
    			position += 1;
    		}
    		
    		public byte[] getBuffer()
    		{
    			List<byte> buffer = new List<byte>();
    			
    			buffer.AddRange(NumberConvert.toBufferUInt16(page));
    			buffer.AddRange(NumberConvert.toBufferUInt8(result));
    			
    			return buffer.ToArray();
    		}
    		
    		public bool Equals(BootloaderEraseFlashMessageResponse obj)
    		{
    			// Both page and result must match, and obj must be non-null.
    			if(page.Equals(obj.page) && result.Equals(obj.result)) return true;
    
    			return false;
    		}
	
		public static byte ERASEFLASH = 4;
	}
}
