namespace DriveIllumination_1_2_0.communication.messages{
	/// <summary>
	/// Settings for four LED channels, stored back to back as four LEDFunctionConfiguration blocks
	/// in index order 0 to 3.
	/// </summary>
	public class LEDConfiguration{
	
		//Parameter

			public LEDFunctionConfiguration[] config = new LEDFunctionConfiguration[]{new LEDFunctionConfiguration(),new LEDFunctionConfiguration(),new LEDFunctionConfiguration(),new LEDFunctionConfiguration()};
		//-------------------

		public LEDConfiguration(){
		}

		/// <summary>
		/// Creates a new instance of LEDConfiguration from a buffer.
		/// </summary>
		/// <param name="buffer">A buffer with a size of LEDConfiguration.getSize()</param>
		public LEDConfiguration(byte[] buffer){
			if (buffer.Length!=LEDConfiguration.getSize()){
				throw new System.Exception("messagesize("+LEDConfiguration.getSize().ToString()+" bytes) not equal to buffersize("+buffer.Length.ToString()+" bytes)");
            }
			this.fromBuffer(buffer,0);

		}

		/// <summary>
		/// Creates a new instance of LEDConfiguration from another one.
		/// </summary>
		/// <param name="obj">An other instance</param>
		public LEDConfiguration(LEDConfiguration obj)
		{
			// A new array with new entries, so the copy shares no channel objects with obj. The
			// array from the field initializer is discarded.
			this.config = new LEDFunctionConfiguration[4];
			this.config[0] = new LEDFunctionConfiguration(obj.config[0]);
			this.config[1] = new LEDFunctionConfiguration(obj.config[1]);
			this.config[2] = new LEDFunctionConfiguration(obj.config[2]);
			this.config[3] = new LEDFunctionConfiguration(obj.config[3]);
		}

		/// <summary>
		/// Gets the size of the byte representation of LEDConfiguration.
		/// </summary>
		/// <returns>Size in bytes</returns>
		public static int getSize(){
			// Four channel blocks. This holds only while LEDFunctionConfiguration.getSize() is 7
			// (4 × 7 = 28).
			return 28;
		}

		/// <summary>
		/// Fills the parameters of this instance with the values from the given buffer.
		/// </summary>
		/// <param name="buffer">Buffer with size >= position+LEDConfiguration.getSize()</param>
		/// <param name="position">Position where to start to read the bytes</param>
		public void fromBuffer(byte[] buffer, int position)
		{
			if (position+getSize() > buffer.Length){
				throw new System.Exception("buffersize("+buffer.Length.ToString()+" bytes) to small for message("+getSize().ToString()+" bytes)");
			}
			//Config

			this.config[0].fromBuffer(buffer,position);
			// Each block starts where the previous one ended, at offsets position, +7, +14 and
			// +21.
			position = position+(int)LEDFunctionConfiguration.getSize();

			//Config

			this.config[1].fromBuffer(buffer,position);
			position = position+(int)LEDFunctionConfiguration.getSize();

			//Config

			this.config[2].fromBuffer(buffer,position);
			position = position+(int)LEDFunctionConfiguration.getSize();

			//Config

			this.config[3].fromBuffer(buffer,position);
			position = position+(int)LEDFunctionConfiguration.getSize();

		}

		/// <summary>
		/// Generates a buffer with the values of parameters.
		/// </summary>
		/// <returns>Buffer with size LEDConfiguration.getSize()</returns>
		public byte[] getBuffer(){
			System.Collections.Generic.List<byte> temp = new System.Collections.Generic.List<byte>();
			//Config

			temp.AddRange(this.config[0].getBuffer());
			//Config

			temp.AddRange(this.config[1].getBuffer());
			//Config

			temp.AddRange(this.config[2].getBuffer());
			//Config

			temp.AddRange(this.config[3].getBuffer());
			return temp.ToArray();
			}
		/// <summary>
		/// This overloads Equals and does not override it. Each channel is compared through
		/// LEDFunctionConfiguration.Equals.
		/// </summary>
		public bool Equals(LEDConfiguration obj)
		{
			if (
				this.config[0].Equals(obj.config[0]) &&
				this.config[1].Equals(obj.config[1]) &&
				this.config[2].Equals(obj.config[2]) &&
				this.config[3].Equals(obj.config[3]))
			{
				return true;
			}
			return false;
		}
	}
}
