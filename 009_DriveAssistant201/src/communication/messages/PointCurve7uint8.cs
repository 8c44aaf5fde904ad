/*
 * Carries seven unsigned 8-bit curve points as a 7-byte block, one byte per point. The byte-array
 * constructor checks the exact length and then calls fromBuffer at offset 0, which reads point1 to
 * point7 from consecutive bytes with getUInt8. getBuffer writes them back in the same order, so
 * its output fed to the constructor yields the same seven values when each lies in 0 to 255.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    /// <summary>
    /// PointCurve7uint8
    /// </summary>
    public class PointCurve7uint8
    {
        /// <summary>
        /// Seven one-byte points. getSize returns this value for both length checks.
        /// </summary>
        public const int SIZE = 7;
        public int point1;
        public int point2;
        public int point3;
        public int point4;
        public int point5;
        public int point6;
        public int point7;

        // Konstruktor
        public PointCurve7uint8()
        {
        }
        public PointCurve7uint8(byte[] buffer)
        {
            // An array of any length other than 7 throws here, before fromBuffer runs.
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }
        public PointCurve7uint8(PointCurve7uint8 obj)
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
            return "PointCurve7uint8";
        }

        // Nachricht füllen
        public void fromBuffer(byte[] buffer, int position)
        {
            // For example, a 10-byte buffer accepts positions 0 to 3, while position 4 gives
            // 4+7=11 > 10 and throws.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            // Point n is read from byte position + (n-1), so point7 is the byte at position + 6.
            point1 = NumberConvert.getUInt8(buffer, position); position += 1;
            point2 = NumberConvert.getUInt8(buffer, position); position += 1;
            point3 = NumberConvert.getUInt8(buffer, position); position += 1;
            point4 = NumberConvert.getUInt8(buffer, position); position += 1;
            point5 = NumberConvert.getUInt8(buffer, position); position += 1;
            point6 = NumberConvert.getUInt8(buffer, position); position += 1;
            point7 = NumberConvert.getUInt8(buffer, position); position += 1;

        }

        // Buffer auslesen
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            // Each int goes through the unsigned 8-bit converter, which matches the getUInt8 reads
            // in fromBuffer.
            buffer.AddRange(NumberConvert.toBufferUInt8(point1));
            buffer.AddRange(NumberConvert.toBufferUInt8(point2));
            buffer.AddRange(NumberConvert.toBufferUInt8(point3));
            buffer.AddRange(NumberConvert.toBufferUInt8(point4));
            buffer.AddRange(NumberConvert.toBufferUInt8(point5));
            buffer.AddRange(NumberConvert.toBufferUInt8(point6));
            buffer.AddRange(NumberConvert.toBufferUInt8(point7));


            return buffer.ToArray();
        }

        // Vergleich
        public bool Equals(PointCurve7uint8 obj)
        {
            // True only when all seven points match, and obj must not be null.
            if (point1.Equals(obj.point1) && point2.Equals(obj.point2) && point3.Equals(obj.point3) && point4.Equals(obj.point4) && point5.Equals(obj.point5) && point6.Equals(obj.point6) && point7.Equals(obj.point7))
            {
                return true;
            }

            return false;
        }

        // Default-Werte
        public void setDefaultValues()
        {
            // Always throws, since there is no default set for these points.
            throw new Exception("No default values available for this message");
        }

    }
}
