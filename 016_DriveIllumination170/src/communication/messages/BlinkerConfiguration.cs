/*
 * Represents a blinker configuration message as eight integer fields and converts it to and from
 * an 11-byte buffer. Building from a buffer checks the exact length and then calls fromBuffer,
 * which reads the fields at an offset in a fixed order. getBuffer writes them back in that same
 * order, so the two methods must change together. The copy constructor and Equals cover all eight
 * fields, while setDefaultValues offers no defaults and throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveIllumination_1_7_0.communication.messages
{
    public class BlinkerConfiguration : IMessageData
    {
        /// <summary>
        /// Sum of the field widths: three 16-bit values (6 bytes) plus five 8-bit values (5 bytes)
        /// gives 11, which must agree with both fromBuffer and getBuffer.
        /// </summary>
        public const int SIZE = 11;

        /// <summary>
        /// ontime and offtime are read as unsigned 16-bit values and switchpoint as signed 16-bit;
        /// the remaining fields are single unsigned bytes.
        /// </summary>
        public int ontime;
        public int offtime;
        public int switchpoint;
        public int limitcount;
        public int maxcount;
        public int additional_activation_left;
        public int additional_activation_right;
        public int warning_activation;

        /// <summary>
        /// Standard Konstruktor
        /// </summary>
        public BlinkerConfiguration() { }

        /// <summary>
        /// konstruiert eine Nachricht aus einem Byte Puffer
        /// </summary>
        /// <param name="buffer">zu konvertierender Puffer</param>
        public BlinkerConfiguration(byte[] buffer)
        {
            // This check wants an exact match, so a 12-byte buffer is rejected here even though
            // fromBuffer alone would accept it at position 0.
            if (buffer.Length != getSize())
                 throw new Exception("messagesize(" + getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)");
            fromBuffer(buffer, 0);
        }

        /// <summary>
        /// Copykonstruktor
        /// </summary>
        public BlinkerConfiguration(BlinkerConfiguration obj)
        {
            ontime = obj.ontime;
            offtime = obj.offtime;
            switchpoint = obj.switchpoint;
            limitcount = obj.limitcount;
            maxcount = obj.maxcount;
            additional_activation_left = obj.additional_activation_left;
            additional_activation_right = obj.additional_activation_right;
            warning_activation = obj.warning_activation;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "BlinkerConfiguration";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Example: with a 20-byte buffer, position 10 gives 10 + 11 = 21 > 20 and throws,
            // while position 9 reads bytes 9 through 19.
            if (position + getSize() > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize().ToString() + " bytes)");
            // position is the method's own parameter, so advancing it does not move the caller's
            // offset.
            ontime = NumberConvert.getUInt16(buffer, position); position += 2;
            offtime = NumberConvert.getUInt16(buffer, position); position += 2;
            switchpoint = NumberConvert.getInt16(buffer, position); position += 2;
            limitcount = NumberConvert.getUInt8(buffer, position); position += 1;
            maxcount = NumberConvert.getUInt8(buffer, position); position += 1;
            additional_activation_left = NumberConvert.getUInt8(buffer, position); position += 1;
            additional_activation_right = NumberConvert.getUInt8(buffer, position); position += 1;
            warning_activation = NumberConvert.getUInt8(buffer, position); position += 1;

        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            
            // Each field's width here mirrors fromBuffer; a different width for one field would
            // shift every later byte.
            buffer.AddRange(NumberConvert.toBufferUInt16(ontime));
            buffer.AddRange(NumberConvert.toBufferUInt16(offtime));
            buffer.AddRange(NumberConvert.toBufferInt16(switchpoint));
            buffer.AddRange(NumberConvert.toBufferUInt8(limitcount));
            buffer.AddRange(NumberConvert.toBufferUInt8(maxcount));
            buffer.AddRange(NumberConvert.toBufferUInt8(additional_activation_left));
            buffer.AddRange(NumberConvert.toBufferUInt8(additional_activation_right));
            buffer.AddRange(NumberConvert.toBufferUInt8(warning_activation));
            return buffer.ToArray();
        }

        public bool Equals(BlinkerConfiguration obj)
        {
            // Two messages are equal only when all eight values match.
            if(ontime.Equals(obj.ontime) && 
            offtime.Equals(obj.offtime) && 
            switchpoint.Equals(obj.switchpoint) && 
            limitcount.Equals(obj.limitcount) && 
            maxcount.Equals(obj.maxcount) &&
            additional_activation_left.Equals(obj.additional_activation_left) &&
            additional_activation_right.Equals(obj.additional_activation_right)  &&
            warning_activation.Equals(obj.warning_activation))
                return true;
            return false;
        }


        public void setDefaultValues()
        {
            // Always throws, so callers cannot use it to initialise this message.
            throw new Exception("No default values available for this message");
        }
    }
}
