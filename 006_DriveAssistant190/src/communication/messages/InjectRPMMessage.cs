/*
 * Encodes a 32-bit pulse rate followed by a 16-bit voltage_drive, 4 + 2 = 6 bytes. fromBuffer and
 * getBuffer handle the two fields in that order, and Equals compares both. INJECTRPMDATA is a
 * static value kept outside the payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_1_9_0.communication.messages
{
    public class InjectRPMMessage
    {
        public static byte INJECTRPMDATA = 241;

        public const int SIZE = 6;
        /// <summary>
        /// This field is declared long, but it is read and written with the signed 32-bit helpers,
        /// so it takes a 4-byte slot on the wire.
        /// </summary>
        public long motor_pulses_sec;
        public int voltage_drive;

        public InjectRPMMessage(){}
        
        public InjectRPMMessage(byte[] buffer) {
          
            if (buffer.Length != this.getSize())
              throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            this.fromBuffer(buffer, 0);
        }

        public InjectRPMMessage(InjectRPMMessage obj){
            this.motor_pulses_sec = obj.motor_pulses_sec;
            this.voltage_drive = obj.voltage_drive;
        }

        public int getSize() { return InjectRPMMessage.SIZE; }
        
        public string getName() { return "InjectRPMMessage"; }
        
        public void fromBuffer(byte[] buffer, int position) {
            // At least 6 bytes from position must be present, or the method throws before reading
            // anything.
            if (position + this.getSize() > buffer.Length)
              throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + this.getSize() + " bytes)");

            this.motor_pulses_sec = NumberConvert.getInt32(buffer, position);
            position += 4;
            
          
            // voltage_drive follows the 4-byte pulse field, at position + 4.
            this.voltage_drive = NumberConvert.getUInt16(buffer, position);
            position += 2;
            
        }
        public byte[] getBuffer() {
            List<byte> buffer = new List<byte>();
            

            // The pulse rate is written first and then the voltage, in the same order and with the
            // same helpers as fromBuffer.
            buffer.AddRange(NumberConvert.toBufferInt32(this.motor_pulses_sec));
            
          
            buffer.AddRange(NumberConvert.toBufferUInt16(this.voltage_drive));
            
            return buffer.ToArray();
        }

        

        /// <summary>
        /// A null argument throws NullReferenceException when obj.motor_pulses_sec is read.
        /// </summary>
        public bool Equals(InjectRPMMessage obj)
        {
            if (!this.motor_pulses_sec.Equals(obj.motor_pulses_sec)) return false;
            if (!this.voltage_drive.Equals(obj.voltage_drive)) return false;
           
            return true;
        }

        public void setDefaultValues()
        {
            throw new System.Exception("No default values available for this message");
        }
    }
}
