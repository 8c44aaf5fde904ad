/*
 * Holds one color as red, green and blue, and converts it to and from three bytes in that order.
 * Each byte is read with NumberConvert.getUInt8 and written with toBufferUInt8. The byte-array
 * constructor requires exactly three bytes, while fromBuffer reads at any offset of a longer
 * buffer that leaves three bytes. The modecolor defaults in ConfigurationDefaultValues use 0 and
 * 255 for these components.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class RGBColor
    {
        public const int SIZE = 3;

        public int red;
        public int green;
        public int blue;

        public RGBColor()
        {
        }

        public RGBColor(byte[] buffer)
        {
            if (buffer.Length != this.getSize())
                throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");

            this.fromBuffer(buffer, 0);
        }

        public RGBColor(RGBColor obj)
        {
            this.red = obj.red;
            this.green = obj.green;
            this.blue = obj.blue;
        }

        public int getSize()
        {
            return SIZE;
        }
        public string getName()
        {
            return "RGBColor";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Needs three bytes from position. For a 6-byte buffer, position 3 passes (3 + 3 = 6)
            // and position 4 throws.
            if (position + getSize() > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");

            red = NumberConvert.getUInt8(buffer, position);
            position += 1;
            green = NumberConvert.getUInt8(buffer, position);
            position += 1;
            blue = NumberConvert.getUInt8(buffer, position);
            position += 1;
        }
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(NumberConvert.toBufferUInt8(red));
            buffer.AddRange(NumberConvert.toBufferUInt8(green));
            buffer.AddRange(NumberConvert.toBufferUInt8(blue));
            return buffer.ToArray();
        }

        /// <summary>
        /// Compares the three components by value. A null obj throws as soon as its fields are
        /// read.
        /// </summary>
        public bool Equals(RGBColor obj)
        {
            if ((red.Equals(obj.red)) &&
(green.Equals(obj.green)) &&
(blue.Equals(obj.blue)))
            {
                return true;
            }
            return false;
        }

        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
