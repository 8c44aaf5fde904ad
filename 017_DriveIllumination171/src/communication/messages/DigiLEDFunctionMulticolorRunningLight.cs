/*
 * Describes a multicolour running-light function for digital LEDs as a 32-byte message. It is
 * built from a DigiLEDFunction header, one-byte settings, a two-byte speed, a colour-change mode,
 * six colour slots and an inactive colour. fromBuffer reads these parts at advancing offsets and
 * getBuffer writes them in the same order, with nested objects serializing themselves. Unlike the
 * dimming and pattern messages, speed sits before the colours here and nothing follows the
 * inactive colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;
using DriveAssistant_2_0_1.communication.messages;

namespace DriveIllumination_1_7_1.communication.messages
{
    public class DigiLEDFunctionMulticolorRunningLight : IMessageData
    {
        //! number of bytes needed to serialize the message
        public const int SIZE = 32;
        /// <summary>
        /// Values for the flags field. setDefaultValues stores FLAGS_KEEPLAST directly, so the
        /// default flags value is 1.
        /// </summary>
        public const int FLAGS_CONTINOUS = 0;
        public const int FLAGS_KEEPLAST = 1;
        public const int FLAGS_REVERSE = 2;
        public const int FLAGS_BIDIRECTIONAL = 3;
        public const int FLAGS_FILLING = 4;
        public const int FLAGS_KEEPLAST_COLOR = 5;

        /// <summary>
        /// Implicit numbering gives DISABLED 0, EVERY_STEP 1, ON_END 2 and ON_END_SMOOTH 3. The int
        /// field colorchange holds these as plain numbers.
        /// </summary>
        public enum COLORCHANGE
        {
            DISABLED = 0,
            EVERY_STEP,
            ON_END,
            ON_END_SMOOTH
        }

        public DigiLEDFunction info = new DigiLEDFunction();
        public int additional_activation;
        public int flags;
        public int speed;
        /// <summary>
        /// Holds a COLORCHANGE value as an int and is sent as one byte. Nothing here checks that
        /// the value is in the enum's range.
        /// </summary>
        public int colorchange;
        public int colorcount;
        /// <summary>
        /// Six slots, all serialized and compared regardless of colorcount.
        /// </summary>
        public RGBColor[] color = new RGBColor[] { new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor() };
        public RGBColor color_inactive = new RGBColor();


        public DigiLEDFunctionMulticolorRunningLight()
        {
        }

        /// <summary>
        /// This works because the field initializers have already created the nested objects that
        /// fromBuffer fills.
        /// </summary>
        public DigiLEDFunctionMulticolorRunningLight(byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)");
            }
            fromBuffer(buffer, 0);
        }


        /// <summary>
        /// Creates new nested instances from obj's. obj must not be null, and obj.color needs at
        /// least six entries.
        /// </summary>
        public DigiLEDFunctionMulticolorRunningLight(DigiLEDFunctionMulticolorRunningLight obj)
        {
            info = new DigiLEDFunction(obj.info);
            additional_activation = obj.additional_activation;
            flags = obj.flags;
            speed = obj.speed;
            colorchange = obj.colorchange;
            colorcount = obj.colorcount;

            color = new RGBColor[6];

            color[0] = new RGBColor(obj.color[0]);
            color[1] = new RGBColor(obj.color[1]);
            color[2] = new RGBColor(obj.color[2]);
            color[3] = new RGBColor(obj.color[3]);
            color[4] = new RGBColor(obj.color[4]);
            color[5] = new RGBColor(obj.color[5]);

            color_inactive = new RGBColor(obj.color_inactive);
        }


        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "DigiLEDFunctionMulticolorRunningLight";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Checks against SIZE (32) before reading, so on failure the fields stay untouched.
            // Example: position 4 in a 35-byte buffer needs 36 bytes and throws.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize().ToString() + " bytes)");
            }

            info.fromBuffer(buffer, position);
            position += info.getSize();

            additional_activation = NumberConvert.getUInt8(buffer, position);
            position += 1;
            flags = NumberConvert.getUInt8(buffer, position);
            position += 1;
            // The two-byte speed comes right after flags, so colorchange and colorcount follow it.
            speed = NumberConvert.getUInt16(buffer, position);
            position += 2;
            colorchange = NumberConvert.getUInt8(buffer, position);
            position += 1;
            colorcount = NumberConvert.getUInt8(buffer, position);
            position += 1;

            color[0].fromBuffer(buffer, position);
            position += color[0].getSize();

            color[1].fromBuffer(buffer, position);
            position += color[1].getSize();

            color[2].fromBuffer(buffer, position);
            position += color[2].getSize();

            color[3].fromBuffer(buffer, position);
            position += color[3].getSize();

            color[4].fromBuffer(buffer, position);
            position += color[4].getSize();

            color[5].fromBuffer(buffer, position);
            position += color[5].getSize();

            // The inactive colour ends the message; no field follows it.
            color_inactive.fromBuffer(buffer, position);
            position += color[5].getSize();
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            buffer.AddRange(info.getBuffer());

            buffer.AddRange(NumberConvert.toBufferUInt8(additional_activation));
            buffer.AddRange(NumberConvert.toBufferUInt8(flags));
            // Written at the same place fromBuffer reads it. Moving speed would shift every later
            // byte by two.
            buffer.AddRange(NumberConvert.toBufferUInt16(speed));
            buffer.AddRange(NumberConvert.toBufferUInt8(colorchange));
            buffer.AddRange(NumberConvert.toBufferUInt8(colorcount));

            buffer.AddRange(color[0].getBuffer());
            buffer.AddRange(color[1].getBuffer());
            buffer.AddRange(color[2].getBuffer());
            buffer.AddRange(color[3].getBuffer());
            buffer.AddRange(color[4].getBuffer());
            buffer.AddRange(color[5].getBuffer());

            buffer.AddRange(color_inactive.getBuffer());

            return buffer.ToArray();
        }

        /// <summary>
        /// Compares all thirteen parts by value. It overloads rather than overrides object.Equals,
        /// and a null argument throws.
        /// </summary>
        public bool Equals(DigiLEDFunctionMulticolorRunningLight obj)
        {
            if (info.Equals(obj.info) &&
                additional_activation.Equals(obj.additional_activation) &&
                flags.Equals(obj.flags) &&
                speed.Equals(obj.speed) &&
                colorchange.Equals(obj.colorchange) &&
                colorcount.Equals(obj.colorcount) &&
                color[0].Equals(obj.color[0]) &&
                color[1].Equals(obj.color[1]) &&
                color[2].Equals(obj.color[2]) &&
                color[3].Equals(obj.color[3]) &&
                color[4].Equals(obj.color[4]) &&
                color[5].Equals(obj.color[5]) &&
                color_inactive.Equals(obj.color_inactive))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void setDefaultValues()
        {
            // Defaults: header id 9, ledcount 3, colorchange EVERY_STEP (sent as 1) and colorcount
            // 3. The six sample colours are red, green, blue, magenta, yellow and white, and the
            // inactive colour is all zero.
            info.id               = 9;
            info.size             = 0;
            info.version          = 1;
            info.activation       = 1;
            info.ledcount         = 3;

            additional_activation = 1;
            flags                 = FLAGS_KEEPLAST;
            speed                 = 100;
            colorchange           = (int)COLORCHANGE.EVERY_STEP;
            colorcount            = 3;
            color[0].red          = 255;
            color[0].green        = 0;
            color[0].blue         = 0;
            color[1].red          = 0;
            color[1].green        = 255;
            color[1].blue         = 0;
            color[2].red          = 0;
            color[2].green        = 0;
            color[2].blue         = 255;
            color[3].red          = 255;
            color[3].green        = 0;
            color[3].blue         = 255;
            color[4].red          = 255;
            color[4].green        = 255;
            color[4].blue         = 0;
            color[5].red          = 255;
            color[5].green        = 255;
            color[5].blue         = 255;
            color_inactive.red    = 0;
            color_inactive.green  = 0;
            color_inactive.blue   = 0;
        }
    }
}
