/*
 * Represents a message with no payload: its size is zero, getBuffer returns an empty array and
 * Equals reports every instance as equal. The buffer constructor accepts only an empty array, and
 * fromBuffer reads nothing and only checks the offset.
 */
using Launcher.Communication;
using System;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class ACCCalibrationMessage
    {
        public static Byte ACC_CALIBRATE = 0x23;

        public const int SIZE = 0;



        public ACCCalibrationMessage()
        {
        }
        public ACCCalibrationMessage(byte[] buffer)
        {
            // Only an empty array matches the zero size here; any other length throws before
            // fromBuffer is called.
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }
        public ACCCalibrationMessage(ACCCalibrationMessage obj)
        {
        }
        public int getSize()
        {
            return SIZE;
        }
        public string getName()
        {
            return "ACCCalibrationMessage";
        }
        public void fromBuffer(byte[] buffer,int position)
        {
            // With a size of 0 this throws only when position lies past the end, e.g. position 5
            // on a 4-byte array.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }
        }
        public byte[] getBuffer()
        {
            System.Collections.Generic.List<byte> buffer = new System.Collections.Generic.List<byte>();

            return buffer.ToArray();
        }
        public bool Equals(ACCCalibrationMessage obj)
        {
                // There are no fields to compare, so any two instances count as equal.
                return true;
        }
        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
   }
}
