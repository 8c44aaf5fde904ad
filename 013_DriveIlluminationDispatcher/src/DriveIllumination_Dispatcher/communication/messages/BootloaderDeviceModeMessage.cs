/*
 * A one-byte message holding a mode value, converted to and from its wire form through
 * NumberConvert. The static bytes give the command codes for querying the mode and for starting
 * the bootloader or the application.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveIllumination_Dispatcher.communication.messages
{
	public class BootloaderDeviceModeMessage
	{
		public int mode;		
	
    		public BootloaderDeviceModeMessage()
    		{
    		}
    		
    		public BootloaderDeviceModeMessage(byte[] buffer)
    		{
    			// The buffer must be exactly 1 byte; a longer or shorter buffer throws.
    			if(buffer.Length != getSize()) throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
    
    			fromBuffer(buffer, 0);
    		}
    		
    		public BootloaderDeviceModeMessage(BootloaderDeviceModeMessage obj)
    		{
    			mode=obj.mode;
    		}
    		
    		public static int getSize()
    		{
    			return 1;
    		}
    		
    		public void fromBuffer(byte[] buffer, int position)
    		{
    			// position is a local copy, so a caller that parses several messages from one
    			// buffer must advance by getSize() itself.
    			if(position + getSize() > buffer.Length) throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
    			
    			mode = NumberConvert.getUInt8(buffer, position);
    			position += 1;
    		}
    		
    		public byte[] getBuffer()
    		{
    			List<byte> buffer = new List<byte>();
    			
    			buffer.AddRange(NumberConvert.toBufferUInt8(mode));
    			
    			return buffer.ToArray();
    		}
    		
    		public bool Equals(BootloaderDeviceModeMessage obj)
    		{
    			// obj must be non-null; only mode is compared.
    			if(mode.Equals(obj.mode)) return true;
    
    			return false;
    		}
	
		public static byte GETDEVICEMODE = 0;
		public static byte START_BOOTLOADER = 2;
		public static byte START_APPLICATION = 18;
	}
}
