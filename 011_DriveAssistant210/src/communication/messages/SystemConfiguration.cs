/*
 * Holds a configuration record as plain integer fields plus nested servo, channel-mapping, color
 * and logic-switch objects, and converts it to and from a fixed 297-byte message. fromBuffer reads
 * each field at a running offset and getBuffer appends the same fields in the same order, so
 * together they define the byte layout. Any field added, removed or resized must be changed in
 * both, and also in SIZE, the copy constructor, Equals and setDefaultValues. The byte[]
 * constructor checks the exact length before parsing, while the parameterless constructor leaves
 * most values at zero until setDefaultValues is called.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class SystemConfiguration
    {
        /// <summary>
        /// Four distinct one-byte codes, 11 to 14. They are static fields rather than const, so
        /// they are read at run time, can be reassigned by any code, and cannot serve as switch
        /// case labels.
        /// </summary>
        public static byte GETCONFIG = 11;
        public static byte SETCONFIG = 12;
        public static byte SAVECONFIG = 13;
        public static byte RESETCONFIG = 14;

        /// <summary>
        /// The explicit numbers matter because the matching int fields are stored as single bytes
        /// in the message. For example, GOTO_ORIGIN is written as the byte 2.
        /// </summary>
        public enum ROTARYSWITCH_BACKFUNCTION { GOBACK=1, GOTO_ORIGIN=2 };
        /// <summary>
        /// Stored through logicswitch_rotaryswitch_function as one unsigned byte. DISABLED is 0,
        /// which is the value setDefaultValues picks.
        /// </summary>
        public enum ROTARYSWITCH_FUNCTION { DISABLED=0, STEAR_MODESWITCH=1, RCCHANNEL_ONEUPDOWN=2, RCCHANNEL_ONEGONEXT=3, RCCHANNEL_TWO=4 };
        /// <summary>
        /// Stored through ext_function as one unsigned byte, with values 0 to 7. setDefaultValues
        /// selects EXTENSIONS, which is 1.
        /// </summary>
        public enum EXT_FUNCTION { DISABLED=0, EXTENSIONS=1, SBUS=2, SPEKTRUM=3, SRXL=4, SUMD=5, EXBUS=6, LOGGING=7 };
        /// <summary>
        /// Static and mutable. Every new instance copies its current value into the version field
        /// through the field initializer, so changing it affects only objects created afterwards.
        /// </summary>
        public static int VERSION = 2;

        /// <summary>
        /// Starts at VERSION, but fromBuffer overwrites it with the first two bytes of the message.
        /// setDefaultValues does not touch it, and Equals compares it like any other field.
        /// </summary>
        public int version = VERSION;
        /// <summary>
        /// setDefaultValues sets this to 1. Any other state comes only from a parsed buffer or from
        /// direct assignment.
        /// </summary>
        public int is_default;
        public int expert;
        public int teachin_done;
        public int ext_function;
        public int mode1_visible;
        /// <summary>
        /// Field initializers run before every constructor body, so each instance starts with three
        /// fresh servo objects. The copy constructor then replaces this array, and all methods here
        /// address exactly indices 0 to 2.
        /// </summary>
        public ServoConfiguration[] rcout = { new ServoConfiguration(),
                                              new ServoConfiguration(),
                                              new ServoConfiguration()};

        public int sensor_orientation;
        public int sensor_deadband;
        public int sensor_lowpass;
        public int sensor_invert;

        public int sensor_acc_rotate;
        public int sensor_acc_pitch_invert;
        public int sensor_acc_roll_invert;

        /// <summary>
        /// Parsed and written as one block of ChannelMapping.SIZE bytes. setDefaultValues assigns
        /// only its stear, throttle, mode and gain members.
        /// </summary>
        public ChannelMapping rcin_channelmapping = new ChannelMapping();
        public int rcin_deadband;
        public int rcin_startup_delay;
        public int rcin_stear_right_positive;
        public int trim_apply_when_modeswitch;
        public int nogainchannel_defaultmode;

        public int voltage_alarm_enable;
        public int voltage_throttle_reduction;
        public int voltage_alarm_drive_cellcount;     
        public int voltage_alarm_drive_per_cell;
        public int voltage_alarm_drive_delay;

        public int angle_alarm_rise_enable;
        /// <summary>
        /// Read and written as a signed byte, so the stored range is -128 to 127, unlike the
        /// unsigned enable flag next to it.
        /// </summary>
        public int angle_alarm_rise;                          //!<  maximum rise in angle to motor driving
        public int angle_alarm_inclination_enable;        
        public int angle_alarm_inclination;                   //!<  maximum inclination towards driving direction

        /// <summary>
        /// Three color entries, each a block of RGBColor.SIZE bytes in index order.
        /// setDefaultValues gives each entry a different color.
        /// </summary>
        public RGBColor[] modecolor = { new RGBColor(),
                                        new RGBColor(),
                                        new RGBColor()};

        public int ledbrightness;

        public int logicswitch_rotaryswitch_function;
        public int logicswitch_rotaryswitch_channel;
        public int logicswitch_rotaryswitch_channel1;
        public int logicswitch_rotaryswitch_channel2;
        public int logicswitch_rotaryswitch_maxswitch;
        public int logicswitch_rotaryswitch_backfunction;
        /// <summary>
        /// Exactly 32 entries, and every method in this class handles indices 0 to 31 one by one.
        /// Changing the count means editing the copy constructor, fromBuffer, getBuffer, Equals and
        /// setDefaultValues, and changing SIZE by the element size times the difference.
        /// </summary>
        public LogicSwitchConfiguration[] logicswitch = { new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration(), new LogicSwitchConfiguration() };
        public int motor_rpm_poles;                           //!<amount of motor magnets
        /// <summary>
        /// Typed Int64 but carried in the message as a 4-byte signed value, so after fromBuffer it
        /// holds only values from the 32-bit range.
        /// </summary>
        public Int64 motor_rpm_maxforward;                    //!<rpm for 100% forward driving
        public Int64 motor_rpm_maxreward;                     //!<rpm for 100% reward driving
        public int motor_rpm_support_gyroinvert;

        public int motor_start_detection_enabled;
        /// <summary>
        /// Read and written as a signed 16-bit value, unlike most other fields here.
        /// </summary>
        public int motor_start_detection_switchpoint;
        public int motor_start_detection_suppress_motor_enabled;
        public int motor_start_detection_activate_time;       // in ms
        public int motor_start_detection_idletime_stop;       // in ms

        // 297
        public const int SIZE = 297;

        /// <summary>
        /// Leaves every scalar except version at zero and the nested arrays at freshly constructed
        /// elements. Callers wanting usable values must call setDefaultValues afterwards.
        /// </summary>
        public SystemConfiguration() : base() { }

        /// <summary>
        /// Accepts only a buffer of exactly getSize() bytes, parsed from offset 0. A longer buffer
        /// is rejected here even though fromBuffer alone would accept it, and a null buffer throws
        /// NullReferenceException at buffer.Length.
        /// </summary>
        public SystemConfiguration(byte[] buffer)
        {
            // For example, a 298-byte buffer throws before anything is parsed, so no field ends up
            // half-filled.
            if (buffer.Length != this.getSize())
                throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");

            this.fromBuffer(buffer, 0);
        }

        /// <summary>
        /// Builds a copy with new arrays and new element objects made through each element type's
        /// copy constructor, so the copy shares no array or element reference with obj. A null obj
        /// throws NullReferenceException on the first field access.
        /// </summary>
        public SystemConfiguration(SystemConfiguration obj)
        {
            version = obj.version;
            is_default = obj.is_default;
            expert = obj.expert;
            teachin_done = obj.teachin_done;
            ext_function = obj.ext_function;
            mode1_visible = obj.mode1_visible;
            // Allocates exactly three slots and reads obj.rcout[0..2], so the source must hold at
            // least three servo entries.
            rcout = new ServoConfiguration[3];
            rcout[0] = new ServoConfiguration(obj.rcout[0]);
            rcout[1] = new ServoConfiguration(obj.rcout[1]);
            rcout[2] = new ServoConfiguration(obj.rcout[2]);
            sensor_orientation = obj.sensor_orientation;
            sensor_deadband = obj.sensor_deadband;
            sensor_lowpass = obj.sensor_lowpass;
            sensor_invert = obj.sensor_invert;

            sensor_acc_rotate = obj.sensor_acc_rotate;
            sensor_acc_pitch_invert = obj.sensor_acc_pitch_invert;
            sensor_acc_roll_invert = obj.sensor_acc_roll_invert;
            // Replaces the ChannelMapping created by the field initializer with a copy of the
            // source's mapping.
            rcin_channelmapping = new ChannelMapping(obj.rcin_channelmapping);
            rcin_deadband = obj.rcin_deadband;
            rcin_startup_delay = obj.rcin_startup_delay;
            rcin_stear_right_positive = obj.rcin_stear_right_positive;
            trim_apply_when_modeswitch = obj.trim_apply_when_modeswitch;
            nogainchannel_defaultmode = obj.nogainchannel_defaultmode;
            voltage_alarm_enable = obj.voltage_alarm_enable;
            voltage_throttle_reduction = obj.voltage_throttle_reduction;
            voltage_alarm_drive_cellcount = obj.voltage_alarm_drive_cellcount;
            voltage_alarm_drive_per_cell = obj.voltage_alarm_drive_per_cell;
            voltage_alarm_drive_delay = obj.voltage_alarm_drive_delay;
            angle_alarm_rise_enable = obj.angle_alarm_rise_enable;
            angle_alarm_rise = obj.angle_alarm_rise;
            angle_alarm_inclination_enable = obj.angle_alarm_inclination_enable;
            angle_alarm_inclination = obj.angle_alarm_inclination;

            // Same pattern as rcout: a fixed length of 3 and element-wise copy construction.
            modecolor = new RGBColor[3];
            modecolor[0] = new RGBColor(obj.modecolor[0]);
            modecolor[1] = new RGBColor(obj.modecolor[1]);
            modecolor[2] = new RGBColor(obj.modecolor[2]);
            ledbrightness = obj.ledbrightness;

            logicswitch_rotaryswitch_function = obj.logicswitch_rotaryswitch_function;
            logicswitch_rotaryswitch_channel = obj.logicswitch_rotaryswitch_channel;
            logicswitch_rotaryswitch_channel1 = obj.logicswitch_rotaryswitch_channel1;
            logicswitch_rotaryswitch_channel2 = obj.logicswitch_rotaryswitch_channel2;
            logicswitch_rotaryswitch_maxswitch = obj.logicswitch_rotaryswitch_maxswitch;
            logicswitch_rotaryswitch_backfunction = obj.logicswitch_rotaryswitch_backfunction;

            // Assumes obj.logicswitch has at least 32 entries, the same count fromBuffer and
            // getBuffer handle.
            logicswitch = new LogicSwitchConfiguration[32];
            logicswitch[0] = new LogicSwitchConfiguration(obj.logicswitch[0]);
            logicswitch[1] = new LogicSwitchConfiguration(obj.logicswitch[1]);
            logicswitch[2] = new LogicSwitchConfiguration(obj.logicswitch[2]);
            logicswitch[3] = new LogicSwitchConfiguration(obj.logicswitch[3]);
            logicswitch[4] = new LogicSwitchConfiguration(obj.logicswitch[4]);
            logicswitch[5] = new LogicSwitchConfiguration(obj.logicswitch[5]);
            logicswitch[6] = new LogicSwitchConfiguration(obj.logicswitch[6]);
            logicswitch[7] = new LogicSwitchConfiguration(obj.logicswitch[7]);
            logicswitch[8] = new LogicSwitchConfiguration(obj.logicswitch[8]);
            logicswitch[9] = new LogicSwitchConfiguration(obj.logicswitch[9]);
            logicswitch[10] = new LogicSwitchConfiguration(obj.logicswitch[10]);
            logicswitch[11] = new LogicSwitchConfiguration(obj.logicswitch[11]);
            logicswitch[12] = new LogicSwitchConfiguration(obj.logicswitch[12]);
            logicswitch[13] = new LogicSwitchConfiguration(obj.logicswitch[13]);
            logicswitch[14] = new LogicSwitchConfiguration(obj.logicswitch[14]);
            logicswitch[15] = new LogicSwitchConfiguration(obj.logicswitch[15]);
            logicswitch[16] = new LogicSwitchConfiguration(obj.logicswitch[16]);
            logicswitch[17] = new LogicSwitchConfiguration(obj.logicswitch[17]);
            logicswitch[18] = new LogicSwitchConfiguration(obj.logicswitch[18]);
            logicswitch[19] = new LogicSwitchConfiguration(obj.logicswitch[19]);
            logicswitch[20] = new LogicSwitchConfiguration(obj.logicswitch[20]);
            logicswitch[21] = new LogicSwitchConfiguration(obj.logicswitch[21]);
            logicswitch[22] = new LogicSwitchConfiguration(obj.logicswitch[22]);
            logicswitch[23] = new LogicSwitchConfiguration(obj.logicswitch[23]);
            logicswitch[24] = new LogicSwitchConfiguration(obj.logicswitch[24]);
            logicswitch[25] = new LogicSwitchConfiguration(obj.logicswitch[25]);
            logicswitch[26] = new LogicSwitchConfiguration(obj.logicswitch[26]);
            logicswitch[27] = new LogicSwitchConfiguration(obj.logicswitch[27]);
            logicswitch[28] = new LogicSwitchConfiguration(obj.logicswitch[28]);
            logicswitch[29] = new LogicSwitchConfiguration(obj.logicswitch[29]);
            logicswitch[30] = new LogicSwitchConfiguration(obj.logicswitch[30]);
            logicswitch[31] = new LogicSwitchConfiguration(obj.logicswitch[31]);

            // Motor fields are copied as plain values, including the Int64 rpm limits.
            motor_rpm_poles = obj.motor_rpm_poles;
            motor_rpm_maxforward = obj.motor_rpm_maxforward;
            motor_rpm_maxreward = obj.motor_rpm_maxreward;
            motor_rpm_support_gyroinvert = obj.motor_rpm_support_gyroinvert;
            motor_start_detection_enabled = obj.motor_start_detection_enabled;
            motor_start_detection_switchpoint = obj.motor_start_detection_switchpoint;
            motor_start_detection_suppress_motor_enabled = obj.motor_start_detection_suppress_motor_enabled;
            motor_start_detection_activate_time = obj.motor_start_detection_activate_time;
            motor_start_detection_idletime_stop = obj.motor_start_detection_idletime_stop;

        }
        /// <summary>
        /// Always 297, the single length checked by both the byte[] constructor and fromBuffer.
        /// </summary>
        public int getSize() { return SIZE; }
        public string getName() { return "SystemConfiguration"; }


        /// <summary>
        /// Reads getSize() bytes starting at position, in the order getBuffer writes them. Nested
        /// objects parse their own blocks, and the offset moves past each block by that type's SIZE
        /// constant, so each nested fromBuffer must consume exactly its SIZE bytes. The caller's
        /// position variable is not changed, because it is passed by value.
        /// </summary>
        public void fromBuffer(byte[] buffer, int position)
        {
            // Bounds check against the whole message. For example, a 297-byte buffer with position
            // 1 gives 298 > 297 and throws, while position 0 passes.
            if (position + getSize() > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");

            // The only 16-bit field in the header. The header's 2+1+1+1+1+1 bytes put the servo
            // blocks at offset 7.
            version = NumberConvert.getUInt16(buffer, position);
            position += 2;
            is_default = NumberConvert.getUInt8(buffer, position);
            position += 1;
            expert = NumberConvert.getUInt8(buffer, position);
            position += 1;
            teachin_done = NumberConvert.getUInt8(buffer, position);
            position += 1;
            ext_function = NumberConvert.getUInt8(buffer, position);
            position += 1;
            mode1_visible = NumberConvert.getUInt8(buffer, position);
            position += 1;
            // Offset 7. Three servo blocks at 12 bytes each, ending at 43.
            rcout[0].fromBuffer(buffer, position);
            // Each step advances by the type's SIZE constant, not by what fromBuffer consumed, so
            // the two must agree or every later field shifts.
            position += ServoConfiguration.SIZE;
            rcout[1].fromBuffer(buffer, position);
            position += ServoConfiguration.SIZE;
            rcout[2].fromBuffer(buffer, position);
            position += ServoConfiguration.SIZE;

            // Sensor block of 5 bytes: orientation 1, deadband 2, lowpass 1, invert 1.
            sensor_orientation = NumberConvert.getUInt8(buffer, position);
            position += 1;
            sensor_deadband = NumberConvert.getUInt16(buffer, position);
            position += 2;
            sensor_lowpass = NumberConvert.getUInt8(buffer, position);
            position += 1;
            sensor_invert = NumberConvert.getUInt8(buffer, position);
            position += 1;

            // Three more single-byte sensor flags, 3 bytes.
            sensor_acc_rotate = NumberConvert.getUInt8(buffer, position);
            position += 1;
            sensor_acc_pitch_invert = NumberConvert.getUInt8(buffer, position);
            position += 1;
            sensor_acc_roll_invert = NumberConvert.getUInt8(buffer, position);
            position += 1;

            // After the mapping block come 5 single-byte RC input settings.
            rcin_channelmapping.fromBuffer(buffer, position);
            position += ChannelMapping.SIZE;
            rcin_deadband = NumberConvert.getUInt8(buffer, position);
            position += 1;
            rcin_startup_delay = NumberConvert.getUInt8(buffer, position);
            position += 1;
            rcin_stear_right_positive = NumberConvert.getUInt8(buffer, position);
            position += 1;
            trim_apply_when_modeswitch = NumberConvert.getUInt8(buffer, position);
            position += 1;
            nogainchannel_defaultmode = NumberConvert.getUInt8(buffer, position);
            position += 1;

            // Voltage block of 7 bytes: three single bytes, then per-cell value and delay as
            // 16-bit values.
            voltage_alarm_enable = NumberConvert.getUInt8(buffer, position);
            position += 1;
            voltage_throttle_reduction = NumberConvert.getUInt8(buffer, position);
            position += 1;
            voltage_alarm_drive_cellcount = NumberConvert.getUInt8(buffer, position);
            position += 1;
            voltage_alarm_drive_per_cell = NumberConvert.getUInt16(buffer, position);
            position += 2;
            voltage_alarm_drive_delay = NumberConvert.getUInt16(buffer, position);
            position += 2;

            // Angle block of 4 bytes. The two limits use getInt8, so a stored byte above 127 comes
            // back negative.
            angle_alarm_rise_enable = NumberConvert.getUInt8(buffer, position);
            position += 1;
            angle_alarm_rise = NumberConvert.getInt8(buffer, position);
            position += 1;
            angle_alarm_inclination_enable = NumberConvert.getUInt8(buffer, position);
            position += 1;
            angle_alarm_inclination = NumberConvert.getInt8(buffer, position);
            position += 1;

            // Three color blocks in index order, each RGBColor.SIZE bytes.
            modecolor[0].fromBuffer(buffer, position);
            position += RGBColor.SIZE;
            modecolor[1].fromBuffer(buffer, position);
            position += RGBColor.SIZE;
            modecolor[2].fromBuffer(buffer, position);
            position += RGBColor.SIZE;

            // Brightness plus six rotary-switch bytes, 7 bytes in total.
            ledbrightness = NumberConvert.getUInt8(buffer, position);
            position += 1;
            logicswitch_rotaryswitch_function = NumberConvert.getUInt8(buffer, position);
            position += 1;
            logicswitch_rotaryswitch_channel = NumberConvert.getUInt8(buffer, position);
            position += 1;
            logicswitch_rotaryswitch_channel1 = NumberConvert.getUInt8(buffer, position);
            position += 1;
            logicswitch_rotaryswitch_channel2 = NumberConvert.getUInt8(buffer, position);
            position += 1;
            logicswitch_rotaryswitch_maxswitch = NumberConvert.getUInt8(buffer, position);
            position += 1;
            logicswitch_rotaryswitch_backfunction = NumberConvert.getUInt8(buffer, position);
            position += 1;

            // 32 logic-switch blocks, each LogicSwitchConfiguration.SIZE bytes, in index order 0
            // to 31.
            logicswitch[0].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[1].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[2].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[3].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[4].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[5].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[6].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[7].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[8].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[9].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[10].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[11].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[12].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[13].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[14].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[15].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[16].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[17].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[18].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[19].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[20].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[21].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[22].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[23].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[24].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[25].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[26].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[27].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[28].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[29].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[30].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;
            logicswitch[31].fromBuffer(buffer, position);
            position += LogicSwitchConfiguration.SIZE;

            // RPM block of 10 bytes: poles 1, two 4-byte signed limits, one flag byte.
            motor_rpm_poles = NumberConvert.getUInt8(buffer, position);
            position += 1;
            // getInt32 yields a 32-bit value that widens into the Int64 field, so the upper half
            // is only sign extension.
            motor_rpm_maxforward = NumberConvert.getInt32(buffer, position);
            position += 4;
            motor_rpm_maxreward = NumberConvert.getInt32(buffer, position);
            position += 4;
            motor_rpm_support_gyroinvert = NumberConvert.getUInt8(buffer, position);
            position += 1;

            // Start-detection block of 8 bytes: flag 1, signed switchpoint 2, flag 1, two 16-bit
            // times. The scalar fields add up to 7+5+3+5+7+4+7+10+8 = 56 bytes, so the nested
            // blocks must total 297 - 56 = 241 bytes.
            motor_start_detection_enabled = NumberConvert.getUInt8(buffer, position);
            position += 1;
            motor_start_detection_switchpoint = NumberConvert.getInt16(buffer, position);
            position += 2;
            motor_start_detection_suppress_motor_enabled = NumberConvert.getUInt8(buffer, position);
            position += 1;
            motor_start_detection_activate_time = NumberConvert.getUInt16(buffer, position);
            position += 2;
            motor_start_detection_idletime_stop = NumberConvert.getUInt16(buffer, position);
            // Leaves position at the start offset plus 297 when every nested SIZE matches what its
            // fromBuffer reads.
            position += 2;
        }

        /// <summary>
        /// Serializes the fields in exactly the order fromBuffer reads them and returns a new array
        /// on each call. The length is not checked here, so it equals SIZE only when every nested
        /// getBuffer returns that type's SIZE bytes.
        /// </summary>
        public byte[] getBuffer()
        {
            // A growable list, because nested objects supply their own byte arrays whose lengths
            // are not fixed in this method.
            List<byte> buffer = new List<byte>();

            // version goes out first as two bytes, matching the getUInt16 read at the start of
            // fromBuffer.
            buffer.AddRange(NumberConvert.toBufferUInt16(version));
            buffer.AddRange(NumberConvert.toBufferUInt8(is_default));
            buffer.AddRange(NumberConvert.toBufferUInt8(expert));
            buffer.AddRange(NumberConvert.toBufferUInt8(teachin_done));
            buffer.AddRange(NumberConvert.toBufferUInt8(ext_function));
            buffer.AddRange(NumberConvert.toBufferUInt8(mode1_visible));
            // Nested blocks are appended whole through their own getBuffer methods, in the same
            // index order fromBuffer uses.
            buffer.AddRange(rcout[0].getBuffer());
            buffer.AddRange(rcout[1].getBuffer());
            buffer.AddRange(rcout[2].getBuffer());

            buffer.AddRange(NumberConvert.toBufferUInt8(sensor_orientation));
            buffer.AddRange(NumberConvert.toBufferUInt16(sensor_deadband));
            buffer.AddRange(NumberConvert.toBufferUInt8(sensor_lowpass));
            buffer.AddRange(NumberConvert.toBufferUInt8(sensor_invert));

            buffer.AddRange(NumberConvert.toBufferUInt8(sensor_acc_rotate));
            buffer.AddRange(NumberConvert.toBufferUInt8(sensor_acc_pitch_invert));
            buffer.AddRange(NumberConvert.toBufferUInt8(sensor_acc_roll_invert));

            buffer.AddRange(rcin_channelmapping.getBuffer());
            buffer.AddRange(NumberConvert.toBufferUInt8(rcin_deadband));
            buffer.AddRange(NumberConvert.toBufferUInt8(rcin_startup_delay));
            buffer.AddRange(NumberConvert.toBufferUInt8(rcin_stear_right_positive));
            buffer.AddRange(NumberConvert.toBufferUInt8(trim_apply_when_modeswitch));
            buffer.AddRange(NumberConvert.toBufferUInt8(nogainchannel_defaultmode));

            buffer.AddRange(NumberConvert.toBufferUInt8(voltage_alarm_enable));
            buffer.AddRange(NumberConvert.toBufferUInt8(voltage_throttle_reduction));
            buffer.AddRange(NumberConvert.toBufferUInt8(voltage_alarm_drive_cellcount));
            buffer.AddRange(NumberConvert.toBufferUInt16(voltage_alarm_drive_per_cell));
            buffer.AddRange(NumberConvert.toBufferUInt16(voltage_alarm_drive_delay));

            buffer.AddRange(NumberConvert.toBufferUInt8(angle_alarm_rise_enable));
            // Signed one-byte writes for the two angle limits, pairing with the getInt8 reads in
            // fromBuffer.
            buffer.AddRange(NumberConvert.toBufferInt8(angle_alarm_rise));
            buffer.AddRange(NumberConvert.toBufferUInt8(angle_alarm_inclination_enable));
            buffer.AddRange(NumberConvert.toBufferInt8(angle_alarm_inclination));

            buffer.AddRange(modecolor[0].getBuffer());
            buffer.AddRange(modecolor[1].getBuffer());
            buffer.AddRange(modecolor[2].getBuffer());

            buffer.AddRange(NumberConvert.toBufferUInt8(ledbrightness));
            buffer.AddRange(NumberConvert.toBufferUInt8(logicswitch_rotaryswitch_function));
            buffer.AddRange(NumberConvert.toBufferUInt8(logicswitch_rotaryswitch_channel));
            buffer.AddRange(NumberConvert.toBufferUInt8(logicswitch_rotaryswitch_channel1));
            buffer.AddRange(NumberConvert.toBufferUInt8(logicswitch_rotaryswitch_channel2));
            buffer.AddRange(NumberConvert.toBufferUInt8(logicswitch_rotaryswitch_maxswitch));
            buffer.AddRange(NumberConvert.toBufferUInt8(logicswitch_rotaryswitch_backfunction));

            buffer.AddRange(logicswitch[0].getBuffer());
            buffer.AddRange(logicswitch[1].getBuffer());
            buffer.AddRange(logicswitch[2].getBuffer());
            buffer.AddRange(logicswitch[3].getBuffer());
            buffer.AddRange(logicswitch[4].getBuffer());
            buffer.AddRange(logicswitch[5].getBuffer());
            buffer.AddRange(logicswitch[6].getBuffer());
            buffer.AddRange(logicswitch[7].getBuffer());
            buffer.AddRange(logicswitch[8].getBuffer());
            buffer.AddRange(logicswitch[9].getBuffer());
            buffer.AddRange(logicswitch[10].getBuffer());
            buffer.AddRange(logicswitch[11].getBuffer());
            buffer.AddRange(logicswitch[12].getBuffer());
            buffer.AddRange(logicswitch[13].getBuffer());
            buffer.AddRange(logicswitch[14].getBuffer());
            buffer.AddRange(logicswitch[15].getBuffer());
            buffer.AddRange(logicswitch[16].getBuffer());
            buffer.AddRange(logicswitch[17].getBuffer());
            buffer.AddRange(logicswitch[18].getBuffer());
            buffer.AddRange(logicswitch[19].getBuffer());
            buffer.AddRange(logicswitch[20].getBuffer());
            buffer.AddRange(logicswitch[21].getBuffer());
            buffer.AddRange(logicswitch[22].getBuffer());
            buffer.AddRange(logicswitch[23].getBuffer());
            buffer.AddRange(logicswitch[24].getBuffer());
            buffer.AddRange(logicswitch[25].getBuffer());
            buffer.AddRange(logicswitch[26].getBuffer());
            buffer.AddRange(logicswitch[27].getBuffer());
            buffer.AddRange(logicswitch[28].getBuffer());
            buffer.AddRange(logicswitch[29].getBuffer());
            buffer.AddRange(logicswitch[30].getBuffer());
            buffer.AddRange(logicswitch[31].getBuffer());

            buffer.AddRange(NumberConvert.toBufferUInt8(motor_rpm_poles));
            // The 64-bit rpm limits are written with the 4-byte writer, matching the four bytes
            // fromBuffer reads for each.
            buffer.AddRange(NumberConvert.toBufferInt32(motor_rpm_maxforward));
            buffer.AddRange(NumberConvert.toBufferInt32(motor_rpm_maxreward));
            buffer.AddRange(NumberConvert.toBufferUInt8(motor_rpm_support_gyroinvert));

            buffer.AddRange(NumberConvert.toBufferUInt8(motor_start_detection_enabled));
            // Signed 16-bit write, pairing with getInt16 in fromBuffer.
            buffer.AddRange(NumberConvert.toBufferInt16(motor_start_detection_switchpoint));
            buffer.AddRange(NumberConvert.toBufferUInt8(motor_start_detection_suppress_motor_enabled));
            buffer.AddRange(NumberConvert.toBufferUInt16(motor_start_detection_activate_time));
            buffer.AddRange(NumberConvert.toBufferUInt16(motor_start_detection_idletime_stop));


            // The result can be fed to the byte[] constructor, which succeeds only if its length
            // is 297.
            return buffer.ToArray();
        }

        /// <summary>
        /// Field-by-field comparison that stops at the first difference through &amp;&amp;
        /// short-circuiting. This is an overload, not an override of object.Equals, so collections
        /// and object-typed calls fall back to reference equality. A null obj throws
        /// NullReferenceException.
        /// </summary>
        public bool Equals(SystemConfiguration obj)
        {
            // version is part of the comparison, so two records with identical settings but
            // different version values are unequal. Nested entries compare through their own
            // Equals methods.
            if (this.version.Equals(obj.version) &&
                this.is_default.Equals(obj.is_default) &&
                this.expert.Equals(obj.expert) &&
                this.teachin_done.Equals(obj.teachin_done) &&
                this.ext_function.Equals(obj.ext_function) &&
                this.mode1_visible.Equals(obj.mode1_visible) &&
                this.rcout[0].Equals(obj.rcout[0]) &&
                this.rcout[1].Equals(obj.rcout[1]) &&
                this.rcout[2].Equals(obj.rcout[2]) &&
                this.sensor_orientation.Equals(obj.sensor_orientation) &&
                this.sensor_deadband.Equals(obj.sensor_deadband) &&
                this.sensor_lowpass.Equals(obj.sensor_lowpass) &&
                this.sensor_invert.Equals(obj.sensor_invert) &&

                this.sensor_acc_rotate.Equals(obj.sensor_acc_rotate) &&
                this.sensor_acc_pitch_invert.Equals(obj.sensor_acc_pitch_invert) &&
                this.sensor_acc_roll_invert.Equals(obj.sensor_acc_roll_invert) &&

                this.rcin_channelmapping.Equals(obj.rcin_channelmapping) &&
                this.rcin_deadband.Equals(obj.rcin_deadband) &&
                this.rcin_startup_delay.Equals(obj.rcin_startup_delay) &&
                this.rcin_stear_right_positive.Equals(obj.rcin_stear_right_positive) &&
                this.trim_apply_when_modeswitch.Equals(obj.trim_apply_when_modeswitch) &&
                this.nogainchannel_defaultmode.Equals(obj.nogainchannel_defaultmode) &&
                this.voltage_alarm_enable.Equals(obj.voltage_alarm_enable) &&
                this.voltage_throttle_reduction.Equals(obj.voltage_throttle_reduction) &&
                this.voltage_alarm_drive_cellcount.Equals(obj.voltage_alarm_drive_cellcount) &&
                this.voltage_alarm_drive_per_cell.Equals(obj.voltage_alarm_drive_per_cell) &&
                this.voltage_alarm_drive_delay.Equals(obj.voltage_alarm_drive_delay) &&
                this.angle_alarm_rise_enable.Equals(obj.angle_alarm_rise_enable) &&
                this.angle_alarm_rise.Equals(obj.angle_alarm_rise) &&
                this.angle_alarm_inclination_enable.Equals(obj.angle_alarm_inclination_enable) &&
                this.angle_alarm_inclination.Equals(obj.angle_alarm_inclination) &&

                this.modecolor[0].Equals(obj.modecolor[0]) &&
                this.modecolor[1].Equals(obj.modecolor[1]) &&
                this.modecolor[2].Equals(obj.modecolor[2]) &&

                this.ledbrightness.Equals(obj.ledbrightness) &&
                this.logicswitch_rotaryswitch_function.Equals(obj.logicswitch_rotaryswitch_function) &&
                this.logicswitch_rotaryswitch_channel.Equals(obj.logicswitch_rotaryswitch_channel) &&
                this.logicswitch_rotaryswitch_channel1.Equals(obj.logicswitch_rotaryswitch_channel1) &&
                this.logicswitch_rotaryswitch_channel2.Equals(obj.logicswitch_rotaryswitch_channel2) &&
                this.logicswitch_rotaryswitch_maxswitch.Equals(obj.logicswitch_rotaryswitch_maxswitch) &&
                this.logicswitch_rotaryswitch_backfunction.Equals(obj.logicswitch_rotaryswitch_backfunction) &&

                this.logicswitch[0].Equals(obj.logicswitch[0]) &&
                this.logicswitch[1].Equals(obj.logicswitch[1]) &&
                this.logicswitch[2].Equals(obj.logicswitch[2]) &&
                this.logicswitch[3].Equals(obj.logicswitch[3]) &&
                this.logicswitch[4].Equals(obj.logicswitch[4]) &&
                this.logicswitch[5].Equals(obj.logicswitch[5]) &&
                this.logicswitch[6].Equals(obj.logicswitch[6]) &&
                this.logicswitch[7].Equals(obj.logicswitch[7]) &&
                this.logicswitch[8].Equals(obj.logicswitch[8]) &&
                this.logicswitch[9].Equals(obj.logicswitch[9]) &&
                this.logicswitch[10].Equals(obj.logicswitch[10]) &&
                this.logicswitch[11].Equals(obj.logicswitch[11]) &&
                this.logicswitch[12].Equals(obj.logicswitch[12]) &&
                this.logicswitch[13].Equals(obj.logicswitch[13]) &&
                this.logicswitch[14].Equals(obj.logicswitch[14]) &&
                this.logicswitch[15].Equals(obj.logicswitch[15]) &&
                this.logicswitch[16].Equals(obj.logicswitch[16]) &&
                this.logicswitch[17].Equals(obj.logicswitch[17]) &&
                this.logicswitch[18].Equals(obj.logicswitch[18]) &&
                this.logicswitch[19].Equals(obj.logicswitch[19]) &&
                this.logicswitch[20].Equals(obj.logicswitch[20]) &&
                this.logicswitch[21].Equals(obj.logicswitch[21]) &&
                this.logicswitch[22].Equals(obj.logicswitch[22]) &&
                this.logicswitch[23].Equals(obj.logicswitch[23]) &&
                this.logicswitch[24].Equals(obj.logicswitch[24]) &&
                this.logicswitch[25].Equals(obj.logicswitch[25]) &&
                this.logicswitch[26].Equals(obj.logicswitch[26]) &&
                this.logicswitch[27].Equals(obj.logicswitch[27]) &&
                this.logicswitch[28].Equals(obj.logicswitch[28]) &&
                this.logicswitch[29].Equals(obj.logicswitch[29]) &&
                this.logicswitch[30].Equals(obj.logicswitch[30]) &&
                this.logicswitch[31].Equals(obj.logicswitch[31]) &&

                this.motor_rpm_poles.Equals(obj.motor_rpm_poles) &&
                this.motor_rpm_maxforward.Equals(obj.motor_rpm_maxforward) &&
                this.motor_rpm_maxreward.Equals(obj.motor_rpm_maxreward) &&
                this.motor_rpm_support_gyroinvert.Equals(obj.motor_rpm_support_gyroinvert) &&
                this.motor_start_detection_enabled.Equals(obj.motor_start_detection_enabled) &&
                this.motor_start_detection_switchpoint.Equals(obj.motor_start_detection_switchpoint) &&
                this.motor_start_detection_suppress_motor_enabled.Equals(obj.motor_start_detection_suppress_motor_enabled) &&
                this.motor_start_detection_activate_time.Equals(obj.motor_start_detection_activate_time) &&
                this.motor_start_detection_idletime_stop.Equals(obj.motor_start_detection_idletime_stop))
            {

                return true;
            }
            return false;

        }


        /// <summary>
        /// Overwrites the settings with fixed defaults but leaves version unchanged, along with any
        /// member of a nested object that it does not name.
        /// </summary>
        public void setDefaultValues()
        {
            // Marks the record as holding defaults. Loading a buffer replaces this with whatever
            // flag byte it carries.
            is_default = 1;
            expert = 0;
            teachin_done = 0;
            // Enum members need an explicit cast to be stored in the int fields that are written
            // to the message.
            ext_function = (int)EXT_FUNCTION.EXTENSIONS;
            mode1_visible = 0;

            // Default mode colors as red, green, blue triples: entry 0 is pure green (0,255,0),
            // entry 1 pure blue (0,0,255), entry 2 magenta (255,0,255).
            modecolor[0].red = 0; modecolor[0].green = 255; modecolor[0].blue = 0;
            modecolor[1].red = 0; modecolor[1].green = 0; modecolor[1].blue = 255;
            modecolor[2].red = 255; modecolor[2].green = 0; modecolor[2].blue = 255;
            ledbrightness = 50;

            // The rotary switch starts disabled with no channels assigned. maxswitch 3 and
            // GOTO_ORIGIN (2) take effect only once a function is selected.
            logicswitch_rotaryswitch_function = (int)ROTARYSWITCH_FUNCTION.DISABLED;
            logicswitch_rotaryswitch_channel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch_rotaryswitch_channel1 = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch_rotaryswitch_channel2 = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch_rotaryswitch_maxswitch = 3;
            logicswitch_rotaryswitch_backfunction = (int)ROTARYSWITCH_BACKFUNCTION.GOTO_ORIGIN;

            // Switch 0 activates SLOW mode and switch 1 FAST mode. Both start with no RC channel
            // assigned, so they stay inactive until one is chosen.
            logicswitch[0].activation = ModeConfiguration.MODE.SLOW;
            logicswitch[0].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            // Every switch gets the same 2000 to 2800 range. With middlepos 3000 and endpoints
            // 2200 and 3800 below, this range lies entirely under the servo centre value.
            logicswitch[0].rcchannel_range_from = 2000;
            logicswitch[0].rcchannel_range_to = 2800;

            logicswitch[1].activation = ModeConfiguration.MODE.FAST;
            logicswitch[1].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[1].rcchannel_range_from = 2000;
            logicswitch[1].rcchannel_range_to = 2800;

            // Switches 2 to 31 all get the same OFF defaults, channel NONE and range 2000 to 2800.
            logicswitch[2].activation = ModeConfiguration.MODE.OFF;
            logicswitch[2].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[2].rcchannel_range_from = 2000;
            logicswitch[2].rcchannel_range_to = 2800;

            logicswitch[3].activation = ModeConfiguration.MODE.OFF;
            logicswitch[3].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[3].rcchannel_range_from = 2000;
            logicswitch[3].rcchannel_range_to = 2800;

            logicswitch[4].activation = ModeConfiguration.MODE.OFF;
            logicswitch[4].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[4].rcchannel_range_from = 2000;
            logicswitch[4].rcchannel_range_to = 2800;

            logicswitch[5].activation = ModeConfiguration.MODE.OFF;
            logicswitch[5].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[5].rcchannel_range_from = 2000;
            logicswitch[5].rcchannel_range_to = 2800;

            logicswitch[6].activation = ModeConfiguration.MODE.OFF;
            logicswitch[6].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[6].rcchannel_range_from = 2000;
            logicswitch[6].rcchannel_range_to = 2800;

            logicswitch[7].activation = ModeConfiguration.MODE.OFF;
            logicswitch[7].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[7].rcchannel_range_from = 2000;
            logicswitch[7].rcchannel_range_to = 2800;

            logicswitch[8].activation = ModeConfiguration.MODE.OFF;
            logicswitch[8].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[8].rcchannel_range_from = 2000;
            logicswitch[8].rcchannel_range_to = 2800;

            logicswitch[9].activation = ModeConfiguration.MODE.OFF;
            logicswitch[9].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[9].rcchannel_range_from = 2000;
            logicswitch[9].rcchannel_range_to = 2800;

            logicswitch[10].activation = ModeConfiguration.MODE.OFF;
            logicswitch[10].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[10].rcchannel_range_from = 2000;
            logicswitch[10].rcchannel_range_to = 2800;

            logicswitch[11].activation = ModeConfiguration.MODE.OFF;
            logicswitch[11].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[11].rcchannel_range_from = 2000;
            logicswitch[11].rcchannel_range_to = 2800;

            logicswitch[12].activation = ModeConfiguration.MODE.OFF;
            logicswitch[12].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[12].rcchannel_range_from = 2000;
            logicswitch[12].rcchannel_range_to = 2800;

            logicswitch[13].activation = ModeConfiguration.MODE.OFF;
            logicswitch[13].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[13].rcchannel_range_from = 2000;
            logicswitch[13].rcchannel_range_to = 2800;

            logicswitch[14].activation = ModeConfiguration.MODE.OFF;
            logicswitch[14].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[14].rcchannel_range_from = 2000;
            logicswitch[14].rcchannel_range_to = 2800;

            logicswitch[15].activation = ModeConfiguration.MODE.OFF;
            logicswitch[15].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[15].rcchannel_range_from = 2000;
            logicswitch[15].rcchannel_range_to = 2800;

            logicswitch[16].activation = ModeConfiguration.MODE.OFF;
            logicswitch[16].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[16].rcchannel_range_from = 2000;
            logicswitch[16].rcchannel_range_to = 2800;

            logicswitch[17].activation = ModeConfiguration.MODE.OFF;
            logicswitch[17].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[17].rcchannel_range_from = 2000;
            logicswitch[17].rcchannel_range_to = 2800;

            logicswitch[18].activation = ModeConfiguration.MODE.OFF;
            logicswitch[18].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[18].rcchannel_range_from = 2000;
            logicswitch[18].rcchannel_range_to = 2800;

            logicswitch[19].activation = ModeConfiguration.MODE.OFF;
            logicswitch[19].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[19].rcchannel_range_from = 2000;
            logicswitch[19].rcchannel_range_to = 2800;

            logicswitch[20].activation = ModeConfiguration.MODE.OFF;
            logicswitch[20].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[20].rcchannel_range_from = 2000;
            logicswitch[20].rcchannel_range_to = 2800;

            logicswitch[21].activation = ModeConfiguration.MODE.OFF;
            logicswitch[21].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[21].rcchannel_range_from = 2000;
            logicswitch[21].rcchannel_range_to = 2800;

            logicswitch[22].activation = ModeConfiguration.MODE.OFF;
            logicswitch[22].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[22].rcchannel_range_from = 2000;
            logicswitch[22].rcchannel_range_to = 2800;

            logicswitch[23].activation = ModeConfiguration.MODE.OFF;
            logicswitch[23].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[23].rcchannel_range_from = 2000;
            logicswitch[23].rcchannel_range_to = 2800;

            logicswitch[24].activation = ModeConfiguration.MODE.OFF;
            logicswitch[24].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[24].rcchannel_range_from = 2000;
            logicswitch[24].rcchannel_range_to = 2800;

            logicswitch[25].activation = ModeConfiguration.MODE.OFF;
            logicswitch[25].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[25].rcchannel_range_from = 2000;
            logicswitch[25].rcchannel_range_to = 2800;

            logicswitch[26].activation = ModeConfiguration.MODE.OFF;
            logicswitch[26].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[26].rcchannel_range_from = 2000;
            logicswitch[26].rcchannel_range_to = 2800;

            logicswitch[27].activation = ModeConfiguration.MODE.OFF;
            logicswitch[27].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[27].rcchannel_range_from = 2000;
            logicswitch[27].rcchannel_range_to = 2800;

            logicswitch[28].activation = ModeConfiguration.MODE.OFF;
            logicswitch[28].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[28].rcchannel_range_from = 2000;
            logicswitch[28].rcchannel_range_to = 2800;

            logicswitch[29].activation = ModeConfiguration.MODE.OFF;
            logicswitch[29].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[29].rcchannel_range_from = 2000;
            logicswitch[29].rcchannel_range_to = 2800;

            logicswitch[30].activation = ModeConfiguration.MODE.OFF;
            logicswitch[30].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[30].rcchannel_range_from = 2000;
            logicswitch[30].rcchannel_range_to = 2800;

            logicswitch[31].activation = ModeConfiguration.MODE.OFF;
            logicswitch[31].rcchannel = (int)ChannelMapping.CHANNEL.NONE;
            logicswitch[31].rcchannel_range_from = 2000;
            logicswitch[31].rcchannel_range_to = 2800;

            // The voltage alarm is disabled by default. The remaining values are preset so that
            // enabling it alone is enough.
            voltage_alarm_enable = 0;
            voltage_throttle_reduction = 50;
            voltage_alarm_drive_cellcount = 2;     
            voltage_alarm_drive_per_cell = 360;
            voltage_alarm_drive_delay = 0;

            // Both angle alarms are off, with limits of 50, which fits the signed one-byte range
            // of -128 to 127.
            angle_alarm_rise_enable = 0;
            angle_alarm_rise = 50;                          
            angle_alarm_inclination_enable = 0;        
            angle_alarm_inclination = 50;                   

            // The three outputs share a centre of 3000 with endpoints 800 below and 800 above it
            // (2200 and 3800), and a failsafe position equal to the centre.
            rcout[0].middlepos = 3000;
            rcout[0].endpos_a = 2200;
            rcout[0].endpos_b = 3800;
            rcout[0].reverse = 0;
            rcout[0].frequency = 42000;
            rcout[0].failsafe_type = 2;
            rcout[0].failsafe_position = 3000;

            rcout[1].middlepos = 3000;
            rcout[1].endpos_a = 2200;
            rcout[1].endpos_b = 3800;
            rcout[1].reverse = 0;
            rcout[1].frequency = 42000;
            // Output 1 uses failsafe_type 1 while outputs 0 and 2 use 2. This is the only default
            // that differs between the three outputs.
            rcout[1].failsafe_type = 1;
            rcout[1].failsafe_position = 3000;

            rcout[2].middlepos = 3000;
            rcout[2].endpos_a = 2200;
            rcout[2].endpos_b = 3800;
            rcout[2].reverse = 0;
            rcout[2].frequency = 42000;
            rcout[2].failsafe_type = 2;
            rcout[2].failsafe_position = 3000;

            // Orientation is stored as the integer value of the enum member and written as one
            // unsigned byte.
            sensor_orientation = (int)SensorConfiguration.ORIENTSTATION.DEGREE_90;
            sensor_deadband = 0;
            sensor_lowpass = 2;
            sensor_invert = 0;

            sensor_acc_rotate = 0;
            sensor_acc_pitch_invert = 0;
            sensor_acc_roll_invert = 0;

            // The four mapped roles take channels 1 to 4 in order: steer, throttle, mode, gain.
            rcin_channelmapping.stear = (int)ChannelMapping.CHANNEL.CH01;
            rcin_channelmapping.throttle = (int)ChannelMapping.CHANNEL.CH02;
            rcin_channelmapping.mode = (int)ChannelMapping.CHANNEL.CH03;
            rcin_channelmapping.gain = (int)ChannelMapping.CHANNEL.CH04;

            // RC input defaults: no startup delay, steering right treated as positive, deadband
            // 15, and trim not applied on mode switch.
            rcin_startup_delay = 0;
            rcin_stear_right_positive = 1;
            rcin_deadband = 15;
            trim_apply_when_modeswitch = 0;

            // 12 poles with both rpm limits at 0 and gyro-invert support off.
            motor_rpm_poles = 12;
            motor_rpm_maxforward = 0;
            motor_rpm_maxreward = 0;
            motor_rpm_support_gyroinvert = 0;

            // Start detection is off by default, with the switchpoint and both times preset.
            // activate_time 1000 and idletime_stop 10 are in ms, per the field declarations.
            motor_start_detection_enabled = 0;
            motor_start_detection_switchpoint = 50;
            motor_start_detection_suppress_motor_enabled = 1;
            motor_start_detection_activate_time = 1000;
            motor_start_detection_idletime_stop = 10 ;

            // Set last, after every nested object, and assigned without a cast, unlike the
            // enum-based fields above.
            nogainchannel_defaultmode = ModeConfiguration.MODE.OFF;
        }
    }
}
