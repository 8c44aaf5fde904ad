/*
 * Holds a one-byte device mode value and converts it to and from a byte buffer through
 * NumberConvert. getSize fixes the wire layout, the buffer constructor and fromBuffer read it, and
 * getBuffer writes it back, so a field added to one must be added to all three.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveIllumination_1_7_0.communication.messages
{
    public class BootloaderDeviceModeMessage
    {
        public int mode;
        
        public static byte GETDEVICEMODE		= 0;
       	public static byte START_BOOTLOADER		= 2;
       	public static byte START_APPLICATION	= 18;
        
        public BootloaderDeviceModeMessage()
        {
        }
        
        /// <summary>
        /// Needs an exact-length buffer; a one-byte message accepts only a one-byte array and
        /// throws otherwise.
        /// </summary>
        public BootloaderDeviceModeMessage (byte[] buffer)
        {			
	        if(buffer.Length != getSize())
	        {
	        	throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
	        }
	        
	        fromBuffer(buffer,0);
        }
        
        public BootloaderDeviceModeMessage (BootloaderDeviceModeMessage obj)
        {
            mode = obj.mode;           
        }
 
        
        public static int getSize()
        {
            int size = 0;
            
            size +=	1; // mode	
        
            return size;
        }
        
        public void fromBuffer(byte[] buffer, int position)
        {
			// Lets the message sit at an offset in a larger buffer: position 3 needs a length of
			// at least 4.
			if(position+getSize() > buffer.Length)
			{
				throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
			}
			
	        mode = NumberConvert.getUInt8(buffer,position);position += 1;            
        }
        
        public byte[] getBuffer()
        {
        	List<byte> buffer = new List<byte>();

			buffer.AddRange(NumberConvert.toBufferUInt8(mode));
            
            return buffer.ToArray();
        }
        
        /// <summary>
        /// Compares only mode, the sole field.
        /// </summary>
        public bool Equals (BootloaderDeviceModeMessage obj)
        {
            if(mode.Equals(obj.mode)){ return true; }
            
            return false;
        }
    }
}
