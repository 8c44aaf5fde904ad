using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages {
	public class PIDSettings {
		/// <summary>
		/// These are the values stored in gain_type, and each one travels as a single unsigned
		/// byte.
		/// </summary>
		public const int GAIN_TYPE_FROMGYROMODE = 0;
		public const int GAIN_TYPE_FROMGYROMODE_WITH_OFFSET = 1;
		public const int GAIN_TYPE_STATICVALUE = 2;
		/// <summary>
		/// Twenty 1-byte fields plus the 4-byte max_i give 20 + 4 = 24.
		/// </summary>
		public const int SIZE = 24;
		//variables
		public int input_filter;
		public int rc_dual_rate;
		/// <summary>
		/// This is the one signed byte in the block; it is read with getInt8 and written with
		/// toBufferInt8, so negative expo values round-trip.
		/// </summary>
		public int rc_expo;
		public int no_input;
		public int gyro_supression;
		public int gain;
		public int gain_minspeed_enable;
		public int gain_minspeed;
		public int gain_channel;
		public int gain_type;
		public int gain_p;
		public int gain_i;
		public int dynamic_i;
		/// <summary>
		/// Held in long because it travels as a 32-bit unsigned value, which can exceed the range
		/// of int.
		/// </summary>
		public long max_i;
		public int gain_d;
		public int duration_d;
		public int gain_direct_enable;
		public int gain_direct;
		public int decay;
		public int decay_increment;
		public int decay_increment_delay;
		//methods
		public PIDSettings() {
		}
		
		public PIDSettings(byte[] buffer) {
			// Requires exactly 24 bytes, whereas nested use goes through fromBuffer with an
			// offset.
			if(buffer.Length != getSize()) throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length  + " bytes)");
			fromBuffer(buffer, 0);
		}
		
		/// <summary>
		/// Copies all 21 fields as plain values, since none of them refers to another object.
		/// </summary>
		public PIDSettings(PIDSettings obj) {
			input_filter = obj.input_filter;
			rc_dual_rate = obj.rc_dual_rate;
			rc_expo = obj.rc_expo;
			no_input = obj.no_input;
			gyro_supression = obj.gyro_supression;
			gain = obj.gain;
			gain_minspeed_enable = obj.gain_minspeed_enable;
			gain_minspeed = obj.gain_minspeed;
			gain_channel = obj.gain_channel;
			gain_type = obj.gain_type;
			gain_p = obj.gain_p;
			gain_i = obj.gain_i;
			dynamic_i = obj.dynamic_i;
			max_i = obj.max_i;
			gain_d = obj.gain_d;
			duration_d = obj.duration_d;
			gain_direct_enable = obj.gain_direct_enable;
			gain_direct = obj.gain_direct;
			decay = obj.decay;
			decay_increment = obj.decay_increment;
			decay_increment_delay = obj.decay_increment_delay;
		}
		
		public int getSize() {
			return SIZE;
		}
		
		public string getName() {
			return "PIDSettings";
		}
		
		public void fromBuffer(byte[] buffer, int position) {
			// Checks the full 24 bytes from the given position before any read, so a short buffer
			// throws before any field changes.
			if(position + getSize() > buffer.Length) throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize()+ " bytes)");
			this.input_filter = NumberConvert.getUInt8(buffer, position); position++;
			this.rc_dual_rate = NumberConvert.getUInt8(buffer, position); position++;
			// Signed read, paired with toBufferInt8 in getBuffer.
			this.rc_expo = NumberConvert.getInt8(buffer, position); position++;
			this.no_input = NumberConvert.getUInt8(buffer, position); position++;
			this.gyro_supression = NumberConvert.getUInt8(buffer, position); position++;
			this.gain = NumberConvert.getUInt8(buffer, position); position++;
			this.gain_minspeed_enable = NumberConvert.getUInt8(buffer, position); position++;
			this.gain_minspeed = NumberConvert.getUInt8(buffer, position); position++;
			this.gain_channel = NumberConvert.getUInt8(buffer, position); position++;
			this.gain_type = NumberConvert.getUInt8(buffer, position); position++;
			this.gain_p = NumberConvert.getUInt8(buffer, position); position++;
			this.gain_i = NumberConvert.getUInt8(buffer, position); position++;
			this.dynamic_i = NumberConvert.getUInt8(buffer, position); position++;
			// This is the only multi-byte field: bytes 0 to 12 hold the first thirteen settings,
			// max_i takes 13 to 16, and gain_d follows at 17.
			this.max_i = NumberConvert.getUInt32(buffer, position); position += 4;
			// The remaining seven single bytes fill offsets 17 to 23, which ends exactly at SIZE.
			this.gain_d = NumberConvert.getUInt8(buffer, position); position++;
			this.duration_d = NumberConvert.getUInt8(buffer, position); position++;
			this.gain_direct_enable = NumberConvert.getUInt8(buffer, position); position++;
			this.gain_direct = NumberConvert.getUInt8(buffer, position); position++;
			this.decay = NumberConvert.getUInt8(buffer, position); position++;
			this.decay_increment = NumberConvert.getUInt8(buffer, position); position++;
			this.decay_increment_delay = NumberConvert.getUInt8(buffer, position); position++;
		}
		
		public byte[] getBuffer() {
			// Writes in the same order that fromBuffer reads, so the result is 24 bytes long.
			List<byte> buffer = new List<byte>();
			buffer.AddRange(NumberConvert.toBufferUInt8(this.input_filter));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.rc_dual_rate));
			buffer.AddRange(NumberConvert.toBufferInt8(this.rc_expo));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.no_input));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.gyro_supression));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.gain));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.gain_minspeed_enable));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.gain_minspeed));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.gain_channel));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.gain_type));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.gain_p));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.gain_i));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.dynamic_i));
			// The four bytes here must stay in step with the getUInt32 read and its 4-byte advance
			// in fromBuffer.
			buffer.AddRange(NumberConvert.toBufferUInt32(this.max_i));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.gain_d));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.duration_d));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.gain_direct_enable));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.gain_direct));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.decay));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.decay_increment));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.decay_increment_delay));
			return buffer.ToArray();
		}
		
		/// <summary>
		/// Compares all 21 fields and stops at the first difference; it is an overload, not an
		/// override of object.Equals.
		/// </summary>
		public bool Equals(PIDSettings obj) {
			if(
				this.input_filter.Equals(obj.input_filter) &&
				this.rc_dual_rate.Equals(obj.rc_dual_rate) &&
				this.rc_expo.Equals(obj.rc_expo) &&
				this.no_input.Equals(obj.no_input) &&
				this.gyro_supression.Equals(obj.gyro_supression) &&
				this.gain.Equals(obj.gain) &&
				this.gain_minspeed_enable.Equals(obj.gain_minspeed_enable) &&
				this.gain_minspeed.Equals(obj.gain_minspeed) &&
				this.gain_channel.Equals(obj.gain_channel) &&
				this.gain_type.Equals(obj.gain_type) &&
				this.gain_p.Equals(obj.gain_p) &&
				this.gain_i.Equals(obj.gain_i) &&
				this.dynamic_i.Equals(obj.dynamic_i) &&
				this.max_i.Equals(obj.max_i) &&
				this.gain_d.Equals(obj.gain_d) &&
				this.duration_d.Equals(obj.duration_d) &&
				this.gain_direct_enable.Equals(obj.gain_direct_enable) &&
				this.gain_direct.Equals(obj.gain_direct) &&
				this.decay.Equals(obj.decay) &&
				this.decay_increment.Equals(obj.decay_increment) &&
				this.decay_increment_delay.Equals(obj.decay_increment_delay)
			) return true;
			else return false;
		}
		
		public void setDefaultValues() {
			// Every call throws; for the nested steering block, ModeConfiguration.setDefaultValues
			// assigns the fields one by one instead.
			throw new Exception("No default values available for this message");
		}
	}
}
