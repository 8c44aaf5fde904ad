/*
 * Holds three integer points and converts them to and from a 6-byte block. Each point takes two
 * bytes, in the order point1, point2, point3, at offsets 0, 2 and 4. fromBuffer and getBuffer read
 * and write the same layout using NumberConvert's getInt16 and toBufferInt16. The copy constructor
 * duplicates the three fields.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class PointCurve3int16
    {
        public const int SIZE = 6;

        public int point1;
        public int point2;
        public int point3;

        public PointCurve3int16()
        {
        }

        public PointCurve3int16(byte[] buffer)
        {
            // The buffer must be exactly 6 bytes here. fromBuffer on its own also accepts a longer
            // buffer with a start offset.
            if (buffer.Length != this.getSize())
                throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");

            this.fromBuffer(buffer, 0);
        }

        public PointCurve3int16(PointCurve3int16 obj)
        {
            this.point1 = obj.point1;
            this.point2 = obj.point2;
            this.point3 = obj.point3;
        }

        public int getSize()
        {
            return SIZE;
        }
        public string getName()
        {
            return "PointCurve3int16";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Needs six bytes from position. For a 10-byte buffer, position 4 passes (4 + 6 = 10)
            // and position 5 throws.
            if (position + getSize() > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");

            point1 = NumberConvert.getInt16(buffer, position);
            position += 2;
            point2 = NumberConvert.getInt16(buffer, position);
            position += 2;
            point3 = NumberConvert.getInt16(buffer, position);
            position += 2;
        }
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(NumberConvert.toBufferInt16(point1));
            buffer.AddRange(NumberConvert.toBufferInt16(point2));
            buffer.AddRange(NumberConvert.toBufferInt16(point3));
            return buffer.ToArray();
        }

        /// <summary>
        /// Compares all three points by value. A null obj throws as soon as its fields are read.
        /// </summary>
        public bool Equals(PointCurve3int16 obj)
        {
            if ((point1.Equals(obj.point1)) &&
(point2.Equals(obj.point2)) &&
(point3.Equals(obj.point3)))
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
