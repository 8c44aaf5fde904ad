/*
 * A two-byte erase request carrying one page number as an unsigned 16-bit value. fromBuffer and
 * getBuffer are inverses through NumberConvert, and ERASEFLASH is its command code.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveIllumination_Dispatcher.communication.messages
{
	public class BootloaderEraseFlashMessage
	{
		public int page;
	
    		public BootloaderEraseFlashMessage()
    		{
    		}
    		
    		public BootloaderEraseFlashMessage(byte[] buffer)
    		{
    			// The buffer must be exactly 2 bytes long.
    			if(buffer.Length != getSize()) throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
    
    			fromBuffer(buffer, 0);
    		}
    		
    		public BootloaderEraseFlashMessage(BootloaderEraseFlashMessage obj)
    		{
    			page=obj.page;
    		}
    		
    		public static int getSize()
    		{
    			return 2;
    		}
    		
    		public void fromBuffer(byte[] buffer, int position)
    		{
    			// For example, position 3 in a 4-byte buffer gives 3 + 2 = 5 > 4, which throws
    			// before any field is read.
    			if(position + getSize() > buffer.Length) throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
    			
    			page = NumberConvert.getUInt16(buffer, position);
    			position += 2;
    		}
    		
    		public byte[] getBuffer()
    		{
    			List<byte> buffer = new List<byte>();
    			
    			buffer.AddRange(NumberConvert.toBufferUInt16(page));
    			
    			return buffer.ToArray();
    		}
    		
    		/// <summary>
    		/// obj must be non-null; equality rests on page alone.
    		/// </summary>
    		public bool Equals(BootloaderEraseFlashMessage obj)
    		{
    			if(page.Equals(obj.page)) return true;
    
    			return false;
    		}
	
		public static byte ERASEFLASH = 4;
	}
}
