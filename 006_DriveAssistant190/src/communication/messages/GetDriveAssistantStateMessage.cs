/*
 * Wraps a single id byte, 1 byte in all, which fromBuffer decodes and getBuffer re-encodes through
 * NumberConvert. The static GETDASTATE value sits outside the payload, and neither fromBuffer nor
 * getBuffer reads or writes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_1_9_0.communication.messages
{
    public class GetDriveAssistantStateMessage
    {
        public static byte GETDASTATE = 250;

        public const int SIZE = 1;
        public int id;

        public GetDriveAssistantStateMessage(){}
        
        public GetDriveAssistantStateMessage(byte[] buffer) {
          
            // Any buffer that is not exactly 1 byte long is rejected. To read from a larger array,
            // call fromBuffer with a position instead.
            if (buffer.Length != this.getSize())
              throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            this.fromBuffer(buffer, 0);
        }

        public GetDriveAssistantStateMessage(GetDriveAssistantStateMessage obj){
            this.id = obj.id;
        }

        public int getSize() { return GetDriveAssistantStateMessage.SIZE; }
        
        public string getName() { return "GetDriveAssistantStateMessage"; }
        
        public void fromBuffer(byte[] buffer, int position) {
            // The check runs before any field is read, so a short buffer throws and leaves id
            // unchanged.
            if (position + this.getSize() > buffer.Length)
              throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + this.getSize() + " bytes)");

            this.id = NumberConvert.getUInt8(buffer, position);
            position += 1;
            
        }
        public byte[] getBuffer() {
            List<byte> buffer = new List<byte>();
            

            // The result is the single id byte.
            buffer.AddRange(NumberConvert.toBufferUInt8(this.id));
            
            return buffer.ToArray();
        }

        

        /// <summary>
        /// Only id is compared. A null argument throws NullReferenceException.
        /// </summary>
        public bool Equals(GetDriveAssistantStateMessage obj)
        {
            if (!this.id.Equals(obj.id)) return false;
           
            return true;
        }

        public void setDefaultValues()
        {
            throw new System.Exception("No default values available for this message");
        }
    }
}
