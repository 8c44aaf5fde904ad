/*
 * Holds a snapshot of four error counters plus a format version, and converts it to and from a
 * fixed 10-byte layout of five 16-bit unsigned values. The values are read and written through
 * NumberConvert in one order: version, i2c, watchdog, brownout, rcinput. The byte-array
 * constructor and fromBuffer decode, and getBuffer encodes. The copy constructor and Equals work
 * field by field, so adding a counter means changing all of them and SIZE together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages {
	public class ErrorLog {
		/// <summary>
		/// These byte values are exposed for callers; nothing in this class reads them.
		/// </summary>
		public static byte GETERRORLOG = 15;
		public static byte RESETERRORLOG = 16;
		public static int VERSION = 2;
		/// <summary>
		/// Five fields of two bytes each give 5 × 2 = 10, and both size checks compare buffers
		/// against this value.
		/// </summary>
		public const int SIZE = 10;
		//variables
		public int version = VERSION;
		public int errorcount_i2c;
		public int errorcount_watchdog;
		public int errorcount_brownout;
		public int errorcount_rcinput;
		//methods
		public ErrorLog() {
		}
		
		public ErrorLog(byte[] buffer) {
			// Needs exactly SIZE bytes, so a 9- or 11-byte array throws here, while fromBuffer
			// itself accepts longer buffers read from an offset.
			if(buffer.Length != getSize()) throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length  + " bytes)");
			fromBuffer(buffer, 0);
		}
		
		public ErrorLog(ErrorLog obj) {
			version = obj.version;
			errorcount_i2c = obj.errorcount_i2c;
			errorcount_watchdog = obj.errorcount_watchdog;
			errorcount_brownout = obj.errorcount_brownout;
			errorcount_rcinput = obj.errorcount_rcinput;
		}
		
		public int getSize() {
			return SIZE;
		}
		
		public string getName() {
			return "ErrorLog";
		}
		
		public void fromBuffer(byte[] buffer, int position) {
			// Rejects a read that would run past the end: with a 10-byte buffer, position 0 passes
			// and position 1 throws because 1 + 10 > 10.
			if(position + getSize() > buffer.Length) throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize()+ " bytes)");
			this.version = NumberConvert.getUInt16(buffer, position); position += 2;
			this.errorcount_i2c = NumberConvert.getUInt16(buffer, position); position += 2;
			this.errorcount_watchdog = NumberConvert.getUInt16(buffer, position); position += 2;
			this.errorcount_brownout = NumberConvert.getUInt16(buffer, position); position += 2;
			this.errorcount_rcinput = NumberConvert.getUInt16(buffer, position); position += 2;
		}
		
		public byte[] getBuffer() {
			List<byte> buffer = new List<byte>();
			buffer.AddRange(NumberConvert.toBufferUInt16(this.version));
			buffer.AddRange(NumberConvert.toBufferUInt16(this.errorcount_i2c));
			buffer.AddRange(NumberConvert.toBufferUInt16(this.errorcount_watchdog));
			buffer.AddRange(NumberConvert.toBufferUInt16(this.errorcount_brownout));
			buffer.AddRange(NumberConvert.toBufferUInt16(this.errorcount_rcinput));
			return buffer.ToArray();
		}
		
		/// <summary>
		/// This is an overload rather than an override of object.Equals, so it is chosen only when
		/// the argument's static type is ErrorLog; it stops at the first differing counter.
		/// </summary>
		public bool Equals(ErrorLog obj) {
			if(
				this.version.Equals(obj.version) &&
				this.errorcount_i2c.Equals(obj.errorcount_i2c) &&
				this.errorcount_watchdog.Equals(obj.errorcount_watchdog) &&
				this.errorcount_brownout.Equals(obj.errorcount_brownout) &&
				this.errorcount_rcinput.Equals(obj.errorcount_rcinput)
			) return true;
			else return false;
		}
		
		public void setDefaultValues() {
			// Every call throws, so code that resets messages generically must not call it on this
			// type.
			throw new Exception("No default values available for this message");
		}
	}
}
