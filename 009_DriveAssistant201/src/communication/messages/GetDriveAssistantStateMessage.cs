/*
 * Wraps one unsigned byte, id, as a one-byte message body, with GETDASTATE held as its byte code.
 * It follows the same pattern as its neighbours: an exact-length array constructor, a
 * bounds-checked fromBuffer, a getBuffer that writes the same single byte, and a field-by-field
 * Equals.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class GetDriveAssistantStateMessage
    {
        public const int SIZE = 1;

        public static byte GETDASTATE = 250;

        public int id;

        public GetDriveAssistantStateMessage()
        {
        }

        /// <summary>
        /// Any buffer other than exactly one byte, including an empty one, throws before parsing.
        /// </summary>
        public GetDriveAssistantStateMessage(byte[] buffer)
        {
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            fromBuffer(buffer,0);
        }

        public GetDriveAssistantStateMessage(GetDriveAssistantStateMessage obj)
        {
            id = obj.id;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "GetDriveAssistantStateMessage";
        }

        /// <summary>
        /// Throws once position reaches the end, e.g. position 1 in a one-byte buffer, since 1 + 1
        /// &gt; 1.
        /// </summary>
        public void fromBuffer(byte[] buffer, int position)
        {
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            id = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
            position += 1;

        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(id));

            return buffer.ToArray();
        }

        public bool Equals(GetDriveAssistantStateMessage obj)
        {
            if (id.Equals(obj.id))
            { return true; }
            return false;
        }


        /// <summary>
        /// Always throws; there are no preset values for this message.
        /// </summary>
        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
