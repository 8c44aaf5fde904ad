/*
 * Carries five signed 8-bit curve points as a 5-byte block, one byte per point in order from
 * point1 to point5. Callers fill it from a received array with the byte-array constructor, which
 * needs the exact length, or with fromBuffer at an offset inside a larger array. getBuffer
 * produces the bytes to send, and the copy constructor duplicates all five values.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    /// <summary>
    /// PointCurve5int8
    /// </summary>
    public class PointCurve5int8
    {
        /// <summary>
        /// SIZE drives both length checks, so it has to stay equal to the number of bytes
        /// fromBuffer consumes.
        /// </summary>
        public const int SIZE = 5;
        public int point1;
        public int point2;
        public int point3;
        public int point4;
        public int point5;

        // Konstruktor
        public PointCurve5int8()
        {
        }
        public PointCurve5int8(byte[] buffer)
        {
            // Unlike fromBuffer, this rejects any length other than 5, including longer arrays.
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }
        public PointCurve5int8(PointCurve5int8 obj)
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
            return "PointCurve5int8";
        }

        // Nachricht füllen
        public void fromBuffer(byte[] buffer, int position)
        {
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            // Point n comes from byte position + (n-1). For example, at position 3 the points read
            // bytes 3 to 7, which needs a buffer of at least 8 bytes.
            point1 = NumberConvert.getInt8(buffer, position); position += 1;
            point2 = NumberConvert.getInt8(buffer, position); position += 1;
            point3 = NumberConvert.getInt8(buffer, position); position += 1;
            point4 = NumberConvert.getInt8(buffer, position); position += 1;
            point5 = NumberConvert.getInt8(buffer, position); position += 1;

        }

        // Buffer auslesen
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            // Points are stored as int, but each is written through the signed 8-bit converter, so
            // only -128 to 127 fits its byte.
            buffer.AddRange(NumberConvert.toBufferInt8(point1));
            buffer.AddRange(NumberConvert.toBufferInt8(point2));
            buffer.AddRange(NumberConvert.toBufferInt8(point3));
            buffer.AddRange(NumberConvert.toBufferInt8(point4));
            buffer.AddRange(NumberConvert.toBufferInt8(point5));


            return buffer.ToArray();
        }

        // Vergleich
        public bool Equals(PointCurve5int8 obj)
        {
            // Equal only when all five points match, and obj must not be null.
            if (point1.Equals(obj.point1) && point2.Equals(obj.point2) && point3.Equals(obj.point3) && point4.Equals(obj.point4) && point5.Equals(obj.point5)) {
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
