/*
 * A 259-byte write request: a 16-bit page, a one-byte flags value and a 256-byte data block,
 * parsed and built through NumberConvert in that order. WRITEFLASH is its command code.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveIllumination_Dispatcher.communication.messages
{
	public class BootloaderWriteFlashMessage
	{
		public int page;
		public int flags;
		/// <summary>
		/// This is sized to the 256-byte data field that follows page and flags.
		/// </summary>
		public byte[] data = new byte[256];
	
    		public BootloaderWriteFlashMessage()
    		{
    		}
    		
    		public BootloaderWriteFlashMessage(byte[] buffer)
    		{
    			if(buffer.Length != getSize()) throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
    
    			fromBuffer(buffer, 0);
    		}
    		
    		public BootloaderWriteFlashMessage(BootloaderWriteFlashMessage obj)
    		{
    			page=obj.page;
    			flags=obj.flags;
    			// The data is cloned, so a later change to either object's data does not affect
    			// the other. obj.data must be non-null.
    			data=(byte[])obj.data.Clone();
    		}
    		
    		public static int getSize()
    		{
    			return 259;
    		}
    		
    		public void fromBuffer(byte[] buffer, int position)
    		{
    			// The size covers 2 + 1 + 256 = 259 bytes; data starts at offset 3 from position.
    			if(position + getSize() > buffer.Length) throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
    			
    			page = NumberConvert.getUInt16(buffer, position);
    			position += 2;
    			flags = NumberConvert.getUInt8(buffer, position);
    			position += 1;
    			data = NumberConvert.getBuffer(buffer, position, 256);
    			position += 256;
    		}
    		
    		public byte[] getBuffer()
    		{
    			List<byte> buffer = new List<byte>();
    			
    			buffer.AddRange(NumberConvert.toBufferUInt16(page));
    			buffer.AddRange(NumberConvert.toBufferUInt8(flags));
    			// The data block is written with a fixed length of 256.
    			buffer.AddRange(NumberConvert.toBuffer(data, 256));
    			
    			return buffer.ToArray();
    		}
    		
    		public bool Equals(BootloaderWriteFlashMessage obj)
    		{
    			// The data counts as equal if both references are the same, which includes both
    			// being null, or if both are non-null with the same bytes in order. Page and flags
    			// must also match.
    			if(page.Equals(obj.page) && flags.Equals(obj.flags) && (data == obj.data || (data != null && obj.data != null && data.SequenceEqual(obj.data)))) return true;
    
    			return false;
    		}
	
		public static byte WRITEFLASH = 3;
	}
}
