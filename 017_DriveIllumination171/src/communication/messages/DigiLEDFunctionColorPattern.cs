/*
 * Describes a digital LED colour-pattern function as a 49-byte message: a DigiLEDFunction header,
 * three one-byte settings, twelve colour slots, an inactive colour and a two-byte speed.
 * fromBuffer gives each nested part its offset and then advances by that part's getSize, and
 * getBuffer appends the same parts in the same order. The nested sizes must therefore add up to
 * SIZE for the byte-array constructor's exact-length check to match what is actually read. The
 * copy constructor builds new nested objects for the header and for every slot, and
 * setDefaultValues fills in a complete sample configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;
using DriveAssistant_2_0_1.communication.messages;

namespace DriveIllumination_1_7_1.communication.messages
{
    public class DigiLEDFunctionColorPattern : IMessageData
    {
        //! number of bytes needed to serialize the message
        public const int SIZE = 49;
        /// <summary>
        /// Values for the flags field. setDefaultValues assigns FLAGS_REVERSE directly, which makes
        /// the default flags value 1.
        /// </summary>
        public const int FLAGS_ANIMATE = 0;
        public const int FLAGS_REVERSE = 1;
        public const int FLAGS_LEAVELAST = 2;

        public DigiLEDFunction info = new DigiLEDFunction();
        public int additional_activation;
        public int flags;
        /// <summary>
        /// Stored and sent separately from the colour array. All twelve slots are always
        /// serialized, whatever this count says.
        /// </summary>
        public int colorcount;
        /// <summary>
        /// Exactly twelve slots. fromBuffer, getBuffer, Equals, setDefaultValues and the copy
        /// constructor all index 0 to 11 explicitly, so changing the length means editing each of
        /// them and SIZE.
        /// </summary>
        public RGBColor[] color = new RGBColor[] { new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor() };
        public RGBColor color_inactive = new RGBColor();
        public int speed;

        public DigiLEDFunctionColorPattern()
        {
        }

        /// <summary>
        /// The field initializers have already created the header and colour objects when
        /// fromBuffer runs, so it can fill them in place.
        /// </summary>
        public DigiLEDFunctionColorPattern(byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)");
            }
            fromBuffer(buffer, 0);
        }


        /// <summary>
        /// Replaces the header and arrays with new instances built from obj's. obj must not be
        /// null, and obj.color must hold at least twelve entries or the indexing throws.
        /// </summary>
        public DigiLEDFunctionColorPattern(DigiLEDFunctionColorPattern obj)
        {
            info = new DigiLEDFunction(obj.info);
            additional_activation = obj.additional_activation;
            flags = obj.flags;
            colorcount = obj.colorcount;

            color = new RGBColor[12];

            color[0] = new RGBColor(obj.color[0]);
            color[1] = new RGBColor(obj.color[1]);
            color[2] = new RGBColor(obj.color[2]);
            color[3] = new RGBColor(obj.color[3]);
            color[4] = new RGBColor(obj.color[4]);
            color[5] = new RGBColor(obj.color[5]);
            color[6] = new RGBColor(obj.color[6]);
            color[7] = new RGBColor(obj.color[7]);
            color[8] = new RGBColor(obj.color[8]);
            color[9] = new RGBColor(obj.color[9]);
            color[10] = new RGBColor(obj.color[10]);
            color[11] = new RGBColor(obj.color[11]);

            color_inactive = new RGBColor(obj.color_inactive);

            speed = obj.speed;
        }


        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "DigiLEDFunctionColorPattern";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // This check uses the fixed SIZE, not the nested getSize values, so it only protects
            // the reads that follow if those sizes sum to 49.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize().ToString() + " bytes)");
            }

            // The header comes first, and its getSize tells how far to move before the one-byte
            // settings.
            info.fromBuffer(buffer, position);
            position += info.getSize();

            additional_activation = NumberConvert.getUInt8(buffer, position);
            position += 1;
            flags = NumberConvert.getUInt8(buffer, position);
            position += 1;
            colorcount = NumberConvert.getUInt8(buffer, position);
            position += 1;

            // Slots are read back to back, each followed by a step of one colour's getSize,
            // starting right after the colorcount byte.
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
            color[6].fromBuffer(buffer, position);
            position += color[0].getSize();
            color[7].fromBuffer(buffer, position);
            position += color[1].getSize();
            color[8].fromBuffer(buffer, position);
            position += color[2].getSize();
            color[9].fromBuffer(buffer, position);
            position += color[3].getSize();
            color[10].fromBuffer(buffer, position);
            position += color[4].getSize();
            color[11].fromBuffer(buffer, position);
            position += color[5].getSize();

            color_inactive.fromBuffer(buffer, position);
            position += color[5].getSize();

            // Speed is the last two bytes, after the inactive colour, so it sits at the very end
            // of the message.
            speed = NumberConvert.getUInt16(buffer, position);
            position += 2;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            // Appends the parts in the order fromBuffer reads them. Any reordering here breaks the
            // round trip.
            buffer.AddRange(info.getBuffer());

            buffer.AddRange(NumberConvert.toBufferUInt8(additional_activation));
            buffer.AddRange(NumberConvert.toBufferUInt8(flags));
            buffer.AddRange(NumberConvert.toBufferUInt8(colorcount));

            buffer.AddRange(color[0].getBuffer());
            buffer.AddRange(color[1].getBuffer());
            buffer.AddRange(color[2].getBuffer());
            buffer.AddRange(color[3].getBuffer());
            buffer.AddRange(color[4].getBuffer());
            buffer.AddRange(color[5].getBuffer());
            buffer.AddRange(color[6].getBuffer());
            buffer.AddRange(color[7].getBuffer());
            buffer.AddRange(color[8].getBuffer());
            buffer.AddRange(color[9].getBuffer());
            buffer.AddRange(color[10].getBuffer());
            buffer.AddRange(color[11].getBuffer());

            buffer.AddRange(color_inactive.getBuffer());

            buffer.AddRange(NumberConvert.toBufferUInt16(speed));

            return buffer.ToArray();
        }

        /// <summary>
        /// Compares the header, the three settings, all twelve slots, the inactive colour and
        /// speed, using each nested part's own Equals. A null argument throws.
        /// </summary>
        public bool Equals(DigiLEDFunctionColorPattern obj)
        {
            if (info.Equals(obj.info) &&
                additional_activation.Equals(obj.additional_activation) &&
                flags.Equals(obj.flags) &&
                colorcount.Equals(obj.colorcount) &&
                color[0].Equals(obj.color[0]) &&
                color[1].Equals(obj.color[1]) &&
                color[2].Equals(obj.color[2]) &&
                color[3].Equals(obj.color[3]) &&
                color[4].Equals(obj.color[4]) &&
                color[5].Equals(obj.color[5]) &&
                color[6].Equals(obj.color[6]) &&
                color[7].Equals(obj.color[7]) &&
                color[8].Equals(obj.color[8]) &&
                color[9].Equals(obj.color[9]) &&
                color[10].Equals(obj.color[10]) &&
                color[11].Equals(obj.color[11]) &&
                color_inactive.Equals(obj.color_inactive) &&
                speed.Equals(obj.speed))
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
            // These defaults give header id 11 and ledcount 2. colorcount is 3, yet all twelve
            // slots get values, with slots 6 to 11 repeating slots 0 to 5, and all of them are
            // serialized.
            info.id               = 11;
            info.size             = 0;
            info.version          = 1;
            info.activation       = 1;
            info.ledcount         = 2;

            additional_activation = 1;
            flags                 = FLAGS_REVERSE;
            speed                 = 100;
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
            color[6].red          = 255;
            color[6].green        = 0;
            color[6].blue         = 0;
            color[7].red          = 0;
            color[7].green        = 255;
            color[7].blue         = 0;
            color[8].red          = 0;
            color[8].green        = 0;
            color[8].blue         = 255;
            color[9].red          = 255;
            color[9].green        = 0;
            color[9].blue         = 255;
            color[10].red         = 255;
            color[10].green       = 255;
            color[10].blue        = 0;
            color[11].red         = 255;
            color[11].green       = 255;
            color[11].blue        = 255;

            // The inactive colour defaults to 0 on every channel.
            color_inactive.red    = 0;
            color_inactive.green  = 0;
            color_inactive.blue   = 0;
        }
    }
}
