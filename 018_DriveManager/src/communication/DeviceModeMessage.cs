/*
 * Represents a one-byte record holding mode and declares three static byte constants beside it.
 * The array constructor requires exactly one byte, fromBuffer reads that byte at any offset, and
 * getBuffer writes it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Launcher.Communication;

namespace DriveManager.communication
{
    public class DeviceModeMessage
    {
        public const int SIZE = 1;

        public static byte GETDEVICEMODE = 0;
        public static byte START_BOOTLOADER = 2;
        public static byte RESTART_APPLICATION = 18;

        public int mode;

        ///// Message Methoden zum speichern und vergleichen

        public DeviceModeMessage()
        {
        }

        public DeviceModeMessage(byte[] buffer)
        {
            // The length check is exact, so a longer reply payload is rejected here even though
            // fromBuffer alone would accept it.
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");

            fromBuffer(buffer, 0);
        }

        public DeviceModeMessage(DeviceModeMessage obj)
        {
            mode = obj.mode;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "DeviceModeMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");

            mode = NumberConvert.getUInt8(buffer, position); position += 1;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(NumberConvert.toBufferUInt8(mode));

            return buffer.ToArray();
        }

        /// <summary>
        /// Only mode takes part in the comparison; a null argument throws.
        /// </summary>
        public bool Equals(DeviceModeMessage obj)
        {
            if (mode.Equals(obj.mode))
                return true;

            return false;
        }

        /// <summary>
        /// Every call throws, so mode is set only by a constructor, fromBuffer or direct
        /// assignment.
        /// </summary>
        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
