/*
 * Encodes a checktime byte and four 16-bit channel values in 9 bytes. throttle and stear use the
 * signed 16-bit helpers, and mode and gain use the unsigned ones. fromBuffer reads the values at
 * fixed offsets from position, getBuffer writes them back in the same order with the same
 * signedness, and Equals compares all five. The class shares its size and field order with
 * InjectRXDataMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_1_9_0.communication.messages
{
    public class RemoteControlMessage
    {
        public static byte REMOTECONTROL = 150;

        /// <summary>
        /// The size is 1 byte for checktime plus 2 bytes each for throttle, stear, mode and gain.
        /// </summary>
        public const int SIZE = 9;
        public int checktime;
        public int throttle;
        public int stear;
        public int mode;
        public int gain;

        public RemoteControlMessage(){}
        
        public RemoteControlMessage(byte[] buffer) {
          
            // The buffer length must equal 9 exactly; otherwise the constructor throws before
            // decoding.
            if (buffer.Length != this.getSize())
              throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            this.fromBuffer(buffer, 0);
        }

        public RemoteControlMessage(RemoteControlMessage obj){
            this.checktime = obj.checktime;
            this.throttle = obj.throttle;
            this.stear = obj.stear;
            this.mode = obj.mode;
            this.gain = obj.gain;
        }

        public int getSize() { return RemoteControlMessage.SIZE; }
        
        public string getName() { return "RemoteControlMessage"; }
        
        /// <summary>
        /// checktime is at position, then throttle at +1, stear at +3, mode at +5 and gain at +7,
        /// so 9 bytes are consumed in total.
        /// </summary>
        public void fromBuffer(byte[] buffer, int position) {
            if (position + this.getSize() > buffer.Length)
              throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + this.getSize() + " bytes)");

            this.checktime = NumberConvert.getUInt8(buffer, position);
            position += 1;
            
          
            // throttle and stear use the signed helper, while mode and gain below use the unsigned
            // one. getBuffer must keep the same choice for each field.
            this.throttle = NumberConvert.getInt16(buffer, position);
            position += 2;
            
          
            this.stear = NumberConvert.getInt16(buffer, position);
            position += 2;
            
          
            this.mode = NumberConvert.getUInt16(buffer, position);
            position += 2;
            
          
            this.gain = NumberConvert.getUInt16(buffer, position);
            position += 2;
            
        }
        /// <summary>
        /// The fields are written in fromBuffer order with the matching signed or unsigned helper
        /// for each.
        /// </summary>
        public byte[] getBuffer() {
            List<byte> buffer = new List<byte>();
            

            buffer.AddRange(NumberConvert.toBufferUInt8(this.checktime));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.throttle));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.stear));
            
          
            buffer.AddRange(NumberConvert.toBufferUInt16(this.mode));
            
          
            buffer.AddRange(NumberConvert.toBufferUInt16(this.gain));
            
            return buffer.ToArray();
        }

        

        /// <summary>
        /// The check stops at the first field that differs. A null obj throws
        /// NullReferenceException when obj.checktime is read.
        /// </summary>
        public bool Equals(RemoteControlMessage obj)
        {
            if (!this.checktime.Equals(obj.checktime)) return false;
            if (!this.throttle.Equals(obj.throttle)) return false;
            if (!this.stear.Equals(obj.stear)) return false;
            if (!this.mode.Equals(obj.mode)) return false;
            if (!this.gain.Equals(obj.gain)) return false;
           
            return true;
        }

        public void setDefaultValues()
        {
            // This always throws, so no caller can use it to initialise this message.
            throw new System.Exception("No default values available for this message");
        }
    }
}
