using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveIllumination_1_7_1.communication.messages
{
    public class BootloaderDeviceModeMessage
    {

        /**
        * Constructor for BootloaderDeviceModeMessage.
        */
        public BootloaderDeviceModeMessage()
        {

        }

        /**
        * Constructor for BootloaderDeviceModeMessage,
        * initializes the fields withe the values of a buffer.
        * 
        * @param buffer
        *     buffer which contains the values of the BootloaderDeviceModeMessage.
        */
        public BootloaderDeviceModeMessage(byte[] buffer)
        {
            // Unlike fromBuffer, this constructor requires the buffer to be exactly one byte long.
            if (buffer.Count() != BootloaderDeviceModeMessage.getSize())
            {
                throw new Exception("messagesize(" + BootloaderDeviceModeMessage.getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Count().ToString() + " bytes)");
            }
            this.fromBuffer(buffer, 0);
        }

        /**
        * Constructor for BootloaderDeviceModeMessage,
        * clones the fields from a sourceobject.
        * 
        * @param obj
        *     sourceobject.
        */
        public BootloaderDeviceModeMessage(BootloaderDeviceModeMessage obj)
        {
            this.mode = obj.mode;
        }

        /**
        * return the size of BootloaderDeviceModeMessage.
        * 
        * @return int
        *     size of BootloaderDeviceModeMessage.
        */
        public static int getSize()
        {
            // Both size checks rely on this single-byte size.
            return sizeof(byte);
        }


        /**
        *  mode
        */
        public int mode;

        /**
        * bootloadercommands
        */
        public static byte GETDEVICEMODE = 0x00;
        public static byte START_BOOTLOADER = 0x02;
        public static byte START_APPLICATION = 0x12;

        /**
        * read out the bytes of the buffer and save these in the fields
        * of the BootloaderDeviceModeMessage.
        * 
        * @param position
        *     first byte within the buffer which will be used.
        * @param buffer
        *     buffer which contains the valuesof the BootloaderDeviceModeMessage.
        */
        public void fromBuffer(byte[] buffer, int position)
        {
            // Longer buffers are accepted here, so a message can be read from inside a larger
            // packet. For a 3-byte buffer, position 2 works and position 3 throws.
            if (position + BootloaderDeviceModeMessage.getSize() > buffer.Count())
            {
                throw new Exception("buffersize(" + buffer.Count().ToString() + " bytes) to small for message(" + BootloaderDeviceModeMessage.getSize().ToString() + " bytes)");
            }
            // The mode is held as an int but read from a single byte, so it is always 0 to 255
            // after parsing, and only values in that range fit the one byte written back by
            // getBuffer.
            this.mode = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
            position += sizeof(byte);
        }

        /**
        * transfers the fields of the BootloaderDeviceModeMessage to a buffer.
        * 
        * @return byte[]
        *     buffer filled with the values of the fields of the BootloaderDeviceModeMessage.
        */
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(this.mode));
            return buffer.ToArray();
        }

        /**
        * compares two BootloaderDeviceModeMessage values.
        * True if they are equal.
        * 
        * @return bool
        *     true if the compared objects are equal otherwise false.
        */
        public bool Equals(BootloaderDeviceModeMessage obj)
        {
            // Only mode is compared. This overload does not override object.Equals, so collections
            // still compare these messages by reference.
            if (this.mode.Equals(obj.mode))
            {
                return true;
            }

            return false;
        }
    }
}
