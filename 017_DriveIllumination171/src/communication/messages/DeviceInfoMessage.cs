/*
 * Holds a device's name and description and converts them to and from a fixed 430-byte payload: 30
 * bytes of UTF-8 for the name, then 400 for the description. The byte-array constructor and
 * fromBuffer decode. getBuffer encodes in the same field order. The copy constructor and Equals
 * work on the two strings.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;

namespace DriveIllumination_1_7_1.communication.messages
{
    public class DeviceInfoMessage : IMessageData
    {
        public const int SIZE = 430; // 30 name + 400 description
        /// <summary>
        /// These request codes are associated with this message, but getBuffer does not write them
        /// into the 430-byte payload.
        /// </summary>
        public static byte GET_DEVICEINFO = 60;
        public static byte SET_DEVICEINFO = 61;

        public string name = "";
        public string description = "";

        public DeviceInfoMessage()
        {
        }

        public DeviceInfoMessage(Byte[] buffer)
        {
            // Unlike fromBuffer, this constructor demands an exact length, so a 431-byte array is
            // rejected even though fromBuffer on its own would accept it.
            if (buffer.Length != getSize())
            {
                throw new System.Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }

        public DeviceInfoMessage(DeviceInfoMessage obj)
        {
            this.name = obj.name;
            this.description = obj.description;
        }

        // INTERFACE IMPLEMENTATIONS *********************

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "DeviceInfoMessage";
        }

        public void fromBuffer(Byte[] buffer, int position)
        {
            // A larger buffer is allowed as long as the 430 bytes starting at position fit. For
            // example, position 10 in a 440-byte buffer passes because 10 + 430 = 440.
            if (position + getSize() > buffer.Length)
            {
                throw new System.Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            this.name = NumberConvert.getStringUTF8(buffer, position, 30);
            position += 30;
            this.description = NumberConvert.getStringUTF8(buffer, position, 400);
            position += 400;
        }

        public Byte[] getBuffer()
        {
            //save everything in a buffer
            List<Byte> bytelist = new List<Byte>();

            // The result equals SIZE only if toBufferStringUTF8 returns exactly the requested 30
            // and 400 bytes.
            bytelist.AddRange(NumberConvert.toBufferStringUTF8(name, 30));
            bytelist.AddRange(NumberConvert.toBufferStringUTF8(description, 400));

            return bytelist.ToArray();
        }

        public Boolean Equals(DeviceInfoMessage obj)
        {
            if (this.name.Equals(obj.name))
                if (this.description.Equals(obj.description))
                    return true;
            return false;
        }

        public void setDefaultValues()
        {
            throw new System.Exception("No default values available for this message");
        }
    }
}
