/*
 * Packs five input values into 9 bytes under code 240. The layout is a one-byte checktime, then
 * throttle, stear, mode and gain as unsigned 16-bit values. getBuffer and fromBuffer use this
 * order, and the copy constructor and Equals cover the same five fields. SIZE is 1+4×2, so adding
 * or reordering a field means changing both methods, SIZE and Equals together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class InjectRXDataMessage
    {
        public static byte INJECTRXDATA = 240;

        public const int SIZE = 9;

        /// <summary>
        /// Read from one unsigned byte, so it ranges from 0 to 255 on the wire.
        /// </summary>
        public int checktime = 0;
        public int throttle = 0;
        public int stear = 0;
        public int mode = 0;
        public int gain = 0;

        public InjectRXDataMessage()
        {

        }

        public InjectRXDataMessage(byte[] buffer)
        {
            // Any buffer that is not exactly 9 bytes throws before parsing starts.
            if ( buffer.Length != this.getSize() )
            {
                throw (new Exception("messagesize(" + this.getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)"));
            }
            this.fromBuffer(buffer, 0);
        }

        public InjectRXDataMessage(InjectRXDataMessage obj)
        {
this.checktime = obj.checktime;
this.throttle = obj.throttle;
this.stear = obj.stear;
this.mode = obj.mode;
this.gain = obj.gain;

        }

        public int getSize()
        {
            return SIZE;
        }

        public String getName()
        {
            return "InjectRXDataMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            if (position + this.getSize() > buffer.Length)
            {
                throw (new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + this.getSize().ToString() + " bytes)"));
            }

this.checktime = NumberConvert.getUInt8(buffer, position);
position += 1;
// Offsets within the message are throttle 1, stear 3, mode 5 and gain 7.
this.throttle = NumberConvert.getUInt16(buffer, position);
position += 2;
this.stear = NumberConvert.getUInt16(buffer, position);
position += 2;
this.mode = NumberConvert.getUInt16(buffer, position);
position += 2;
this.gain = NumberConvert.getUInt16(buffer, position);
// position now equals the start offset plus 9, but the value is discarded because position is a
// by-value parameter.
position += 2;

        }

        public byte[] getBuffer()
        {
            List<Byte> buffer = new List<Byte>();

buffer.AddRange(NumberConvert.toBufferUInt8(this.checktime));
buffer.AddRange(NumberConvert.toBufferUInt16(this.throttle));
buffer.AddRange(NumberConvert.toBufferUInt16(this.stear));
buffer.AddRange(NumberConvert.toBufferUInt16(this.mode));
buffer.AddRange(NumberConvert.toBufferUInt16(this.gain));

            return buffer.ToArray();
        }

        public Boolean Equals(InjectRXDataMessage obj)
        {
            // Compares field by field by value; a null argument throws NullReferenceException.
            if (this.checktime.Equals(obj.checktime) && this.throttle.Equals(obj.throttle) && this.stear.Equals(obj.stear) && this.mode.Equals(obj.mode) && this.gain.Equals(obj.gain)) 
            {
                return true;
            }
            return false;
        }

        public void setDefaultValues()
        {
            throw(new Exception("No default values available for this message"));
        }
    }
}
