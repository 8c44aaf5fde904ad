/*
 * Carries four integer settings and packs them into a 7-byte payload in a fixed order:
 * variance_speed as 16 bits, variance as 8 bits, then minthrottle and crossover as 16 bits each.
 * The bytes carry no field markers, so fromBuffer and getBuffer must keep that same order and
 * width. The buffer constructor, copy constructor and Equals all work on those four fields.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;

namespace DriveIllumination_1_7_1.communication.messages
{
    
    public class ExhaustConfiguration : IMessageData
    {
        /// <summary>
        /// The size is 2 + 1 + 2 + 2 bytes, the widths used by fromBuffer and getBuffer, so
        /// changing any field width means changing this constant too.
        /// </summary>
        public const int SIZE = 7;

        public int variance_speed;
        /// <summary>
        /// This is stored as an int but carried in a single byte, so only values from 0 to 255
        /// survive a getBuffer and fromBuffer round trip.
        /// </summary>
        public int variance;
        public int minthrottle;
        public int crossover;

        // ************************** CONSTRUCTORS **************************************

        public ExhaustConfiguration()
        {
        }


        public ExhaustConfiguration(Byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new System.Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }

        public ExhaustConfiguration(ExhaustConfiguration obj)
        {
            this.variance_speed = obj.variance_speed;
            this.variance = obj.variance;
            this.minthrottle = obj.minthrottle;
            this.crossover = obj.crossover;
        }


        // ********************************** INTERFACE IMPLEMENTATIONS ************************************

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "ExhaustConfiguration";
        }

        public void fromBuffer(Byte[] buffer, int position)
        {
            if (position + getSize() > buffer.Length)
            {
                throw new System.Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }
            // Each read advances position by the width just consumed, which puts the fields at
            // offsets 0, 2, 3 and 5 relative to the starting position.
            this.variance_speed = NumberConvert.getUInt16(buffer, position);
            position += 2;
            this.variance = NumberConvert.getUInt8(buffer, position);
            position += 1;
            this.minthrottle = NumberConvert.getUInt16(buffer, position);
            position += 2;
            this.crossover = NumberConvert.getUInt16(buffer, position);
            position += 2;
        }

        public Byte[] getBuffer()
        {
            List<Byte> bytelist = new List<Byte>();
            
            bytelist.AddRange(NumberConvert.toBufferUInt16(this.variance_speed));
            bytelist.AddRange(NumberConvert.toBufferUInt8(this.variance));
            bytelist.AddRange(NumberConvert.toBufferUInt16(this.minthrottle));
            bytelist.AddRange(NumberConvert.toBufferUInt16(this.crossover));
            
            return bytelist.ToArray();
        }

        public Boolean Equals(ExhaustConfiguration obj)
        {
            // Fields are compared in wire order and the first mismatch returns false. obj is
            // dereferenced, so a null argument throws.
            if (this.variance_speed.Equals(obj.variance_speed))
                if (this.variance.Equals(obj.variance))
                    if (this.minthrottle.Equals(obj.minthrottle))
                        if (this.crossover.Equals(obj.crossover))
                            return true;
            return false;
        }

        public void setDefaultValues()
        {
            // This always throws, so callers cannot use it to reset the configuration; a new
            // instance simply has every field at 0.
            throw new System.Exception("No default values available for this message");
        }
    }
}
