/*
 * Carries seven signed 8-bit curve points as a 7-byte block, one byte each in order from point1 to
 * point7. fromBuffer reads them from an offset after checking that seven bytes remain, and
 * getBuffer emits them in the same order. The byte-array constructor combines an exact-length
 * check with a read from offset 0.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    /// <summary>
    /// PointCurve7int8
    /// </summary>
    public class PointCurve7int8
    {
        /// <summary>
        /// One byte per point. SIZE must equal the bytes read in fromBuffer, or the checks and the
        /// reads disagree.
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
        public PointCurve7int8()
        {
        }
        public PointCurve7int8(byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }
        /// <summary>
        /// Copies the seven int values. The source object is not changed and must not be null.
        /// </summary>
        public PointCurve7int8(PointCurve7int8 obj)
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
            return "PointCurve7int8";
        }

        // Nachricht füllen
        public void fromBuffer(byte[] buffer, int position)
        {
            // Checked before any assignment, so a failed call leaves every point as it was.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            // Point n is read from byte position + (n-1). For example, position 10 reads point1 to
            // point7 from bytes 10 to 16, which needs 17 bytes.
            point1 = NumberConvert.getInt8(buffer, position); position += 1;
            point2 = NumberConvert.getInt8(buffer, position); position += 1;
            point3 = NumberConvert.getInt8(buffer, position); position += 1;
            point4 = NumberConvert.getInt8(buffer, position); position += 1;
            point5 = NumberConvert.getInt8(buffer, position); position += 1;
            point6 = NumberConvert.getInt8(buffer, position); position += 1;
            point7 = NumberConvert.getInt8(buffer, position); position += 1;

        }

        // Buffer auslesen
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            // Each int is written through the signed 8-bit converter, where -128 to 127 fits one
            // byte.
            buffer.AddRange(NumberConvert.toBufferInt8(point1));
            buffer.AddRange(NumberConvert.toBufferInt8(point2));
            buffer.AddRange(NumberConvert.toBufferInt8(point3));
            buffer.AddRange(NumberConvert.toBufferInt8(point4));
            buffer.AddRange(NumberConvert.toBufferInt8(point5));
            buffer.AddRange(NumberConvert.toBufferInt8(point6));
            buffer.AddRange(NumberConvert.toBufferInt8(point7));


            return buffer.ToArray();
        }

        // Vergleich
        public bool Equals(PointCurve7int8 obj)
        {
            // Equal only if all seven points match, and obj must not be null.
            if (point1.Equals(obj.point1) && point2.Equals(obj.point2) && point3.Equals(obj.point3) && point4.Equals(obj.point4) && point5.Equals(obj.point5) && point6.Equals(obj.point6) && point7.Equals(obj.point7))
            {
                return true;
            }

            return false;
        }

        // Default-Werte
        public void setDefaultValues()
        {
            // Always throws, since no defaults exist for this message.
            throw new Exception("No default values available for this message");
        }

    }
}
