/*
 * Holds a configuration made of a version, two one-byte values, blinker and brake settings, four
 * flashlight blocks, exhaust settings and three voltage-alarm values, and converts it to and from
 * a fixed 65-byte layout. fromBuffer and getBuffer walk these fields in the same order and hand
 * each nested block to its own class; the copy constructor and Equals follow that order too.
 * setDefaultValues fills in values in place but leaves version as it is. Command values for get,
 * set, save and reset are defined alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
    public class SystemConfiguration : IMessageData
    {
        /// <summary>
        /// 2 + 1 + 1 + 11 + 6 + 32 + 7 + 5 = 65: version, is_default, expert, blinker, brake, four
        /// 8-byte flashlights, exhaust, then 5 alarm bytes (1 for flashall and 2 each for on and
        /// off time). The nested sizes are written out here while fromBuffer advances by each
        /// class's SIZE, so the two must agree.
        /// </summary>
        public const int SIZE = 2 + 1 + 1 + 11 + 6 + 8*4 + 7 + 5;
        /// <summary>
        /// Four consecutive command values, 0x0B to 0x0E, that is 11 to 14.
        /// </summary>
        public static byte GETCONFIG = 0x0B;
        public static byte SETCONFIG = 0x0C;
        public static byte SAVECONFIG = 0x0D;
        public static byte RESETCONFIG = 0x0E;

        public static int VERSION = 2;
        /// <summary>
        /// Starts from the static VERSION when the instance is created and is overwritten by
        /// fromBuffer; setDefaultValues does not touch it.
        /// </summary>
        public int version = VERSION;
        public int is_default;
        public int expert;
        public BlinkerConfiguration blinker = new BlinkerConfiguration();
        public BrakeConfiguration brake = new BrakeConfiguration();
        /// <summary>
        /// All four slots are created with the object, so fromBuffer and setDefaultValues can write
        /// into them directly.
        /// </summary>
        public FlashlightConfiguration[] flashlight = new FlashlightConfiguration[4] { new FlashlightConfiguration(), new FlashlightConfiguration(), new FlashlightConfiguration(), new FlashlightConfiguration()};
        public ExhaustConfiguration exhaust = new ExhaustConfiguration();
        public int voltage_alarm_flashall;
        public int voltage_alarm_ontime;
        public int voltage_alarm_offtime;

        public SystemConfiguration()
        {
        }

        public SystemConfiguration(byte[] buffer)
        {
            // Only a buffer of exactly 65 bytes is accepted; anything else throws before decoding.
            if (buffer.Length != getSize()) throw new Exception("messagesize(" + getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)");
            fromBuffer(buffer, 0);
        }

        /// <summary>
        /// Builds new nested objects through each class's copy constructor and a new four-slot
        /// flashlight array, so the copy shares none of these objects with obj. A null obj throws
        /// NullReferenceException.
        /// </summary>
        public SystemConfiguration(SystemConfiguration obj)
        {
            version = obj.version;
            is_default = obj.is_default;
            expert = obj.expert;
            blinker = new BlinkerConfiguration(obj.blinker);
            brake = new BrakeConfiguration(obj.brake);
            flashlight = new FlashlightConfiguration[4];
            flashlight[0] = new FlashlightConfiguration(obj.flashlight[0]);
            flashlight[1] = new FlashlightConfiguration(obj.flashlight[1]);
            flashlight[2] = new FlashlightConfiguration(obj.flashlight[2]);
            flashlight[3] = new FlashlightConfiguration(obj.flashlight[3]);
            exhaust = new ExhaustConfiguration(obj.exhaust);
            voltage_alarm_flashall = obj.voltage_alarm_flashall;
            voltage_alarm_ontime = obj.voltage_alarm_ontime;
            voltage_alarm_offtime = obj.voltage_alarm_offtime;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "SystemConfiguration";
        }

        public void fromBuffer(Byte[] buffer, int position)
        {
            // Trailing bytes are allowed: a 70-byte buffer accepts any position up to 5 (5 + 65 =
            // 70). position is a local copy and is not handed back to the caller.
            if ((position + getSize()) > buffer.Length) throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize().ToString() + " bytes)");

            version = NumberConvert.getUInt16(buffer, position); position += 2;
            is_default = NumberConvert.getUInt8(buffer, position); position++;
            expert = NumberConvert.getUInt8(buffer, position); position++;
            // The nested blocks take blinker 11, brake 6, each flashlight 8 and exhaust 7 bytes.
            // Offsets from position: blinker 4, brake 15, flashlights 21/29/37/45, exhaust 53,
            // alarm 60.
            blinker.fromBuffer(buffer, position); position += BlinkerConfiguration.SIZE;
            brake.fromBuffer(buffer, position); position += BrakeConfiguration.SIZE;
            flashlight[0].fromBuffer(buffer, position); position += FlashlightConfiguration.SIZE;
            flashlight[1].fromBuffer(buffer, position); position += FlashlightConfiguration.SIZE;
            flashlight[2].fromBuffer(buffer, position); position += FlashlightConfiguration.SIZE;
            flashlight[3].fromBuffer(buffer, position); position += FlashlightConfiguration.SIZE;
            exhaust.fromBuffer(buffer, position); position += ExhaustConfiguration.SIZE;
            // Relative to the start, the alarm fields sit at offsets 60, 61 and 63.
            voltage_alarm_flashall = NumberConvert.getUInt8(buffer, position); position++;
            voltage_alarm_ontime = NumberConvert.getUInt16(buffer, position); position += 2;
            voltage_alarm_offtime = NumberConvert.getUInt16(buffer, position); position += 2;
        }

        /// <summary>
        /// Must write in the same order fromBuffer reads; the two 2-byte alarm times close the
        /// buffer.
        /// </summary>
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(NumberConvert.toBufferUInt16(version));
            buffer.AddRange(NumberConvert.toBufferUInt8(is_default));
            buffer.AddRange(NumberConvert.toBufferUInt8(expert));
            buffer.AddRange(blinker.getBuffer());
            buffer.AddRange(brake.getBuffer());
            buffer.AddRange(flashlight[0].getBuffer());
            buffer.AddRange(flashlight[1].getBuffer());
            buffer.AddRange(flashlight[2].getBuffer());
            buffer.AddRange(flashlight[3].getBuffer());
            buffer.AddRange(exhaust.getBuffer());
            buffer.AddRange(NumberConvert.toBufferUInt8(voltage_alarm_flashall));
            buffer.AddRange(NumberConvert.toBufferUInt16(voltage_alarm_ontime));
            buffer.AddRange(NumberConvert.toBufferUInt16(voltage_alarm_offtime));

            return buffer.ToArray();
        }

        /// <summary>
        /// Compares field by field in layout order and stops at the first difference. It is an
        /// overload, not an Object.Equals override, and a null obj throws.
        /// </summary>
        public bool Equals(SystemConfiguration obj)
        {
            if ((version.Equals(obj.version) == true) &&
                (is_default.Equals(obj.is_default)) &&
                (expert.Equals(obj.expert)) &&
                (blinker.Equals(obj.blinker)) &&
                (brake.Equals(obj.brake)) &&
                (flashlight[0].Equals(obj.flashlight[0])) &&
                (flashlight[1].Equals(obj.flashlight[1])) &&
                (flashlight[2].Equals(obj.flashlight[2])) &&
                (flashlight[3].Equals(obj.flashlight[3])) &&
                (exhaust.Equals(obj.exhaust)) &&
                (voltage_alarm_flashall.Equals(obj.voltage_alarm_flashall)) &&
                (voltage_alarm_ontime.Equals(obj.voltage_alarm_ontime)) &&
                (voltage_alarm_offtime.Equals(obj.voltage_alarm_offtime)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes only the values listed below and leaves version as it is, so a configuration read
        /// from a buffer keeps its received version after a reset.
        /// </summary>
        public void setDefaultValues()
        {
            // The four flashlights get identical values: flashcount 1, ontime 30, offtime_flash 60
            // and offtime_pause 1000.
            flashlight[0].flashcount = 1;
            flashlight[0].ontime = 30;
            flashlight[0].offtime_flash = 60;
            flashlight[0].offtime_pause = 1000;
            flashlight[1].flashcount = 1;
            flashlight[1].ontime = 30;
            flashlight[1].offtime_flash = 60;
            flashlight[1].offtime_pause = 1000;
            flashlight[2].flashcount = 1;
            flashlight[2].ontime = 30;
            flashlight[2].offtime_flash = 60;
            flashlight[2].offtime_pause = 1000;
            flashlight[3].flashcount = 1;
            flashlight[3].ontime = 30;
            flashlight[3].offtime_flash = 60;
            flashlight[3].offtime_pause = 1000;
            blinker.ontime = 400;
            blinker.offtime = 400;
            blinker.switchpoint = 600;
            blinker.limitcount = 0;
            blinker.maxcount = 5;
            // Both additional blinker activations and the brake's additional activation default to
            // 255.
            blinker.additional_activation_left = 255;
            blinker.additional_activation_right = 255;
            blinker.warning_activation = 0;
            brake.switchpoint = -300;
            brake.additional_activation = 255;
            brake.limittime = 0;
            brake.maxtime = 5000;
            exhaust.variance_speed = 20;
            exhaust.variance = 50;
            exhaust.minthrottle = 50;
            exhaust.crossover = 600;
            // Equals compares is_default like any other field, so a defaulted configuration
            // differs from one holding is_default 0 even when every other value matches.
            is_default = 1;
            expert = 0;
            voltage_alarm_flashall = 1;
            voltage_alarm_ontime = 500;
            voltage_alarm_offtime = 500;
        }

    }
}
