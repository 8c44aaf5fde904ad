/*
 * Holds three integer points and converts them to and from a 3-byte block, one byte per point in
 * the order point1, point2, point3. fromBuffer reads with NumberConvert.getInt8 and getBuffer
 * writes with toBufferInt8, in the same order. The byte-array constructor accepts only a buffer of
 * exactly 3 bytes, while fromBuffer reads from any valid offset of a longer one. The copy
 * constructor duplicates the fields.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class PointCurve3int8
    {
        public const int SIZE = 3;

        public int point1;
        public int point2;
        public int point3;

        public PointCurve3int8()
        {
        }

        public PointCurve3int8(byte[] buffer)
        {
            if (buffer.Length != this.getSize())
                throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");

            this.fromBuffer(buffer, 0);
        }

        public PointCurve3int8(PointCurve3int8 obj)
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
            return "PointCurve3int8";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Needs three bytes from position. For an 8-byte buffer, position 5 passes (5 + 3 = 8)
            // and position 6 throws.
            if (position + getSize() > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");

            point1 = NumberConvert.getInt8(buffer, position);
            position += 1;
            point2 = NumberConvert.getInt8(buffer, position);
            position += 1;
            point3 = NumberConvert.getInt8(buffer, position);
            position += 1;
        }
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(NumberConvert.toBufferInt8(point1));
            buffer.AddRange(NumberConvert.toBufferInt8(point2));
            buffer.AddRange(NumberConvert.toBufferInt8(point3));
            return buffer.ToArray();
        }

        /// <summary>
        /// Compares all three points by value. A null obj throws as soon as its fields are read.
        /// </summary>
        public bool Equals(PointCurve3int8 obj)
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
