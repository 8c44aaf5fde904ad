/*
 * Carries a checktime byte and four 16-bit channel values (throttle, stear, mode, gain) in 1 + 4 ×
 * 2 = 9 bytes. The layout matches RemoteControlMessage in size and field order. Here, however,
 * every channel is read and written with the unsigned 16-bit helpers, whereas RemoteControlMessage
 * uses the signed ones for throttle and stear. fromBuffer, getBuffer and Equals all go through the
 * fields in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_1_9_0.communication.messages
{
    public class InjectRXDataMessage
    {
        public static byte INJECTRXDATA = 240;

        /// <summary>
        /// The size is 1 byte for checktime plus 2 bytes for each of the four channel fields.
        /// </summary>
        public const int SIZE = 9;
        public int checktime;
        public int throttle;
        public int stear;
        public int mode;
        public int gain;

        public InjectRXDataMessage(){}
        
        public InjectRXDataMessage(byte[] buffer) {
          
            if (buffer.Length != this.getSize())
              throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            this.fromBuffer(buffer, 0);
        }

        /// <summary>
        /// The five fields are copied one by one. All are ints, so the copy is independent of obj.
        /// </summary>
        public InjectRXDataMessage(InjectRXDataMessage obj){
            this.checktime = obj.checktime;
            this.throttle = obj.throttle;
            this.stear = obj.stear;
            this.mode = obj.mode;
            this.gain = obj.gain;
        }

        public int getSize() { return InjectRXDataMessage.SIZE; }
        
        public string getName() { return "InjectRXDataMessage"; }
        
        /// <summary>
        /// checktime is at position, then throttle at +1, stear at +3, mode at +5 and gain at +7,
        /// ending at +9, which equals SIZE.
        /// </summary>
        public void fromBuffer(byte[] buffer, int position) {
            if (position + this.getSize() > buffer.Length)
              throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + this.getSize() + " bytes)");

            this.checktime = NumberConvert.getUInt8(buffer, position);
            position += 1;
            
          
            // throttle is read as unsigned here. RemoteControlMessage decodes the same bytes with
            // its signed helper, so the two classes can read one buffer as different values.
            this.throttle = NumberConvert.getUInt16(buffer, position);
            position += 2;
            
          
            this.stear = NumberConvert.getUInt16(buffer, position);
            position += 2;
            
          
            this.mode = NumberConvert.getUInt16(buffer, position);
            position += 2;
            
          
            this.gain = NumberConvert.getUInt16(buffer, position);
            position += 2;
            
        }
        /// <summary>
        /// The fields are written in the order fromBuffer reads them, with the same unsigned
        /// helpers, so a decode followed by getBuffer keeps each value in its original slot.
        /// </summary>
        public byte[] getBuffer() {
            List<byte> buffer = new List<byte>();
            

            buffer.AddRange(NumberConvert.toBufferUInt8(this.checktime));
            
          
            buffer.AddRange(NumberConvert.toBufferUInt16(this.throttle));
            
          
            buffer.AddRange(NumberConvert.toBufferUInt16(this.stear));
            
          
            buffer.AddRange(NumberConvert.toBufferUInt16(this.mode));
            
          
            buffer.AddRange(NumberConvert.toBufferUInt16(this.gain));
            
            return buffer.ToArray();
        }

        

        /// <summary>
        /// The check stops at the first field that differs. A null obj throws
        /// NullReferenceException.
        /// </summary>
        public bool Equals(InjectRXDataMessage obj)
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
            throw new System.Exception("No default values available for this message");
        }
    }
}
