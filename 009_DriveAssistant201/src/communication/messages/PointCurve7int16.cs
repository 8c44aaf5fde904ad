/*
 * Carries seven signed 16-bit curve points as a 14-byte block, two bytes per point from point1 to
 * point7. Decoding goes through fromBuffer, either directly with an offset into a larger array or
 * through the byte-array constructor after an exact-length check. Encoding goes through getBuffer,
 * which appends the points in the same order, and the copy constructor and Equals cover all seven
 * fields.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    /// <summary>
    /// PointCurve7int16
    /// </summary>
    public class PointCurve7int16
    {
        /// <summary>
        /// Seven points times two bytes. Both length checks use this value through getSize.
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
        public PointCurve7int16()
        {
        }
        public PointCurve7int16(byte[] buffer)
        {
            // Requires exactly 14 bytes, so a message with extra trailing bytes must be read with
            // fromBuffer instead.
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }
        public PointCurve7int16(PointCurve7int16 obj)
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
            return "PointCurve7int16";
        }

        // Nachricht füllen
        public void fromBuffer(byte[] buffer, int position)
        {
            // With a 20-byte buffer the largest accepted position is 6 (6+14=20), and position 7
            // throws.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            // Each read advances the local position by two, so point7 comes from offsets 12 and 13
            // past the start.
            point1 = NumberConvert.getInt16(buffer, position); position += 2;
            point2 = NumberConvert.getInt16(buffer, position); position += 2;
            point3 = NumberConvert.getInt16(buffer, position); position += 2;
            point4 = NumberConvert.getInt16(buffer, position); position += 2;
            point5 = NumberConvert.getInt16(buffer, position); position += 2;
            point6 = NumberConvert.getInt16(buffer, position); position += 2;
            point7 = NumberConvert.getInt16(buffer, position); position += 2;

        }

        // Buffer auslesen
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            // Each point is written with the signed 16-bit converter, so -32768 to 32767 fits.
            buffer.AddRange(NumberConvert.toBufferInt16(point1));
            buffer.AddRange(NumberConvert.toBufferInt16(point2));
            buffer.AddRange(NumberConvert.toBufferInt16(point3));
            buffer.AddRange(NumberConvert.toBufferInt16(point4));
            buffer.AddRange(NumberConvert.toBufferInt16(point5));
            buffer.AddRange(NumberConvert.toBufferInt16(point6));
            buffer.AddRange(NumberConvert.toBufferInt16(point7));


            return buffer.ToArray();
        }

        // Vergleich
        public bool Equals(PointCurve7int16 obj)
        {
            // True only if all seven points match, and obj must not be null.
            if (point1.Equals(obj.point1) && point2.Equals(obj.point2) && point3.Equals(obj.point3) && point4.Equals(obj.point4) && point5.Equals(obj.point5) && point6.Equals(obj.point6) && point7.Equals(obj.point7))
            {
                return true;
            }

            return false;
        }

        // Default-Werte
        public void setDefaultValues()
        {
            // Always throws, so this message has no reset to defaults.
            throw new Exception("No default values available for this message");
        }

    }
}
