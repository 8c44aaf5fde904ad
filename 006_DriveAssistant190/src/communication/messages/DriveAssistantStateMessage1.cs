/*
 * Represents a 35-byte snapshot of drive state: two 8-bit header values, a drive voltage, a motor
 * speed, two angles, an alarm byte, a 32-bit switch word and ten 16-bit input and output channel
 * values. fromBuffer walks the layout field by field while advancing a local offset. getBuffer
 * writes the same fields in the same order with the matching helpers, and Equals checks every
 * field. Adding or reordering a field means changing fromBuffer, getBuffer, Equals, the copy
 * constructor and SIZE together.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_1_9_0.communication.messages
{
    public class DriveAssistantStateMessage1
    {
        /// <summary>
        /// The fields up to logic_switch take 1 + 1 + 2 + 2 + 2 + 2 + 1 + 4 = 15 bytes. The ten
        /// 16-bit channel fields add 20 bytes, which gives 35.
        /// </summary>
        public const int SIZE = 35;
        public int id;
        public int mode;
        public int voltage_drive;
        public int motor_rpm_processed;
        public int angle_rise;
        public int angle_inclination;
        public int angle_alarm;
        /// <summary>
        /// This field is declared long because it is decoded with getUInt32, and the largest
        /// unsigned 32-bit value, 4294967295, does not fit in an int.
        /// </summary>
        public long logic_switch;
        public int rcin_throttle;
        public int rcin_throttle_processed;
        public int rcin_stear;
        public int rcin_stear_processed;
        public int rcin_mode;
        public int rcin_gain;
        public int rcout_throttle;
        public int rcout_throttle_processed;
        public int rcout_stear;
        public int rcout_stear_processed;

        public DriveAssistantStateMessage1(){}
        
        public DriveAssistantStateMessage1(byte[] buffer) {
          
            // The buffer must be exactly 35 bytes long. To decode from a larger array, call
            // fromBuffer with a position instead.
            if (buffer.Length != this.getSize())
              throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            this.fromBuffer(buffer, 0);
        }

        /// <summary>
        /// Every field is copied one by one. All of them are value types, so the new instance is
        /// independent of obj.
        /// </summary>
        public DriveAssistantStateMessage1(DriveAssistantStateMessage1 obj){
            this.id = obj.id;
            this.mode = obj.mode;
            this.voltage_drive = obj.voltage_drive;
            this.motor_rpm_processed = obj.motor_rpm_processed;
            this.angle_rise = obj.angle_rise;
            this.angle_inclination = obj.angle_inclination;
            this.angle_alarm = obj.angle_alarm;
            this.logic_switch = obj.logic_switch;
            this.rcin_throttle = obj.rcin_throttle;
            this.rcin_throttle_processed = obj.rcin_throttle_processed;
            this.rcin_stear = obj.rcin_stear;
            this.rcin_stear_processed = obj.rcin_stear_processed;
            this.rcin_mode = obj.rcin_mode;
            this.rcin_gain = obj.rcin_gain;
            this.rcout_throttle = obj.rcout_throttle;
            this.rcout_throttle_processed = obj.rcout_throttle_processed;
            this.rcout_stear = obj.rcout_stear;
            this.rcout_stear_processed = obj.rcout_stear_processed;
        }

        public int getSize() { return DriveAssistantStateMessage1.SIZE; }
        
        public string getName() { return "DriveAssistantStateMessage1"; }
        
        /// <summary>
        /// Each offset follows from the widths before it, relative to position. id is at 0, mode at
        /// 1, voltage_drive at 2, motor_rpm_processed at 4, the two angles at 6 and 8, angle_alarm
        /// at 10 and logic_switch at 11. The channel fields run from 15 to 33 in steps of 2, ending
        /// at 35.
        /// </summary>
        public void fromBuffer(byte[] buffer, int position) {
            if (position + this.getSize() > buffer.Length)
              throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + this.getSize() + " bytes)");

            this.id = NumberConvert.getUInt8(buffer, position);
            position += 1;
            
          
            this.mode = NumberConvert.getUInt8(buffer, position);
            position += 1;
            
          
            // voltage_drive uses the unsigned 16-bit helper, while the next three fields use the
            // signed one. The choice made for each field here must be the same in getBuffer.
            this.voltage_drive = NumberConvert.getUInt16(buffer, position);
            position += 2;
            
          
            this.motor_rpm_processed = NumberConvert.getInt16(buffer, position);
            position += 2;
            
          
            this.angle_rise = NumberConvert.getInt16(buffer, position);
            position += 2;
            
          
            this.angle_inclination = NumberConvert.getInt16(buffer, position);
            position += 2;
            
          
            // angle_alarm is a single byte, which puts logic_switch at the odd offset 11.
            this.angle_alarm = NumberConvert.getUInt8(buffer, position);
            position += 1;
            
          
            this.logic_switch = NumberConvert.getUInt32(buffer, position);
            position += 4;
            
          
            this.rcin_throttle = NumberConvert.getInt16(buffer, position);
            position += 2;
            
          
            this.rcin_throttle_processed = NumberConvert.getInt16(buffer, position);
            position += 2;
            
          
            this.rcin_stear = NumberConvert.getInt16(buffer, position);
            position += 2;
            
          
            this.rcin_stear_processed = NumberConvert.getInt16(buffer, position);
            position += 2;
            
          
            // rcin_mode and rcin_gain are read as signed 16-bit values here, whereas
            // RemoteControlMessage reads its mode and gain as unsigned.
            this.rcin_mode = NumberConvert.getInt16(buffer, position);
            position += 2;
            
          
            this.rcin_gain = NumberConvert.getInt16(buffer, position);
            position += 2;
            
          
            this.rcout_throttle = NumberConvert.getInt16(buffer, position);
            position += 2;
            
          
            this.rcout_throttle_processed = NumberConvert.getInt16(buffer, position);
            position += 2;
            
          
            this.rcout_stear = NumberConvert.getInt16(buffer, position);
            position += 2;
            
          
            this.rcout_stear_processed = NumberConvert.getInt16(buffer, position);
            position += 2;
            
        }
        /// <summary>
        /// Builds the payload by appending each field's bytes in the order fromBuffer reads them.
        /// The result has SIZE bytes only while each helper emits the width in its name.
        /// </summary>
        public byte[] getBuffer() {
            List<byte> buffer = new List<byte>();
            

            buffer.AddRange(NumberConvert.toBufferUInt8(this.id));
            
          
            buffer.AddRange(NumberConvert.toBufferUInt8(this.mode));
            
          
            buffer.AddRange(NumberConvert.toBufferUInt16(this.voltage_drive));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.motor_rpm_processed));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.angle_rise));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.angle_inclination));
            
          
            buffer.AddRange(NumberConvert.toBufferUInt8(this.angle_alarm));
            
          
            // The long is passed to the 32-bit writer, so only a 4-byte slot is reserved for it,
            // at offset 11.
            buffer.AddRange(NumberConvert.toBufferUInt32(this.logic_switch));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.rcin_throttle));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.rcin_throttle_processed));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.rcin_stear));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.rcin_stear_processed));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.rcin_mode));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.rcin_gain));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.rcout_throttle));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.rcout_throttle_processed));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.rcout_stear));
            
          
            buffer.AddRange(NumberConvert.toBufferInt16(this.rcout_stear_processed));
            
            return buffer.ToArray();
        }

        

        /// <summary>
        /// The check stops at the first field that differs. A null obj throws
        /// NullReferenceException when obj.id is read.
        /// </summary>
        public bool Equals(DriveAssistantStateMessage1 obj)
        {
            if (!this.id.Equals(obj.id)) return false;
            if (!this.mode.Equals(obj.mode)) return false;
            if (!this.voltage_drive.Equals(obj.voltage_drive)) return false;
            if (!this.motor_rpm_processed.Equals(obj.motor_rpm_processed)) return false;
            if (!this.angle_rise.Equals(obj.angle_rise)) return false;
            if (!this.angle_inclination.Equals(obj.angle_inclination)) return false;
            if (!this.angle_alarm.Equals(obj.angle_alarm)) return false;
            if (!this.logic_switch.Equals(obj.logic_switch)) return false;
            if (!this.rcin_throttle.Equals(obj.rcin_throttle)) return false;
            if (!this.rcin_throttle_processed.Equals(obj.rcin_throttle_processed)) return false;
            if (!this.rcin_stear.Equals(obj.rcin_stear)) return false;
            if (!this.rcin_stear_processed.Equals(obj.rcin_stear_processed)) return false;
            if (!this.rcin_mode.Equals(obj.rcin_mode)) return false;
            if (!this.rcin_gain.Equals(obj.rcin_gain)) return false;
            if (!this.rcout_throttle.Equals(obj.rcout_throttle)) return false;
            if (!this.rcout_throttle_processed.Equals(obj.rcout_throttle_processed)) return false;
            if (!this.rcout_stear.Equals(obj.rcout_stear)) return false;
            if (!this.rcout_stear_processed.Equals(obj.rcout_stear_processed)) return false;
           
            return true;
        }

        public void setDefaultValues()
        {
            // This always throws, so no caller can use it to initialise this message.
            throw new System.Exception("No default values available for this message");
        }
    }
}
