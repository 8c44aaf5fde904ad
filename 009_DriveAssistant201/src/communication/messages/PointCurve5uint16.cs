/*
 * Carries five unsigned 16-bit curve points as a 10-byte block. fromBuffer reads them through
 * NumberConvert.getUInt16 at two-byte steps, and getBuffer writes them in the same order with
 * toBufferUInt16, so the two must change together to keep the layout. The byte-array constructor
 * adds an exact-length check and reads from offset 0.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    /// <summary>
    /// PointCurve5uint16
    /// </summary>
    public class PointCurve5uint16
    {
        public const int SIZE = 10;
        public int point1;
        public int point2;
        public int point3;
        public int point4;
        public int point5;

        // Konstruktor
        public PointCurve5uint16()
        {
        }
        public PointCurve5uint16(byte[] buffer)
        {
            // A 10-byte array is required, so a 9- or 11-byte array throws before any field is
            // set.
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }
        public PointCurve5uint16(PointCurve5uint16 obj)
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
            return "PointCurve5uint16";
        }

        // Nachricht füllen
        public void fromBuffer(byte[] buffer, int position)
        {
            // Guards the whole read up front, so a short buffer leaves all five points unchanged
            // instead of partly filled.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            // Offsets run 0, 2, 4, 6 and 8 past position. For example, position 4 reads point5
            // from bytes 12 and 13.
            point1 = NumberConvert.getUInt16(buffer, position); position += 2;
            point2 = NumberConvert.getUInt16(buffer, position); position += 2;
            point3 = NumberConvert.getUInt16(buffer, position); position += 2;
            point4 = NumberConvert.getUInt16(buffer, position); position += 2;
            point5 = NumberConvert.getUInt16(buffer, position); position += 2;

        }

        // Buffer auslesen
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            // Values are kept as int, and the unsigned 16-bit field holds 0 to 65535.
            buffer.AddRange(NumberConvert.toBufferUInt16(point1));
            buffer.AddRange(NumberConvert.toBufferUInt16(point2));
            buffer.AddRange(NumberConvert.toBufferUInt16(point3));
            buffer.AddRange(NumberConvert.toBufferUInt16(point4));
            buffer.AddRange(NumberConvert.toBufferUInt16(point5));


            return buffer.ToArray();
        }

        // Vergleich
        public bool Equals(PointCurve5uint16 obj)
        {
            // Compares the five points one by one, and obj must not be null.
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
