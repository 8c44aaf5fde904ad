/*
 * Carries five signed 16-bit curve points and maps them to and from a 10-byte block. fromBuffer
 * decodes the points in order at two-byte steps from a start offset, and getBuffer encodes them in
 * the same order. The byte-array constructor is fromBuffer at offset 0 after an exact-length
 * check, so bytes from getBuffer rebuild the same five values when each lies within the signed
 * 16-bit range.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    /// <summary>
    /// PointCurve5int16
    /// </summary>
    public class PointCurve5int16
    {
        /// <summary>
        /// SIZE is five points times two bytes. It must change with the field list, or the length
        /// checks and the reads disagree.
        /// </summary>
        public const int SIZE = 10;
        public int point1;
        public int point2;
        public int point3;
        public int point4;
        public int point5;

        // Konstruktor
        public PointCurve5int16()
        {
        }
        public PointCurve5int16(byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }
        public PointCurve5int16(PointCurve5int16 obj)
        {
            this.point1 = obj.point1;
            this.point2 = obj.point2;
            this.point3 = obj.point3;
            this.point4 = obj.point4;
            this.point5 = obj.point5;
        }

        // Grˆﬂe auslesen
        public int getSize()
        {
            return SIZE;
        }

        // Namen auslesen
        public string getName()
        {
            return "PointCurve5int16";
        }

        // Nachricht füllen
        public void fromBuffer(byte[] buffer, int position)
        {
            // Only checks that SIZE bytes remain from position. For example, a 12-byte buffer
            // accepts position 2 (2+10=12) but rejects position 3 (13 > 12).
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            // Point n sits at offset position + 2*(n-1), so point5 starts 8 bytes in. position is
            // a local copy, so the caller's offset is not advanced.
            point1 = NumberConvert.getInt16(buffer, position); position += 2;
            point2 = NumberConvert.getInt16(buffer, position); position += 2;
            point3 = NumberConvert.getInt16(buffer, position); position += 2;
            point4 = NumberConvert.getInt16(buffer, position); position += 2;
            point5 = NumberConvert.getInt16(buffer, position); position += 2;

        }

        // Buffer auslesen
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            buffer.AddRange(NumberConvert.toBufferInt16(point1));
            buffer.AddRange(NumberConvert.toBufferInt16(point2));
            buffer.AddRange(NumberConvert.toBufferInt16(point3));
            buffer.AddRange(NumberConvert.toBufferInt16(point4));
            buffer.AddRange(NumberConvert.toBufferInt16(point5));


            return buffer.ToArray();
        }

        // Vergleich
        public bool Equals(PointCurve5int16 obj)
        {
            // All five points must match, and obj must not be null.
            if (point1.Equals(obj.point1) && point2.Equals(obj.point2) && point3.Equals(obj.point3) && point4.Equals(obj.point4) && point5.Equals(obj.point5))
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
