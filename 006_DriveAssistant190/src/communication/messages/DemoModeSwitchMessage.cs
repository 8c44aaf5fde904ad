/*
 * Holds a single command value and converts it between a one-byte array and the command field. The
 * byte-array constructor and fromBuffer decode it through NumberConvert, getBuffer encodes it
 * back, and Equals compares that one field.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_1_9_0.communication.messages
{
    public class DemoModeSwitchMessage
    {
        /// <summary>
        /// getBuffer never writes this value and fromBuffer never reads it; the payload holds only
        /// command.
        /// </summary>
        public static byte SETDEMOMODE = 30;

        public const int SIZE = 1;
        public int command;

        public DemoModeSwitchMessage(){}
        
        /// <summary>
        /// The buffer must be exactly SIZE bytes long, so a 2-byte array is rejected even though
        /// fromBuffer alone would read its first byte.
        /// </summary>
        public DemoModeSwitchMessage(byte[] buffer) {
          
            if (buffer.Length != this.getSize())
              throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            this.fromBuffer(buffer, 0);
        }

        public DemoModeSwitchMessage(DemoModeSwitchMessage obj){
            this.command = obj.command;
        }

        public int getSize() { return DemoModeSwitchMessage.SIZE; }
        
        public string getName() { return "DemoModeSwitchMessage"; }
        
        /// <summary>
        /// Any buffer with at least SIZE bytes from position is accepted. For example, position 5
        /// on a 6-byte array passes, because 5 + 1 = 6 is not greater than 6.
        /// </summary>
        public void fromBuffer(byte[] buffer, int position) {
            if (position + this.getSize() > buffer.Length)
              throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + this.getSize() + " bytes)");

            this.command = NumberConvert.getUInt8(buffer, position);
            position += 1;
            
        }
        public byte[] getBuffer() {
            List<byte> buffer = new List<byte>();
            

            buffer.AddRange(NumberConvert.toBufferUInt8(this.command));
            
            return buffer.ToArray();
        }

        

        /// <summary>
        /// This overloads Equals for the concrete type rather than overriding object.Equals. A null
        /// argument throws NullReferenceException when obj.command is read.
        /// </summary>
        public bool Equals(DemoModeSwitchMessage obj)
        {
            if (!this.command.Equals(obj.command)) return false;
           
            return true;
        }

        public void setDefaultValues()
        {
            // This always throws, so no caller can use it to initialise this message.
            throw new System.Exception("No default values available for this message");
        }
    }
}
