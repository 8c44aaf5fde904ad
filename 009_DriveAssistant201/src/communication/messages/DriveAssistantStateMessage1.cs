/*
 * Decodes and encodes a 35-byte snapshot of drive state. It covers identifiers, a supply voltage,
 * a processed motor speed, two angles, an alarm byte, a 32-bit switch word, and ten signed 16-bit
 * values for incoming and outgoing remote-control channels. fromBuffer reads the fields in
 * declaration order at fixed offsets and getBuffer writes them back in the same order and widths.
 * The field list, both methods, Equals, the copy constructor and SIZE therefore have to be edited
 * together.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class DriveAssistantStateMessage1
    {
        /// <summary>
        /// Sum of the field widths: id 1 + mode 1 + voltage_drive 2 + three signed 16-bit values 6
        /// + alarm 1 + logic_switch 4 = 15, then the ten 16-bit rcin/rcout values add 20, for 35.
        /// </summary>
        public const int SIZE = 35;

        public int id;
        public int mode;
        public int voltage_drive;
        public int motor_rpm_processed;
        public int angle_rise;
        public int angle_inclination;
        public int alarm;
        /// <summary>
        /// A long holds every unsigned 32-bit value, including those above int.MaxValue, and this
        /// field is read and written as unsigned 32-bit.
        /// </summary>
        public long logic_switch;
        /// <summary>
        /// The rcin_ and rcout_ fields come in raw and _processed pairs, plus rcin_mode and
        /// rcin_gain; all ten travel as signed 16-bit values.
        /// </summary>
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

        public DriveAssistantStateMessage1()
        {
        }

        /// <summary>
        /// Accepts only a buffer of exactly 35 bytes and parses it from offset 0.
        /// </summary>
        public DriveAssistantStateMessage1(byte[] buffer)
        {
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            fromBuffer(buffer,0);
        }

        /// <summary>
        /// Every field is a primitive value, so the copy shares nothing with obj.
        /// </summary>
        public DriveAssistantStateMessage1(DriveAssistantStateMessage1 obj)
        {
            id = obj.id;
            mode = obj.mode;
            voltage_drive = obj.voltage_drive;
            motor_rpm_processed = obj.motor_rpm_processed;
            angle_rise = obj.angle_rise;
            angle_inclination = obj.angle_inclination;
            alarm = obj.alarm;
            logic_switch = obj.logic_switch;
            rcin_throttle = obj.rcin_throttle;
            rcin_throttle_processed = obj.rcin_throttle_processed;
            rcin_stear = obj.rcin_stear;
            rcin_stear_processed = obj.rcin_stear_processed;
            rcin_mode = obj.rcin_mode;
            rcin_gain = obj.rcin_gain;
            rcout_throttle = obj.rcout_throttle;
            rcout_throttle_processed = obj.rcout_throttle_processed;
            rcout_stear = obj.rcout_stear;
            rcout_stear_processed = obj.rcout_stear_processed;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "DriveAssistantStateMessage1";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            // Offsets from position: id 0, mode 1, voltage_drive 2, motor_rpm_processed 4,
            // angle_rise 6, angle_inclination 8, alarm 10, logic_switch 11, then the ten 16-bit
            // channel values at 15, 17, 19 and so on up to 33, ending at 35.
            id = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
            position += 1;
            mode = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
            position += 1;
            // voltage_drive uses the unsigned 16-bit reader, while motor_rpm_processed and both
            // angles that follow use the signed one.
            voltage_drive = Launcher.Communication.NumberConvert.getUInt16(buffer, position);
            position += 2;
            motor_rpm_processed = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            position += 2;
            angle_rise = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            position += 2;
            angle_inclination = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            position += 2;
            alarm = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
            position += 1;
            // logic_switch is the only four-byte field, so the channel block after it starts at
            // offset 15.
            logic_switch = Launcher.Communication.NumberConvert.getUInt32(buffer, position);
            position += 4;
            rcin_throttle = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            position += 2;
            rcin_throttle_processed = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            position += 2;
            rcin_stear = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            position += 2;
            rcin_stear_processed = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            position += 2;
            rcin_mode = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            position += 2;
            rcin_gain = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            position += 2;
            rcout_throttle = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            position += 2;
            rcout_throttle_processed = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            position += 2;
            rcout_stear = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            position += 2;
            rcout_stear_processed = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            // The final value ends at offset 35, matching SIZE; position is a local copy, so the
            // caller's own offset stays where it was.
            position += 2;

        }

        /// <summary>
        /// Appends each field's encoding in the same order and with the same converter widths that
        /// fromBuffer reads, so the output follows the offsets listed there.
        /// </summary>
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(id));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(mode));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt16(voltage_drive));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(motor_rpm_processed));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(angle_rise));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(angle_inclination));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(alarm));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt32(logic_switch));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(rcin_throttle));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(rcin_throttle_processed));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(rcin_stear));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(rcin_stear_processed));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(rcin_mode));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(rcin_gain));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(rcout_throttle));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(rcout_throttle_processed));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(rcout_stear));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(rcout_stear_processed));

            return buffer.ToArray();
        }

        public bool Equals(DriveAssistantStateMessage1 obj)
        {
            // Compares all eighteen fields; a difference in any one of them makes the result
            // false.
            if (id.Equals(obj.id) &&
                mode.Equals(obj.mode) &&
                voltage_drive.Equals(obj.voltage_drive) &&
                motor_rpm_processed.Equals(obj.motor_rpm_processed) &&
                angle_rise.Equals(obj.angle_rise) &&
                angle_inclination.Equals(obj.angle_inclination) &&
                alarm.Equals(obj.alarm) &&
                logic_switch.Equals(obj.logic_switch) &&
                rcin_throttle.Equals(obj.rcin_throttle) &&
                rcin_throttle_processed.Equals(obj.rcin_throttle_processed) &&
                rcin_stear.Equals(obj.rcin_stear) &&
                rcin_stear_processed.Equals(obj.rcin_stear_processed) &&
                rcin_mode.Equals(obj.rcin_mode) &&
                rcin_gain.Equals(obj.rcin_gain) &&
                rcout_throttle.Equals(obj.rcout_throttle) &&
                rcout_throttle_processed.Equals(obj.rcout_throttle_processed) &&
                rcout_stear.Equals(obj.rcout_stear) &&
                rcout_stear_processed.Equals(obj.rcout_stear_processed))
            { return true; }
            return false;
        }


        /// <summary>
        /// Always throws, so no preset snapshot can be produced through this method.
        /// </summary>
        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
