/*
 * Holds three integer points and converts them to and from a 6-byte block, two bytes per point at
 * offsets 0, 2 and 4. Reading uses NumberConvert.getUInt16 and writing uses toBufferUInt16, in the
 * order point1, point2, point3. The layout matches PointCurve3int16; only the NumberConvert calls
 * differ. The byte-array constructor checks the exact length and then runs fromBuffer at offset 0.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class PointCurve3uint16
    {
        public const int SIZE = 6;

        public int point1;
        public int point2;
        public int point3;

        public PointCurve3uint16()
        {
        }

        public PointCurve3uint16(byte[] buffer)
        {
            // Only a buffer of exactly 6 bytes is accepted. A longer buffer has to go through
            // fromBuffer with an offset.
            if (buffer.Length != this.getSize())
                throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");

            this.fromBuffer(buffer, 0);
        }

        public PointCurve3uint16(PointCurve3uint16 obj)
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
            return "PointCurve3uint16";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Needs six bytes from position. For a 12-byte buffer, position 6 passes (6 + 6 = 12)
            // and position 7 throws.
            if (position + getSize() > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");

            point1 = NumberConvert.getUInt16(buffer, position);
            position += 2;
            point2 = NumberConvert.getUInt16(buffer, position);
            position += 2;
            point3 = NumberConvert.getUInt16(buffer, position);
            position += 2;
        }
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(NumberConvert.toBufferUInt16(point1));
            buffer.AddRange(NumberConvert.toBufferUInt16(point2));
            buffer.AddRange(NumberConvert.toBufferUInt16(point3));
            return buffer.ToArray();
        }

        public bool Equals(PointCurve3uint16 obj)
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
