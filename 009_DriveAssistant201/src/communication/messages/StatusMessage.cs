/*
 * Decodes and encodes an 83-byte status record under code 10, mapping each wire field to a public
 * field. 8- and 16-bit values are kept in int, 32-bit values in Int64, and three output channels
 * in an int array. fromBuffer walks the buffer from the given offset in one fixed sequence, and
 * getBuffer appends the same fields in the same sequence. The two methods, SIZE, the copy
 * constructor and Equals must change together when a field is added or moved. The byte-array
 * constructor takes exactly one record; fromBuffer can read one from inside a larger buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class StatusMessage
    {
        public static byte GETSTATUS = 10;

/// <summary>
/// This is the sum of the field widths read by fromBuffer. For example, the first four fields take
/// 2+1+1+4=8 bytes and the four debug values take the last 16, ending at offset 83.
/// </summary>
public const int SIZE = 83;

/// <summary>
/// Eight distinct codes from 0 to 7. This class stores errormode as a plain byte value and does not
/// check it against them.
/// </summary>
public const int ERRORMODE_BROWNOUT = 0;
public const int ERRORMODE_WATCHDOG = 1;
public const int ERRORMODE_GYRO = 2;
public const int ERRORMODE_GYROCALIB = 3;
public const int ERRORMODE_RCCALIB = 4;
public const int ERRORMODE_RCINPUT = 5;
public const int ERRORMODE_NOTEACHIN = 6;
public const int ERRORMODE_VOLTAGE_ALARM = 7;

        /// <summary>
        /// Static and not readonly, so changing it alters the version given to every StatusMessage
        /// constructed afterwards.
        /// </summary>
        public static int VERSION = 8;

/// <summary>
/// Starts at VERSION for locally built messages. fromBuffer overwrites it with the value from the
/// wire, so a parsed message can carry any 16-bit version.
/// </summary>
public int version = VERSION;
public int available_bluetooth_setup = 0;
public int available_firmwareupdate = 0;
/// <summary>
/// Unsigned 32-bit on the wire; Int64 holds values above int.MaxValue without turning negative.
/// </summary>
public Int64 uptime = 0;
public int temperature = 0;
public int errormode = 0;
public int performance = 0;
public int demomode = 0;
public int motor_rpm_valid = 0;
/// <summary>
/// Read as a signed 32-bit value but stored in Int64, as are iterator, throttle_reduce_iterator and
/// debug1 to debug4.
/// </summary>
public Int64 motor_rpm = 0;
public int motor_rpm_processed = 0;
public int voltage_drive_valid = 0;
public int voltage_drive = 0;
public int logic_switchstate = 0;
public Int64 logic_switch = 0;
/// <summary>
/// The rcin_ values arrive as signed 16-bit, so negative readings are kept.
/// </summary>
public int rcin_throttle = 0;
public int rcin_throttle_processed = 0;
public int rcin_stear = 0;
public int rcin_stear_processed = 0;
public int rcin_mode = 0;
public int rcin_gain = 0;
/// <summary>
/// Has three entries after construction or copying. fromBuffer replaces the reference with the
/// array it decodes, so anyone still holding the old array keeps the old values.
/// </summary>
public int[] rc_out = new int[3];
public int teachin = 0;
public int mode = 0;
public int gyro = 0;
public Int64 iterator = 0;
public int gain = 0;
public Int64 throttle_reduce_iterator = 0;
public int angle_rise = 0;
public int angle_inclination = 0;
public int alarm = 0;
public int debug_available = 0;
public Int64 debug1 = 0;
public Int64 debug2 = 0;
public Int64 debug3 = 0;
public Int64 debug4 = 0;

        public StatusMessage()
        {

        }

        public StatusMessage(byte[] buffer)
        {
            // Exactly 83 bytes are required; use fromBuffer for a record inside a larger buffer.
            if ( buffer.Length != this.getSize() )
            {
                throw (new Exception("messagesize(" + this.getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)"));
            }
            this.fromBuffer(buffer, 0);
        }

        public StatusMessage(StatusMessage obj)
        {
this.version = obj.version;
this.available_bluetooth_setup = obj.available_bluetooth_setup;
this.available_firmwareupdate = obj.available_firmwareupdate;
this.uptime = obj.uptime;
this.temperature = obj.temperature;
this.errormode = obj.errormode;
this.performance = obj.performance;
this.demomode = obj.demomode;
this.motor_rpm_valid = obj.motor_rpm_valid;
this.motor_rpm = obj.motor_rpm;
this.motor_rpm_processed = obj.motor_rpm_processed;
this.voltage_drive_valid = obj.voltage_drive_valid;
this.voltage_drive = obj.voltage_drive;
this.logic_switchstate = obj.logic_switchstate;
this.logic_switch = obj.logic_switch;
this.rcin_throttle = obj.rcin_throttle;
this.rcin_throttle_processed = obj.rcin_throttle_processed;
this.rcin_stear = obj.rcin_stear;
this.rcin_stear_processed = obj.rcin_stear_processed;
this.rcin_mode = obj.rcin_mode;
this.rcin_gain = obj.rcin_gain;
// Allocates a fresh array so the copy does not share rc_out with the source; only the first three
// entries are copied.
this.rc_out = new int[3];
this.rc_out[0] = obj.rc_out[0];
this.rc_out[1] = obj.rc_out[1];
this.rc_out[2] = obj.rc_out[2];
this.teachin = obj.teachin;
this.mode = obj.mode;
this.gyro = obj.gyro;
this.iterator = obj.iterator;
this.gain = obj.gain;
this.throttle_reduce_iterator = obj.throttle_reduce_iterator;
this.angle_rise = obj.angle_rise;
this.angle_inclination = obj.angle_inclination;
this.alarm = obj.alarm;
this.debug_available = obj.debug_available;
this.debug1 = obj.debug1;
this.debug2 = obj.debug2;
this.debug3 = obj.debug3;
this.debug4 = obj.debug4;

        }

        public int getSize()
        {
            return SIZE;
        }

        public String getName()
        {
            return "StatusMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            if (position + this.getSize() > buffer.Length)
            {
                // Example: a 90-byte buffer accepts offsets 0 to 7; offset 8 needs 91 bytes and
                // throws.
                throw (new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + this.getSize().ToString() + " bytes)"));
            }

// Offsets from the record start are version 0, uptime 4, temperature 8, motor_rpm 15, logic_switch
// 25, rc_out 41, iterator 51 and debug1 67. Each increment below must match the width of the read
// before it.
this.version = NumberConvert.getUInt16(buffer, position);
position += 2;
this.available_bluetooth_setup = NumberConvert.getUInt8(buffer, position);
position += 1;
this.available_firmwareupdate = NumberConvert.getUInt8(buffer, position);
position += 1;
this.uptime = NumberConvert.getUInt32(buffer, position);
position += 4;
// Signed, so negative temperatures decode as negative ints.
this.temperature = NumberConvert.getInt16(buffer, position);
position += 2;
this.errormode = NumberConvert.getUInt8(buffer, position);
position += 1;
this.performance = NumberConvert.getUInt16(buffer, position);
position += 2;
this.demomode = NumberConvert.getUInt8(buffer, position);
position += 1;
this.motor_rpm_valid = NumberConvert.getUInt8(buffer, position);
position += 1;
// Signed 32-bit, unlike the unsigned uptime and logic_switch.
this.motor_rpm = NumberConvert.getInt32(buffer, position);
position += 4;
this.motor_rpm_processed = NumberConvert.getInt16(buffer, position);
position += 2;
this.voltage_drive_valid = NumberConvert.getUInt8(buffer, position);
position += 1;
this.voltage_drive = NumberConvert.getUInt16(buffer, position);
position += 2;
this.logic_switchstate = NumberConvert.getUInt8(buffer, position);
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
this.rcin_mode = NumberConvert.getInt16(buffer, position);
position += 2;
this.rcin_gain = NumberConvert.getInt16(buffer, position);
position += 2;
// Reads three unsigned 16-bit values, 6 bytes in all; the returned array replaces rc_out.
this.rc_out = NumberConvert.getUInt16Array(buffer, position, 3);
position += 6;
this.teachin = NumberConvert.getUInt8(buffer, position);
position += 1;
this.mode = NumberConvert.getUInt8(buffer, position);
position += 1;
this.gyro = NumberConvert.getInt16(buffer, position);
position += 2;
this.iterator = NumberConvert.getInt32(buffer, position);
position += 4;
// This gain is one unsigned byte, whereas rcin_gain above is a signed 16-bit value.
this.gain = NumberConvert.getUInt8(buffer, position);
position += 1;
this.throttle_reduce_iterator = NumberConvert.getInt32(buffer, position);
position += 4;
this.angle_rise = NumberConvert.getInt16(buffer, position);
position += 2;
this.angle_inclination = NumberConvert.getInt16(buffer, position);
position += 2;
this.alarm = NumberConvert.getUInt8(buffer, position);
position += 1;
this.debug_available = NumberConvert.getUInt16(buffer, position);
position += 2;
this.debug1 = NumberConvert.getInt32(buffer, position);
position += 4;
this.debug2 = NumberConvert.getInt32(buffer, position);
position += 4;
this.debug3 = NumberConvert.getInt32(buffer, position);
position += 4;
this.debug4 = NumberConvert.getInt32(buffer, position);
// position now equals the start offset plus 83; it is local and is not returned.
position += 4;

        }

        public byte[] getBuffer()
        {
            List<Byte> buffer = new List<Byte>();

// Appends fields in exactly fromBuffer's order; any mismatch between the two would shift every
// later field on a round trip.
buffer.AddRange(NumberConvert.toBufferUInt16(this.version));
buffer.AddRange(NumberConvert.toBufferUInt8(this.available_bluetooth_setup));
buffer.AddRange(NumberConvert.toBufferUInt8(this.available_firmwareupdate));
buffer.AddRange(NumberConvert.toBufferUInt32(this.uptime));
buffer.AddRange(NumberConvert.toBufferInt16(this.temperature));
buffer.AddRange(NumberConvert.toBufferUInt8(this.errormode));
buffer.AddRange(NumberConvert.toBufferUInt16(this.performance));
buffer.AddRange(NumberConvert.toBufferUInt8(this.demomode));
buffer.AddRange(NumberConvert.toBufferUInt8(this.motor_rpm_valid));
buffer.AddRange(NumberConvert.toBufferInt32(this.motor_rpm));
buffer.AddRange(NumberConvert.toBufferInt16(this.motor_rpm_processed));
buffer.AddRange(NumberConvert.toBufferUInt8(this.voltage_drive_valid));
buffer.AddRange(NumberConvert.toBufferUInt16(this.voltage_drive));
buffer.AddRange(NumberConvert.toBufferUInt8(this.logic_switchstate));
buffer.AddRange(NumberConvert.toBufferUInt32(this.logic_switch));
buffer.AddRange(NumberConvert.toBufferInt16(this.rcin_throttle));
buffer.AddRange(NumberConvert.toBufferInt16(this.rcin_throttle_processed));
buffer.AddRange(NumberConvert.toBufferInt16(this.rcin_stear));
buffer.AddRange(NumberConvert.toBufferInt16(this.rcin_stear_processed));
buffer.AddRange(NumberConvert.toBufferInt16(this.rcin_mode));
buffer.AddRange(NumberConvert.toBufferInt16(this.rcin_gain));
// One call writes the whole rc_out array, mirroring the single array read in fromBuffer.
buffer.AddRange(NumberConvert.toBufferUInt16(this.rc_out));
buffer.AddRange(NumberConvert.toBufferUInt8(this.teachin));
buffer.AddRange(NumberConvert.toBufferUInt8(this.mode));
buffer.AddRange(NumberConvert.toBufferInt16(this.gyro));
buffer.AddRange(NumberConvert.toBufferInt32(this.iterator));
buffer.AddRange(NumberConvert.toBufferUInt8(this.gain));
buffer.AddRange(NumberConvert.toBufferInt32(this.throttle_reduce_iterator));
buffer.AddRange(NumberConvert.toBufferInt16(this.angle_rise));
buffer.AddRange(NumberConvert.toBufferInt16(this.angle_inclination));
buffer.AddRange(NumberConvert.toBufferUInt8(this.alarm));
buffer.AddRange(NumberConvert.toBufferUInt16(this.debug_available));
buffer.AddRange(NumberConvert.toBufferInt32(this.debug1));
buffer.AddRange(NumberConvert.toBufferInt32(this.debug2));
buffer.AddRange(NumberConvert.toBufferInt32(this.debug3));
buffer.AddRange(NumberConvert.toBufferInt32(this.debug4));

            return buffer.ToArray();
        }

        public Boolean Equals(StatusMessage obj)
        {
            // Compares every field by value and rc_out by its first three entries. A null
            // argument, or an rc_out shorter than three entries, throws instead of returning
            // false.
            if (this.version.Equals(obj.version) && this.available_bluetooth_setup.Equals(obj.available_bluetooth_setup) && this.available_firmwareupdate.Equals(obj.available_firmwareupdate) && this.uptime.Equals(obj.uptime) && this.temperature.Equals(obj.temperature) && this.errormode.Equals(obj.errormode) && this.performance.Equals(obj.performance) && this.demomode.Equals(obj.demomode) && this.motor_rpm_valid.Equals(obj.motor_rpm_valid) && this.motor_rpm.Equals(obj.motor_rpm) && this.motor_rpm_processed.Equals(obj.motor_rpm_processed) && this.voltage_drive_valid.Equals(obj.voltage_drive_valid) && this.voltage_drive.Equals(obj.voltage_drive) && this.logic_switchstate.Equals(obj.logic_switchstate) && this.logic_switch.Equals(obj.logic_switch) && this.rcin_throttle.Equals(obj.rcin_throttle) && this.rcin_throttle_processed.Equals(obj.rcin_throttle_processed) && this.rcin_stear.Equals(obj.rcin_stear) && this.rcin_stear_processed.Equals(obj.rcin_stear_processed) && this.rcin_mode.Equals(obj.rcin_mode) && this.rcin_gain.Equals(obj.rcin_gain) && this.rc_out[0].Equals(obj.rc_out[0]) && this.rc_out[1].Equals(obj.rc_out[1]) && this.rc_out[2].Equals(obj.rc_out[2]) && this.teachin.Equals(obj.teachin) && this.mode.Equals(obj.mode) && this.gyro.Equals(obj.gyro) && this.iterator.Equals(obj.iterator) && this.gain.Equals(obj.gain) && this.throttle_reduce_iterator.Equals(obj.throttle_reduce_iterator) && this.angle_rise.Equals(obj.angle_rise) && this.angle_inclination.Equals(obj.angle_inclination) && this.alarm.Equals(obj.alarm) && this.debug_available.Equals(obj.debug_available) && this.debug1.Equals(obj.debug1) && this.debug2.Equals(obj.debug2) && this.debug3.Equals(obj.debug3) && this.debug4.Equals(obj.debug4)) 
            {
                return true;
            }
            return false;
        }

        public void setDefaultValues()
        {
            // Always throws. No reset exists, so a fresh instance is the only way back to the
            // initial values.
            throw(new Exception("No default values available for this message"));
        }
    }
}
