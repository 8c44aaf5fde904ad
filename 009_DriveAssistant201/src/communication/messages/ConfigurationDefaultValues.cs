/*
 * Supplies factory configuration defaults as flat string keys mapped to long values. Five builder
 * methods each return a new dictionary: one holds the system-wide settings, and four hold the same
 * 48 per-mode keys with a few differing values. getDefaults merges the system set and three mode
 * sets through add. add prefixes each key with "system", "mode1", "mode2" or "mode3" and a dot, so
 * a nested name such as "logicswitch.3.rcchannel" becomes "system.logicswitch.3.rcchannel". The
 * merged result is built on the first getDefaults call and kept in a static field for every later
 * call.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DriveAssistant_2_0_1.communication.messages
{
    /// <summary>
    /// Has only static members, and its only state is the cached merged dictionary, so no instance
    /// is ever needed.
    /// </summary>
    public class ConfigurationDefaultValues
    {
        /// <summary>
        /// Stays null until the first getDefaults call fills it. From then on, getDefaults returns
        /// this same reference every time. The builder methods create new dictionaries on each
        /// call, so this field is the only thing that carries values from one call to the next.
        /// </summary>
        static Dictionary<String, long> defaultValues;

        /// <summary>
        /// Returns a new dictionary of 205 system-wide entries on each call, so a caller can change
        /// it without touching other callers' copies or the cache. Indexed groups are flattened
        /// into dotted keys. There are three mode colors (modecolor.0 to 2, each with red, green
        /// and blue set to 0 or 255), 32 logic switches (logicswitch.0 to 31, four keys each, 128
        /// entries) and three outputs (rcout.0 to 2, seven keys each). Keys have no prefix here;
        /// getDefaults adds "system." when it merges them.
        /// </summary>
        public static Dictionary<String, long> init_system_configuration()
        {
            // Switches 0 and 1 differ from the rest only in activation: 6 and 8, against 0 for all
            // others. Every switch uses rcchannel 18 with a range of 2000 to 2800. Each rcout has
            // endpos_a 800 below and endpos_b 800 above its middle position (2200, 3000, 3800).
            // Only rcout.1 has failsafe_type 1 instead of 2. A collection initializer calls Add
            // for each entry, so a duplicate key here would throw ArgumentException when the
            // method runs.
            return new Dictionary<String, long> {
            {  "version", 2 },
            {  "is_default", 1 },
            {  "expert", 0 },
            {  "teachin_done", 0 },
            {  "ext_function", 1 },
            {  "mode1_visible", 0 },
            {  "modecolor.0.red", 0 },
            {  "modecolor.0.green", 255 },
            {  "modecolor.0.blue", 0 },
            {  "modecolor.1.red", 0 },
            {  "modecolor.1.green", 0 },
            {  "modecolor.1.blue", 255 },
            {  "modecolor.2.red", 255 },
            {  "modecolor.2.green", 0 },
            {  "modecolor.2.blue", 255 },
            {  "ledbrightness", 50 },
            {  "logicswitch_rotaryswitch_function", 0 },
            {  "logicswitch_rotaryswitch_channel", 18 },
            {  "logicswitch_rotaryswitch_channel1", 18 },
            {  "logicswitch_rotaryswitch_channel2", 18 },
            {  "logicswitch_rotaryswitch_maxswitch", 3 },
            {  "logicswitch_rotaryswitch_backfunction", 2 },
            {  "logicswitch.0.activation", 6 },
            {  "logicswitch.0.rcchannel", 18 },
            {  "logicswitch.0.rcchannel_range_from", 2000 },
            {  "logicswitch.0.rcchannel_range_to", 2800 },
            {  "logicswitch.1.activation", 8 },
            {  "logicswitch.1.rcchannel", 18 },
            {  "logicswitch.1.rcchannel_range_from", 2000 },
            {  "logicswitch.1.rcchannel_range_to", 2800 },
            {  "logicswitch.2.activation", 0 },
            {  "logicswitch.2.rcchannel", 18 },
            {  "logicswitch.2.rcchannel_range_from", 2000 },
            {  "logicswitch.2.rcchannel_range_to", 2800 },
            {  "logicswitch.3.activation", 0 },
            {  "logicswitch.3.rcchannel", 18 },
            {  "logicswitch.3.rcchannel_range_from", 2000 },
            {  "logicswitch.3.rcchannel_range_to", 2800 },
            {  "logicswitch.4.activation", 0 },
            {  "logicswitch.4.rcchannel", 18 },
            {  "logicswitch.4.rcchannel_range_from", 2000 },
            {  "logicswitch.4.rcchannel_range_to", 2800 },
            {  "logicswitch.5.activation", 0 },
            {  "logicswitch.5.rcchannel", 18 },
            {  "logicswitch.5.rcchannel_range_from", 2000 },
            {  "logicswitch.5.rcchannel_range_to", 2800 },
            {  "logicswitch.6.activation", 0 },
            {  "logicswitch.6.rcchannel", 18 },
            {  "logicswitch.6.rcchannel_range_from", 2000 },
            {  "logicswitch.6.rcchannel_range_to", 2800 },
            {  "logicswitch.7.activation", 0 },
            {  "logicswitch.7.rcchannel", 18 },
            {  "logicswitch.7.rcchannel_range_from", 2000 },
            {  "logicswitch.7.rcchannel_range_to", 2800 },
            {  "logicswitch.8.activation", 0 },
            {  "logicswitch.8.rcchannel", 18 },
            {  "logicswitch.8.rcchannel_range_from", 2000 },
            {  "logicswitch.8.rcchannel_range_to", 2800 },
            {  "logicswitch.9.activation", 0 },
            {  "logicswitch.9.rcchannel", 18 },
            {  "logicswitch.9.rcchannel_range_from", 2000 },
            {  "logicswitch.9.rcchannel_range_to", 2800 },
            {  "logicswitch.10.activation", 0 },
            {  "logicswitch.10.rcchannel", 18 },
            {  "logicswitch.10.rcchannel_range_from", 2000 },
            {  "logicswitch.10.rcchannel_range_to", 2800 },
            {  "logicswitch.11.activation", 0 },
            {  "logicswitch.11.rcchannel", 18 },
            {  "logicswitch.11.rcchannel_range_from", 2000 },
            {  "logicswitch.11.rcchannel_range_to", 2800 },
            {  "logicswitch.12.activation", 0 },
            {  "logicswitch.12.rcchannel", 18 },
            {  "logicswitch.12.rcchannel_range_from", 2000 },
            {  "logicswitch.12.rcchannel_range_to", 2800 },
            {  "logicswitch.13.activation", 0 },
            {  "logicswitch.13.rcchannel", 18 },
            {  "logicswitch.13.rcchannel_range_from", 2000 },
            {  "logicswitch.13.rcchannel_range_to", 2800 },
            {  "logicswitch.14.activation", 0 },
            {  "logicswitch.14.rcchannel", 18 },
            {  "logicswitch.14.rcchannel_range_from", 2000 },
            {  "logicswitch.14.rcchannel_range_to", 2800 },
            {  "logicswitch.15.activation", 0 },
            {  "logicswitch.15.rcchannel", 18 },
            {  "logicswitch.15.rcchannel_range_from", 2000 },
            {  "logicswitch.15.rcchannel_range_to", 2800 },
            {  "logicswitch.16.activation", 0 },
            {  "logicswitch.16.rcchannel", 18 },
            {  "logicswitch.16.rcchannel_range_from", 2000 },
            {  "logicswitch.16.rcchannel_range_to", 2800 },
            {  "logicswitch.17.activation", 0 },
            {  "logicswitch.17.rcchannel", 18 },
            {  "logicswitch.17.rcchannel_range_from", 2000 },
            {  "logicswitch.17.rcchannel_range_to", 2800 },
            {  "logicswitch.18.activation", 0 },
            {  "logicswitch.18.rcchannel", 18 },
            {  "logicswitch.18.rcchannel_range_from", 2000 },
            {  "logicswitch.18.rcchannel_range_to", 2800 },
            {  "logicswitch.19.activation", 0 },
            {  "logicswitch.19.rcchannel", 18 },
            {  "logicswitch.19.rcchannel_range_from", 2000 },
            {  "logicswitch.19.rcchannel_range_to", 2800 },
            {  "logicswitch.20.activation", 0 },
            {  "logicswitch.20.rcchannel", 18 },
            {  "logicswitch.20.rcchannel_range_from", 2000 },
            {  "logicswitch.20.rcchannel_range_to", 2800 },
            {  "logicswitch.21.activation", 0 },
            {  "logicswitch.21.rcchannel", 18 },
            {  "logicswitch.21.rcchannel_range_from", 2000 },
            {  "logicswitch.21.rcchannel_range_to", 2800 },
            {  "logicswitch.22.activation", 0 },
            {  "logicswitch.22.rcchannel", 18 },
            {  "logicswitch.22.rcchannel_range_from", 2000 },
            {  "logicswitch.22.rcchannel_range_to", 2800 },
            {  "logicswitch.23.activation", 0 },
            {  "logicswitch.23.rcchannel", 18 },
            {  "logicswitch.23.rcchannel_range_from", 2000 },
            {  "logicswitch.23.rcchannel_range_to", 2800 },
            {  "logicswitch.24.activation", 0 },
            {  "logicswitch.24.rcchannel", 18 },
            {  "logicswitch.24.rcchannel_range_from", 2000 },
            {  "logicswitch.24.rcchannel_range_to", 2800 },
            {  "logicswitch.25.activation", 0 },
            {  "logicswitch.25.rcchannel", 18 },
            {  "logicswitch.25.rcchannel_range_from", 2000 },
            {  "logicswitch.25.rcchannel_range_to", 2800 },
            {  "logicswitch.26.activation", 0 },
            {  "logicswitch.26.rcchannel", 18 },
            {  "logicswitch.26.rcchannel_range_from", 2000 },
            {  "logicswitch.26.rcchannel_range_to", 2800 },
            {  "logicswitch.27.activation", 0 },
            {  "logicswitch.27.rcchannel", 18 },
            {  "logicswitch.27.rcchannel_range_from", 2000 },
            {  "logicswitch.27.rcchannel_range_to", 2800 },
            {  "logicswitch.28.activation", 0 },
            {  "logicswitch.28.rcchannel", 18 },
            {  "logicswitch.28.rcchannel_range_from", 2000 },
            {  "logicswitch.28.rcchannel_range_to", 2800 },
            {  "logicswitch.29.activation", 0 },
            {  "logicswitch.29.rcchannel", 18 },
            {  "logicswitch.29.rcchannel_range_from", 2000 },
            {  "logicswitch.29.rcchannel_range_to", 2800 },
            {  "logicswitch.30.activation", 0 },
            {  "logicswitch.30.rcchannel", 18 },
            {  "logicswitch.30.rcchannel_range_from", 2000 },
            {  "logicswitch.30.rcchannel_range_to", 2800 },
            {  "logicswitch.31.activation", 0 },
            {  "logicswitch.31.rcchannel", 18 },
            {  "logicswitch.31.rcchannel_range_from", 2000 },
            {  "logicswitch.31.rcchannel_range_to", 2800 },
            {  "voltage_alarm_enable", 0 },
            {  "voltage_throttle_reduction", 50 },
            {  "voltage_alarm_drive_cellcount", 2 },
            {  "voltage_alarm_drive_per_cell", 360 },
            {  "voltage_alarm_drive_delay", 0 },
            {  "angle_alarm_rise_enable", 0 },
            {  "angle_alarm_rise", 50 },
            {  "angle_alarm_inclination_enable", 0 },
            {  "angle_alarm_inclination", 50 },
            {  "rcout.0.middlepos", 3000 },
            {  "rcout.0.endpos_a", 2200 },
            {  "rcout.0.endpos_b", 3800 },
            {  "rcout.0.reverse", 0 },
            {  "rcout.0.frequency", 42000 },
            {  "rcout.0.failsafe_type", 2 },
            {  "rcout.0.failsafe_position", 3000 },
            {  "rcout.1.middlepos", 3000 },
            {  "rcout.1.endpos_a", 2200 },
            {  "rcout.1.endpos_b", 3800 },
            {  "rcout.1.reverse", 0 },
            {  "rcout.1.frequency", 42000 },
            {  "rcout.1.failsafe_type", 1 },
            {  "rcout.1.failsafe_position", 3000 },
            {  "rcout.2.middlepos", 3000 },
            {  "rcout.2.endpos_a", 2200 },
            {  "rcout.2.endpos_b", 3800 },
            {  "rcout.2.reverse", 0 },
            {  "rcout.2.frequency", 42000 },
            {  "rcout.2.failsafe_type", 2 },
            {  "rcout.2.failsafe_position", 3000 },
            {  "sensor_orientation", 2 },
            {  "sensor_deadband", 0 },
            {  "sensor_lowpass", 2 },
            {  "sensor_invert", 0 },
            {  "sensor_acc_rotate", 0 },
            {  "sensor_acc_pitch_invert", 0 },
            {  "sensor_acc_roll_invert", 0 },
            {  "rcin_channelmapping.stear", 0 },
            {  "rcin_channelmapping.throttle", 1 },
            {  "rcin_channelmapping.mode", 2 },
            {  "rcin_channelmapping.gain", 3 },
            {  "rcin_startup_delay", 0 },
            {  "rcin_stear_right_positive", 1 },
            {  "rcin_deadband", 15 },
            {  "trim_apply_when_modeswitch", 0 },
            {  "motor_rpm_poles", 12 },
            {  "motor_rpm_maxforward", 0 },
            {  "motor_rpm_maxreward", 0 },
            {  "motor_rpm_support_gyroinvert", 0 },
            {  "motor_start_detection_enabled", 0 },
            {  "motor_start_detection_switchpoint", 50 },
            {  "motor_start_detection_suppress_motor_enabled", 1 },
            {  "motor_start_detection_activate_time", 1000 },
            {  "motor_start_detection_idletime_stop", 10 },
            {  "nogainchannel_defaultmode", 0 },
            };
        }

        /// <summary>
        /// Returns a new 48-entry per-mode set, which getDefaults stores under "mode1". Of the four
        /// mode builders, only this one sets nogainchannel_allowmode to 1, and its stear.gain_p and
        /// stear.gain_d are both 0 instead of 30 and a nonzero d. The throttle and brake point
        /// curves run 0, 25, 50, 75, 100: five points, each small enough to fit in one byte like
        /// the fields of PointCurve5uint8.
        /// </summary>
        public static Dictionary<String, long> init_nogyro()
        {
            // Key names match the other mode builders one for one. After prefixing, for example,
            // "mode1.stear.gain_p" and "mode2.stear.gain_p" are the same key under different
            // prefixes.
            return new Dictionary<String, long>
            {
            {  "nogainchannel_allowmode", 1 },
            {  "throttle_accel_reduction_enable", 0 },
            {  "throttle_accel_reduction", 10 },
            {  "throttle_curve_static_reduction", 0 },
            {  "throttle_curve_reduction_enable", 0 },
            {  "throttle_curve_reduction_clipping", 1 },
            {  "throttle_curve_reduction_gain", 45 },
            {  "throttle_curve_reduction_div", 30 },
            {  "throttle_curve_reduction_max", 10000 },
            {  "throttle_curve_reduction_decay", 30 },
            {  "throttle_curve_reduction_pointcurve_smooth", 0 },
            {  "throttle_curve_reduction_pointcurve.point1", 0 },
            {  "throttle_curve_reduction_pointcurve.point2", 25 },
            {  "throttle_curve_reduction_pointcurve.point3", 50 },
            {  "throttle_curve_reduction_pointcurve.point4", 75 },
            {  "throttle_curve_reduction_pointcurve.point5", 100 },
            {  "brake_enable", 0 },
            {  "brake_startpoint", 85 },
            {  "brake_throttlepos_min", 200 },
            {  "brake_throttlepos_max", 400 },
            {  "brake_throttlepos_pointcurve.point1", 0 },
            {  "brake_throttlepos_pointcurve.point2", 25 },
            {  "brake_throttlepos_pointcurve.point3", 50 },
            {  "brake_throttlepos_pointcurve.point4", 75 },
            {  "brake_throttlepos_pointcurve.point5", 100 },
            {  "brake_duration", 80 },
            {  "brake_pause", 100 },
            {  "stear.rc_dual_rate", 100 },
            {  "stear.rc_expo", 0 },
            {  "stear.no_input", 1 },
            {  "stear.input_filter", 3 },
            {  "stear.gyro_supression", 100 },
            {  "stear.gain", 0 },
            {  "stear.gain_minspeed_enable", 0 },
            {  "stear.gain_minspeed", 200 },
            {  "stear.gain_channel", 0 },
            {  "stear.gain_type", 0 },
            {  "stear.gain_p", 0 },
            {  "stear.gain_i", 0 },
            {  "stear.max_i", 100 },
            {  "stear.dynamic_i", 1 },
            {  "stear.gain_d", 0 },
            {  "stear.duration_d", 1 },
            {  "stear.gain_direct_enable", 0 },
            {  "stear.gain_direct", 30 },
            {  "stear.decay", 0 },
            {  "stear.decay_increment", 0 },
            {  "stear.decay_increment_delay", 10 },
            };
        }

        /// <summary>
        /// Returns a new 48-entry mode set, which getDefaults stores under "mode2". Compared with
        /// init_nogyro, it sets nogainchannel_allowmode to 0, stear.gain_p to 30 and stear.gain_d
        /// to 15. stear.gain_i stays 0 with stear.max_i at 100, and stear.decay and
        /// stear.decay_increment stay 0.
        /// </summary>
        public static Dictionary<String, long> init_dampening1()
        {
            return new Dictionary<String, long>
            {
            {  "nogainchannel_allowmode", 0 },
            {  "throttle_accel_reduction_enable", 0 },
            {  "throttle_accel_reduction", 10 },
            {  "throttle_curve_static_reduction", 0 },
            {  "throttle_curve_reduction_enable", 0 },
            {  "throttle_curve_reduction_clipping", 1 },
            {  "throttle_curve_reduction_gain", 45 },
            {  "throttle_curve_reduction_div", 30 },
            {  "throttle_curve_reduction_max", 10000 },
            {  "throttle_curve_reduction_decay", 30 },
            {  "throttle_curve_reduction_pointcurve_smooth", 0 },
            {  "throttle_curve_reduction_pointcurve.point1", 0 },
            {  "throttle_curve_reduction_pointcurve.point2", 25 },
            {  "throttle_curve_reduction_pointcurve.point3", 50 },
            {  "throttle_curve_reduction_pointcurve.point4", 75 },
            {  "throttle_curve_reduction_pointcurve.point5", 100 },
            {  "brake_enable", 0 },
            {  "brake_startpoint", 85 },
            {  "brake_throttlepos_min", 200 },
            {  "brake_throttlepos_max", 400 },
            {  "brake_throttlepos_pointcurve.point1", 0 },
            {  "brake_throttlepos_pointcurve.point2", 25 },
            {  "brake_throttlepos_pointcurve.point3", 50 },
            {  "brake_throttlepos_pointcurve.point4", 75 },
            {  "brake_throttlepos_pointcurve.point5", 100 },
            {  "brake_duration", 80 },
            {  "brake_pause", 100 },
            {  "stear.rc_dual_rate", 100 },
            {  "stear.rc_expo", 0 },
            {  "stear.no_input", 1 },
            {  "stear.input_filter", 3 },
            {  "stear.gyro_supression", 100 },
            {  "stear.gain", 0 },
            {  "stear.gain_minspeed_enable", 0 },
            {  "stear.gain_minspeed", 200 },
            {  "stear.gain_channel", 0 },
            {  "stear.gain_type", 0 },
            {  "stear.gain_p", 30 },
            {  "stear.gain_i", 0 },
            {  "stear.max_i", 100 },
            {  "stear.dynamic_i", 1 },
            {  "stear.gain_d", 15 },
            {  "stear.duration_d", 1 },
            {  "stear.gain_direct_enable", 0 },
            {  "stear.gain_direct", 30 },
            {  "stear.decay", 0 },
            {  "stear.decay_increment", 0 },
            {  "stear.decay_increment_delay", 10 },
            };
        }

        /// <summary>
        /// Returns a new 48-entry mode set, which getDefaults stores under "mode3". Compared with
        /// init_dampening1, it raises stear.gyro_supression from 100 to 120, sets stear.gain_i to
        /// 30 with stear.max_i at 30000, lowers stear.gain_d from 15 to 10, and sets stear.decay to
        /// 80 and stear.decay_increment to 50.
        /// </summary>
        public static Dictionary<String, long> init_dampening2()
        {
            return new Dictionary<String, long>
            {
            {  "nogainchannel_allowmode", 0 },
            {  "throttle_accel_reduction_enable", 0 },
            {  "throttle_accel_reduction", 10 },
            {  "throttle_curve_static_reduction", 0 },
            {  "throttle_curve_reduction_enable", 0 },
            {  "throttle_curve_reduction_clipping", 1 },
            {  "throttle_curve_reduction_gain", 45 },
            {  "throttle_curve_reduction_div", 30 },
            {  "throttle_curve_reduction_max", 10000 },
            {  "throttle_curve_reduction_decay", 30 },
            {  "throttle_curve_reduction_pointcurve_smooth", 0 },
            {  "throttle_curve_reduction_pointcurve.point1", 0 },
            {  "throttle_curve_reduction_pointcurve.point2", 25 },
            {  "throttle_curve_reduction_pointcurve.point3", 50 },
            {  "throttle_curve_reduction_pointcurve.point4", 75 },
            {  "throttle_curve_reduction_pointcurve.point5", 100 },
            {  "brake_enable", 0 },
            {  "brake_startpoint", 85 },
            {  "brake_throttlepos_min", 200 },
            {  "brake_throttlepos_max", 400 },
            {  "brake_throttlepos_pointcurve.point1", 0 },
            {  "brake_throttlepos_pointcurve.point2", 25 },
            {  "brake_throttlepos_pointcurve.point3", 50 },
            {  "brake_throttlepos_pointcurve.point4", 75 },
            {  "brake_throttlepos_pointcurve.point5", 100 },
            {  "brake_duration", 80 },
            {  "brake_pause", 100 },
            {  "stear.rc_dual_rate", 100 },
            {  "stear.rc_expo", 0 },
            {  "stear.no_input", 1 },
            {  "stear.input_filter", 3 },
            {  "stear.gyro_supression", 120 },
            {  "stear.gain", 0 },
            {  "stear.gain_minspeed_enable", 0 },
            {  "stear.gain_minspeed", 200 },
            {  "stear.gain_channel", 0 },
            {  "stear.gain_type", 0 },
            {  "stear.gain_p", 30 },
            {  "stear.gain_i", 30 },
            {  "stear.max_i", 30000 },
            {  "stear.dynamic_i", 1 },
            {  "stear.gain_d", 10 },
            {  "stear.duration_d", 1 },
            {  "stear.gain_direct_enable", 0 },
            {  "stear.gain_direct", 30 },
            {  "stear.decay", 80 },
            {  "stear.decay_increment", 50 },
            {  "stear.decay_increment_delay", 10 },
            };
        }

        /// <summary>
        /// Returns a new 48-entry mode set with the same values as init_dampening2, except
        /// stear.decay and stear.decay_increment, which are 0 here instead of 80 and 50. Like the
        /// other builders, it returns unprefixed keys and a fresh dictionary on every call.
        /// </summary>
        public static Dictionary<String, long> init_headinghold()
        {
            return new Dictionary<String, long>
            {
            {  "nogainchannel_allowmode", 0 },
            {  "throttle_accel_reduction_enable", 0 },
            {  "throttle_accel_reduction", 10 },
            {  "throttle_curve_static_reduction", 0 },
            {  "throttle_curve_reduction_enable", 0 },
            {  "throttle_curve_reduction_clipping", 1 },
            {  "throttle_curve_reduction_gain", 45 },
            {  "throttle_curve_reduction_div", 30 },
            {  "throttle_curve_reduction_max", 10000 },
            {  "throttle_curve_reduction_decay", 30 },
            {  "throttle_curve_reduction_pointcurve_smooth", 0 },
            {  "throttle_curve_reduction_pointcurve.point1", 0 },
            {  "throttle_curve_reduction_pointcurve.point2", 25 },
            {  "throttle_curve_reduction_pointcurve.point3", 50 },
            {  "throttle_curve_reduction_pointcurve.point4", 75 },
            {  "throttle_curve_reduction_pointcurve.point5", 100 },
            {  "brake_enable", 0 },
            {  "brake_startpoint", 85 },
            {  "brake_throttlepos_min", 200 },
            {  "brake_throttlepos_max", 400 },
            {  "brake_throttlepos_pointcurve.point1", 0 },
            {  "brake_throttlepos_pointcurve.point2", 25 },
            {  "brake_throttlepos_pointcurve.point3", 50 },
            {  "brake_throttlepos_pointcurve.point4", 75 },
            {  "brake_throttlepos_pointcurve.point5", 100 },
            {  "brake_duration", 80 },
            {  "brake_pause", 100 },
            {  "stear.rc_dual_rate", 100 },
            {  "stear.rc_expo", 0 },
            {  "stear.no_input", 1 },
            {  "stear.input_filter", 3 },
            {  "stear.gyro_supression", 120 },
            {  "stear.gain", 0 },
            {  "stear.gain_minspeed_enable", 0 },
            {  "stear.gain_minspeed", 200 },
            {  "stear.gain_channel", 0 },
            {  "stear.gain_type", 0 },
            {  "stear.gain_p", 30 },
            {  "stear.gain_i", 30 },
            {  "stear.max_i", 30000 },
            {  "stear.dynamic_i", 1 },
            {  "stear.gain_d", 10 },
            {  "stear.duration_d", 1 },
            {  "stear.gain_direct_enable", 0 },
            {  "stear.gain_direct", 30 },
            {  "stear.decay", 0 },
            {  "stear.decay_increment", 0 },
            {  "stear.decay_increment_delay", 10 },
            };
        }


        /// <summary>
        /// Returns the merged defaults: 205 system entries plus 3 × 48 mode entries, 349 keys in
        /// all. Every caller gets the same dictionary instance, so a value changed through it is
        /// seen by all later callers.
        /// </summary>
        public static Dictionary<String, long> getDefaults()
        {
            // The first call finds the field null and builds the merged set. Every later call
            // skips straight to the return, so the literals are turned into the merged dictionary
            // only once.
            if (defaultValues == null)
            {
                // Starts from an empty dictionary, so add copies nothing and only prefixes the 205
                // system keys. For example, "version" becomes "system.version" with value 2.
                defaultValues = add(new Dictionary<String, long>(), init_system_configuration(), "system");
                // Each step passes the previous result back in as basedict. add copies it into a
                // new dictionary and appends the mode keys; here that gives 205 + 48 = 253
                // entries, with init_nogyro under "mode1".
                defaultValues = add(defaultValues, init_nogyro(), "mode1");
                // Adds init_dampening1 under "mode2", giving 301 entries. For example,
                // "stear.gain_p" becomes "mode2.stear.gain_p" with value 30.
                defaultValues = add(defaultValues, init_dampening1(), "mode2");
                // Adds init_dampening2 under "mode3", taking the count from 301 to its final size.
                // Only this last dictionary is kept in the field; the ones from the earlier steps
                // are replaced.
                defaultValues = add(defaultValues, init_dampening2(), "mode3");
            }

            // The reference returned here is the live cache itself. Passing it to add as basedict
            // gives an independent copy with extra entries, because add only reads basedict.
            return defaultValues;
        }

        /// <summary>
        /// Builds a new dictionary that holds every entry of basedict unchanged, plus every entry
        /// of add with its key rewritten as addprefix, a dot, then the original key. Neither input
        /// is modified. For example, basedict {"system.version": 2}, add {"stear.gain": 0} and
        /// prefix "mode1" give {"system.version": 2, "mode1.stear.gain": 0}. If a prefixed key
        /// already exists in basedict, Dictionary.Add throws ArgumentException and nothing is
        /// returned. A null basedict or add throws when it is enumerated.
        /// </summary>
        public static Dictionary<String, long> add( Dictionary<String, long> basedict, Dictionary<String, long> add , String addprefix)
        {
            // A new dictionary, so the caller's basedict keeps its own contents and the result
            // shares no storage with either input. The values are longs, so each copy holds its
            // own numbers.
            Dictionary<String,long> newdict = new Dictionary<String,long>();

            // Base keys are copied without a prefix, so entries already prefixed by earlier add
            // calls keep their names.
            foreach (var item in basedict)
            {
                // Cannot collide, because basedict's keys are already unique and newdict starts
                // empty.
                newdict.Add(item.Key, item.Value);
            }

            // Runs after all base entries are in place, so the only possible collision is between
            // a prefixed key and a base key.
            foreach (var item in add)
            {
                // With addprefix "mode3" and key "throttle_curve_reduction_pointcurve.point2", the
                // stored key is "mode3.throttle_curve_reduction_pointcurve.point2" with value 25.
                // Applying the same prefix to the same keys twice would hit an existing name and
                // throw ArgumentException.
                newdict.Add(addprefix + "." + item.Key, item.Value);
            }
            // When no exception was thrown, the entry count is basedict.Count plus add.Count.
            return newdict;
        }
    }
}
