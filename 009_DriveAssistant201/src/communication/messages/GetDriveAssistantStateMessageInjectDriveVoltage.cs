/*
 * Packs an id byte and an unsigned 16-bit voltage_drive into three bytes and back. Its first byte
 * has the same width and reader as the id in GetDriveAssistantStateMessage, with voltage_drive
 * appended after it. It declares no byte code constant of its own.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class GetDriveAssistantStateMessageInjectDriveVoltage
    {
        /// <summary>
        /// 1 byte id + 2 bytes voltage_drive = 3.
        /// </summary>
        public const int SIZE = 3;

        public int id;
        public int voltage_drive;

        public GetDriveAssistantStateMessageInjectDriveVoltage()
        {
        }

        public GetDriveAssistantStateMessageInjectDriveVoltage(byte[] buffer)
        {
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            fromBuffer(buffer,0);
        }

        /// <summary>
        /// Both fields are ints, so copying them gives a fully separate instance.
        /// </summary>
        public GetDriveAssistantStateMessageInjectDriveVoltage(GetDriveAssistantStateMessageInjectDriveVoltage obj)
        {
            id = obj.id;
            voltage_drive = obj.voltage_drive;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "GetDriveAssistantStateMessageInjectDriveVoltage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            id = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
            position += 1;
            // voltage_drive starts at position + 1 and takes the last two of the three bytes.
            voltage_drive = Launcher.Communication.NumberConvert.getUInt16(buffer, position);
            position += 2;

        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(id));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt16(voltage_drive));

            return buffer.ToArray();
        }

        public bool Equals(GetDriveAssistantStateMessageInjectDriveVoltage obj)
        {
            // Both id and voltage_drive must match for true.
            if (id.Equals(obj.id) &&
                voltage_drive.Equals(obj.voltage_drive))
            { return true; }
            return false;
        }


        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
