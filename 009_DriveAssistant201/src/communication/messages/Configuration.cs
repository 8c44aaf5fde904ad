/*
 * Holds a configuration message made of a 2-byte version, a system part and three mode parts, and
 * turns it into bytes and back. fromBuffer reads the parts in a fixed order at advancing offsets,
 * and getBuffer writes them in that same order. Both methods must keep the same order, or a round
 * trip will mix up the mode parts. The copy constructor and Equals go through the same five
 * fields, so a new field has to be added to every method here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class Configuration
    {
      /// <summary>
      /// 2 + 297 + 3 * 67 = 500 bytes, following the sizes of the parts.
      /// </summary>
      public const int SIZE = 2 + SystemConfiguration.SIZE + 3 * ModeConfiguration.SIZE;
      /// <summary>
      /// VERSION is static but not readonly, so each new instance takes whatever value it holds at
      /// the time it is built.
      /// </summary>
      public static int VERSION = 2;
/// <summary>
/// fromBuffer overwrites this with the value read from the buffer, so a parsed message keeps the
/// version it was sent with, not VERSION.
/// </summary>
public int version = VERSION;
public SystemConfiguration system = new SystemConfiguration();
public ModeConfiguration mode1 = new ModeConfiguration();
public ModeConfiguration mode2 = new ModeConfiguration();
public ModeConfiguration mode3 = new ModeConfiguration();

        public Configuration()
        {}

        /// <summary>
        /// Accepts only a buffer of exactly SIZE (500) bytes. Any other length throws before parsing.
        /// </summary>
        public Configuration(byte[] buffer)
        {
if (buffer.Length != getSize()) {
          throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
        }

        fromBuffer(buffer, 0);
        }

        /// <summary>
        /// Each part is rebuilt through its own copy constructor instead of being shared by
        /// reference with obj.
        /// </summary>
        public Configuration(Configuration obj)
        {
version = obj.version;
system = new SystemConfiguration(obj.system);
mode1 = new ModeConfiguration(obj.mode1);
mode2 = new ModeConfiguration(obj.mode2);
mode3 = new ModeConfiguration(obj.mode3);
        }

        public int getSize()
        {
            return SIZE;
        }

        public String getName()
        {
            return "Configuration";
        }

        /// <summary>
        /// The buffer may be longer than the message. Reading starts at position and takes 500
        /// bytes.
        /// </summary>
        public void fromBuffer(byte[] buffer, int position)
        {
// The check passes when the message fits after position. For example, position 10 needs a buffer
// of at least 510 bytes.
if ((position + getSize()) > buffer.Length) {
          throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
        }

// The version is read as an unsigned 16-bit value, which matches the 2 bytes that getBuffer writes
// for it.
version = Launcher.Communication.NumberConvert.getUInt16(buffer, position);
          position += 2;
system.fromBuffer(buffer, position);
          // The system part takes SystemConfiguration.SIZE bytes on the wire.
          position += SystemConfiguration.SIZE;
mode1.fromBuffer(buffer, position);
          position += ModeConfiguration.SIZE;
mode2.fromBuffer(buffer, position);
          position += ModeConfiguration.SIZE;
mode3.fromBuffer(buffer, position);
          position += ModeConfiguration.SIZE;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt16(version));
          buffer.AddRange(system.getBuffer());
          buffer.AddRange(mode1.getBuffer());
          buffer.AddRange(mode2.getBuffer());
          buffer.AddRange(mode3.getBuffer());
            return buffer.ToArray();
        }

        /// <summary>
        /// This is an overload, not an override of object.Equals, so collections and callers that
        /// use object.Equals do not reach it.
        /// </summary>
        public bool Equals(Configuration obj)
        {
            if (version.Equals(obj.version) && system.Equals(obj.system) && mode1.Equals(obj.mode1) && mode2.Equals(obj.mode2) && mode3.Equals(obj.mode3)) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// This always throws, because the message has no defaults to fall back on.
        /// </summary>
        public void setDefaultValues()
        {
            throw new System.Exception("No default values available for this message");
        }
    }
}
