/*
 * Holds one raw RC input message: a 16-bit version followed by 18 16-bit channel values, 38 bytes
 * in all. A message is built empty, copied from another, or parsed from bytes through fromBuffer.
 * getBuffer writes the fields back in the same order that fromBuffer reads them, so the two must
 * change together. Equals compares the fields one by one rather than by reference.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages {
    #region RAWRCINPUTMessageStuff

    public class RAWRCInputMessage {
        //commands
        public static byte GETRAWRCINPUT = 0x11;
        public static int VERSION = 1;
        /// <summary>
        /// 2 bytes of version plus 18 channels of 2 bytes each gives 38; both buffer checks depend
        /// on this matching the layout read in fromBuffer.
        /// </summary>
        public const int SIZE = 2 + 18 * 2;

        #region Vars
        /// <summary>
        /// New instances start with whatever VERSION holds when they are constructed; fromBuffer
        /// overwrites it with the value found in the buffer.
        /// </summary>
        public int version = RAWRCInputMessage.VERSION; //u16 [Version of this message]
        public int[] channels = new int[18]; //u16 [Value of Channel 1-18 (0-1023)] - [1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1] * 1023

        #endregion

        #region Methods
        public RAWRCInputMessage() {
            //nothing
        }
        /// <summary>
        /// Accepts only a buffer of exactly SIZE bytes, so 38 bytes pass while 40 throw, even
        /// though fromBuffer alone would accept the longer buffer.
        /// </summary>
        public RAWRCInputMessage(byte[] buffer) {
            if (buffer.Length != this.getSize()) { throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)"); }
            fromBuffer(buffer, 0);
        }
        /// <summary>
        /// Allocates a fresh 18-element array and copies each value, so changing channels on the
        /// copy leaves the source untouched.
        /// </summary>
        public RAWRCInputMessage(RAWRCInputMessage obj) {
            this.version = obj.version;
            this.channels = new int[18];
            this.channels[0] = obj.channels[0];
            this.channels[1] = obj.channels[1];
            this.channels[2] = obj.channels[2];
            this.channels[3] = obj.channels[3];
            this.channels[4] = obj.channels[4];
            this.channels[5] = obj.channels[5];
            this.channels[6] = obj.channels[6];
            this.channels[7] = obj.channels[7];
            this.channels[8] = obj.channels[8];
            this.channels[9] = obj.channels[9];
            this.channels[10] = obj.channels[10];
            this.channels[11] = obj.channels[11];
            this.channels[12] = obj.channels[12];
            this.channels[13] = obj.channels[13];
            this.channels[14] = obj.channels[14];
            this.channels[15] = obj.channels[15];
            this.channels[16] = obj.channels[16];
            this.channels[17] = obj.channels[17];
        }
        public int getSize() {
            return RAWRCInputMessage.SIZE;
        }
        public string getName() {
            return "RAWRCInputMessage";
        }
        /// <summary>
        /// Reads SIZE bytes starting at position, so a message can sit inside a larger buffer; with
        /// position 10 the buffer needs at least 48 bytes, otherwise it throws before reading
        /// anything.
        /// </summary>
        public void fromBuffer(byte[] buffer, int position) {
            if (position + getSize() > buffer.Length) { throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)"); }

            this.version = NumberConvert.getUInt16(buffer, position);
            position += 2;
            // Replaces the channels array with the returned one, so code still holding the old
            // array does not see the new values.
            this.channels = NumberConvert.getUInt16Array(buffer, position, 18);
            position += 18 * 2;

        }
        /// <summary>
        /// Writes version first and then the channel array, matching the read order in fromBuffer.
        /// </summary>
        public byte[] getBuffer() {
            var byteArray = new List<byte>();

            byteArray.AddRange(NumberConvert.toBufferUInt16(this.version));
            byteArray.AddRange(NumberConvert.toBufferUInt16(this.channels));

            return byteArray.ToArray();
        }
        /// <summary>
        /// Compares version and all 18 channels in turn and returns false at the first difference.
        /// </summary>
        public bool Equals(RAWRCInputMessage obj) {
            if (!this.version.Equals(obj.version)) { return false; }
            if (!this.channels[0].Equals(obj.channels[0])) { return false; }
            if (!this.channels[1].Equals(obj.channels[1])) { return false; }
            if (!this.channels[2].Equals(obj.channels[2])) { return false; }
            if (!this.channels[3].Equals(obj.channels[3])) { return false; }
            if (!this.channels[4].Equals(obj.channels[4])) { return false; }
            if (!this.channels[5].Equals(obj.channels[5])) { return false; }
            if (!this.channels[6].Equals(obj.channels[6])) { return false; }
            if (!this.channels[7].Equals(obj.channels[7])) { return false; }
            if (!this.channels[8].Equals(obj.channels[8])) { return false; }
            if (!this.channels[9].Equals(obj.channels[9])) { return false; }
            if (!this.channels[10].Equals(obj.channels[10])) { return false; }
            if (!this.channels[11].Equals(obj.channels[11])) { return false; }
            if (!this.channels[12].Equals(obj.channels[12])) { return false; }
            if (!this.channels[13].Equals(obj.channels[13])) { return false; }
            if (!this.channels[14].Equals(obj.channels[14])) { return false; }
            if (!this.channels[15].Equals(obj.channels[15])) { return false; }
            if (!this.channels[16].Equals(obj.channels[16])) { return false; }
            if (!this.channels[17].Equals(obj.channels[17])) { return false; }

            return true;
        }
        /// <summary>
        /// Always throws, so this message cannot be reset to defaults.
        /// </summary>
        public void setDefaultValues() {
            throw new Exception("No default values available for this message");
        }
        #endregion

    }
    #endregion

}
