/*
 * Holds one driving mode's settings and maps them to and from a 67-byte layout: a nested
 * PIDSettings block for steering, throttle-reduction parameters, two five-point curves and brake
 * timing. fromBuffer and getBuffer walk the fields in one fixed order and hand the nested block
 * and the curves to their own fromBuffer and getBuffer. For that reason both methods, the copy
 * constructor, Equals and SIZE must change together. It carries no version field. Its
 * setDefaultValues fills in a complete set of values, including every steering field, rather than
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages {
	public class ModeConfiguration {
		/// <summary>
		/// The sum of the layout is 24 bytes of PIDSettings, five 1-byte fields, four 4-byte
		/// fields, then 1 + 1 + 1 + 2 + 2 + 2 + 2 + 1 more, which gives 57 bytes plus the two point
		/// curves; 67 matches only when PointCurve5uint8.SIZE is 5.
		/// </summary>
		public const int SIZE = 67;

		/// <summary>
		/// activation values of the logic switches that switch the mode (as the 2.0.1 defaults set
		/// them); int constants, since they are assigned to int fields
		/// </summary>
		public static class MODE {
			public const int OFF = 0;
			public const int SLOW = 6;
			public const int FAST = 8;
		}
		//variables
		public PIDSettings stear = new PIDSettings();
		/// <summary>
		/// The byte-sized settings are held in int but travel as one unsigned byte each.
		/// </summary>
		public int throttle_accel_reduction_enable;
		public int throttle_accel_reduction;
		public int throttle_curve_static_reduction;
		public int throttle_curve_reduction_enable;
		public int throttle_curve_reduction_clipping;
		/// <summary>
		/// The four 32-bit unsigned values are kept in long because their range, up to 4294967295,
		/// does not fit in int.
		/// </summary>
		public long throttle_curve_reduction_gain;
		public long throttle_curve_reduction_div;
		public long throttle_curve_reduction_max;
		public long throttle_curve_reduction_decay;
		/// <summary>
		/// Like the brake curve below, this is created up front so fromBuffer and setDefaultValues
		/// can set its points in place.
		/// </summary>
		public PointCurve5uint8 throttle_curve_reduction_pointcurve = new PointCurve5uint8();
		public int throttle_curve_reduction_pointcurve_smooth;
		public int brake_enable;
		public int brake_startpoint;
		/// <summary>
		/// The two window bounds are read and written as signed 16-bit values, unlike the unsigned
		/// byte fields around them, so negative numbers survive a round trip.
		/// </summary>
		public int brake_throttlepos_min;
		public int brake_throttlepos_max;
		public PointCurve5uint8 brake_throttlepos_pointcurve = new PointCurve5uint8();
		public int brake_duration;
		public int brake_pause;
		public int nogainchannel_allowmode;
		//methods
		public ModeConfiguration() {
		}
		
		public ModeConfiguration(byte[] buffer) {
			// Demands exactly 67 bytes; a longer buffer has to go through fromBuffer with an
			// offset instead.
			if(buffer.Length != getSize()) throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length  + " bytes)");
			fromBuffer(buffer, 0);
		}
		
		public ModeConfiguration(ModeConfiguration obj) {
			// Deep-copies the nested block here and both curves below through their copy
			// constructors, so editing the copy leaves the source object untouched.
			stear = new PIDSettings(obj.stear);
			throttle_accel_reduction_enable = obj.throttle_accel_reduction_enable;
			throttle_accel_reduction = obj.throttle_accel_reduction;
			throttle_curve_static_reduction = obj.throttle_curve_static_reduction;
			throttle_curve_reduction_enable = obj.throttle_curve_reduction_enable;
			throttle_curve_reduction_clipping = obj.throttle_curve_reduction_clipping;
			throttle_curve_reduction_gain = obj.throttle_curve_reduction_gain;
			throttle_curve_reduction_div = obj.throttle_curve_reduction_div;
			throttle_curve_reduction_max = obj.throttle_curve_reduction_max;
			throttle_curve_reduction_decay = obj.throttle_curve_reduction_decay;
			throttle_curve_reduction_pointcurve = new PointCurve5uint8(obj.throttle_curve_reduction_pointcurve);
			throttle_curve_reduction_pointcurve_smooth = obj.throttle_curve_reduction_pointcurve_smooth;
			brake_enable = obj.brake_enable;
			brake_startpoint = obj.brake_startpoint;
			brake_throttlepos_min = obj.brake_throttlepos_min;
			brake_throttlepos_max = obj.brake_throttlepos_max;
			brake_throttlepos_pointcurve = new PointCurve5uint8(obj.brake_throttlepos_pointcurve);
			brake_duration = obj.brake_duration;
			brake_pause = obj.brake_pause;
			nogainchannel_allowmode = obj.nogainchannel_allowmode;
		}
		
		public int getSize() {
			return SIZE;
		}
		
		public string getName() {
			return "ModeConfiguration";
		}
		
		public void fromBuffer(byte[] buffer, int position) {
			// Checks the whole 67-byte span once up front, so the nested reads below never see a
			// short buffer; for example, a 70-byte buffer allows positions 0 to 3.
			if(position + getSize() > buffer.Length) throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize()+ " bytes)");
			// The offset advances by PIDSettings.SIZE after the nested read, so the nested block's
			// actual layout length and that constant must agree, or every later field shifts.
			this.stear.fromBuffer(buffer, position); position += PIDSettings.SIZE;
			this.throttle_accel_reduction_enable = NumberConvert.getUInt8(buffer, position); position++;
			this.throttle_accel_reduction = NumberConvert.getUInt8(buffer, position); position++;
			this.throttle_curve_static_reduction = NumberConvert.getUInt8(buffer, position); position++;
			this.throttle_curve_reduction_enable = NumberConvert.getUInt8(buffer, position); position++;
			this.throttle_curve_reduction_clipping = NumberConvert.getUInt8(buffer, position); position++;
			// Each 4-byte value moves the offset by 4: after the steering block and five single
			// bytes, gain starts at 29, div at 33, max at 37 and decay at 41.
			this.throttle_curve_reduction_gain = NumberConvert.getUInt32(buffer, position); position += 4;
			this.throttle_curve_reduction_div = NumberConvert.getUInt32(buffer, position); position += 4;
			this.throttle_curve_reduction_max = NumberConvert.getUInt32(buffer, position); position += 4;
			this.throttle_curve_reduction_decay = NumberConvert.getUInt32(buffer, position); position += 4;
			// The curve decodes itself from the current offset, and the offset then skips its
			// fixed SIZE.
			this.throttle_curve_reduction_pointcurve.fromBuffer(buffer, position); position += PointCurve5uint8.SIZE;
			this.throttle_curve_reduction_pointcurve_smooth = NumberConvert.getUInt8(buffer, position); position++;
			this.brake_enable = NumberConvert.getUInt8(buffer, position); position++;
			this.brake_startpoint = NumberConvert.getUInt8(buffer, position); position++;
			// Uses signed reads to match toBufferInt16 in getBuffer.
			this.brake_throttlepos_min = NumberConvert.getInt16(buffer, position); position += 2;
			this.brake_throttlepos_max = NumberConvert.getInt16(buffer, position); position += 2;
			this.brake_throttlepos_pointcurve.fromBuffer(buffer, position); position += PointCurve5uint8.SIZE;
			this.brake_duration = NumberConvert.getUInt16(buffer, position); position += 2;
			this.brake_pause = NumberConvert.getUInt16(buffer, position); position += 2;
			this.nogainchannel_allowmode = NumberConvert.getUInt8(buffer, position); position++;
		}
		
		public byte[] getBuffer() {
			List<byte> buffer = new List<byte>();
			// The encoding order mirrors fromBuffer exactly; swapping any two lines on only one
			// side shifts every later field.
			buffer.AddRange(this.stear.getBuffer());
			buffer.AddRange(NumberConvert.toBufferUInt8(this.throttle_accel_reduction_enable));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.throttle_accel_reduction));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.throttle_curve_static_reduction));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.throttle_curve_reduction_enable));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.throttle_curve_reduction_clipping));
			buffer.AddRange(NumberConvert.toBufferUInt32(this.throttle_curve_reduction_gain));
			buffer.AddRange(NumberConvert.toBufferUInt32(this.throttle_curve_reduction_div));
			buffer.AddRange(NumberConvert.toBufferUInt32(this.throttle_curve_reduction_max));
			buffer.AddRange(NumberConvert.toBufferUInt32(this.throttle_curve_reduction_decay));
			buffer.AddRange(this.throttle_curve_reduction_pointcurve.getBuffer());
			buffer.AddRange(NumberConvert.toBufferUInt8(this.throttle_curve_reduction_pointcurve_smooth));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.brake_enable));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.brake_startpoint));
			// Signed writes here pair with getInt16 in fromBuffer.
			buffer.AddRange(NumberConvert.toBufferInt16(this.brake_throttlepos_min));
			buffer.AddRange(NumberConvert.toBufferInt16(this.brake_throttlepos_max));
			buffer.AddRange(this.brake_throttlepos_pointcurve.getBuffer());
			buffer.AddRange(NumberConvert.toBufferUInt16(this.brake_duration));
			buffer.AddRange(NumberConvert.toBufferUInt16(this.brake_pause));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.nogainchannel_allowmode));
			return buffer.ToArray();
		}
		
		/// <summary>
		/// Compares the nested block and curves through their own Equals and stops at the first
		/// mismatch; like the other message types, this is an overload rather than an override of
		/// object.Equals.
		/// </summary>
		public bool Equals(ModeConfiguration obj) {
			if(
				this.stear.Equals(obj.stear) &&
				this.throttle_accel_reduction_enable.Equals(obj.throttle_accel_reduction_enable) &&
				this.throttle_accel_reduction.Equals(obj.throttle_accel_reduction) &&
				this.throttle_curve_static_reduction.Equals(obj.throttle_curve_static_reduction) &&
				this.throttle_curve_reduction_enable.Equals(obj.throttle_curve_reduction_enable) &&
				this.throttle_curve_reduction_clipping.Equals(obj.throttle_curve_reduction_clipping) &&
				this.throttle_curve_reduction_gain.Equals(obj.throttle_curve_reduction_gain) &&
				this.throttle_curve_reduction_div.Equals(obj.throttle_curve_reduction_div) &&
				this.throttle_curve_reduction_max.Equals(obj.throttle_curve_reduction_max) &&
				this.throttle_curve_reduction_decay.Equals(obj.throttle_curve_reduction_decay) &&
				this.throttle_curve_reduction_pointcurve.Equals(obj.throttle_curve_reduction_pointcurve) &&
				this.throttle_curve_reduction_pointcurve_smooth.Equals(obj.throttle_curve_reduction_pointcurve_smooth) &&
				this.brake_enable.Equals(obj.brake_enable) &&
				this.brake_startpoint.Equals(obj.brake_startpoint) &&
				this.brake_throttlepos_min.Equals(obj.brake_throttlepos_min) &&
				this.brake_throttlepos_max.Equals(obj.brake_throttlepos_max) &&
				this.brake_throttlepos_pointcurve.Equals(obj.brake_throttlepos_pointcurve) &&
				this.brake_duration.Equals(obj.brake_duration) &&
				this.brake_pause.Equals(obj.brake_pause) &&
				this.nogainchannel_allowmode.Equals(obj.nogainchannel_allowmode)
			) return true;
			else return false;
		}
		
		public void setDefaultValues() {
			// Only some fields are set; all the others keep the values they already had, so the
			// order of these assignments does not matter.
			this.nogainchannel_allowmode = 1;
			this.throttle_accel_reduction_enable = 0;
			this.throttle_accel_reduction = 10;
			this.throttle_curve_static_reduction = 0;
			this.throttle_curve_reduction_enable = 0;
			this.throttle_curve_reduction_clipping = 1;
			// These four are the long-typed 32-bit fields.
			this.throttle_curve_reduction_gain = 45;
			this.throttle_curve_reduction_div = 30;
			this.throttle_curve_reduction_max = 10000;
			this.throttle_curve_reduction_decay = 30;
			this.throttle_curve_reduction_pointcurve_smooth = 0;
			this.throttle_curve_reduction_pointcurve.point1 = 0;
			this.throttle_curve_reduction_pointcurve.point2 = 25;
			this.throttle_curve_reduction_pointcurve.point3 = 50;
			this.throttle_curve_reduction_pointcurve.point4 = 75;
			this.throttle_curve_reduction_pointcurve.point5 = 100;
			this.brake_enable = 0;
			this.brake_startpoint = 85;
			// The brake window defaults to 200 to 400, with the minimum below the maximum.
			this.brake_throttlepos_min = 200;
			this.brake_throttlepos_max = 400;
			this.brake_throttlepos_pointcurve.point1 = 0;
			this.brake_throttlepos_pointcurve.point2 = 25;
			this.brake_throttlepos_pointcurve.point3 = 50;
			this.brake_throttlepos_pointcurve.point4 = 75;
			this.brake_throttlepos_pointcurve.point5 = 100;
			this.brake_duration = 80;
			this.brake_pause = 100;
			// The steering block is filled here field by field because
			// PIDSettings.setDefaultValues throws and cannot supply defaults of its own.
			this.stear.rc_dual_rate = 100;
			this.stear.rc_expo = 0;
			this.stear.no_input = 1;
			this.stear.input_filter = 3;
			this.stear.gyro_supression = 100;
			this.stear.gain = 0;
			this.stear.gain_minspeed_enable = 0;
			this.stear.gain_minspeed = 200;
			this.stear.gain_channel = 0;
			// The gain type is taken from the constants declared in PIDSettings.
			this.stear.gain_type = PIDSettings.GAIN_TYPE_FROMGYROMODE;
			this.stear.gain_p = 0;
			this.stear.gain_i = 0;
			this.stear.max_i = 100;
			this.stear.dynamic_i = 1;
			this.stear.gain_d = 0;
			this.stear.duration_d = 1;
			this.stear.gain_direct_enable = 0;
			this.stear.gain_direct = 30;
			this.stear.decay = 0;
			this.stear.decay_increment = 0;
			// This is the last of the steering fields written here.
			this.stear.decay_increment_delay = 10;
		}
	}
}
