using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
	/// <summary>
	/// Status reply of 45 bytes: version, firmware update flag, loop rate, the two voltages in
	/// hundredths of a volt, the state of a connected Drive Assistant (mode, alarm bits 0x04 voltage,
	/// 0x02 pitch, 0x01 roll, one logic switch per bit, radio inputs) and the debug values. The layout
	/// follows the Drive Assistant's status and state messages; the device documents none.
	/// </summary>
	public class StatusMessage : IMessageData
	{
		public const int SIZE = 2 + 1 + 2 + 2 + 2 + 1 + 1 + 4 + 6 * 2 + 2 + 4 * 4;

		public static byte GETSTATUS = 10;
		public static int VERSION = 1;

		public int version = VERSION;
		public int available_firmwareupdate;
		public int performance;
		public int voltage_bec;
		public int voltage_drive;
		public int da_mode;
		public int da_alarm;
		public long da_logic_switch;
		public int da_rcin_throttle;
		public int da_rcin_throttle_processed;
		public int da_rcin_stear;
		public int da_rcin_stear_processed;
		public int da_rcin_mode;
		public int da_rcin_gain;
		public int debug_available;
		public long debug1;
		public long debug2;
		public long debug3;
		public long debug4;

		public StatusMessage()
		{
		}

		public StatusMessage(byte[] buffer)
		{
			if(buffer.Length != getSize())
			{
				throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
			}
			fromBuffer(buffer, 0);
		}

		public int getSize() { return SIZE; }

		public string getName() { return "StatusMessage"; }

		public void fromBuffer(byte[] buffer, int position)
		{
			if(position + getSize() > buffer.Length)
			{
				throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize() + " bytes)");
			}
			version = NumberConvert.getUInt16(buffer, position); position += 2;
			available_firmwareupdate = NumberConvert.getUInt8(buffer, position); position += 1;
			performance = NumberConvert.getUInt16(buffer, position); position += 2;
			voltage_bec = NumberConvert.getUInt16(buffer, position); position += 2;
			voltage_drive = NumberConvert.getUInt16(buffer, position); position += 2;
			da_mode = NumberConvert.getUInt8(buffer, position); position += 1;
			da_alarm = NumberConvert.getUInt8(buffer, position); position += 1;
			da_logic_switch = NumberConvert.getUInt32(buffer, position); position += 4;
			da_rcin_throttle = NumberConvert.getInt16(buffer, position); position += 2;
			da_rcin_throttle_processed = NumberConvert.getInt16(buffer, position); position += 2;
			da_rcin_stear = NumberConvert.getInt16(buffer, position); position += 2;
			da_rcin_stear_processed = NumberConvert.getInt16(buffer, position); position += 2;
			da_rcin_mode = NumberConvert.getInt16(buffer, position); position += 2;
			da_rcin_gain = NumberConvert.getInt16(buffer, position); position += 2;
			debug_available = NumberConvert.getUInt16(buffer, position); position += 2;
			debug1 = NumberConvert.getInt32(buffer, position); position += 4;
			debug2 = NumberConvert.getInt32(buffer, position); position += 4;
			debug3 = NumberConvert.getInt32(buffer, position); position += 4;
			debug4 = NumberConvert.getInt32(buffer, position); position += 4;
		}

		public byte[] getBuffer()
		{
			List<byte> bytes = new List<byte>();
			bytes.AddRange(NumberConvert.toBufferUInt16(version));
			bytes.AddRange(NumberConvert.toBufferUInt8(available_firmwareupdate));
			bytes.AddRange(NumberConvert.toBufferUInt16(performance));
			bytes.AddRange(NumberConvert.toBufferUInt16(voltage_bec));
			bytes.AddRange(NumberConvert.toBufferUInt16(voltage_drive));
			bytes.AddRange(NumberConvert.toBufferUInt8(da_mode));
			bytes.AddRange(NumberConvert.toBufferUInt8(da_alarm));
			bytes.AddRange(NumberConvert.toBufferUInt32(da_logic_switch));
			bytes.AddRange(NumberConvert.toBufferInt16(da_rcin_throttle));
			bytes.AddRange(NumberConvert.toBufferInt16(da_rcin_throttle_processed));
			bytes.AddRange(NumberConvert.toBufferInt16(da_rcin_stear));
			bytes.AddRange(NumberConvert.toBufferInt16(da_rcin_stear_processed));
			bytes.AddRange(NumberConvert.toBufferInt16(da_rcin_mode));
			bytes.AddRange(NumberConvert.toBufferInt16(da_rcin_gain));
			bytes.AddRange(NumberConvert.toBufferUInt16(debug_available));
			bytes.AddRange(NumberConvert.toBufferInt32(debug1));
			bytes.AddRange(NumberConvert.toBufferInt32(debug2));
			bytes.AddRange(NumberConvert.toBufferInt32(debug3));
			bytes.AddRange(NumberConvert.toBufferInt32(debug4));
			return bytes.ToArray();
		}

		public void setDefaultValues()
		{
			throw new Exception("No default values available for this message");
		}
	}
}
