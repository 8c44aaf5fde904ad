/*
 * Holds five control values packed into nine bytes: checktime in one byte, then throttle and stear
 * through the Int16 helpers, then mode and gain through the UInt16 helpers. fromBuffer and
 * getBuffer use the same field order and widths, so a buffer built by getBuffer parses back into
 * an equal message. The buffer constructor requires exactly SIZE bytes, the copy constructor
 * copies all five fields, and Equals compares all five fields.
 */
using Launcher.Communication;
using System;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class RemoteControlMessage
    {
        public static Byte REMOTECONTROL = 0x96;

        /// <summary>
        /// Equals the sum of the field widths used in fromBuffer, 1 + 2 + 2 + 2 + 2 = 9; adding or
        /// widening a field means changing this, fromBuffer and getBuffer together.
        /// </summary>
        public const int SIZE = 9;


        public int checktime;
        public int throttle;
        public int stear;
        public int mode; // range 0 to 65535
        public int gain;

        public RemoteControlMessage()
        {
        }
        public RemoteControlMessage(byte[] buffer)
        {
            // Only a 9-byte array is accepted, and it is parsed from offset 0.
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }
        public RemoteControlMessage(RemoteControlMessage obj)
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
        public string getName()
        {
            return "RemoteControlMessage";
        }
        public void fromBuffer(byte[] buffer,int position)
        {
            // Starting at position 2, for example, the buffer needs at least 11 bytes.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }
            // Offsets from the start are checktime +0, throttle +1, stear +3, mode +5 and gain +7;
            // getBuffer must append the fields in this same order.
            this.checktime = NumberConvert.getUInt8(buffer,position);
            position = position + 1;
            this.throttle = NumberConvert.getInt16(buffer,position);
            position = position + 2;
            this.stear = NumberConvert.getInt16(buffer,position);
            position = position + 2;
            this.mode = NumberConvert.getUInt16(buffer,position);
            position = position + 2;
            this.gain = NumberConvert.getUInt16(buffer,position);
            // This brings position to start + 9, but only inside this method, because the caller's
            // value is not changed.
            position = position + 2;
        }
        public byte[] getBuffer()
        {
            System.Collections.Generic.List<byte> buffer = new System.Collections.Generic.List<byte>();
            // Appends the fields in the order fromBuffer reads them, which keeps the two methods
            // inverse to each other.
            buffer.AddRange(NumberConvert.toBufferUInt8(this.checktime));
            buffer.AddRange(NumberConvert.toBufferInt16(this.throttle));
            buffer.AddRange(NumberConvert.toBufferInt16(this.stear));
            buffer.AddRange(NumberConvert.toBufferUInt16(this.mode));
            buffer.AddRange(NumberConvert.toBufferUInt16(this.gain));

            return buffer.ToArray();
        }
        public bool Equals(RemoteControlMessage obj)
        {
            // Returns true only when all five fields match; a difference in any one of them gives
            // false.
            if (
                (this.checktime == obj.checktime) &&
                (this.throttle == obj.throttle) &&
                (this.stear == obj.stear) &&
                (this.mode == obj.mode) &&
                (this.gain == obj.gain)
              ) return true;
            return false;
        }
        public void setDefaultValues()
        {
            // Throws on every call; no field has a defined default.
            throw new Exception("No default values available for this message");
        }
   }
}
