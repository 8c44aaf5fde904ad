/*
 * Packs a 32-bit motor_pulses_sec and a 16-bit voltage_drive into six bytes and back, with
 * INJECTRPMDATA as its byte code. The 32-bit field comes first, so voltage_drive starts four bytes
 * in, and getBuffer writes them in that same order.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class InjectRPMMessage
    {
        /// <summary>
        /// 4 bytes motor_pulses_sec + 2 bytes voltage_drive = 6.
        /// </summary>
        public const int SIZE = 6;

        public static byte INJECTRPMDATA = 0xF1;

        /// <summary>
        /// Declared long but read with getInt32 and written with toBufferInt32, so on the wire it
        /// is a signed four-byte value.
        /// </summary>
        public long motor_pulses_sec;
        public int voltage_drive;

        public InjectRPMMessage()
        {
        }

        public InjectRPMMessage(byte[] buffer)
        {
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            fromBuffer(buffer,0);
        }

        public InjectRPMMessage(InjectRPMMessage obj)
        {
            motor_pulses_sec = obj.motor_pulses_sec;
            voltage_drive = obj.voltage_drive;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "InjectRPMMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            motor_pulses_sec = Launcher.Communication.NumberConvert.getInt32(buffer, position);
            position += 4;
            // voltage_drive occupies position + 4 and position + 5, the last two of the six bytes.
            voltage_drive = Launcher.Communication.NumberConvert.getUInt16(buffer, position);
            position += 2;

        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt32(motor_pulses_sec));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt16(voltage_drive));

            return buffer.ToArray();
        }

        public bool Equals(InjectRPMMessage obj)
        {
            if (motor_pulses_sec.Equals(obj.motor_pulses_sec) &&
                voltage_drive.Equals(obj.voltage_drive))
            { return true; }
            return false;
        }


        /// <summary>
        /// Always throws; there are no preset values for injected data.
        /// </summary>
        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
