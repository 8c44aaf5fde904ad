/*
 * Packs two text fields into fixed-width UTF-8 slots: 30 bytes for name, then 400 for description,
 * which gives the 430-byte SIZE. fromBuffer and getBuffer go through the slots in the same order
 * via NumberConvert. The constructors either decode an array of exactly that size or copy another
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_1_9_0.communication.messages
{
	public class DeviceInfoMessage
	{
		public const int SIZE = 430;
		/// <summary>
		/// Both strings start out empty, so Equals can call name.Equals and description.Equals on a
		/// fresh instance without a null reference.
		/// </summary>
		public string name = "";
		public string description = "";
		
		public static byte GET_DEVICEINFO = 60;
		public static byte SET_DEVICEINFO = 61;

		public DeviceInfoMessage(){}
		
		public DeviceInfoMessage(byte[] buffer) {
		  
		    if (buffer.Length != this.getSize())
		      throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
		    this.fromBuffer(buffer, 0);
		}

		public DeviceInfoMessage(DeviceInfoMessage obj){
			this.name = obj.name;
			this.description = obj.description;
		}

		public int getSize() { return DeviceInfoMessage.SIZE; }
		
		public string getName() { return "DeviceInfoMessage"; }
		
		public void fromBuffer(byte[] buffer, int position) {
		    if (position + this.getSize() > buffer.Length)
		      throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + this.getSize() + " bytes)");

			// Each slot has a fixed width, so description always starts at position + 30, however
			// long name is.
			this.name = NumberConvert.getStringUTF8(buffer, position, 30);
			position += 30;
			this.description = NumberConvert.getStringUTF8(buffer, position, 400);
			position += 400;
		}
		public byte[] getBuffer() {
		    List<byte> buffer = new List<byte>();
			

			// The slot widths and their order must match fromBuffer, or description would be read
			// from the wrong offset.
			buffer.AddRange(NumberConvert.toBufferStringUTF8(this.name, 30));
			buffer.AddRange(NumberConvert.toBufferStringUTF8(this.description, 400));
		    return buffer.ToArray();
		}

		

		/// <summary>
		/// Ordinal string comparison is applied to each field in turn. A null obj throws
		/// NullReferenceException.
		/// </summary>
		public bool Equals(DeviceInfoMessage obj)
		{
			if (!this.name.Equals(obj.name)) return false;
			if (!this.description.Equals(obj.description)) return false;
		   
		    return true;
		}

		public void setDefaultValues()
        {
			throw new System.Exception("No default values available for this message");
        }
    }
}
