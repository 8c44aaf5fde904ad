/*
 * Holds five integer points and converts them to and from a 5-byte block, one byte per point at
 * offsets 0 to 4, in the order point1 to point5. fromBuffer reads each byte with
 * NumberConvert.getUInt8, and getBuffer writes them back in the same order with toBufferUInt8. The
 * byte-array constructor requires exactly 5 bytes and then calls fromBuffer at offset 0. The copy
 * constructor duplicates all five fields. The five pointcurve defaults in
 * ConfigurationDefaultValues (0, 25, 50, 75, 100) each fit in one byte.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class PointCurve5uint8
    {
        public const int SIZE = 5;

        public int point1;
        public int point2;
        public int point3;
        public int point4;
        public int point5;

        public PointCurve5uint8()
        {
        }

        public PointCurve5uint8(byte[] buffer)
        {
            // Rejects anything but exactly 5 bytes, even a longer buffer that contains a full
            // curve.
            if (buffer.Length != this.getSize())
                throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");

            this.fromBuffer(buffer, 0);
        }

        public PointCurve5uint8(PointCurve5uint8 obj)
        {
            this.point1 = obj.point1;
            this.point2 = obj.point2;
            this.point3 = obj.point3;
            this.point4 = obj.point4;
            this.point5 = obj.point5;
        }

        public int getSize()
        {
            return SIZE;
        }
        public string getName()
        {
            return "PointCurve5uint8";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Needs five bytes from position. For a 7-byte buffer, positions 0 to 2 pass and
            // position 3 throws (3 + 5 = 8 > 7).
            if (position + getSize() > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");

            point1 = NumberConvert.getUInt8(buffer, position);
            position += 1;
            point2 = NumberConvert.getUInt8(buffer, position);
            position += 1;
            point3 = NumberConvert.getUInt8(buffer, position);
            position += 1;
            point4 = NumberConvert.getUInt8(buffer, position);
            position += 1;
            point5 = NumberConvert.getUInt8(buffer, position);
            position += 1;
        }
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(NumberConvert.toBufferUInt8(point1));
            buffer.AddRange(NumberConvert.toBufferUInt8(point2));
            buffer.AddRange(NumberConvert.toBufferUInt8(point3));
            buffer.AddRange(NumberConvert.toBufferUInt8(point4));
            buffer.AddRange(NumberConvert.toBufferUInt8(point5));
            return buffer.ToArray();
        }

        /// <summary>
        /// Compares all five points by value. A null obj throws as soon as its fields are read.
        /// </summary>
        public bool Equals(PointCurve5uint8 obj)
        {
            if ((point1.Equals(obj.point1)) &&
(point2.Equals(obj.point2)) &&
(point3.Equals(obj.point3)) &&
(point4.Equals(obj.point4)) &&
(point5.Equals(obj.point5)))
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
