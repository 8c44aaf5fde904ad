/*
 * Defines two mode messages that share a header of a two-byte version and a one-byte mode number.
 * ModeConfigurationMessage carries only that 3-byte header. ModeConfigurationDataMessage appends a
 * full ModeConfiguration for 340 bytes in total, and hands that part of reading, writing, copying
 * and comparing to it. Neither message supplies defaults: both setDefaultValues methods throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
    public class ModeConfigurationMessage : IMessageData
    {
        /// <summary>
        /// Two bytes of version plus one byte of mode.
        /// </summary>
        public const int SIZE = 2 + 1;
        /// <summary>
        /// 0x15 is 21, the same value as ModeConfigurationDataMessage.GETMODE.
        /// </summary>
        public static byte GETMODE = 0x15;
        public static int VERSION = 2;

        /// <summary>
        /// VERSION is a static field, not a const, and each instance copies it when it is created,
        /// so changing VERSION affects only instances made afterwards; fromBuffer replaces version
        /// with whatever the buffer holds.
        /// </summary>
        public int version = VERSION;
        public int mode;

        public ModeConfigurationMessage()
        {
        }

        public ModeConfigurationMessage(byte[] buffer)
        {
            if (buffer.Length != getSize()) throw new Exception("messagesize(" + getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)");
            fromBuffer(buffer, 0);
        }

        public ModeConfigurationMessage(ModeConfigurationMessage obj)
        {
            version = obj.version;
            mode = obj.mode;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "ModeConfigurationMessage";
        }

        public void fromBuffer(Byte[] buffer, int position)
        {
            if ((position + getSize()) > buffer.Length) throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize().ToString() + " bytes)");

            // Relative to position, version occupies bytes 0 and 1 and mode byte 2.
            version = NumberConvert.getUInt16(buffer, position); position += 2;
            mode = NumberConvert.getUInt8(buffer, position); position ++;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            buffer.AddRange(NumberConvert.toBufferUInt16(version));
            buffer.AddRange(NumberConvert.toBufferUInt8(mode));

            return buffer.ToArray();
        }

        public bool Equals(ModeConfigurationMessage obj)
        {
            if ((version.Equals(obj.version) == true) && (mode.Equals(obj.mode)))
            {
                return true;
            }
            return false;
        }


        public void setDefaultValues()
        {
            // Always throws; this message has no default state, so it must be filled from a buffer
            // or set field by field.
            throw new Exception("No default values available for this message");
        }
    }

    public class ModeConfigurationDataMessage : IMessageData
    {
        /// <summary>
        /// 2 + 1 + 337 = 340 bytes: the same header as ModeConfigurationMessage followed by the
        /// settings block.
        /// </summary>
        public const int SIZE = 2 + 1 + ModeConfiguration.SIZE;
        /// <summary>
        /// Three consecutive command values: 21, 22 and 23.
        /// </summary>
        public static byte GETMODE = 21;
        public static byte SETMODE = 22;
        public static byte SAVEMODE = 23;

        public static int VERSION = 2;
        public int version = VERSION;
        public int mode;
        public ModeConfiguration settings = new ModeConfiguration();

        public ModeConfigurationDataMessage()
        {
        }

        public ModeConfigurationDataMessage(byte[] buffer)
        {
            if (buffer.Length != getSize()) throw new Exception("messagesize(" + getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)");
            fromBuffer(buffer, 0);
        }

        public ModeConfigurationDataMessage(ModeConfigurationDataMessage obj)
        {
            version = obj.version;
            mode = obj.mode;
            // settings gets a new ModeConfiguration built by its copy constructor, so the two
            // messages do not share settings or its LED array.
            settings = new ModeConfiguration(obj.settings);
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "ModeConfigurationDataMessage";
        }

        public void fromBuffer(Byte[] buffer, int position)
        {
            if ((position + getSize()) > buffer.Length) throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize().ToString() + " bytes)");

            version = NumberConvert.getUInt16(buffer, position); position += 2;
            mode = NumberConvert.getUInt8(buffer, position); position++;
            // settings is read at position + 3. ModeConfiguration.fromBuffer does not advance this
            // local position, which is why it is moved by SIZE explicitly.
            settings.fromBuffer(buffer, position); position += ModeConfiguration.SIZE;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();

            buffer.AddRange(NumberConvert.toBufferUInt16(version));
            buffer.AddRange(NumberConvert.toBufferUInt8(mode));
            buffer.AddRange(settings.getBuffer());

            return buffer.ToArray();
        }

        /// <summary>
        /// Checks the header fields first, so settings is compared only when version and mode
        /// already match. Like ModeConfiguration.Equals, this is an overload rather than an
        /// Object.Equals override, and a null obj throws.
        /// </summary>
        public bool Equals(ModeConfigurationDataMessage obj)
        {
            if ((version.Equals(obj.version) == true)
                && (mode.Equals(obj.mode))
                && (settings.Equals(obj.settings)))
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
