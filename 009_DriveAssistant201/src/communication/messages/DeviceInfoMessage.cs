/*
 * Carries two fixed-width UTF-8 text fields, a 30-byte name and a 400-byte description, and
 * converts them to and from a 430-byte block. fromBuffer reads the fields back to back at fixed
 * widths and getBuffer writes them with the same widths, so the block size does not depend on the
 * text length. GET_DEVICEINFO and SET_DEVICEINFO are byte codes kept with the layout.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class DeviceInfoMessage
    {
        /// <summary>
        /// 30 bytes for name plus 400 bytes for description = 430.
        /// </summary>
        public const int SIZE = 430;

        public static byte GET_DEVICEINFO = 60;
        public static byte SET_DEVICEINFO = 61;

        /// <summary>
        /// Starts as an empty string rather than null, so Equals can call name.Equals on a freshly
        /// built instance.
        /// </summary>
        public String name = "";
        public String description = "";

        public DeviceInfoMessage()
        {
        }

        public DeviceInfoMessage(byte[] buffer)
        {
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            fromBuffer(buffer,0);
        }

        public DeviceInfoMessage(DeviceInfoMessage obj)
        {
            // Strings are immutable, so sharing the references with obj still leaves the two
            // instances independent.
            name = obj.name;
            description = obj.description;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "DeviceInfoMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            name = Launcher.Communication.NumberConvert.getStringUTF8(buffer, position, 30);
            position += 30;
            // description starts at position + 30, directly after the name area.
            description = Launcher.Communication.NumberConvert.getStringUTF8(buffer, position, 400);
            position += 400;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferStringUTF8(name,30));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferStringUTF8(description,400));

            return buffer.ToArray();
        }

        public bool Equals(DeviceInfoMessage obj)
        {
            if (name.Equals(obj.name) &&
                description.Equals(obj.description))
            { return true; }
            return false;
        }

        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
