/*
 * Carries a format version and a single mode byte in a 3-byte layout, a 16-bit version followed by
 * an 8-bit mode. fromBuffer and the byte-array constructor decode it, and getBuffer encodes it in
 * that same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages {
	public class ModeConfigurationMessage {
		/// <summary>
		/// Exposed for callers; nothing in this class reads it.
		/// </summary>
		public static byte GETMODE = 21;
		public static int VERSION = 2;
		public const int SIZE = 3;
		//variables
		public int version = VERSION;
		/// <summary>
		/// Travels as one unsigned byte.
		/// </summary>
		public int mode;
		//methods
		public ModeConfigurationMessage() {
		}
		
		public ModeConfigurationMessage(byte[] buffer) {
			// Needs exactly 2 + 1 = 3 bytes.
			if(buffer.Length != getSize()) throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length  + " bytes)");
			fromBuffer(buffer, 0);
		}
		
		public ModeConfigurationMessage(ModeConfigurationMessage obj) {
			version = obj.version;
			mode = obj.mode;
		}
		
		public int getSize() {
			return SIZE;
		}
		
		public string getName() {
			return "ModeConfigurationMessage";
		}
		
		public void fromBuffer(byte[] buffer, int position) {
			if(position + getSize() > buffer.Length) throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize()+ " bytes)");
			// The version comes from the buffer and is not compared with VERSION.
			this.version = NumberConvert.getUInt16(buffer, position); position += 2;
			this.mode = NumberConvert.getUInt8(buffer, position); position++;
		}
		
		public byte[] getBuffer() {
			List<byte> buffer = new List<byte>();
			buffer.AddRange(NumberConvert.toBufferUInt16(this.version));
			buffer.AddRange(NumberConvert.toBufferUInt8(this.mode));
			return buffer.ToArray();
		}
		
		public bool Equals(ModeConfigurationMessage obj) {
			if(
				this.version.Equals(obj.version) &&
				this.mode.Equals(obj.mode)
			) return true;
			else return false;
		}
		
		public void setDefaultValues() {
			// Every call throws, so this type has no defaults to fall back on.
			throw new Exception("No default values available for this message");
		}
	}
}
