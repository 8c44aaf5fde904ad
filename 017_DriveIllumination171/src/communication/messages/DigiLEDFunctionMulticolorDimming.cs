/*
 * Describes a multicolour dimming function for digital LEDs as a 31-byte message: a
 * DigiLEDFunction header, three one-byte settings, six colour slots, an inactive colour and a
 * two-byte speed. fromBuffer and getBuffer walk these parts in the same order, and each nested
 * part handles its own bytes at the offset passed in. The byte-array constructor accepts only a
 * buffer of exactly SIZE bytes. Copying builds new nested objects, Equals compares every part, and
 * setDefaultValues fills in a sample configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;
using DriveAssistant_2_0_1.communication.messages;

namespace DriveIllumination_1_7_1.communication.messages
{
    public class DigiLEDFunctionMulticolorDimming : IMessageData
    {

        //! number of bytes needed to serialize the message
        public const int SIZE = 31;
    
        
        public const int FLAGS_CONTINOUS = 0;
        public const int FLAGS_LEAVELAST = 1;
        public const int FLAGS_BIDIRECTIONAL = 2;
        public const int FLAGS_KEEPLAST_COLOR = 3;


        public DigiLEDFunction info = new DigiLEDFunction();
        public int additional_activation;
        public int flags;
        /// <summary>
        /// Sent alongside the six slots, which are always all serialized regardless of this count.
        /// </summary>
        public int colorcount;
        /// <summary>
        /// Six slots. Every method indexes 0 to 5 explicitly, so resizing the array means editing
        /// each method and SIZE.
        /// </summary>
        public RGBColor[] color = new RGBColor[] { new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor(), new RGBColor() };
        public RGBColor color_inactive = new RGBColor();
        public int speed;



        public DigiLEDFunctionMulticolorDimming()
        {
        }

        /// <summary>
        /// The field initializers create the header and colour objects before this body runs.
        /// fromBuffer relies on that because it fills them in place.
        /// </summary>
        public DigiLEDFunctionMulticolorDimming(byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)");
            }
            fromBuffer(buffer, 0);
        }


        /// <summary>
        /// New RGBColor and DigiLEDFunction instances replace the ones made by the initializers.
        /// obj must not be null and obj.color must have at least six entries.
        /// </summary>
        public DigiLEDFunctionMulticolorDimming(DigiLEDFunctionMulticolorDimming obj)
        {
            info = new DigiLEDFunction(obj.info);
            additional_activation = obj.additional_activation;
            flags = obj.flags;
            colorcount = obj.colorcount;

            color = new RGBColor[6];

            color[0] = new RGBColor(obj.color[0]);
            color[1] = new RGBColor(obj.color[1]);
            color[2] = new RGBColor(obj.color[2]);
            color[3] = new RGBColor(obj.color[3]);
            color[4] = new RGBColor(obj.color[4]);
            color[5] = new RGBColor(obj.color[5]);

            color_inactive = new RGBColor(obj.color_inactive);

            speed = obj.speed;
        }


        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "DigiLEDFunctionMulticolorDimming";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Only SIZE is checked here, so the nested reads rely on the header and colour sizes
            // adding up to 31. A throw at this point happens before any field is touched.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize().ToString() + " bytes)");
            }

            // The header comes first, and position then moves by its getSize to reach
            // additional_activation.
            info.fromBuffer(buffer, position);
            position += info.getSize();

            additional_activation = NumberConvert.getUInt8(buffer, position);
            position += 1;
            flags = NumberConvert.getUInt8(buffer, position);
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

            // The inactive colour follows slot 5, and speed is read right after it as the last two
            // bytes.
            color_inactive.fromBuffer(buffer, position);
            position += color[5].getSize();

            speed = NumberConvert.getUInt16(buffer, position);
            position += 2;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            // Same order as fromBuffer: header, three settings, six slots, inactive colour, speed.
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

            buffer.AddRange(color_inactive.getBuffer());

            buffer.AddRange(NumberConvert.toBufferUInt16(speed));

            return buffer.ToArray();
        }

        /// <summary>
        /// Compares part by part through each nested Equals. A null obj throws
        /// NullReferenceException.
        /// </summary>
        public bool Equals(DigiLEDFunctionMulticolorDimming obj)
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
            // Defaults: header id 10, ledcount 2, flags 5, speed 1000 and colorcount 3. The slots
            // are red, green, blue, magenta, yellow and white, and the inactive colour is all
            // zero.
            info.id               = 10;
            info.size             = 0;
            info.version          = 1;
            info.activation       = 1;
            info.ledcount         = 2;

            additional_activation = 1;
            flags                 = 5;
            speed                 = 1000;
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
