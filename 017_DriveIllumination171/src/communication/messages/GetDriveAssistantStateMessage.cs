/*
 * Defines three fixed-layout messages around a drive assistant's state: a 1-byte request carrying
 * an id, a 3-byte request carrying an id plus a drive voltage, and a 35-byte state record. Each
 * class decodes with fromBuffer, which reads fields in order while advancing a local position.
 * getBuffer encodes by appending the same fields, in the same order and width, to a list. The
 * byte-array constructors require an exact length, while fromBuffer accepts any buffer that still
 * has SIZE bytes after position. Copy constructors duplicate every field and Equals compares them
 * one by one.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;

namespace DriveIllumination_1_7_1.communication.messages
{
    /// <summary>
    /// The whole payload of this request message is the single id byte.
    /// </summary>
    public class GetDriveAssistantStateMessage : IMessageData
    {
        public const int SIZE = 1;

        /// <summary>
        /// This byte code is associated with the request. It is a static value and is not part of
        /// the one-byte payload.
        /// </summary>
        public static byte GETDASTATE = 250;

        /// <summary>
        /// The id is held as an int but sent as one byte, so only 0 to 255 round-trips.
        /// </summary>
        public int id;


        public GetDriveAssistantStateMessage()
        {
        }

        public GetDriveAssistantStateMessage(Byte[] buffer)
        {
            // The length check is exact: a 2-byte array throws here, while fromBuffer(buffer, 0)
            // on the same array would read just its first byte.
            if (buffer.Length != getSize())
            {
                throw new System.Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }

        public GetDriveAssistantStateMessage(GetDriveAssistantStateMessage obj)
        {
            this.id = obj.id;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "GetDriveAssistantStateMessage";
        }

        public void fromBuffer(Byte[] buffer, int position)
        {
            if (position + getSize() > buffer.Length)
            {
                throw new System.Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }
            id = NumberConvert.getUInt8(buffer, position);
            position += 1;
        }

        public Byte[] getBuffer()
        {
            //save everything in a buffer
            List<Byte> bytelist = new List<Byte>();
            bytelist.AddRange(NumberConvert.toBufferUInt8(id));

            return bytelist.ToArray();
        }

        public Boolean Equals(GetDriveAssistantStateMessage obj)
        {
            
            // The messages are equal exactly when the ids match. A null obj throws because its
            // field is read.
            if (this.id.Equals(obj.id))
                return true;
            return false;
        }

        public void setDefaultValues()
        {
            // This always throws, because this message defines no default id.
            throw new System.Exception("No default values available for this message");
        }
    }

    /// <summary>
    /// Starts with the same id byte as the plain request, followed by a 16-bit voltage_drive, for 3
    /// bytes in all. Unlike the plain request, it declares no static code of its own.
    /// </summary>
    public class GetDriveAssistantStateMessageInjectDriveVoltage : IMessageData
    {
        public const int SIZE = 3;

        public int id;
        /// <summary>
        /// This value is written with toBufferUInt16, so only values from 0 to 65535 round-trip.
        /// </summary>
        public int voltage_drive;


        public GetDriveAssistantStateMessageInjectDriveVoltage()
        {
        }

        public GetDriveAssistantStateMessageInjectDriveVoltage(Byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new System.Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }

        public GetDriveAssistantStateMessageInjectDriveVoltage(GetDriveAssistantStateMessageInjectDriveVoltage obj)
        {
            this.id = obj.id;
            this.voltage_drive = obj.voltage_drive;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "GetDriveAssistantStateMessageInjectDriveVoltage";
        }

        public void fromBuffer(Byte[] buffer, int position)
        {
            // Only the window after position is checked, not the whole buffer. With position 4, a
            // 7-byte buffer is just enough, since 4 + 3 = 7.
            if (position + getSize() > buffer.Length)
            {
                throw new System.Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }
            // Relative to position, id sits at offset 0 and voltage_drive at offsets 1 and 2.
            id = NumberConvert.getUInt8(buffer, position);
            position += 1;
            voltage_drive = NumberConvert.getUInt16(buffer, position);
            position += 2;
        }

        public Byte[] getBuffer()
        {
            //save everything in a buffer
            List<Byte> bytelist = new List<Byte>();
            bytelist.AddRange(NumberConvert.toBufferUInt8(id));
            bytelist.AddRange(NumberConvert.toBufferUInt16(voltage_drive));

            return bytelist.ToArray();
        }

        public Boolean Equals(GetDriveAssistantStateMessageInjectDriveVoltage obj)
        {
            
            if (this.id.Equals(obj.id))
                if (this.voltage_drive.Equals(obj.voltage_drive))
                    return true;
            return false;
        }

        public void setDefaultValues()
        {
            throw new System.Exception("No default values available for this message");
        }
    }

    /// <summary>
    /// A 35-byte state record: id and mode, the drive voltage, a signed motor rpm and two angles,
    /// an alarm byte, a 32-bit logic_switch word, six radio-input channels and four radio-output
    /// channels.
    /// </summary>
    public class DriveAssistantStateMessage1 : IMessageData
    {
        /// <summary>
        /// The size is the sum of the widths: 1 + 1 + 2 + 2 + 2 + 2 + 1 + 4 = 15 for the leading
        /// values, plus 6 × 2 = 12 for the inputs and 4 × 2 = 8 for the outputs, giving 35.
        /// </summary>
        public const int SIZE = 35;


        public int id;
        public int mode;

        public int voltage_drive;
        public int motor_rpm_processed;
        public int angle_rise;
        public int angle_inclination;
        public int alarm;
        /// <summary>
        /// An Int64 holds the whole unsigned 32-bit range that getUInt32 reads, which an int could
        /// not hold above 2147483647.
        /// </summary>
        public Int64 logic_switch;





        //radio control in
        public int rcin_throttle;
        /// <summary>
        /// All six radio-input channels, including rcin_mode and rcin_gain, are read and written as
        /// signed 16-bit values, giving a range of -32768 to 32767. They occupy offsets 15 to 26.
        /// </summary>
        public int rcin_throttle_processed;
        public int rcin_stear;
        public int rcin_stear_processed;
        public int rcin_mode;
        public int rcin_gain;


        //radio control out
        public int rcout_throttle;
        /// <summary>
        /// The four output channels use the same signed 16-bit encoding as the inputs and follow
        /// them directly at offsets 27 to 34.
        /// </summary>
        public int rcout_throttle_processed;
        public int rcout_stear;
        public int rcout_stear_processed;


        public DriveAssistantStateMessage1()
        {
        }

        public DriveAssistantStateMessage1(Byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new System.Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }

        /// <summary>
        /// This is a field-by-field copy. Any field added to the class must also be added here and
        /// in fromBuffer, getBuffer and Equals, or copies and comparisons will silently leave it
        /// out.
        /// </summary>
        public DriveAssistantStateMessage1(DriveAssistantStateMessage1 obj)
        {
            this.id = obj.id;
            this.mode = obj.mode;

            this.voltage_drive = obj.voltage_drive;
            this.motor_rpm_processed = obj.motor_rpm_processed;
            this.angle_rise = obj.angle_rise;
            this.angle_inclination = obj.angle_inclination;
            this.alarm = obj.alarm;
            this.logic_switch = obj.logic_switch;

            this.rcin_throttle = obj.rcin_throttle;
            this.rcin_throttle_processed = obj.rcin_throttle_processed;
            this.rcin_stear = obj.rcin_stear;
            this.rcin_stear_processed = obj.rcin_stear_processed;
            this.rcin_mode = obj.rcin_mode;
            this.rcin_gain = obj.rcin_gain;

            this.rcout_throttle = obj.rcout_throttle;
            this.rcout_throttle_processed = obj.rcout_throttle_processed;
            this.rcout_stear = obj.rcout_stear;
            this.rcout_stear_processed = obj.rcout_stear_processed;
        }


        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "DriveAssistantStateMessage1";
        }

        public void fromBuffer(Byte[] buffer, int position)
        {
            if (position + getSize() > buffer.Length)
            {
                throw new System.Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }
            // Offsets relative to position are: id 0, mode 1, voltage_drive 2 to 3,
            // motor_rpm_processed 4 to 5, angle_rise 6 to 7, angle_inclination 8 to 9, alarm 10,
            // logic_switch 11 to 14, then the radio channels from 15 onward.
            id = NumberConvert.getUInt8(buffer, position);
            position += 1;
            mode = NumberConvert.getUInt8(buffer, position);
            position += 1;

            voltage_drive = NumberConvert.getUInt16(buffer, position);
            position += 2;

            // Unlike voltage_drive, the rpm and both angles are read as signed values, so negative
            // readings decode as negative numbers.
            motor_rpm_processed = NumberConvert.getInt16(buffer, position);
            position += 2;
            angle_rise = NumberConvert.getInt16(buffer, position);
            position += 2;
            angle_inclination = NumberConvert.getInt16(buffer, position);
            position += 2;


            alarm = NumberConvert.getUInt8(buffer, position);
            position += 1;
            logic_switch = NumberConvert.getUInt32(buffer, position);
            position += 4;

            rcin_throttle = NumberConvert.getInt16(buffer, position);
            position += 2;
            rcin_throttle_processed = NumberConvert.getInt16(buffer, position);
            position += 2;
            rcin_stear = NumberConvert.getInt16(buffer, position);
            position += 2;
            rcin_stear_processed = NumberConvert.getInt16(buffer, position);
            position += 2;
            rcin_mode = NumberConvert.getInt16(buffer, position);
            position += 2;
            rcin_gain = NumberConvert.getInt16(buffer, position);
            position += 2;

            rcout_throttle = NumberConvert.getInt16(buffer, position);
            position += 2;
            rcout_throttle_processed = NumberConvert.getInt16(buffer, position);
            position += 2;
            rcout_stear = NumberConvert.getInt16(buffer, position);
            position += 2;
            rcout_stear_processed = NumberConvert.getInt16(buffer, position);
            position += 2;
        }

        public Byte[] getBuffer()
        {
            //save everything in a buffer
            List<Byte> bytelist = new List<Byte>();
            bytelist.AddRange(NumberConvert.toBufferUInt8(id));
            bytelist.AddRange(NumberConvert.toBufferUInt8(mode));

            bytelist.AddRange(NumberConvert.toBufferUInt16(voltage_drive));
            bytelist.AddRange(NumberConvert.toBufferInt16(motor_rpm_processed));
            bytelist.AddRange(NumberConvert.toBufferInt16(angle_rise));
            bytelist.AddRange(NumberConvert.toBufferInt16(angle_inclination));
            
            bytelist.AddRange(NumberConvert.toBufferUInt8(alarm));
            // The Int64 logic_switch is passed to toBufferUInt32, whose output must be 4 bytes for
            // the total to equal SIZE and for fromBuffer to read the channels at the right
            // offsets.
            bytelist.AddRange(NumberConvert.toBufferUInt32(logic_switch));

            bytelist.AddRange(NumberConvert.toBufferInt16(rcin_throttle));
            bytelist.AddRange(NumberConvert.toBufferInt16(rcin_throttle_processed));
            bytelist.AddRange(NumberConvert.toBufferInt16(rcin_stear));
            bytelist.AddRange(NumberConvert.toBufferInt16(rcin_stear_processed));
            bytelist.AddRange(NumberConvert.toBufferInt16(rcin_mode));
            bytelist.AddRange(NumberConvert.toBufferInt16(rcin_gain));

            bytelist.AddRange(NumberConvert.toBufferInt16(rcout_throttle));
            bytelist.AddRange(NumberConvert.toBufferInt16(rcout_throttle_processed));
            bytelist.AddRange(NumberConvert.toBufferInt16(rcout_stear));
            bytelist.AddRange(NumberConvert.toBufferInt16(rcout_stear_processed));

            return bytelist.ToArray();
        }

        public Boolean Equals(DriveAssistantStateMessage1 obj)
        {
            // The comparison runs in wire order and stops at the first differing field. All
            // eighteen fields must match for it to return true.
            if (this.id.Equals(obj.id))
                if (this.mode.Equals(obj.mode))
                    if (this.voltage_drive.Equals(obj.voltage_drive))
                        if (this.motor_rpm_processed.Equals(obj.motor_rpm_processed))
                            if (this.angle_rise.Equals(obj.angle_rise))
                                if (this.angle_inclination.Equals(obj.angle_inclination))
                                    if (this.alarm.Equals(obj.alarm))
                                        if (this.logic_switch.Equals(obj.logic_switch))
                                            if (this.rcin_throttle.Equals(obj.rcin_throttle))
                                                if (this.rcin_throttle_processed.Equals(obj.rcin_throttle_processed))
                                                    if (this.rcin_stear.Equals(obj.rcin_stear))
                                                        if (this.rcin_stear_processed.Equals(obj.rcin_stear_processed))
                                                            if (this.rcin_mode.Equals(obj.rcin_mode))
                                                                if (this.rcin_gain.Equals(obj.rcin_gain))
                                                                    if (this.rcout_throttle.Equals(obj.rcout_throttle))
                                                                        if (this.rcout_throttle_processed.Equals(obj.rcout_throttle_processed))
                                                                            if (this.rcout_stear.Equals(obj.rcout_stear))
                                                                                if (this.rcout_stear_processed.Equals(obj.rcout_stear_processed))
                                                                                    return true;
            return false;
        }

        public void setDefaultValues()
        {
            // This always throws, like the other messages here, because a state record has no
            // default values.
            throw new System.Exception("No default values available for this message");
        }
    }
}
