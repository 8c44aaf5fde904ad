/*
 * Wraps one ModeConfiguration together with a version number and a mode index into a single
 * message: two bytes of version, one byte of mode, then the nested configuration's own bytes.
 * Parsing and building hand the nested part to ModeConfiguration.fromBuffer and getBuffer, and
 * parsing advances by ModeConfiguration.SIZE. As a result, SIZE here follows any change to that
 * class.
 */
using System;
using System.Collections.Generic;

using Launcher.Communication;


namespace DriveAssistant_2_0_1.communication.messages
{
    public class ModeConfigurationDataMessage
    {
        /// <summary>
        /// Three header bytes plus the nested payload; the byte-array constructor demands exactly
        /// this length.
        /// </summary>
        public const int SIZE = 2 + 1 + ModeConfiguration.SIZE;

        /// <summary>
        /// These are declared static but not const or readonly, so their byte values can be
        /// reassigned at runtime.
        /// </summary>
        public static byte GETMODE = 21;
        public static byte SETMODE = 22;
        public static byte SAVEMODE = 23;

        public static int VERSION = 2;

        /// <summary>
        /// New messages carry VERSION; fromBuffer overwrites it with the received value without
        /// comparing it to VERSION.
        /// </summary>
        public int version = VERSION;
        public int mode;
        public ModeConfiguration settings = new ModeConfiguration();

        public ModeConfigurationDataMessage() { }

        public ModeConfigurationDataMessage(byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }

        public ModeConfigurationDataMessage(ModeConfigurationDataMessage obj)
        {
            version = obj.version;
            mode = obj.mode;
            // A new ModeConfiguration is built so the copy and the source do not share one
            // settings object.
            this.settings = new ModeConfiguration(obj.settings);
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "ModeConfigurationDataMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            this.version = NumberConvert.getUInt16(buffer, position);
            position += 2;

            this.mode = NumberConvert.getUInt8(buffer, position);
            position += 1;

            // The size check at the top already covers these nested bytes, since SIZE includes
            // ModeConfiguration.SIZE.
            this.settings.fromBuffer(buffer, position);
            position += ModeConfiguration.SIZE;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            // allocate the first bytes for the version
            buffer.AddRange(NumberConvert.toBufferUInt16(this.version));

            // add the mode to the buffer
            buffer.AddRange(NumberConvert.toBufferUInt8(this.mode));

            // add the settings of the mode to the buffer
            buffer.AddRange(this.settings.getBuffer());
            return buffer.ToArray();
        }

        public bool Equals(ModeConfigurationDataMessage obj)
        {
            if (version.Equals(obj.version) && mode.Equals(obj.mode) && settings.Equals(obj.settings))
            {
                return true;
            }
            return false;
        }

        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
