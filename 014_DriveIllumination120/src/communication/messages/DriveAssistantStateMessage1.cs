namespace DriveIllumination_1_2_0.communication.messages{
	/// <summary>
	/// Drive state telemetry with a fixed 27-byte layout. The fields are int here but take one or
	/// two bytes in the buffer, so getSize, fromBuffer and getBuffer must be changed together.
	/// </summary>
	public class DriveAssistantStateMessage1{

	
		//Parameter

		public int mode;
		public int voltage_drive;
		public int switch1;
		public int switch2;
		public int switch3;
		public int switch4;
		public int rcin_throttle;
		public int rcin_throttle_processed;
		public int rcin_stear;
		public int rcin_stear_processed;
		public int rcin_mode;
		public int rcin_gain;
		public int rcout_throttle;
		public int rcout_throttle_processed;
		public int rcout_stear;
		public int rcout_stear_processed;

		//-------------------

		public DriveAssistantStateMessage1(){
		}

		/// <summary>
		/// Creates a new instance of DriveAssistantStateMessage1 from a buffer.
		/// </summary>
		/// <param name="buffer">A buffer with a size of DriveAssistantStateMessage1.getSize()</param>
		public DriveAssistantStateMessage1(byte[] buffer){
			// The exact length is required here. fromBuffer on its own accepts a longer buffer and
			// reads from an offset.
			if (buffer.Length!=DriveAssistantStateMessage1.getSize()){
				throw new System.Exception("messagesize("+DriveAssistantStateMessage1.getSize().ToString()+" bytes) not equal to buffersize("+buffer.Length.ToString()+" bytes)");
            }
			this.fromBuffer(buffer,0);

		}

		/// <summary>
		/// Creates a new instance of DriveAssistantStateMessage1 from another one.
		/// </summary>
		/// <param name="obj">An other instance</param>
		public DriveAssistantStateMessage1(DriveAssistantStateMessage1 obj)
		{
			// Field-by-field copy of all sixteen values. A null obj throws NullReferenceException.
			this.mode = obj.mode;
			this.voltage_drive = obj.voltage_drive;
			this.switch1 = obj.switch1;
			this.switch2 = obj.switch2;
			this.switch3 = obj.switch3;
			this.switch4 = obj.switch4;
			this.rcin_throttle = obj.rcin_throttle;
			this.rcin_throttle_processed = obj.rcin_throttle_processed;
			this.rcin_stear = obj.rcin_stear;
			this.rcin_stear_processed = obj.rcin_stear_processed;
			this.rcin_mode = obj.rcin_mode;
			this.rcin_gain = obj.rcin_gain;
			this.rcout_throttle = obj.rcout_throttle;
			this.rcout_throttle_processed = obj.rcout_throttle_processed;
			this.rcout_stear = obj.rcout_stear;
			this.rcout_stear_processed = obj.rcout_stear_processed;
		}

		/// <summary>
		/// Gets the size of the byte representation of DriveAssistantStateMessage1.
		/// </summary>
		/// <returns>Size in bytes</returns>
		public static int getSize(){
			// 1 (mode) + 2 (voltage_drive) + 4 × 1 (switch1 to switch4) + 10 × 2 (rcin and rcout
			// values) = 27.
			return 27;
		}

		/// <summary>
		/// Fills the parameters of this instance with the values from the given buffer.
		/// </summary>
		/// <param name="buffer">Buffer with size >= position+DriveAssistantStateMessage1.getSize()</param>
		/// <param name="position">Position where to start to read the bytes</param>
		public void fromBuffer(byte[] buffer, int position)
		{
			// A single check up front covers every field read below, so no read can run past the
			// end.
			if (position+getSize() > buffer.Length){
				throw new System.Exception("buffersize("+buffer.Length.ToString()+" bytes) to small for message("+getSize().ToString()+" bytes)");
			}
			//Mode

			this.mode = NumberConvert.getUInt8(buffer,position);
			position = position+1;
			//Versorgungsspannung

			this.voltage_drive = NumberConvert.getUInt16(buffer,position);
			// voltage_drive is read with the unsigned 16-bit converter, but the rcin and rcout
			// values are read with the signed one.
			position = position+2;
			//Schalter1

			this.switch1 = NumberConvert.getUInt8(buffer,position);
			position = position+1;
			//Schalter2

			this.switch2 = NumberConvert.getUInt8(buffer,position);
			position = position+1;
			//Schalter3

			this.switch3 = NumberConvert.getUInt8(buffer,position);
			position = position+1;
			//Schalter4

			this.switch4 = NumberConvert.getUInt8(buffer,position);
			position = position+1;
			//RCIN Throttle

			this.rcin_throttle = NumberConvert.getInt16(buffer,position);
			position = position+2;
			//RCIN Throttle proc

			this.rcin_throttle_processed = NumberConvert.getInt16(buffer,position);
			position = position+2;
			//RCIN Stear

			this.rcin_stear = NumberConvert.getInt16(buffer,position);
			position = position+2;
			//RCIN Stear proc

			this.rcin_stear_processed = NumberConvert.getInt16(buffer,position);
			position = position+2;
			//RCIN Mode

			this.rcin_mode = NumberConvert.getInt16(buffer,position);
			position = position+2;
			//RCIN Gain

			this.rcin_gain = NumberConvert.getInt16(buffer,position);
			position = position+2;

			//RCOUT Throttle

			this.rcout_throttle = NumberConvert.getInt16(buffer,position);
			position = position+2;
			//RCOUT Throttle proc

			this.rcout_throttle_processed = NumberConvert.getInt16(buffer,position);
			position = position+2;
			//RCOUT Stear

			this.rcout_stear = NumberConvert.getInt16(buffer,position);
			position = position+2;
			//RCOUT Stear proc

			this.rcout_stear_processed = NumberConvert.getInt16(buffer,position);
			position = position+2;
		}

		/// <summary>
		/// Generates a buffer with the values of parameters.
		/// </summary>
		/// <returns>Buffer with size DriveAssistantStateMessage1.getSize()</returns>
		public byte[] getBuffer(){
			// Appends the fields in the same order and widths that fromBuffer reads, so a buffer
			// from here parses back to equal values.
			System.Collections.Generic.List<byte> temp = new System.Collections.Generic.List<byte>();
			//Mode

			temp.AddRange(NumberConvert.toBufferUInt8(this.mode));
			//Versorgungsspannung

			temp.AddRange(NumberConvert.toBufferUInt16(this.voltage_drive));
			//Schalter1

			temp.AddRange(NumberConvert.toBufferUInt8(this.switch1));
			//Schalter2

			temp.AddRange(NumberConvert.toBufferUInt8(this.switch2));
			//Schalter3

			temp.AddRange(NumberConvert.toBufferUInt8(this.switch3));
			//Schalter4

			temp.AddRange(NumberConvert.toBufferUInt8(this.switch4));
			//RCIN Throttle

			temp.AddRange(NumberConvert.toBufferInt16(this.rcin_throttle));
			//RCIN Throttle proc

			temp.AddRange(NumberConvert.toBufferInt16(this.rcin_throttle_processed));
			//RCIN Stear

			temp.AddRange(NumberConvert.toBufferInt16(this.rcin_stear));
			//RCIN Stear proc

			temp.AddRange(NumberConvert.toBufferInt16(this.rcin_stear_processed));
			//RCIN Mode

			temp.AddRange(NumberConvert.toBufferInt16(this.rcin_mode));
			//RCIN Gain

			temp.AddRange(NumberConvert.toBufferInt16(this.rcin_gain));
			//RCOUT Throttle

			temp.AddRange(NumberConvert.toBufferInt16(this.rcout_throttle));
			//RCOUT Throttle proc

			temp.AddRange(NumberConvert.toBufferInt16(this.rcout_throttle_processed));
			//RCOUT Stear

			temp.AddRange(NumberConvert.toBufferInt16(this.rcout_stear));
			//RCOUT Stear proc

			temp.AddRange(NumberConvert.toBufferInt16(this.rcout_stear_processed));
			return temp.ToArray();
			}
		/// <summary>
		/// This overloads Equals and does not override Object.Equals, so it is chosen only for an
		/// argument typed DriveAssistantStateMessage1. GetHashCode is unchanged. A null argument
		/// throws NullReferenceException.
		/// </summary>
		public bool Equals(DriveAssistantStateMessage1 obj)
		{
			if (
				this.mode.Equals(obj.mode) &&
				this.voltage_drive.Equals(obj.voltage_drive) &&
				this.switch1.Equals(obj.switch1) &&
				this.switch2.Equals(obj.switch2) &&
				this.switch3.Equals(obj.switch3) &&
				this.switch4.Equals(obj.switch4) &&
				this.rcin_throttle.Equals(obj.rcin_throttle) &&
				this.rcin_throttle_processed.Equals(obj.rcin_throttle_processed) &&
				this.rcin_stear.Equals(obj.rcin_stear) &&
				this.rcin_stear_processed.Equals(obj.rcin_stear_processed) &&
				this.rcin_mode.Equals(obj.rcin_mode) &&
				this.rcin_gain.Equals(obj.rcin_gain) &&
				this.rcout_throttle.Equals(obj.rcout_throttle) &&
				this.rcout_throttle_processed.Equals(obj.rcout_throttle_processed) &&
				this.rcout_stear.Equals(obj.rcout_stear) &&
				this.rcout_stear_processed.Equals(obj.rcout_stear_processed))
			{
				return true;
			}
			return false;
		}
	}
}
