using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages {
    #region PIDControllerStuff
    #region PIDSettingsStuff

    /// <summary>
    /// Fixed 24-byte settings block: 13 one-byte fields, then the 4-byte max_i at offsets 13 to 16,
    /// then 7 more one-byte fields at offsets 17 to 23. The field order in fromBuffer and getBuffer
    /// is the wire order and must stay identical in both.
    /// </summary>
    public class PIDSettings {
        //commands
        public const int SIZE = 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 4 + 1 + 1 + 1 + 1 + 1 + 1 + 1;
        /// <summary>
        /// Values for gain_type, in the same order as the gain_type field comment lists them.
        /// </summary>
        public const int GAIN_TYPE_FROMGYROMODE = 0;
        public const int GAIN_TYPE_FROMGYROMODE_WITH_OFFSET = 1;
        public const int GAIN_TYPE_STATICVALUE = 2;

        #region Vars
        public int input_filter; //u8 [Intensity of input_filter (0-100)]
        public int rc_dual_rate; //u8 [Intensity of rc_dual_rate (0-100)]
        /// <summary>
        /// This is the only signed byte in the block. It is read with getInt8 and written with
        /// toBufferInt8, so a negative expo keeps its sign on the round trip.
        /// </summary>
        public int rc_expo; //i8 [Intensity of rc_expo (-100-100)]
        public int no_input; //u8 [Intensity of no_input (0-100)]
        public int gyro_supression; //u8 [Intensity of gyro supression (0-100)]
        public int gain; //u8 [Intensity of PID gain (0-100)]
        public int gain_minspeed_enable; //u8 [Enabled the P Steering only at minimum speed. 0=False, 1=True]
        public int gain_minspeed; //u8 [Intensity of P Steering only at minimum speed 0=False, <>=True]
        public int gain_channel; //u8 [Channel the PID gain (0-100) should be controlled by (0-20): NoCanal=0, Chan1=1, ... ]
        public int gain_type; //u8 [Type of PID gain (0-100) - 0=Full inverted gyro, 1=Full inverted gyro with offset=0, 2=static value]
        public int gain_p; //u8 [Part of PID gain (0-100) from P]
        public int gain_i; //u8 [Part of PID gain (0-100) from I]
        public int dynamic_i; //u8 [if enable, then I will reset when entered central position 0 and will be calculate new again (0-1)]
        /// <summary>
        /// Held in a long because an unsigned 32-bit value above 2147483647 does not fit in an int.
        /// </summary>
        public long max_i; //u32 [Max I value the controller can reach - 32bit number] - [0,0,0,-1] / -1
        public int gain_d; //u8 [Part of PID gain (0-100) from D]
        public int duration_d; //u8 [Duration how long D has a influcenz on controller (0-255)]
        public int gain_direct_enable; //u8 [Enable direct influence of RC on gyro output]
        public int gain_direct; //u8 [Intensity of percentage value by RC which will add to the gyro output]
        public int decay; //u8 [Intensity in percent of decincreasing gyro output when coasting - 0=no decay]
        public int decay_increment; //u8 [Intensity in percent of decincreasing speed in decay mode]
        /// <summary>
        /// At the 70 loops per second given here, a value of 35 is about half a second, and the
        /// largest u8, 255, is about 3.6 seconds.
        /// </summary>
        public int decay_increment_delay; //u8 [Delay in controller-loops until next decay starts (70 [(not in Doc)spin rate] = 1 second)]

        #endregion

        #region Methods
        public PIDSettings() {
            //nothing
        }
        public PIDSettings(byte[] buffer) {
            if (buffer.Length != this.getSize()) { throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)"); }
            fromBuffer(buffer, 0);
        }
        /// <summary>
        /// Copies all 21 fields. A new field has to be added here, in Equals and in both buffer
        /// methods, or copies and comparisons silently drop it.
        /// </summary>
        public PIDSettings(PIDSettings obj) {
            this.input_filter = obj.input_filter;
            this.rc_dual_rate = obj.rc_dual_rate;
            this.rc_expo = obj.rc_expo;
            this.no_input = obj.no_input;
            this.gyro_supression = obj.gyro_supression;
            this.gain = obj.gain;
            this.gain_minspeed_enable = obj.gain_minspeed_enable;
            this.gain_minspeed = obj.gain_minspeed;
            this.gain_channel = obj.gain_channel;
            this.gain_type = obj.gain_type;
            this.gain_p = obj.gain_p;
            this.gain_i = obj.gain_i;
            this.dynamic_i = obj.dynamic_i;
            this.max_i = obj.max_i;
            this.gain_d = obj.gain_d;
            this.duration_d = obj.duration_d;
            this.gain_direct_enable = obj.gain_direct_enable;
            this.gain_direct = obj.gain_direct;
            this.decay = obj.decay;
            this.decay_increment = obj.decay_increment;
            this.decay_increment_delay = obj.decay_increment_delay;
        }
        public int getSize() {
            return PIDSettings.SIZE;
        }
        public string getName() {
            return "PIDSettings";
        }
        public void fromBuffer(byte[] buffer, int position) {
            // This needs 24 bytes from position onward. position is a local copy, so the caller
            // advances its own offset by getSize().
            if (position + getSize() > buffer.Length) { throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)"); }

            this.input_filter = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.rc_dual_rate = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.rc_expo = NumberConvert.getInt8(buffer, position);
            position += 1;
            this.no_input = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.gyro_supression = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.gain = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.gain_minspeed_enable = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.gain_minspeed = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.gain_channel = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.gain_type = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.gain_p = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.gain_i = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.dynamic_i = NumberConvert.getUInt8(buffer, position);
            position += 1;
            // max_i takes four bytes, so the offset advances by 4 here instead of 1. Every field
            // after it sits 3 bytes later than its index among the fields would suggest.
            this.max_i = NumberConvert.getUInt32(buffer, position);
            position += 4;
            this.gain_d = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.duration_d = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.gain_direct_enable = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.gain_direct = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.decay = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.decay_increment = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.decay_increment_delay = NumberConvert.getUInt8(buffer, position);
            position += 1;

        }
        public byte[] getBuffer() {
            var byteArray = new List<byte>();

            byteArray.AddRange(NumberConvert.toBufferUInt8(this.input_filter));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.rc_dual_rate));
            byteArray.AddRange(NumberConvert.toBufferInt8(this.rc_expo));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.no_input));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.gyro_supression));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.gain));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.gain_minspeed_enable));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.gain_minspeed));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.gain_channel));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.gain_type));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.gain_p));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.gain_i));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.dynamic_i));
            byteArray.AddRange(NumberConvert.toBufferUInt32(this.max_i));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.gain_d));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.duration_d));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.gain_direct_enable));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.gain_direct));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.decay));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.decay_increment));
            byteArray.AddRange(NumberConvert.toBufferUInt8(this.decay_increment_delay));

            return byteArray.ToArray();
        }
        /// <summary>
        /// obj must not be null. Every field is compared, including max_i as a long.
        /// </summary>
        public bool Equals(PIDSettings obj) {
            if (!this.input_filter.Equals(obj.input_filter)) { return false; }
            if (!this.rc_dual_rate.Equals(obj.rc_dual_rate)) { return false; }
            if (!this.rc_expo.Equals(obj.rc_expo)) { return false; }
            if (!this.no_input.Equals(obj.no_input)) { return false; }
            if (!this.gyro_supression.Equals(obj.gyro_supression)) { return false; }
            if (!this.gain.Equals(obj.gain)) { return false; }
            if (!this.gain_minspeed_enable.Equals(obj.gain_minspeed_enable)) { return false; }
            if (!this.gain_minspeed.Equals(obj.gain_minspeed)) { return false; }
            if (!this.gain_channel.Equals(obj.gain_channel)) { return false; }
            if (!this.gain_type.Equals(obj.gain_type)) { return false; }
            if (!this.gain_p.Equals(obj.gain_p)) { return false; }
            if (!this.gain_i.Equals(obj.gain_i)) { return false; }
            if (!this.dynamic_i.Equals(obj.dynamic_i)) { return false; }
            if (!this.max_i.Equals(obj.max_i)) { return false; }
            if (!this.gain_d.Equals(obj.gain_d)) { return false; }
            if (!this.duration_d.Equals(obj.duration_d)) { return false; }
            if (!this.gain_direct_enable.Equals(obj.gain_direct_enable)) { return false; }
            if (!this.gain_direct.Equals(obj.gain_direct)) { return false; }
            if (!this.decay.Equals(obj.decay)) { return false; }
            if (!this.decay_increment.Equals(obj.decay_increment)) { return false; }
            if (!this.decay_increment_delay.Equals(obj.decay_increment_delay)) { return false; }

            return true;
        }
        /// <summary>
        /// Always throws, so a new PIDSettings holds only zeros until it is filled from a buffer or
        /// field by field.
        /// </summary>
        public void setDefaultValues() {
            throw new Exception("No default values available for this message");
        }

        #endregion
    }
    #endregion
    #endregion

}
