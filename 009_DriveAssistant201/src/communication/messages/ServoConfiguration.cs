/*
 * Describes one servo output (centre and two end positions, a reverse flag, a frequency and
 * failsafe behaviour) as a fixed 12-byte message. The byte-array constructor accepts exactly 12
 * bytes, and fromBuffer reads them from any offset that has enough room. getBuffer emits the
 * fields in the same order, mixing signed 16-bit, unsigned 16-bit and single-byte encodings, so
 * the two methods must change together.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;

namespace DriveAssistant_2_0_1.communication.messages
{
    using Launcher.Communication;

    public class ServoConfiguration
    {
        /// <summary>
        /// Layout: middlepos at offset 0, endpos_a at 2, endpos_b at 4, reverse at 6, frequency at
        /// 7, failsafe_type at 9 and failsafe_position at 10, for 12 bytes in all.
        /// </summary>
        public const int SIZE = 2 + 2 + 2 + 1 + 2 + 1 + 2;

        /// <summary>
        /// The three positions are read and written as signed 16-bit values, while frequency and
        /// failsafe_position use unsigned 16-bit ones.
        /// </summary>
        public int middlepos = 0;
        public int endpos_a = 0;
        public int endpos_b = 0;
        public int reverse = 0;
        public int frequency = 0;
        public int failsafe_type = 0;
        public int failsafe_position = 0;

        public ServoConfiguration() { }

        public ServoConfiguration(byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }

        /// <summary>
        /// Copies every field; because all fields are ints, the result is an independent instance.
        /// </summary>
        public ServoConfiguration(ServoConfiguration obj)
        {
            this.middlepos = obj.middlepos;
            this.endpos_a = obj.endpos_a;
            this.endpos_b = obj.endpos_b;
            this.reverse = obj.reverse;
            this.frequency = obj.frequency;
            this.failsafe_type = obj.failsafe_type;
            this.failsafe_position = obj.failsafe_position;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "ServoConfiguration";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // The check runs before any field changes, so a short buffer leaves the object as it
            // was. For example, position 2 in a 13-byte buffer needs 14 bytes and throws.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            this.middlepos = NumberConvert.getInt16(buffer, position);
            position += 2;

            this.endpos_a = NumberConvert.getInt16(buffer, position);
            position += 2;

            this.endpos_b = NumberConvert.getInt16(buffer, position);
            position += 2;

            this.reverse = NumberConvert.getUInt8(buffer, position);
            position += 1;

            this.frequency = NumberConvert.getUInt16(buffer, position);
            position += 2;

            this.failsafe_type = NumberConvert.getUInt8(buffer, position);
            position += 1;

            this.failsafe_position = NumberConvert.getUInt16(buffer, position);
            position += 2;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(NumberConvert.toBufferInt16(this.middlepos));
            buffer.AddRange(NumberConvert.toBufferInt16(this.endpos_a));
            buffer.AddRange(NumberConvert.toBufferInt16(this.endpos_b));
            buffer.AddRange(NumberConvert.toBufferUInt8(this.reverse));
            buffer.AddRange(NumberConvert.toBufferUInt16(this.frequency));
            buffer.AddRange(NumberConvert.toBufferUInt8(this.failsafe_type));
            buffer.AddRange(NumberConvert.toBufferUInt16(this.failsafe_position));
            return buffer.ToArray();
        }

        /// <summary>
        /// An overload taking ServoConfiguration, not an override of object.Equals; a null argument
        /// throws.
        /// </summary>
        public bool Equals(ServoConfiguration obj)
        {
            if (middlepos.Equals(obj.middlepos) && endpos_a.Equals(obj.endpos_a) && endpos_b.Equals(obj.endpos_b) && reverse.Equals(obj.reverse) && frequency.Equals(obj.frequency) && failsafe_type.Equals(obj.failsafe_type) && failsafe_position.Equals(obj.failsafe_position))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always throws; callers must set each field themselves.
        /// </summary>
        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
