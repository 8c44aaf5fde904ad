/*
 * Carries a version and 18 raw RC channel readings in a 38-byte layout: a 16-bit version followed
 * by 18 unsigned 16-bit values, since 2 + 18 × 2 = 38. fromBuffer reads the channels as one array
 * through NumberConvert.getUInt16Array, and getBuffer writes the whole array back. The copy
 * constructor and Equals address channels 0 to 17 one index at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages {
	public class RAWRCInputMessage {
		/// <summary>
		/// Exposed for callers; nothing in this class reads it.
		/// </summary>
		public static byte GETRAWRCINPUT = 17;
		public static int VERSION = 1;
		public const int SIZE = 38;
		//variables
		public int version = VERSION;
		/// <summary>
		/// The copy constructor and Equals assume a length of 18 and index up to 17. getBuffer
		/// writes however many elements the array holds, so any other length changes the output
		/// size away from SIZE.
		/// </summary>
		public int[] channels = new int[18];
		//methods
		public RAWRCInputMessage() {
		}
		
		public RAWRCInputMessage(byte[] buffer) {
			// Needs exactly 38 bytes.
			if(buffer.Length != getSize()) throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length  + " bytes)");
			fromBuffer(buffer, 0);
		}
		
		public RAWRCInputMessage(RAWRCInputMessage obj) {
			version = obj.version;
			// Allocates a fresh array so the copy does not share channel storage with the source;
			// a source array shorter than 18 throws IndexOutOfRangeException.
			channels = new int[18];
			channels[0] = obj.channels[0];
			channels[1] = obj.channels[1];
			channels[2] = obj.channels[2];
			channels[3] = obj.channels[3];
			channels[4] = obj.channels[4];
			channels[5] = obj.channels[5];
			channels[6] = obj.channels[6];
			channels[7] = obj.channels[7];
			channels[8] = obj.channels[8];
			channels[9] = obj.channels[9];
			channels[10] = obj.channels[10];
			channels[11] = obj.channels[11];
			channels[12] = obj.channels[12];
			channels[13] = obj.channels[13];
			channels[14] = obj.channels[14];
			channels[15] = obj.channels[15];
			channels[16] = obj.channels[16];
			channels[17] = obj.channels[17];
		}
		
		public int getSize() {
			return SIZE;
		}
		
		public string getName() {
			return "RAWRCInputMessage";
		}
		
		public void fromBuffer(byte[] buffer, int position) {
			if(position + getSize() > buffer.Length) throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize()+ " bytes)");
			this.version = NumberConvert.getUInt16(buffer, position); position += 2;
			// Replaces the channels reference with the array that getUInt16Array returns rather
			// than filling the existing one; 18 values take 36 bytes.
			this.channels = NumberConvert.getUInt16Array(buffer, position, 18); position += 36;
		}
		
		public byte[] getBuffer() {
			List<byte> buffer = new List<byte>();
			buffer.AddRange(NumberConvert.toBufferUInt16(this.version));
			// Encodes the whole array in one call, the counterpart of getUInt16Array in
			// fromBuffer.
			buffer.AddRange(NumberConvert.toBufferUInt16(this.channels));
			return buffer.ToArray();
		}
		
		/// <summary>
		/// Compares only indices 0 to 17 and stops at the first differing channel.
		/// </summary>
		public bool Equals(RAWRCInputMessage obj) {
			if(
				this.version.Equals(obj.version) &&
				channels[0].Equals(obj.channels[0]) &&
				channels[1].Equals(obj.channels[1]) &&
				channels[2].Equals(obj.channels[2]) &&
				channels[3].Equals(obj.channels[3]) &&
				channels[4].Equals(obj.channels[4]) &&
				channels[5].Equals(obj.channels[5]) &&
				channels[6].Equals(obj.channels[6]) &&
				channels[7].Equals(obj.channels[7]) &&
				channels[8].Equals(obj.channels[8]) &&
				channels[9].Equals(obj.channels[9]) &&
				channels[10].Equals(obj.channels[10]) &&
				channels[11].Equals(obj.channels[11]) &&
				channels[12].Equals(obj.channels[12]) &&
				channels[13].Equals(obj.channels[13]) &&
				channels[14].Equals(obj.channels[14]) &&
				channels[15].Equals(obj.channels[15]) &&
				channels[16].Equals(obj.channels[16]) &&
				channels[17].Equals(obj.channels[17])
			) return true;
			else return false;
		}
		
		public void setDefaultValues() {
			// Every call throws, so raw input messages have no defaults.
			throw new Exception("No default values available for this message");
		}
	}
}
