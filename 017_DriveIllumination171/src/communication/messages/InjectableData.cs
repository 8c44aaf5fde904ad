/*
 * Defines two messages carrying values supplied by the application. InjectRPMMessage holds a motor
 * rpm as a signed 32-bit value in 4 bytes. InjectRXDataMessage holds a checktime byte plus four
 * unsigned 16-bit radio values in 9 bytes. Both follow the same pattern: an exact-length buffer
 * constructor, an offset-checked fromBuffer, a list-based getBuffer in the same field order, a
 * field copy, and a field-by-field Equals.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;

namespace DriveIllumination_1_7_1.communication.messages
{
    public class InjectRPMMessage : IMessageData
    {
        //request the massage containing rpm data. in this message this data can be injected by the application layer
        public const int SIZE = 4;

        /// <summary>
        /// This byte code is associated with the message and is separate from the 4-byte payload.
        /// </summary>
        public static byte INJECTRPMDATA = 241;


        /// <summary>
        /// The field is declared long but is read with getInt32 and written with toBufferInt32, so
        /// only the signed 32-bit range round-trips.
        /// </summary>
        public long motor_rpm;


        public InjectRPMMessage()
        {
        }

        public InjectRPMMessage(Byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new System.Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }

        public InjectRPMMessage(InjectRPMMessage obj)
        {
            this.motor_rpm = obj.motor_rpm;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "InjectRPMMessage";
        }

        public void fromBuffer(Byte[] buffer, int position)
        {
            if (position + getSize() > buffer.Length)
            {
                throw new System.Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }
            // The whole payload is this one value, at offset 0 from position.
            this.motor_rpm = NumberConvert.getInt32(buffer, position);
            position += 4;
        }

        public Byte[] getBuffer()
        {
            //save everything in a buffer
            List<Byte> bytelist = new List<Byte>();
            bytelist.AddRange(NumberConvert.toBufferInt32(motor_rpm));

            return bytelist.ToArray();
        }

        public Boolean Equals(InjectRPMMessage obj)
        {
            if (this.motor_rpm.Equals(obj.motor_rpm))
                return true;
            return false;
        }

        public void setDefaultValues()
        {
            throw new System.Exception("No default values available for this message");
        }
    }

    public class InjectRXDataMessage : IMessageData
    {
        /// <summary>
        /// The size is 1 byte for checktime plus 4 × 2 bytes for throttle, stear, mode and gain.
        /// </summary>
        public const int SIZE = 9;

        public static byte INJECTRXDATA = 240;

        /// <summary>
        /// checktime is a single byte on the wire, so only 0 to 255 round-trips.
        /// </summary>
        public int checktime;
        public int throttle;
        public int stear;
        public int mode;
        public int gain;


        public InjectRXDataMessage()
        {
        }

        public InjectRXDataMessage(Byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new System.Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }

        public InjectRXDataMessage(InjectRXDataMessage obj)
        {
            this.checktime = obj.checktime;
            this.throttle = obj.throttle;
            this.stear = obj.stear;
            this.mode = obj.mode;
            this.gain = obj.gain;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "InjectRXDataMessage";
        }

        public void fromBuffer(Byte[] buffer, int position)
        {
            if (position + getSize() > buffer.Length)
            {
                throw new System.Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }
            checktime = NumberConvert.getUInt8(buffer, position);
            position += 1;
            // Unlike the radio fields in DriveAssistantStateMessage1, these are read as unsigned
            // 16-bit values, so they decode as 0 to 65535 and never as negative numbers.
            throttle = NumberConvert.getUInt16(buffer, position);
            position += 2;
            stear = NumberConvert.getUInt16(buffer, position);
            position += 2;
            mode = NumberConvert.getUInt16(buffer, position);
            position += 2;
            gain = NumberConvert.getUInt16(buffer, position);
            position += 2;
        }

        public Byte[] getBuffer()
        {
            //save everything in a buffer
            List<Byte> bytelist = new List<Byte>();
            // The write order must mirror fromBuffer: checktime at offset 0, then throttle at 1 to
            // 2, stear at 3 to 4, mode at 5 to 6 and gain at 7 to 8.
            bytelist.AddRange(NumberConvert.toBufferUInt8(checktime));
            bytelist.AddRange(NumberConvert.toBufferUInt16(throttle));
            bytelist.AddRange(NumberConvert.toBufferUInt16(stear));
            bytelist.AddRange(NumberConvert.toBufferUInt16(mode));
            bytelist.AddRange(NumberConvert.toBufferUInt16(gain));

            return bytelist.ToArray();
        }

        public Boolean Equals(InjectRXDataMessage obj)
        {
            // All five fields must match for a true result; the first mismatch returns false.
            if (this.checktime.Equals(obj.checktime))
                if (this.throttle.Equals(obj.throttle))
                    if (this.stear.Equals(obj.stear))
                        if (this.mode.Equals(obj.mode))
                            if (this.gain.Equals(obj.gain))
                                return true;
            return false;
        }

        public void setDefaultValues()
        {
            // This always throws; a new instance simply starts with every field at 0.
            throw new System.Exception("No default values available for this message");
        }
    }
}
