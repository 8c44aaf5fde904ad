/*
 * A five-byte error report made of a one-byte message id, a 16-bit error id and a 16-bit
 * additional value. It is parsed and built through NumberConvert in that order, and ERROR is its
 * command code.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveIllumination_Dispatcher.communication.messages
{
	public class BootloaderErrorMessage
	{
		public int error_message_id;
		public int error_id;
		public int error_additional_data;
	
    		public BootloaderErrorMessage()
    		{
    		}
    		
    		public BootloaderErrorMessage(byte[] buffer)
    		{
    			// The constructor accepts only a buffer of exactly 5 bytes.
    			if(buffer.Length != getSize()) throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
    
    			fromBuffer(buffer, 0);
    		}
    		
    		public BootloaderErrorMessage(BootloaderErrorMessage obj)
    		{
    			error_message_id=obj.error_message_id;
    			error_id=obj.error_id;
    			error_additional_data=obj.error_additional_data;
    		}
    		
    		public static int getSize()
    		{
    			return 5;
    		}
    		
    		public void fromBuffer(byte[] buffer, int position)
    		{
    			// The check allows parsing from inside a larger buffer. For example, at position 2
    			// the buffer needs at least 7 bytes.
    			if(position + getSize() > buffer.Length) throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
    			
    			// The offsets relative to position are 0 for the message id, 1 for the error id
    			// and 3 for the additional data, which gives 1 + 2 + 2 = 5 bytes.
    			error_message_id = NumberConvert.getUInt8(buffer, position);
    			position += 1;
    			error_id = NumberConvert.getUInt16(buffer, position);
    			position += 2;
    			error_additional_data = NumberConvert.getUInt16(buffer, position);
    			position += 2;
    		}
    		
    		public byte[] getBuffer()
    		{
    			List<byte> buffer = new List<byte>();
    			
    			// The append order mirrors fromBuffer, so a parse after a build gives back the
    			// same field values.
    			buffer.AddRange(NumberConvert.toBufferUInt8(error_message_id));
    			buffer.AddRange(NumberConvert.toBufferUInt16(error_id));
    			buffer.AddRange(NumberConvert.toBufferUInt16(error_additional_data));
    			
    			return buffer.ToArray();
    		}
    		
    		public bool Equals(BootloaderErrorMessage obj)
    		{
    			// All three fields must match, and obj must be non-null.
    			if(error_message_id.Equals(obj.error_message_id) && error_id.Equals(obj.error_id) && error_additional_data.Equals(obj.error_additional_data)) return true;
    
    			return false;
    		}
	
		public static byte ERROR = 9;
	}
}
