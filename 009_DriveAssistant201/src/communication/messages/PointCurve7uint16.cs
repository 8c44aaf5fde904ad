/*
 * Carries seven unsigned 16-bit curve points as a 14-byte block. fromBuffer decodes point1 to
 * point7 at two-byte steps from an offset using getUInt16, and getBuffer encodes them in the same
 * order using toBufferUInt16. The byte-array constructor runs fromBuffer at offset 0 only when the
 * array is exactly 14 bytes, and the copy constructor duplicates all seven values.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    /// <summary>
    /// PointCurve7uint16
    /// </summary>
    public class PointCurve7uint16
    {
        /// <summary>
        /// Seven two-byte points. The value feeds both length checks through getSize.
        /// </summary>
        public const int SIZE = 14;
        public int point1;
        public int point2;
        public int point3;
        public int point4;
        public int point5;
        public int point6;
        public int point7;

        // Konstruktor
        public PointCurve7uint16()
        {
        }
        public PointCurve7uint16(byte[] buffer)
        {
            // A shorter or longer array throws here without touching any point.
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }
        public PointCurve7uint16(PointCurve7uint16 obj)
        {
            this.point1 = obj.point1;
            this.point2 = obj.point2;
            this.point3 = obj.point3;
            this.point4 = obj.point4;
            this.point5 = obj.point5;
            this.point6 = obj.point6;
            this.point7 = obj.point7;
        }

        // Grˆﬂe auslesen
        public int getSize()
        {
            return SIZE;
        }

        // Namen auslesen
        public string getName()
        {
            return "PointCurve7uint16";
        }

        // Nachricht füllen
        public void fromBuffer(byte[] buffer, int position)
        {
            // For a 14-byte buffer only position 0 passes, because any larger position makes
            // position + 14 exceed the length.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            // Reads at offsets 0, 2, and so on up to 12 past position. position is a value
            // parameter, so the caller's own offset is not changed and the caller must add 14
            // itself to reach a following field.
            point1 = NumberConvert.getUInt16(buffer, position); position += 2;
            point2 = NumberConvert.getUInt16(buffer, position); position += 2;
            point3 = NumberConvert.getUInt16(buffer, position); position += 2;
            point4 = NumberConvert.getUInt16(buffer, position); position += 2;
            point5 = NumberConvert.getUInt16(buffer, position); position += 2;
            point6 = NumberConvert.getUInt16(buffer, position); position += 2;
            point7 = NumberConvert.getUInt16(buffer, position); position += 2;
        }

        // Buffer auslesen
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            // Points are ints, but each is encoded as an unsigned 16-bit value, whose range is 0
            // to 65535.
            buffer.AddRange(NumberConvert.toBufferUInt16(point1));
            buffer.AddRange(NumberConvert.toBufferUInt16(point2));
            buffer.AddRange(NumberConvert.toBufferUInt16(point3));
            buffer.AddRange(NumberConvert.toBufferUInt16(point4));
            buffer.AddRange(NumberConvert.toBufferUInt16(point5));
            buffer.AddRange(NumberConvert.toBufferUInt16(point6));
            buffer.AddRange(NumberConvert.toBufferUInt16(point7));


            return buffer.ToArray();
        }

        // Vergleich
        public bool Equals(PointCurve7uint16 obj)
        {
            // All seven points must match, and obj must not be null.
            if (point1.Equals(obj.point1) && point2.Equals(obj.point2) && point3.Equals(obj.point3) && point4.Equals(obj.point4) && point5.Equals(obj.point5) && point6.Equals(obj.point6) && point7.Equals(obj.point7))
            {
                return true;
            }

            return false;
        }

        // Default-Werte
        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }

    }
}
