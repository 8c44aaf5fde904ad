/*
 * Pairs a switchid byte with a value byte, 2 bytes in all, switchid first. fromBuffer reads the
 * two bytes at position and position + 1, and getBuffer writes them back in that order. Equals
 * requires both to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_1_9_0.communication.messages
{
    public class LogicSwitchMessage
    {
        public static byte SETLOGICSWITCH = 151;

        /// <summary>
        /// The size is one byte for switchid plus one byte for value.
        /// </summary>
        public const int SIZE = 2;
        public int switchid;
        public int value;

        public LogicSwitchMessage(){}
        
        public LogicSwitchMessage(byte[] buffer) {
          
            // The buffer must be exactly 2 bytes long. To decode from a larger array, use
            // fromBuffer with an offset instead.
            if (buffer.Length != this.getSize())
              throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            this.fromBuffer(buffer, 0);
        }

        public LogicSwitchMessage(LogicSwitchMessage obj){
            this.switchid = obj.switchid;
            this.value = obj.value;
        }

        public int getSize() { return LogicSwitchMessage.SIZE; }
        
        public string getName() { return "LogicSwitchMessage"; }
        
        public void fromBuffer(byte[] buffer, int position) {
            if (position + this.getSize() > buffer.Length)
              throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + this.getSize() + " bytes)");

            // Both fields use the 8-bit helper, so each takes exactly one byte of the payload.
            this.switchid = NumberConvert.getUInt8(buffer, position);
            position += 1;
            
          
            this.value = NumberConvert.getUInt8(buffer, position);
            position += 1;
            
        }
        public byte[] getBuffer() {
            List<byte> buffer = new List<byte>();
            

            // switchid must come before value, matching the order in fromBuffer.
            buffer.AddRange(NumberConvert.toBufferUInt8(this.switchid));
            
          
            buffer.AddRange(NumberConvert.toBufferUInt8(this.value));
            
            return buffer.ToArray();
        }

        

        /// <summary>
        /// Only switchid and value are compared. A null argument throws NullReferenceException.
        /// </summary>
        public bool Equals(LogicSwitchMessage obj)
        {
            if (!this.switchid.Equals(obj.switchid)) return false;
            if (!this.value.Equals(obj.value)) return false;
           
            return true;
        }

        public void setDefaultValues()
        {
            throw new System.Exception("No default values available for this message");
        }
    }
}
