/*
 * Describes what one LED does and when it turns on: a function code, an activation code, a
 * three-byte curve and a 16-bit smooth value, packed into 7 bytes. fromBuffer reads these in that
 * order and hands the curve to PointCurve3uint8, while getBuffer appends them in the same order.
 * LEDConfiguration strings four of these together. The FUNCTION_ and ACTIVATION_ constants name
 * values for the function and activation fields, each of which is sent as a single byte.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using DriveAssistant_2_0_1.communication.messages;

namespace DriveIllumination_1_7_1.communication.messages
{
    
    public class LEDFunctionConfiguration : IMessageData
    {
        /// <summary>
        /// The size is 1 byte for function, 1 for activation, 3 for the curve and 2 for smooth.
        /// </summary>
        public const int SIZE = 7;

        /**
         * Want we actually want to do with the given LED
         */
        public const int FUNCTION_DISABLED = 0;
        /// <summary>
        /// Function codes form two blocks, 0 to 27 and 100 to 125, with nothing defined in between.
        /// Every code fits in the single byte that carries function.
        /// </summary>
        public const int FUNCTION_ALWAYS_ON = 1;
        public const int FUNCTION_FRONTLIGHT = 2;
        public const int FUNCTION_BACKLIGHT = 3;
        public const int FUNCTION_BRAKELIGHT = 4;
        public const int FUNCTION_BRAKE_AND_BACKLIGHT = 5;
        public const int FUNCTION_BLINKER_LEFT = 6;
        public const int FUNCTION_BLINKER_LEFT_AND_BACKLIGHT = 7;
        public const int FUNCTION_BLINKER_RIGHT = 8;
        public const int FUNCTION_BLINKER_RIGHT_AND_BACKLIGHT = 9;
        public const int FUNCTION_FLASHLIGHT1 = 10;
        public const int FUNCTION_EXHAUST_RED = 11;
        public const int FUNCTION_EXHAUST_BLUE = 12;
        public const int FUNCTION_BLINKER_LEFT_AND_FRONTLIGHT = 13;
        public const int FUNCTION_BLINKER_RIGHT_AND_FRONTLIGHT = 14;
        public const int FUNCTION_BLINKER_LEFT_AND_BACKLIGHT_AND_BRAKE = 15;
        public const int FUNCTION_BLINKER_RIGHT_AND_BACKLIGHT_AND_BRAKE = 16;
        public const int FUNCTION_REVERSINGLIGHT = 17;
        public const int FUNCTION_TILTALARM_PITCH = 18;
        public const int FUNCTION_TILTALARM_ROLL = 19;
        public const int FUNCTION_TILTALARM = 20;
        public const int FUNCTION_FLASHLIGHT2 = 21;
        public const int FUNCTION_FLASHLIGHT3 = 22;
        public const int FUNCTION_FLASHLIGHT4 = 23;
        public const int FUNCTION_FLASHLIGHT5 = 24;
        public const int FUNCTION_FLASHLIGHT6 = 25;
        public const int FUNCTION_FLASHLIGHT7 = 26;
        public const int FUNCTION_FLASHLIGHT8 = 27;
        public const int FUNCTION_DA_GYRO_DISABLED = 100;
        public const int FUNCTION_DA_GYRO_PROFILE1 = 101;
        public const int FUNCTION_DA_GYRO_PROFILE2 = 102;
        public const int FUNCTION_VOLTAGE_ALERT = 103;
        public const int FUNCTION_VOLTAGE_ALERT_FLASH = 104;
        public const int FUNCTION_DI_STATUS = 105;
        /// <summary>
        /// FUNCTION_DA_SWITCHn equals 105 + n; for example, switch 7 is 112.
        /// </summary>
        public const int FUNCTION_DA_SWITCH1 = 106;
        public const int FUNCTION_DA_SWITCH2 = 107;
        public const int FUNCTION_DA_SWITCH3 = 108;
        public const int FUNCTION_DA_SWITCH4 = 109;
        public const int FUNCTION_DA_SWITCH5 = 110;
        public const int FUNCTION_DA_SWITCH6 = 111;
        public const int FUNCTION_DA_SWITCH7 = 112;
        public const int FUNCTION_DA_SWITCH8 = 113;
        public const int FUNCTION_DA_SWITCH9 = 114;
        public const int FUNCTION_DA_SWITCH10 = 115;
        public const int FUNCTION_DA_SWITCH11 = 116;
        public const int FUNCTION_DA_SWITCH12 = 117;
        public const int FUNCTION_DA_SWITCH13 = 118;
        public const int FUNCTION_DA_SWITCH14 = 119;
        public const int FUNCTION_DA_SWITCH15 = 120;
        public const int FUNCTION_DA_SWITCH16 = 121;
        public const int FUNCTION_DA_SWITCH17 = 122;
        public const int FUNCTION_DA_SWITCH18 = 123;
        public const int FUNCTION_DA_SWITCH19 = 124;
        public const int FUNCTION_DA_SWITCH20 = 125;

        /**
         * The various activaton functions, what shall be the function that activates the desired given LED?
         */
        public const int ACTIVATION_OFF = 0;
        public const int ACTIVATION_ON = 1;
        /// <summary>
        /// ACTIVATION_DA_SWITCHn equals n + 1; for example, switch 10 is 11. This differs from the
        /// numbering of the function switches.
        /// </summary>
        public const int ACTIVATION_DA_SWITCH1 = 2;
        public const int ACTIVATION_DA_SWITCH2 = 3;
        public const int ACTIVATION_DA_SWITCH3 = 4;
        public const int ACTIVATION_DA_SWITCH4 = 5;
        public const int ACTIVATION_DA_SWITCH5 = 6;
        public const int ACTIVATION_DA_SWITCH6 = 7;
        public const int ACTIVATION_DA_SWITCH7 = 8;
        public const int ACTIVATION_DA_SWITCH8 = 9;
        public const int ACTIVATION_DA_SWITCH9 = 10;
        public const int ACTIVATION_DA_SWITCH10 = 11;
        public const int ACTIVATION_DA_SWITCH11 = 12;
        public const int ACTIVATION_DA_SWITCH12 = 13;
        public const int ACTIVATION_DA_SWITCH13 = 14;
        public const int ACTIVATION_DA_SWITCH14 = 15;
        public const int ACTIVATION_DA_SWITCH15 = 16;
        public const int ACTIVATION_DA_SWITCH16 = 17;
        public const int ACTIVATION_DA_SWITCH17 = 18;
        public const int ACTIVATION_DA_SWITCH18 = 19;
        public const int ACTIVATION_DA_SWITCH19 = 20;
        public const int ACTIVATION_DA_SWITCH20 = 21;
        /// <summary>
        /// The alarm activations start at 100, leaving 22 to 99 unassigned.
        /// </summary>
        public const int ACTIVATION_VOLTAGE_ALARM = 100;
        public const int ACTIVATION_TILTALARM_PITCH = 101;
        public const int ACTIVATION_TILTALARM_ROLL = 102;
        public const int ACTIVATION_TILTALARM = 103;
        /// <summary>
        /// 255 is the largest value one byte can carry, which keeps it apart from every other
        /// activation code.
        /// </summary>
        public const int ACTIVATION_NONE = 255;

        //on which function has this light to activate?
        public int function;

        //its activation funtion and the active values
        public int activation;
        /// <summary>
        /// The curve is created up front so fromBuffer can decode into it in place. If it is
        /// replaced by null, fromBuffer, getBuffer and Equals throw.
        /// </summary>
        public PointCurve3uint8 curve = new PointCurve3uint8();

        /// <summary>
        /// smooth is held as an int and sent as an unsigned 16-bit value, so only 0 to 65535
        /// round-trips.
        /// </summary>
        public int smooth;

        // ************************** CONSTRUCTORS **************************************

        public LEDFunctionConfiguration()
        {
        }


        public LEDFunctionConfiguration(Byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new System.Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }

        public LEDFunctionConfiguration(LEDFunctionConfiguration obj)
        {
            this.function = obj.function;
            this.activation = obj.activation;
            // A new PointCurve3uint8 is built from obj.curve, so the two objects do not share the
            // same curve instance.
            this.curve = new PointCurve3uint8(obj.curve);
            this.smooth = obj.smooth;
        }


        // ********************************** INTERFACE IMPLEMENTATIONS ************************************

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "LEDFunctionConfiguration";
        }

        public void fromBuffer(Byte[] buffer, int position)
        {
            // Only the 7-byte window after position must fit. LEDConfiguration calls this at
            // positions 0, 7, 14 and 21 past its own start.
            if (position + getSize() > buffer.Length)
            {
                throw new System.Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }
            function = NumberConvert.getUInt8(buffer, position);
            position += 1;
            activation = NumberConvert.getUInt8(buffer, position);
            position += 1;
            // Position advances by a fixed 3 rather than asking the curve for its size, so the
            // 7-byte layout holds only while the curve decodes from exactly 3 bytes.
            this.curve.fromBuffer(buffer, position);
            position += 3;
            smooth = NumberConvert.getUInt16(buffer, position);
            position += 2;
        }

        public Byte[] getBuffer()
        {
            List<Byte> bytelist = new List<Byte>();

            bytelist.AddRange(NumberConvert.toBufferUInt8(function));
            bytelist.AddRange(NumberConvert.toBufferUInt8(activation));
            // The curve's bytes sit at offsets 2 to 4, so its encoding must be exactly 3 bytes
            // long for smooth to land at offsets 5 and 6 when the buffer is read back.
            bytelist.AddRange(this.curve.getBuffer());
            bytelist.AddRange(NumberConvert.toBufferUInt16(smooth));

            return bytelist.ToArray();
        }

        public Boolean Equals(LEDFunctionConfiguration obj)
        {
            // The curve is compared through PointCurve3uint8.Equals, while the other three fields
            // are compared as ints.
            if (this.function.Equals(obj.function))
                if (this.activation.Equals(obj.activation))
                    if (this.curve.Equals(obj.curve))
                        if (this.smooth.Equals(obj.smooth))
                            return true;
            return false;
        }

        public void setDefaultValues()
        {
            // This always throws; a fresh instance leaves function and activation at 0, which are
            // FUNCTION_DISABLED and ACTIVATION_OFF.
            throw new System.Exception("No default values available for this message");
        }
    }
}
