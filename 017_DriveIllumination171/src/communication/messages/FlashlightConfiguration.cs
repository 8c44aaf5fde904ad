/*
 * Serializes flash timing settings as a fixed 8-byte message of four two-byte fields through
 * NumberConvert. fromBuffer reads the fields in the same order getBuffer writes them, and the
 * byte-array constructor requires exactly 8 bytes. Copying and value comparison cover the same
 * four fields, and setDefaultValues always throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
    public class FlashlightConfiguration : IMessageData
    {
        //! number of bytes needed to serialize the message
        public const int SIZE = 8;


        // message-content
        public int flashcount;
        /// <summary>
        /// Layout: flashcount at 0-1, ontime at 2-3, offtime_flash at 4-5 and offtime_pause at 6-7,
        /// each going through the UInt16 converters.
        /// </summary>
        public int ontime;
        public int offtime_flash;
        public int offtime_pause;


        public FlashlightConfiguration()
        {
        }


        /// <summary>
        /// Rejects any length other than 8. fromBuffer itself only needs at least 8 bytes from the
        /// given position.
        /// </summary>
        public FlashlightConfiguration(byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)");
            }
            fromBuffer(buffer, 0);
        }


        public FlashlightConfiguration(FlashlightConfiguration obj)
        {
            flashcount = obj.flashcount;
            ontime = obj.ontime;
            offtime_flash = obj.offtime_flash;
            offtime_pause = obj.offtime_pause;
        }


        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "FlashlightConfiguration";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Tested before any field is read, so on failure the object keeps its old values.
            // Example: position 1 in an 8-byte buffer needs 9 bytes and throws.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize().ToString() + " bytes)");
            }

            flashcount = NumberConvert.getUInt16(buffer, position);
            position += 2;
            ontime = NumberConvert.getUInt16(buffer, position);
            position += 2;
            offtime_flash = NumberConvert.getUInt16(buffer, position);
            position += 2;
            offtime_pause = NumberConvert.getUInt16(buffer, position);
            position += 2;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            // Same order as fromBuffer. Swapping any two fields here would silently exchange their
            // values on the other side.
            buffer.AddRange(NumberConvert.toBufferUInt16(flashcount));
            buffer.AddRange(NumberConvert.toBufferUInt16(ontime));
            buffer.AddRange(NumberConvert.toBufferUInt16(offtime_flash));
            buffer.AddRange(NumberConvert.toBufferUInt16(offtime_pause));

            return buffer.ToArray();
        }

        /// <summary>
        /// Value comparison of the four fields. It does not override object.Equals, and a null obj
        /// throws NullReferenceException.
        /// </summary>
        public bool Equals(FlashlightConfiguration obj)
        {
            if (flashcount.Equals(obj.flashcount) &&
                ontime.Equals(obj.ontime) &&
                offtime_flash.Equals(obj.offtime_flash) &&
                offtime_pause.Equals(obj.offtime_pause))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Always throws, so callers that want defaults must set the four fields themselves.
        /// </summary>
        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
