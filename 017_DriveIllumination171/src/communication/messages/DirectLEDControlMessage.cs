using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
	/// <summary>
	/// Sets one LED (ledid) or all of them (255) to ledvalue while direct control runs; ledid 254
	/// leaves direct control. The id takes the slot of the Drive Assistant's direct servo control.
	/// </summary>
	public class DirectLEDControlMessage : IMessageData
	{
		public const int SIZE = 2;

		public static byte SETLEDDIRECTSTATUS = 19;

		public int ledid;
		public int ledvalue;

		public int getSize() { return SIZE; }

		public string getName() { return "DirectLEDControlMessage"; }

		public void fromBuffer(byte[] buffer, int position)
		{
			if(position + getSize() > buffer.Length)
			{
				throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize() + " bytes)");
			}
			ledid = NumberConvert.getUInt8(buffer, position);
			position += 1;
			ledvalue = NumberConvert.getUInt8(buffer, position);
			position += 1;
		}

		public byte[] getBuffer()
		{
			List<byte> bytes = new List<byte>();
			bytes.AddRange(NumberConvert.toBufferUInt8(ledid));
			bytes.AddRange(NumberConvert.toBufferUInt8(ledvalue));
			return bytes.ToArray();
		}

		public void setDefaultValues()
		{
			throw new Exception("No default values available for this message");
		}
	}
}
