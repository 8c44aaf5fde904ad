/*
 * Holds three integer points and converts them to and from a 3-byte block, one byte per point in
 * the order point1, point2, point3. fromBuffer reads each byte with NumberConvert.getUInt8, and
 * getBuffer writes them back in the same order with toBufferUInt8. The byte-array constructor
 * accepts only exactly 3 bytes, while fromBuffer can start at any offset that leaves three bytes.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class PointCurve3uint8
    {
        public const int SIZE = 3;

        public int point1;
        public int point2;
        public int point3;

        public PointCurve3uint8()
        {
        }

        public PointCurve3uint8(byte[] buffer)
        {
            if (buffer.Length != this.getSize())
                throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");

            this.fromBuffer(buffer, 0);
        }

        public PointCurve3uint8(PointCurve3uint8 obj)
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
            return "PointCurve3uint8";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Needs three bytes from position. For a 4-byte buffer, positions 0 and 1 pass and
            // position 2 throws (2 + 3 = 5 > 4).
            if (position + getSize() > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");

            point1 = NumberConvert.getUInt8(buffer, position);
            position += 1;
            point2 = NumberConvert.getUInt8(buffer, position);
            position += 1;
            point3 = NumberConvert.getUInt8(buffer, position);
            position += 1;
        }
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(NumberConvert.toBufferUInt8(point1));
            buffer.AddRange(NumberConvert.toBufferUInt8(point2));
            buffer.AddRange(NumberConvert.toBufferUInt8(point3));
            return buffer.ToArray();
        }

        public bool Equals(PointCurve3uint8 obj)
        {
            if ((point1.Equals(obj.point1)) &&
(point2.Equals(obj.point2)) &&
(point3.Equals(obj.point3)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always throws. A new instance instead starts with all three points at 0, the default for
        /// int fields.
        /// </summary>
        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
