/*
 * Holds the device configuration record and converts it to and from a fixed 157-byte message.
 * fromBuffer moves a read position through the buffer one field at a time, and getBuffer appends
 * the same fields in the same order, so the two must stay in step. Nested records (servo outputs,
 * channel mapping, mode colours, logic switches) read and write their own slices. The constructors
 * create an empty record, decode one from an exact-size buffer, or deep-copy another. Equals
 * compares every field, and setDefaultValues fills in factory values. Field initializers create
 * the nested objects before any constructor body runs, and both decoding and defaults depend on
 * that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DriveAssistant_2_0_1.hardware;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    /// <summary>
    /// A mutable record whose public fields mirror the message layout one to one. Adding, removing
    /// or resizing a field means changing fromBuffer, getBuffer, the copy constructor, Equals and
    /// SIZE together, or every later field is decoded at the wrong offset. Most scalar fields are
    /// int in memory but travel as one or two bytes. The wire width, not the C# type, therefore
    /// limits which values survive a round trip.
    /// </summary>
    public class SystemConfiguration
    {
        /// <summary>
        /// Request codes for get, set, save and reset, the consecutive values 11 to 14. They are
        /// static fields, not constants, so any code can overwrite them, and they cannot serve as
        /// case labels in a switch statement.
        /// </summary>
        public static byte GETCONFIG = 11;
        public static byte SETCONFIG = 12;
        public static byte SAVECONFIG = 13;
        public static byte RESETCONFIG = 14;
        /// <summary>
        /// Total wire length, checked by the buffer constructor and by fromBuffer. It is the sum of
        /// the widths read in fromBuffer: 7 header bytes, 36 for three 12-byte servo outputs, 8
        /// sensor bytes, 7 receiver bytes, 2 trim and mode bytes, 7 voltage bytes, 4 angle bytes, 9
        /// for three colours, 1 brightness byte, 2 profile bytes, 64 for 32 two-byte logic switches
        /// and 10 motor bytes, giving 157.
        /// </summary>
        public const int SIZE = 157;
        /// <summary>
        /// Layout version written into the first two bytes of messages built from new instances.
        /// Because it is a static field rather than a constant, changing it alters the default of
        /// every instance created afterwards but not of existing ones.
        /// </summary>
        public static int VERSION = 2;

        /// <summary>
        /// Named values for the ext_function field. That field is a plain int, so nothing here
        /// restricts it to these members.
        /// </summary>
        public enum EXT_FUNCTION
        {
            /// <summary>
            /// Zero maps to DISABLED, so a zero ext_function byte corresponds to this member.
            /// </summary>
            DISABLED = 0,
            /// <summary>
            /// The value setDefaultValues writes to ext_function.
            /// </summary>
            EXTENSIONS = 1,
            SBUS = 2,
            SPEKTRUM = 3,
            SRXL = 4,
            SUMD = 5,
            EXBUS = 6,
            /// <summary>
            /// Highest named value. fromBuffer accepts any byte, so ext_function can hold 8 to 255
            /// with no matching member.
            /// </summary>
            LOGGING = 7
        }
        
        /// <summary>
        /// Starts from VERSION when the instance is created. fromBuffer overwrites it with whatever
        /// the first two bytes hold, and setDefaultValues leaves it alone, so a decoded record
        /// keeps the version it arrived with.
        /// </summary>
        public int version = VERSION;
        //!version

        public int is_default;
        //!is_default Anzeige ob Grundeinstellungen

        public int expert;
        //!expert DriveAssistant

        public int teachin_done;
        //!teachin_done Teach In bereits ausgeführt

        public int ext_function;
        //!ext_function zusätzliche Funktion

        public int mode1_visible;
        //!mode1_visible DriveAssistant Modus 1 in Toolbar anzeigen

        public ServoConfiguration[] rcout = { new ServoConfiguration(), new ServoConfiguration(), new ServoConfiguration() };
        //!rcout Einstellungen für RC-Ausgänge

        public int sensor_orientation;
        //!sensor_orientation Befestigung der Sensorplatine in Z-Achse

        public int sensor_deadband;
        //!sensor_deadband Deadband

        public int sensor_lowpass;
        //!sensor_lowpass Niederfrequenter Anteil

        public int sensor_invert;
        //!sensor_invert Richtung

        public int sensor_acc_rotate;
        //!sensor_acc_rotate Inkremental : 1 = X, 2 = Y, 3 = Z

        public int sensor_acc_pitch_invert;
        //!sensor_acc_pitch_invert Invertierung Pitch

        public int sensor_acc_roll_invert;
        //!sensor_acc_roll_invert Invertierung Roll

        public ChannelMapping rcin_channelmapping = new ChannelMapping();
        //!rcin type = ChannelMapping Kanalbelegung Funkempfänger

        public int rcin_deadband;
        //!rcin_deadband Deadband Funkempfänger

        public int rcin_startup_delay;
        //!rcin_startup_delay Verzögerung beim Starten [s]

        public int rcin_stear_right_positive;
        //!rcin_stear_right_positive

        public int trim_apply_when_modeswitch;
        //!trim_apply_when_modeswitch Trimmung erst übernehmen wenn Mode geändert wird

        public int nogainchannel_defaultmode;
        //!nogainchannel_defaultmode Default Mode (0,1,2) wenn der Gain-Kanal nicht angeschlossen ist

        public int voltage_alarm_enable;
        //!voltage_alarm_enable Spannungsalarm Antrieb aktiv

        public int voltage_throttle_reduction;
        //!voltage_throttle_reduction Geschwindigkeit bei Antriebsspannungsalarm [%]

        public int voltage_alarm_drive_cellcount;
        //!voltage_alarm_drive_cellcount Anzahl der LiPos, wenn li oder li_hv bei Spannungter mode

        public int voltage_alarm_drive_per_cell;
        //!voltage_alarm_drive_per_cell Spannungsgrenzwert Akkuzelle [100mV]

        public int voltage_alarm_drive_delay;
        //!voltage_alarm_drive_delay Spannungsalarm Antrieb Verzögerung [ms]

        public int angle_alarm_rise_enable;
        //!angle_alarm_rise_enable Aufrichtsfunktion aktiv

        public int angle_alarm_rise;
        //!angle_alarm_rise Grenzwert Poserer Lift Alarm [°]

        public int angle_alarm_inclination_enable;
        //!angle_alarm_inclination_enable Schrägfahrt aktiv

        public int angle_alarm_inclination;
        //!angle_alarm_inclination Grenzwert Schräglage [°]
        
        public RGBColor[] modecolor = { new RGBColor(), new RGBColor(), new RGBColor() };
        //!modecolor RGB Farbe für Mode 1...3

        public int ledbrightness;
        //!ledbrightness Helligkeit Weduino in %

        public int logicswitch_profile_maxswitch;
        //!logicswitch_profile_maxswitch Maximale Logic Switch

        public int logicswitch_profile_backfunction;
        //!logicswitch_profile_backfunction Funktion wenn neben den Profilen noch Logic Switch geschaltet werden

        public LogicSwitchConfiguration[] logicswitch = { new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration(),
                                                          new LogicSwitchConfiguration(), new LogicSwitchConfiguration()};
        //!logicswitch Konfiguration Logicswitch

        public int motor_rpm_poles;
        //!motor_rpm_poles Polzahl

        public Int64 motor_rpm_maxforward;
        //!motor_rpm_maxforward Maximale Drehzahl vorwärts

        public Int64 motor_rpm_maxreward;
        //!motor_rpm_maxreward Maximale Drehzahl rückwärts

        public int motor_rpm_support_gyroinvert;
        //!motor_rpm_support_gyroinvert Gyrowirkung vor / hinter Masse

        public SystemConfiguration()
        {

        }

        /// <summary>
        /// Decodes a whole message that must be exactly SIZE bytes. For a message embedded in a
        /// larger frame, use the parameterless constructor and call fromBuffer with an offset
        /// instead.
        /// </summary>
        public SystemConfiguration(byte[] buffer)
        {
            // A 156- or 158-byte buffer throws here before any field is touched. A null buffer
            // throws NullReferenceException when Length is read.
            if (buffer.Length != this.getSize())
            {
                throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            // Starts at offset 0 because the length already equals SIZE. fromBuffer fills the
            // servo, mapping, colour and logic switch objects in place. That works only because
            // the field initializers created them before this body ran.
            this.fromBuffer(buffer, 0);
        }

        /// <summary>
        /// Deep copy: scalar fields are copied by value, and every nested record is rebuilt through
        /// its own copy constructor. Editing the copy's servos, colours or logic switches therefore
        /// leaves the source untouched. A null source throws at the first field read.
        /// </summary>
        public SystemConfiguration(SystemConfiguration obj)
        {
            // Copies follow the order of the wire layout, which makes a missed field easier to
            // spot when comparing with fromBuffer.
            this.version = obj.version;
            this.is_default = obj.is_default;
            this.expert = obj.expert;
            this.teachin_done = obj.teachin_done;
            this.ext_function = obj.ext_function;
            this.mode1_visible = obj.mode1_visible;

            // Fresh fixed-length arrays replace the ones from the initializers. A source array
            // shorter than 3 (or 32 for logic switches) throws IndexOutOfRangeException, and any
            // extra source entries are ignored.
            rcout = new ServoConfiguration[3];
            rcout[0] = new ServoConfiguration(obj.rcout[0]);
            rcout[1] = new ServoConfiguration(obj.rcout[1]);
            rcout[2] = new ServoConfiguration(obj.rcout[2]);

            this.sensor_orientation = obj.sensor_orientation;
            this.sensor_deadband = obj.sensor_deadband;
            this.sensor_lowpass = obj.sensor_lowpass;
            this.sensor_invert = obj.sensor_invert;
            this.sensor_acc_rotate = obj.sensor_acc_rotate;
            this.sensor_acc_pitch_invert = obj.sensor_acc_pitch_invert;
            this.sensor_acc_roll_invert = obj.sensor_acc_roll_invert;

            // Built as a new object, so the copy does not share its receiver channel mapping with
            // the source.
            this.rcin_channelmapping = new ChannelMapping(obj.rcin_channelmapping);
            this.rcin_deadband = obj.rcin_deadband;
            this.rcin_startup_delay = obj.rcin_startup_delay;
            this.rcin_stear_right_positive = obj.rcin_stear_right_positive;

            this.trim_apply_when_modeswitch = obj.trim_apply_when_modeswitch;
            this.nogainchannel_defaultmode = obj.nogainchannel_defaultmode;

            this.voltage_alarm_enable = obj.voltage_alarm_enable;
            this.voltage_throttle_reduction = obj.voltage_throttle_reduction;
            this.voltage_alarm_drive_cellcount = obj.voltage_alarm_drive_cellcount;
            this.voltage_alarm_drive_per_cell = obj.voltage_alarm_drive_per_cell;
            this.voltage_alarm_drive_delay = obj.voltage_alarm_drive_delay;

            this.angle_alarm_rise_enable = obj.angle_alarm_rise_enable;
            this.angle_alarm_rise = obj.angle_alarm_rise;
            this.angle_alarm_inclination_enable = obj.angle_alarm_inclination_enable;
            this.angle_alarm_inclination = obj.angle_alarm_inclination;

            // Three colours, one per mode, each copied through RGBColor's copy constructor.
            this.modecolor = new RGBColor[3];
            this.modecolor[0] = new RGBColor(obj.modecolor[0]);
            this.modecolor[1] = new RGBColor(obj.modecolor[1]);
            this.modecolor[2] = new RGBColor(obj.modecolor[2]);

            this.ledbrightness = obj.ledbrightness;

            this.logicswitch_profile_maxswitch = obj.logicswitch_profile_maxswitch;
            this.logicswitch_profile_backfunction = obj.logicswitch_profile_backfunction;

            // Each of the 32 slots is copied on its own, matching the 32 two-byte slots in the
            // message.
            this.logicswitch = new LogicSwitchConfiguration[32];
            this.logicswitch[0] = new LogicSwitchConfiguration(obj.logicswitch[0]);
            this.logicswitch[1] = new LogicSwitchConfiguration(obj.logicswitch[1]);
            this.logicswitch[2] = new LogicSwitchConfiguration(obj.logicswitch[2]);
            this.logicswitch[3] = new LogicSwitchConfiguration(obj.logicswitch[3]);
            this.logicswitch[4] = new LogicSwitchConfiguration(obj.logicswitch[4]);
            this.logicswitch[5] = new LogicSwitchConfiguration(obj.logicswitch[5]);
            this.logicswitch[6] = new LogicSwitchConfiguration(obj.logicswitch[6]);
            this.logicswitch[7] = new LogicSwitchConfiguration(obj.logicswitch[7]);
            this.logicswitch[8] = new LogicSwitchConfiguration(obj.logicswitch[8]);
            this.logicswitch[9] = new LogicSwitchConfiguration(obj.logicswitch[9]);
            this.logicswitch[10] = new LogicSwitchConfiguration(obj.logicswitch[10]);
            this.logicswitch[11] = new LogicSwitchConfiguration(obj.logicswitch[11]);
            this.logicswitch[12] = new LogicSwitchConfiguration(obj.logicswitch[12]);
            this.logicswitch[13] = new LogicSwitchConfiguration(obj.logicswitch[13]);
            this.logicswitch[14] = new LogicSwitchConfiguration(obj.logicswitch[14]);
            this.logicswitch[15] = new LogicSwitchConfiguration(obj.logicswitch[15]);
            this.logicswitch[16] = new LogicSwitchConfiguration(obj.logicswitch[16]);
            this.logicswitch[17] = new LogicSwitchConfiguration(obj.logicswitch[17]);
            this.logicswitch[18] = new LogicSwitchConfiguration(obj.logicswitch[18]);
            this.logicswitch[19] = new LogicSwitchConfiguration(obj.logicswitch[19]);
            this.logicswitch[20] = new LogicSwitchConfiguration(obj.logicswitch[20]);
            this.logicswitch[21] = new LogicSwitchConfiguration(obj.logicswitch[21]);
            this.logicswitch[22] = new LogicSwitchConfiguration(obj.logicswitch[22]);
            this.logicswitch[23] = new LogicSwitchConfiguration(obj.logicswitch[23]);
            this.logicswitch[24] = new LogicSwitchConfiguration(obj.logicswitch[24]);
            this.logicswitch[25] = new LogicSwitchConfiguration(obj.logicswitch[25]);
            this.logicswitch[26] = new LogicSwitchConfiguration(obj.logicswitch[26]);
            this.logicswitch[27] = new LogicSwitchConfiguration(obj.logicswitch[27]);
            this.logicswitch[28] = new LogicSwitchConfiguration(obj.logicswitch[28]);
            this.logicswitch[29] = new LogicSwitchConfiguration(obj.logicswitch[29]);
            this.logicswitch[30] = new LogicSwitchConfiguration(obj.logicswitch[30]);
            this.logicswitch[31] = new LogicSwitchConfiguration(obj.logicswitch[31]);

            // The two speed limits are Int64 here, but getBuffer sends only 32 bits of each.
            this.motor_rpm_poles = obj.motor_rpm_poles;
            this.motor_rpm_maxforward = obj.motor_rpm_maxforward;
            this.motor_rpm_maxreward = obj.motor_rpm_maxreward;
            this.motor_rpm_support_gyroinvert = obj.motor_rpm_support_gyroinvert;
        }

        /// <summary>
        /// Returns SIZE (157) whatever the field contents.
        /// </summary>
        public int getSize()
        {
            return SIZE;
        }

        /// <summary>
        /// Fixed identifier string for this message type, independent of any instance data.
        /// </summary>
        public string getName()
        {
            return "SystemConfiguration";
        }

        /// <summary>
        /// Decodes SIZE bytes starting at position into this instance. position is a value
        /// parameter, so advancing it does not move the caller's variable; after the last field it
        /// equals the start plus 157. Nested records are filled in place rather than replaced, so
        /// references held elsewhere to rcout, modecolor or logicswitch entries see the new values.
        /// </summary>
        public void fromBuffer(byte[] buffer, int position)
        {
            // Lets the message sit inside a larger buffer. With a 160-byte buffer, position 3
            // passes (3 + 157 = 160) and position 4 throws. If the check fails nothing is decoded,
            // and the instance keeps its old values.
            if (position + this.getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + this.getSize() + " bytes)");
            }

            // Offset 0, two bytes. The value is stored as read and is not compared with VERSION.
            this.version = (int)NumberConvert.getUInt16(buffer, position); position += 2; //!< version
            // Offsets 2 to 6 are single-byte flags and selectors, each widened to an int in 0 to
            // 255.
            this.is_default = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< is_default
            this.expert = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< expert
            this.teachin_done = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< teachin_done
            this.ext_function = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< ext_function
            this.mode1_visible = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< mode1_visible

            // Three servo records at offsets 7, 19 and 31. The position advances by 12 whatever
            // ServoConfiguration reads, so its layout must be exactly 12 bytes for later fields to
            // line up with getBuffer.
            this.rcout[0].fromBuffer(buffer, position); position += 12; //!< rcout
            this.rcout[1].fromBuffer(buffer, position); position += 12; //!< rcout
            this.rcout[2].fromBuffer(buffer, position); position += 12; //!< rcout

            // The sensor block starts at offset 43. Of its seven fields, only sensor_deadband is
            // two bytes (offsets 44 and 45), so sensor_lowpass sits at 46 and the block ends at
            // 50.
            this.sensor_orientation = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< sensor_orientation
            this.sensor_deadband = (int)NumberConvert.getUInt16(buffer, position); position += 2; //!< sensor_deadband
            this.sensor_lowpass = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< sensor_lowpass
            this.sensor_invert = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< sensor_invert
            this.sensor_acc_rotate = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< sensor_acc_rotate
            this.sensor_acc_pitch_invert = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< sensor_acc_pitch_invert
            this.sensor_acc_roll_invert = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< sensor_acc_roll_invert

            // The receiver channel mapping takes offsets 51 to 54. The position advances by 4
            // regardless of what ChannelMapping reads.
            this.rcin_channelmapping.fromBuffer(buffer, position); position += 4; //!< rcin_channelmapping
            // Receiver deadband, startup delay and steering direction take offsets 55, 56 and 57,
            // one byte each. A startup delay in seconds is therefore capped at 255 by the
            // encoding.
            this.rcin_deadband = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< rcin_deadband
            this.rcin_startup_delay = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< rcin_startup_delay
            this.rcin_stear_right_positive = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< rcin_stear_right_positive

            // Offsets 58 and 59.
            this.trim_apply_when_modeswitch = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< trim_apply_when_modeswitch
            this.nogainchannel_defaultmode = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< nogainchannel_defaultmode

            // The voltage alarm block starts at offset 60. Enable, throttle reduction and cell
            // count take one byte each. The per-cell limit and the delay take two bytes each, at
            // 63 and 65, so each is limited to 0 to 65535.
            this.voltage_alarm_enable = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< voltage_alarm_enable
            this.voltage_throttle_reduction = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< voltage_throttle_reduction
            this.voltage_alarm_drive_cellcount = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< voltage_alarm_drive_cellcount
            this.voltage_alarm_drive_per_cell = (int)NumberConvert.getUInt16(buffer, position); position += 2; //!< voltage_alarm_drive_per_cell
            this.voltage_alarm_drive_delay = (int)NumberConvert.getUInt16(buffer, position); position += 2; //!< voltage_alarm_drive_delay

            // The angle block spans offsets 67 to 70. The two enable flags are read unsigned and
            // the two thresholds signed.
            this.angle_alarm_rise_enable = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< angle_alarm_rise_enable
            // Paired with the sbyte cast in getBuffer, so the threshold travels as a signed byte.
            // The default of 50 is well inside its -128 to 127 range.
            this.angle_alarm_rise = (int)NumberConvert.getInt8(buffer, position); position += 1; //!< angle_alarm_rise
            this.angle_alarm_inclination_enable = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< angle_alarm_inclination_enable
            this.angle_alarm_inclination = (int)NumberConvert.getInt8(buffer, position); position += 1; //!< angle_alarm_inclination

            // Three 3-byte colours at offsets 71, 74 and 77, for modes 1 to 3 in order.
            this.modecolor[0].fromBuffer(buffer, position); position += 3; //!< modecolor 0
            this.modecolor[1].fromBuffer(buffer, position); position += 3; //!< modecolor 1
            this.modecolor[2].fromBuffer(buffer, position); position += 3; //!< modecolor 2

            // Offset 80.
            this.ledbrightness = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< ledbrightness

            // Offsets 81 and 82, just ahead of the logic switch table.
            this.logicswitch_profile_maxswitch = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< logicswitch_profile_maxswitch
            this.logicswitch_profile_backfunction = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< logicswitch_profile_backfunction

            // 32 two-byte logic switch records start at offset 83. Slot i begins at 83 + 2*i, so
            // slot 10 is at 103 and slot 31 at 145.
            this.logicswitch[0].fromBuffer(buffer, position); position += 2; //!< logicswitch[0]
            this.logicswitch[1].fromBuffer(buffer, position); position += 2; //!< logicswitch[1]
            this.logicswitch[2].fromBuffer(buffer, position); position += 2; //!< logicswitch[2]
            this.logicswitch[3].fromBuffer(buffer, position); position += 2; //!< logicswitch[3]
            this.logicswitch[4].fromBuffer(buffer, position); position += 2; //!< logicswitch[4]
            this.logicswitch[5].fromBuffer(buffer, position); position += 2; //!< logicswitch[5]
            this.logicswitch[6].fromBuffer(buffer, position); position += 2; //!< logicswitch[6]
            this.logicswitch[7].fromBuffer(buffer, position); position += 2; //!< logicswitch[7]
            this.logicswitch[8].fromBuffer(buffer, position); position += 2; //!< logicswitch[8]
            this.logicswitch[9].fromBuffer(buffer, position); position += 2; //!< logicswitch[9]
            this.logicswitch[10].fromBuffer(buffer, position); position += 2; //!< logicswitch[10]
            this.logicswitch[11].fromBuffer(buffer, position); position += 2; //!< logicswitch[11]
            this.logicswitch[12].fromBuffer(buffer, position); position += 2; //!< logicswitch[12]
            this.logicswitch[13].fromBuffer(buffer, position); position += 2; //!< logicswitch[13]
            this.logicswitch[14].fromBuffer(buffer, position); position += 2; //!< logicswitch[14]
            this.logicswitch[15].fromBuffer(buffer, position); position += 2; //!< logicswitch[15]
            this.logicswitch[16].fromBuffer(buffer, position); position += 2; //!< logicswitch[16]
            this.logicswitch[17].fromBuffer(buffer, position); position += 2; //!< logicswitch[17]
            this.logicswitch[18].fromBuffer(buffer, position); position += 2; //!< logicswitch[18]
            this.logicswitch[19].fromBuffer(buffer, position); position += 2; //!< logicswitch[19]
            this.logicswitch[20].fromBuffer(buffer, position); position += 2; //!< logicswitch[20]
            this.logicswitch[21].fromBuffer(buffer, position); position += 2; //!< logicswitch[21]
            this.logicswitch[22].fromBuffer(buffer, position); position += 2; //!< logicswitch[22]
            this.logicswitch[23].fromBuffer(buffer, position); position += 2; //!< logicswitch[23]
            this.logicswitch[24].fromBuffer(buffer, position); position += 2; //!< logicswitch[24]
            this.logicswitch[25].fromBuffer(buffer, position); position += 2; //!< logicswitch[25]
            this.logicswitch[26].fromBuffer(buffer, position); position += 2; //!< logicswitch[26]
            this.logicswitch[27].fromBuffer(buffer, position); position += 2; //!< logicswitch[27]
            this.logicswitch[28].fromBuffer(buffer, position); position += 2; //!< logicswitch[28]
            this.logicswitch[29].fromBuffer(buffer, position); position += 2; //!< logicswitch[29]
            this.logicswitch[30].fromBuffer(buffer, position); position += 2; //!< logicswitch[30]
            // After the last slot the position is 147, where the motor block begins.
            this.logicswitch[31].fromBuffer(buffer, position); position += 2; //!< logicswitch[31]

            // Pole count at offset 147, one byte.
            this.motor_rpm_poles = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< motor_rpm_poles
            // Four-byte values at offsets 148 and 152, widened to Int64. getBuffer narrows them
            // back to Int32, so only values within the Int32 range round-trip.
            this.motor_rpm_maxforward = (Int64)NumberConvert.getInt32(buffer, position); position += 4; //!< motor_rpm_maxforward
            this.motor_rpm_maxreward = (Int64)NumberConvert.getInt32(buffer, position); position += 4; //!< motor_rpm_maxreward
            // Last byte, at offset 156. The position ends at start + 157, the same bound tested at
            // the top.
            this.motor_rpm_support_gyroinvert = (int)NumberConvert.getUInt8(buffer, position); position += 1; //!< motor_rpm_support_gyroinvert
        }

        /// <summary>
        /// Encodes the instance in exactly the order fromBuffer reads it. The result is SIZE bytes
        /// when each nested record yields its expected width: 12 bytes per servo, 4 for the
        /// mapping, 3 per colour and 2 per logic switch. The returned length follows from those
        /// widths alone.
        /// </summary>
        public byte[] getBuffer()
        {
            // Bytes are appended field by field to a growing list, which becomes an array at the
            // end.
            List<byte> buffer = new List<byte>();

            // The cast to UInt16 keeps only the low 16 bits, so version 2 is sent as 2, but 65538
            // would also be sent as 2.
            buffer.AddRange(NumberConvert.toBufferUInt16((UInt16)this.version)); //!< version
            // Each int flag is cast to byte, which keeps the low eight bits in C#'s default
            // unchecked context: 1 stays 1, 256 becomes 0 and -1 becomes 255.
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.is_default)); //!< is_default
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.expert)); //!< expert
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.teachin_done)); //!< teachin_done
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.ext_function)); //!< ext_function
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.mode1_visible)); //!< mode1_visible

            // Nested records serialize themselves, and their bytes are appended unchanged. Their
            // width therefore decides the offset of everything after them.
            buffer.AddRange((this.rcout[0].getBuffer())); //!< rcout
            buffer.AddRange((this.rcout[1].getBuffer())); //!< rcout
            buffer.AddRange((this.rcout[2].getBuffer())); //!< rcout

            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.sensor_orientation)); //!< sensor_orientation
            // Two bytes, matching the two-byte read in fromBuffer. Values above 65535 lose their
            // high bits.
            buffer.AddRange(NumberConvert.toBufferUInt16((UInt16)this.sensor_deadband)); //!< sensor_deadband
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.sensor_lowpass)); //!< sensor_lowpass
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.sensor_invert)); //!< sensor_invert
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.sensor_acc_rotate)); //!< sensor_acc_rotate
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.sensor_acc_pitch_invert)); //!< sensor_acc_pitch_invert
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.sensor_acc_roll_invert)); //!< sensor_acc_roll_invert

            // Must produce the four bytes that fromBuffer skips for the mapping.
            buffer.AddRange((this.rcin_channelmapping.getBuffer())); //!< rcin_channelmapping
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.rcin_deadband)); //!< rcin_deadband
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.rcin_startup_delay)); //!< rcin_startup_delay
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.rcin_stear_right_positive)); //!< rcin_stear_right_positive

            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.trim_apply_when_modeswitch)); //!< trim_apply_when_modeswitch
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.nogainchannel_defaultmode)); //!< nogainchannel_defaultmode

            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.voltage_alarm_enable)); //!< voltage_alarm_enable
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.voltage_throttle_reduction)); //!< voltage_throttle_reduction
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.voltage_alarm_drive_cellcount)); //!< voltage_alarm_drive_cellcount
            // The per-cell limit and the delay are the only two-byte values in the voltage block.
            // The default limit of 360 would be cut to 104 if it went through a byte cast instead.
            buffer.AddRange(NumberConvert.toBufferUInt16((UInt16)this.voltage_alarm_drive_per_cell)); //!< voltage_alarm_drive_per_cell
            buffer.AddRange(NumberConvert.toBufferUInt16((UInt16)this.voltage_alarm_drive_delay)); //!< voltage_alarm_drive_delay

            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.angle_alarm_rise_enable)); //!< angle_alarm_rise_enable
            // The sbyte cast keeps the low eight bits as a signed value. 50 is sent as 50, but 200
            // would go out as -56 and come back as -56.
            buffer.AddRange(NumberConvert.toBufferInt8((sbyte)this.angle_alarm_rise)); //!< angle_alarm_rise
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.angle_alarm_inclination_enable)); //!< angle_alarm_inclination_enable
            buffer.AddRange(NumberConvert.toBufferInt8((sbyte)this.angle_alarm_inclination)); //!< angle_alarm_inclination

            // Colours for modes 1 to 3 in index order, three bytes each.
            buffer.AddRange((this.modecolor[0].getBuffer())); //!< modecolor 0
            buffer.AddRange((this.modecolor[1].getBuffer())); //!< modecolor 1
            buffer.AddRange((this.modecolor[2].getBuffer())); //!< modecolor 2

            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.ledbrightness)); //!< ledbrightness

            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.logicswitch_profile_maxswitch)); //!< logicswitch_profile_maxswitch
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.logicswitch_profile_backfunction)); //!< logicswitch_profile_backfunction

            // All 32 slots are written regardless of logicswitch_profile_maxswitch. That setting
            // travels as its own byte and does not shorten the table.
            buffer.AddRange(this.logicswitch[0].getBuffer());//!< logicswitch[0]
            buffer.AddRange(this.logicswitch[1].getBuffer());//!< logicswitch[1]
            buffer.AddRange(this.logicswitch[2].getBuffer());//!< logicswitch[2]
            buffer.AddRange(this.logicswitch[3].getBuffer());//!< logicswitch[3]
            buffer.AddRange(this.logicswitch[4].getBuffer());//!< logicswitch[4]
            buffer.AddRange(this.logicswitch[5].getBuffer());//!< logicswitch[5]
            buffer.AddRange(this.logicswitch[6].getBuffer());//!< logicswitch[6]
            buffer.AddRange(this.logicswitch[7].getBuffer());//!< logicswitch[7]
            buffer.AddRange(this.logicswitch[8].getBuffer());//!< logicswitch[8]
            buffer.AddRange(this.logicswitch[9].getBuffer());//!< logicswitch[9]
            buffer.AddRange(this.logicswitch[10].getBuffer());//!< logicswitch[10]
            buffer.AddRange(this.logicswitch[11].getBuffer());//!< logicswitch[11]
            buffer.AddRange(this.logicswitch[12].getBuffer());//!< logicswitch[12]
            buffer.AddRange(this.logicswitch[13].getBuffer());//!< logicswitch[13]
            buffer.AddRange(this.logicswitch[14].getBuffer());//!< logicswitch[14]
            buffer.AddRange(this.logicswitch[15].getBuffer());//!< logicswitch[15]
            buffer.AddRange(this.logicswitch[16].getBuffer());//!< logicswitch[16]
            buffer.AddRange(this.logicswitch[17].getBuffer());//!< logicswitch[17]
            buffer.AddRange(this.logicswitch[18].getBuffer());//!< logicswitch[18]
            buffer.AddRange(this.logicswitch[19].getBuffer());//!< logicswitch[19]
            buffer.AddRange(this.logicswitch[20].getBuffer());//!< logicswitch[20]
            buffer.AddRange(this.logicswitch[21].getBuffer());//!< logicswitch[21]
            buffer.AddRange(this.logicswitch[22].getBuffer());//!< logicswitch[22]
            buffer.AddRange(this.logicswitch[23].getBuffer());//!< logicswitch[23]
            buffer.AddRange(this.logicswitch[24].getBuffer());//!< logicswitch[24]
            buffer.AddRange(this.logicswitch[25].getBuffer());//!< logicswitch[25]
            buffer.AddRange(this.logicswitch[26].getBuffer());//!< logicswitch[26]
            buffer.AddRange(this.logicswitch[27].getBuffer());//!< logicswitch[27]
            buffer.AddRange(this.logicswitch[28].getBuffer());//!< logicswitch[28]
            buffer.AddRange(this.logicswitch[29].getBuffer());//!< logicswitch[29]
            buffer.AddRange(this.logicswitch[30].getBuffer());//!< logicswitch[30]
            buffer.AddRange(this.logicswitch[31].getBuffer());//!< logicswitch[31]

            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.motor_rpm_poles)); //!< motor_rpm_poles
            // Narrowing Int64 to Int32 keeps the low 32 bits, so 3,000,000,000 would be sent as
            // -1,294,967,296.
            buffer.AddRange(NumberConvert.toBufferInt32((Int32)this.motor_rpm_maxforward)); //!< motor_rpm_maxforward
            buffer.AddRange(NumberConvert.toBufferInt32((Int32)this.motor_rpm_maxreward)); //!< motor_rpm_maxreward
            // Final byte, at offset 156; nothing follows the motor block.
            buffer.AddRange(NumberConvert.toBufferUInt8((byte)this.motor_rpm_support_gyroinvert)); //!< motor_rpm_support_gyroinvert

            // The array length is 157 when every nested getBuffer returns its expected width.
            return buffer.ToArray();
        }

        /// <summary>
        /// Compares two records field by field, with nested servo, mapping, colour and logic switch
        /// entries compared through their own Equals. This is an overload taking
        /// SystemConfiguration, not an override of object.Equals. Calls made through an object
        /// reference, such as those from collections and dictionaries, therefore fall back to
        /// reference equality, and GetHashCode is unaffected. A null argument throws
        /// NullReferenceException at the first field access.
        /// </summary>
        public bool Equals(SystemConfiguration obj)
        {
            // The && chain stops at the first differing field, and the comparison order follows
            // the wire layout. Fields are compared as ints before any narrowing. Two records that
            // would produce identical bytes can still compare unequal, for example expert 1 and
            // expert 257.
            if( this.version.Equals(obj.version) &&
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

                this.logicswitch_profile_maxswitch.Equals(obj.logicswitch_profile_maxswitch) &&
                this.logicswitch_profile_backfunction.Equals(obj.logicswitch_profile_backfunction) &&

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
                this.motor_rpm_support_gyroinvert.Equals(obj.motor_rpm_support_gyroinvert))
            {
                // Reached only when every compared field matched.
                return true;
            }

            // Reached as soon as any single field differs.
            return false;
        }

        /// <summary>
        /// Writes factory values into the existing fields and nested objects in place. version is
        /// not assigned, so it keeps its current value. Only the members named here change; every
        /// other field, and every other property of the nested records, keeps what it held before.
        /// </summary>
        public void setDefaultValues()
        {
            // Marks the record as holding default values, with the other header flags set as
            // listed below.
            this.is_default = 1; //Anzeige ob Grundeinstellungen
            this.expert = 0; //DriveAssistant
            this.teachin_done = 0; //Teach In bereits ausgeführt
            // 1 is EXT_FUNCTION.EXTENSIONS.
            this.ext_function = 1; //zusätzliche Funktion
            this.mode1_visible = 0; //DriveAssistant Modus 1 in Toolbar anzeigen

            // Mode colours given as red, green and blue bytes: mode 1 pure green (0, 255, 0), mode
            // 2 pure blue (0, 0, 255), mode 3 red plus blue (255, 0, 255).
            this.modecolor[0].red = 0;
            this.modecolor[0].green = 255;
            this.modecolor[0].blue = 0;

            this.modecolor[1].red = 0;
            this.modecolor[1].green = 0;
            this.modecolor[1].blue = 255;

            this.modecolor[2].red = 255;
            this.modecolor[2].green = 0;
            this.modecolor[2].blue = 255;

            // 50, in the middle of the percent range named by the field's note. The one-byte
            // encoding itself would allow up to 255.
            this.ledbrightness = 50;

            // Profile settings: a maximum switch value of 3 and a back function value of 2, each
            // sent as a single byte.
            this.logicswitch_profile_maxswitch = 3; //Maximale Logic Switch
            this.logicswitch_profile_backfunction = 2; //Funktion wenn neben den Profilen noch Logic Switch geschaltet werden

            // Only the first two slots get a non-disabled activation (6 and 8). No slot gets a
            // receiver channel: every rcchannel is set to DISABLED.
            this.logicswitch[0].activation = 6;
            this.logicswitch[0].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[1].activation = 8;
            this.logicswitch[1].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            // Slots 2 to 31 have both activation and receiver channel disabled.
            this.logicswitch[2].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[2].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[3].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[3].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[4].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[4].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[5].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[5].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[6].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[6].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[7].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[7].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[8].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[8].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[9].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[9].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[10].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[10].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[11].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[11].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[12].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[12].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[13].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[13].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[14].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[14].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[15].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[15].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[16].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[16].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[17].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[17].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[18].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[18].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[19].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[19].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[20].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[20].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[21].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[21].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[22].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[22].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[23].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[23].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[24].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[24].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[25].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[25].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[26].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[26].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[27].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[27].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[28].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[28].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[29].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[29].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[30].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[30].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            this.logicswitch[31].activation = (int)LogicSwitchConfiguration.ACTIVATION.DISABLED;
            this.logicswitch[31].rcchannel = (int)LogicSwitchConfiguration.RCCHANNEL.DISABLED;

            // The voltage alarm is off, but its other settings are still preset: throttle
            // reduction 50, two cells and zero delay.
            this.voltage_alarm_enable = 0; //Spannungsalarm Antrieb aktiv
            this.voltage_throttle_reduction = 50; //Geschwindigkeit bei Antriebsspannungsalarm [%]
            this.voltage_alarm_drive_cellcount = 2; //Anzahl der LiPos, wenn li oder li_hv bei Spannungter mode
            // 360 needs the two-byte slot this field has on the wire; it would not fit in a single
            // byte.
            this.voltage_alarm_drive_per_cell = 360; //Spannungsgrenzwert Akkuzelle [100mV]
            this.voltage_alarm_drive_delay = 0; //Spannungsalarm Antrieb Verzögerung [ms]

            // Both angle features are off. Their thresholds of 50 fit the signed byte they travel
            // in.
            this.angle_alarm_rise_enable = 0; //Aufrichtsfunktion aktiv
            this.angle_alarm_rise = 50; //Grenzwert Poserer Lift Alarm [°]
            this.angle_alarm_inclination_enable = 0; //Schrägfahrt aktiv
            this.angle_alarm_inclination = 50; //Grenzwert Schräglage [°]

            // Servo entries are indexed by Servo.CHANNEL members cast to int. Those members must
            // map into 0 to 2, or these lines throw IndexOutOfRangeException.
            this.rcout[(int)Servo.CHANNEL.CH_THROTTLE].middlepos = 3000; //Neutralstellung
            // The end positions lie 800 on either side of the 3000 neutral (2200 and 3800). All
            // three outputs use the same values.
            this.rcout[(int)Servo.CHANNEL.CH_THROTTLE].endpos_a = 2200; //Endposition 1
            this.rcout[(int)Servo.CHANNEL.CH_THROTTLE].endpos_b = 3800; //Endposition 2
            this.rcout[(int)Servo.CHANNEL.CH_THROTTLE].reverse = 0; //Laufrichtung umkehren
            // All three outputs get the same frequency value of 42000.
            this.rcout[(int)Servo.CHANNEL.CH_THROTTLE].frequency = 42000; //Servofrequenz
            // Throttle keeps its last valid value on failsafe. failsafe_position is still set to
            // the neutral 3000.
            this.rcout[(int)Servo.CHANNEL.CH_THROTTLE].failsafe_type = (int)Servo.FAILSAFE.LAST_VALID;
            this.rcout[(int)Servo.CHANNEL.CH_THROTTLE].failsafe_position = 3000;

            this.rcout[(int)Servo.CHANNEL.CH_STEERING].middlepos = 3000; //Neutralstellung
            this.rcout[(int)Servo.CHANNEL.CH_STEERING].endpos_a = 2200; //Endposition 1
            this.rcout[(int)Servo.CHANNEL.CH_STEERING].endpos_b = 3800; //Endposition 2
            this.rcout[(int)Servo.CHANNEL.CH_STEERING].reverse = 0; //Laufrichtung umkehren
            this.rcout[(int)Servo.CHANNEL.CH_STEERING].frequency = 42000; //Servofrequenz
            // Steering is the one output whose failsafe type is NEUTRAL rather than LAST_VALID.
            this.rcout[(int)Servo.CHANNEL.CH_STEERING].failsafe_type = (int)Servo.FAILSAFE.NEUTRAL;
            this.rcout[(int)Servo.CHANNEL.CH_STEERING].failsafe_position = 3000;

            this.rcout[(int)Servo.CHANNEL.CH_WINCH].middlepos = 3000; //Neutralstellung
            this.rcout[(int)Servo.CHANNEL.CH_WINCH].endpos_a = 2200; //Endposition 1
            this.rcout[(int)Servo.CHANNEL.CH_WINCH].endpos_b = 3800; //Endposition 2
            this.rcout[(int)Servo.CHANNEL.CH_WINCH].reverse = 0; //Laufrichtung umkehren
            this.rcout[(int)Servo.CHANNEL.CH_WINCH].frequency = 42000; //Servofrequenz
            // The winch uses LAST_VALID, like the throttle.
            this.rcout[(int)Servo.CHANNEL.CH_WINCH].failsafe_type = (int)Servo.FAILSAFE.LAST_VALID;
            this.rcout[(int)Servo.CHANNEL.CH_WINCH].failsafe_position = 3000;

            // Sensor defaults: FRONT orientation, no deadband, lowpass 2, and inversion and
            // rotation cleared.
            this.sensor_orientation = (int)Imu.Orientation.FRONT; //Befestigung der Sensorplatine in Z-Achse
            this.sensor_deadband = 0; //Deadband
            this.sensor_lowpass = 2; //Niederfrequenter Anteil
            this.sensor_invert = 0; //Richtung
            this.sensor_acc_rotate = 0; //Inkremental : 1 = X, 2 = Y, 3 = Z
            this.sensor_acc_pitch_invert = 0; //Invertierung Pitch
            this.sensor_acc_roll_invert = 0; //Invertierung Roll

            // Receiver inputs are mapped in order: steering to CH1, throttle to CH2, mode to CH3
            // and gain to CH4.
            this.rcin_channelmapping.stear = (int)RcInput.CHANNEL_NDX.CH1; //Kanalbelegung Funkempfänger - Stear
            this.rcin_channelmapping.throttle = (int)RcInput.CHANNEL_NDX.CH2; //Kanalbelegung Funkempfänger - Throttle
            this.rcin_channelmapping.mode = (int)RcInput.CHANNEL_NDX.CH3; //Kanalbelegung Funkempfänger - Mode
            this.rcin_channelmapping.gain =  (int)RcInput.CHANNEL_NDX.CH4; //Kanalbelegung Funkempfänger - Gain

            // No startup delay, steering-right-positive set to 1, and a receiver deadband of 15.
            this.rcin_startup_delay = 0; //Verzögerung beim Starten [s]
            this.rcin_stear_right_positive = 1; //Lenkung nach rechts positiv oder negativ?
            this.rcin_deadband = 15; //Deadband Funkempfänger

            // The trim-on-mode-switch flag is cleared.
            this.trim_apply_when_modeswitch = 0; //Trimmung erst übernehmen wenn Mode geändert wird

            // Pole count 12, both speed limits 0 and the gyro inversion flag cleared.
            this.motor_rpm_poles = 12; //Polzahl
            this.motor_rpm_maxforward = 0; //Maximale Drehzahl vorwärts
            this.motor_rpm_maxreward = 0; //Maximale Drehzahl rückwärts
            this.motor_rpm_support_gyroinvert = 0; //Gyrowirkung vor / hinter Masse

            // Default mode 0, the first of the values 0, 1 and 2 listed in the field's note.
            this.nogainchannel_defaultmode = 0; //Default Mode (0,1,2) wenn der Gain-Kanal nicht angeschlossen ist
        }
    }
}
