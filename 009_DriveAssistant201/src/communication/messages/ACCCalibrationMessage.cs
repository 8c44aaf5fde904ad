/*
 * Models a message with an empty payload. The static code 35 identifies it and SIZE is 0.
 * getBuffer returns an empty array, and fromBuffer reads nothing and only checks bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class ACCCalibrationMessage
    {
        public static byte ACC_CALIBRATE = 35;

        public const int SIZE = 0;

        public ACCCalibrationMessage()
        {

        }

        public ACCCalibrationMessage(byte[] buffer)
        {
            // Only a zero-length buffer passes; a buffer with any bytes in it throws.
            if ( buffer.Length != this.getSize() )
            {
                throw (new Exception("messagesize(" + this.getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)"));
            }
            this.fromBuffer(buffer, 0);
        }

        public ACCCalibrationMessage(ACCCalibrationMessage obj)
        {
        }

        public int getSize()
        {
            return SIZE;
        }

        public String getName()
        {
            return "ACCCalibrationMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // With SIZE 0 this passes for any position up to buffer.Length, for example position 4
            // on a 4-byte buffer, and throws only beyond that.
            if (position + this.getSize() > buffer.Length)
            {
                throw (new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + this.getSize().ToString() + " bytes)"));
            }

        }

        public byte[] getBuffer()
        {
            List<Byte> buffer = new List<Byte>();

            return buffer.ToArray();
        }

        public Boolean Equals(ACCCalibrationMessage obj)
        {
            // There are no fields to compare, so every call returns true, even with a null
            // argument.
            return true;
        }

        public void setDefaultValues()
        {
            throw(new Exception("No default values available for this message"));
        }
    }
}
