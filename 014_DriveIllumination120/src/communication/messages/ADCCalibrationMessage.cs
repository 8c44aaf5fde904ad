using System;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages{
	/// <summary>
	/// Calibration request made of three single-byte fields: function, bec and drive.
	/// </summary>
	public class ADCCalibrationMessage{
		public static byte CALIBRATEADC = 100;
	
		//Parameter

			public int function;
		public int bec;
		public int drive;
		//-------------------

		public ADCCalibrationMessage(){
		}

		/// <summary>
		/// Creates a new instance of ADCCalibrationMessage from a buffer.
		/// </summary>
		/// <param name="buffer">A buffer with a size of ADCCalibrationMessage.getSize()</param>
		public ADCCalibrationMessage(byte[] buffer){
			// The exact length is required here. fromBuffer alone accepts a longer buffer.
			if (buffer.Length!=ADCCalibrationMessage.getSize()){
				throw new System.Exception("messagesize("+ADCCalibrationMessage.getSize().ToString()+" bytes) not equal to buffersize("+buffer.Length.ToString()+" bytes)");
            }
			this.fromBuffer(buffer,0);

		}

		/// <summary>
		/// Creates a new instance of ADCCalibrationMessage from another one.
		/// </summary>
		/// <param name="obj">An other instance</param>
		public ADCCalibrationMessage(ADCCalibrationMessage obj)
		{
			this.function = obj.function;
			this.bec = obj.bec;
			this.drive = obj.drive;
		}

		/// <summary>
		/// Gets the size of the byte representation of ADCCalibrationMessage.
		/// </summary>
		/// <returns>Size in bytes</returns>
		public static int getSize(){
			// One byte each for function, bec and drive: 1 + 1 + 1 = 3.
			return 3;
		}

		/// <summary>
		/// Fills the parameters of this instance with the values from the given buffer.
		/// </summary>
		/// <param name="buffer">Buffer with size >= position+ADCCalibrationMessage.getSize()</param>
		/// <param name="position">Position where to start to read the bytes</param>
		public void fromBuffer(byte[] buffer, int position)
		{
			if (position+getSize() > buffer.Length){
				throw new System.Exception("buffersize("+buffer.Length.ToString()+" bytes) to small for message("+getSize().ToString()+" bytes)");
			}
			//Ziehlfunktion

			this.function = NumberConvert.getUInt8(buffer,position);
			position = position+1;
			//Spannung BEC

			this.bec = NumberConvert.getUInt8(buffer,position);
			position = position+1;
			//Spannung Antriebsbatterie

			this.drive = NumberConvert.getUInt8(buffer,position);
			position = position+1;
		}

		/// <summary>
		/// Generates a buffer with the values of parameters.
		/// </summary>
		/// <returns>Buffer with size ADCCalibrationMessage.getSize()</returns>
		public byte[] getBuffer(){
			// Same order as fromBuffer: function, bec, drive.
			System.Collections.Generic.List<byte> temp = new System.Collections.Generic.List<byte>();
			//Ziehlfunktion

			temp.AddRange(NumberConvert.toBufferUInt8(this.function));
			//Spannung BEC

			temp.AddRange(NumberConvert.toBufferUInt8(this.bec));
			//Spannung Antriebsbatterie

			temp.AddRange(NumberConvert.toBufferUInt8(this.drive));
			return temp.ToArray();
			}
		/// <summary>
		/// This overloads Equals and does not override it. A null argument throws
		/// NullReferenceException.
		/// </summary>
		public bool Equals(ADCCalibrationMessage obj)
		{
			if (
				this.function.Equals(obj.function) &&
				this.bec.Equals(obj.bec) &&
				this.drive.Equals(obj.drive))
			{
				return true;
			}
			return false;
		}
	}
}
