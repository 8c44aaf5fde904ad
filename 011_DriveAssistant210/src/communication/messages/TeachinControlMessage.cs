/*
 * Holds the teach-in control message, a single unsigned byte command, with TEACHIN_SETSTATE as its
 * command identifier. Like the other message classes, it parses, writes and compares that one byte
 * through NumberConvert, and SIZE fixes the layout at one byte.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages {
    #region TeachinControlMessageMessageStuff

    public class TeachinControlMessage {
        //commands
        public static byte TEACHIN_SETSTATE = 0x1D;
        public const int SIZE = 1;

        #region Vars
        public int command; //u8 [Teachin command]
        #endregion

        #region Methods
        public TeachinControlMessage() {
            //nothing
        }
        /// <summary>
        /// Requires a buffer of exactly one byte, so an empty or longer buffer throws.
        /// </summary>
        public TeachinControlMessage(byte[] buffer) {
            if (buffer.Length != this.getSize()) { throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)"); }
            fromBuffer(buffer, 0);
        }
        /// <summary>
        /// The one field is a value type, so the copy is fully independent of the source.
        /// </summary>
        public TeachinControlMessage(TeachinControlMessage obj) {
            this.command = obj.command;
        }
        public int getSize() {
            return TeachinControlMessage.SIZE;
        }
        public string getName() {
            return "TeachinControlMessage";
        }
        /// <summary>
        /// Needs one byte at position; with a 4-byte buffer, position 4 gives 5 &gt; 4 and throws.
        /// </summary>
        public void fromBuffer(byte[] buffer, int position) {
            if (position + getSize() > buffer.Length) { throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)"); }

            this.command = NumberConvert.getUInt8(buffer, position);
            position += 1;

        }
        public byte[] getBuffer() {
            var byteArray = new List<byte>();

            byteArray.AddRange(NumberConvert.toBufferUInt8(this.command));

            return byteArray.ToArray();
        }
        /// <summary>
        /// True only when the command bytes match.
        /// </summary>
        public bool Equals(TeachinControlMessage obj) {
            if (!this.command.Equals(obj.command)) { return false; }

            return true;
        }
        /// <summary>
        /// Always throws, because no default command is defined.
        /// </summary>
        public void setDefaultValues() {
            throw new Exception("No default values available for this message");
        }
        #endregion

    }
    #endregion

}
