/*
 * Holds an 8-byte message that names a configuration part, a data size, an offset and four data
 * values, and turns it into bytes and back. The fields are Int32 in memory but use narrower widths
 * on the wire: 1 byte for configpart, 1 for datasize, 2 for dataoffset and 1 for each of the four
 * data entries, so 1 + 1 + 2 + 4 = 8. fromBuffer and getBuffer must keep this order and these
 * widths.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class SingleConfigValueMessage
    {
      public static byte SETSINGLE_CONFIGVALUE = 53;
      public const int SIZE = 8;
public Int32 configpart;
public Int32 datasize;
public Int32 dataoffset;
/// <summary>
/// getBuffer writes the whole array, so SIZE only holds while the array has four entries.
/// </summary>
public Int32[] data = new Int32[4];

        public SingleConfigValueMessage()
        {}

        public SingleConfigValueMessage(byte[] buffer)
        {
if (buffer.Length != getSize()) {
          throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
        }

        fromBuffer(buffer, 0);
        }

        public SingleConfigValueMessage(SingleConfigValueMessage obj)
        {
configpart = obj.configpart;
datasize = obj.datasize;
dataoffset = obj.dataoffset;
// A new array is made so that the copy and obj do not share data.
data = new Int32[4];
 data[0] = obj.data[0];
 data[1] = obj.data[1];
 data[2] = obj.data[2];
 data[3] = obj.data[3];
        }

        public int getSize()
        {
            return SIZE;
        }

        public String getName()
        {
            return "SingleConfigValueMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
// Reading at position 3, for example, needs a buffer of at least 11 bytes.
if ((position + getSize()) > buffer.Length) {
          throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
        }

configpart = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
          position += 1;
datasize = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
          position += 1;
dataoffset = Launcher.Communication.NumberConvert.getUInt16(buffer, position);
          position += 2;
// This replaces the array with the four values read from the buffer.
data = Launcher.Communication.NumberConvert.getUInt8Array(buffer, position, 4);
          position += 4;
        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(configpart));
          buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(datasize));
          buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt16(dataoffset));
          buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(data));
            return buffer.ToArray();
        }

        public bool Equals(SingleConfigValueMessage obj)
        {
            if (configpart.Equals(obj.configpart) && datasize.Equals(obj.datasize) && dataoffset.Equals(obj.dataoffset) && data[0].Equals(obj.data[0]) && data[1].Equals(obj.data[1]) && data[2].Equals(obj.data[2]) && data[3].Equals(obj.data[3])) {
                return true;
            } else {
                return false;
            }
        }

        public void setDefaultValues()
        {
            // This always throws, because the message has no defaults.
            throw new System.Exception("No default values available for this message");
        }
    }
}
