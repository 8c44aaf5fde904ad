using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Launcher.Communication
{
    /// <summary>
    /// A collection of static methods to convert between byte values and other types of values. All static methods uses the "little_endian" boolean to determine the byteorder
    /// </summary>
    public class NumberConvert
    {
        /// <summary>
        /// byteorder of the convertions. Default is little endian byteorder.
        /// </summary>
        public static bool little_endian = true;

        /// <summary>
        /// The encoding of the strings. Default is UTF8
        /// </summary>
        public static Encoding string_encoding = Encoding.UTF8;

        /// <summary>
        /// Get a string from a buffer at a position. The parameter size signifies the partial length of teh string (NOT the byte size, since multi byte characters may be used)
        /// </summary>
        public static string getString(byte[] buffer, int position, int size)
        {
            // size is a byte count: getBuffer takes size bytes and the scan walks bytes. Reading
            // stops at the first zero byte. The buffer must hold size bytes from position, unless
            // a zero byte ends the scan first, or indexing throws.
            byte[] bArray = getBuffer(buffer, position, size);
            int index = size;
            for (int i = 0; i < size; i++)
            {
                if (bArray[i] == 0)
                {
                    index = i;
                    break;
                }
            }
            // A zero byte at the first position gives an empty string.
            if (index == 0)
            {
                return "";
            }
            else
            {
                // Decodes with the shared static string_encoding, so reassigning it anywhere
                // changes this result.
                return string_encoding.GetString(bArray, 0, index);
            }
        }

        /// <summary>
        /// Get a UTF8 encoded string from a buffer at a position. The parameter size signifies the partial length of teh string (NOT the byte size, since multi byte characters may be used)
        /// </summary>
        public static string getStringUTF8(byte[] buffer, int position, int size)
        {
            byte[] bArray = getBuffer(buffer, position, size);
            int index = size;
            for (int i = 0; i < size; i++)
            {
                if (bArray[i] == 0)
                {
                    index = i;
                    break;
                }
            }
            if (index == 0)
            {
                return "";
            }
            else
            {
                // Always UTF-8, independent of string_encoding.
                return Encoding.UTF8.GetString(bArray, 0, index);
            }
        }

        /// <summary>
        /// Get an ASCII encoded string from a buffer at a position. The parameter size signifies the partial length of teh string (NOT the byte size, since multi byte characters may be used)
        /// </summary>
        public static string getStringASCII(byte[] buffer, int position, int size)
        {
            string retstring = "";
            byte[] bArray = getBuffer(buffer, position, size);
            int index = 0;
            for (int i = 0; i < size; i++)
            {
                index = i;
                if (bArray[i] == 0)
                {
                    break;
                }

                // Decodes one byte at a time; Encoding.ASCII turns bytes above 0x7F into '?'.
                retstring += Encoding.ASCII.GetString(bArray, i, 1);
            }
            if (index == 0)
            {
                return "";
            }
            else
            {
                return retstring;
            }
        }

        /// <summary>
        /// get a sub-array of bytes from a buffer at a position
        /// </summary>
        /// <param name="buffer">the buffer to get bytes from</param>
        /// <param name="position">the position in the buffer to start getting bytes at</param>
        /// <param name="size">the number of bytes to get</param>
        public static byte[] getBuffer(byte[] buffer, int position, int size)
        {
            // Skip/Take never throws on range: a position past the end or a size that runs past it
            // just gives a shorter or empty array.
            return buffer.Skip(position).Take(size).ToArray();
        }

        /// <summary>
        /// Get a unsigned int8 value from a buffer at a position
        /// </summary>
        public static int getUInt8(byte[] buffer, int position)
        {
            // The result is always in the range 0..255.
            return buffer[position] & 255;
        }

        /// <summary>
        /// Get an array of unsigned int8 values from a buffer at a position
        /// </summary>
        public static int[] getUInt8Array(byte[] buffer, int position, int count)
        {
            int[] retarray = new int[count];

            for (int i = 0; i < count; i++)
            {
                retarray[i] = getUInt8(buffer, position + i);
            }

            return retarray;
        }

        /// <summary>
        /// Get a signed int8 value from a buffer at a position
        /// </summary>
        public static int getInt8(byte[] buffer, int position)
        {
            // The cast through sbyte sign-extends: 0xFF gives -1 and 0x80 gives -128.
            return (sbyte)buffer[position];
        }

        /// <summary>
        /// Get an array of signed int8 values from a buffer at a position
        /// </summary>
        public static int[] getInt8Array(byte[] buffer, int position, int count)
        {
            int[] retarray = new int[count];

            for (int i = 0; i < count; i++)
            {
                retarray[i] = getInt8(buffer, position + i);
            }

            return retarray;
        }

        /// <summary>
        /// Get an unsigned int16 value from a buffer at a position
        /// </summary>
        public static int getUInt16(byte[] buffer, int position)
        {
            // little_endian is a process-wide static, so changing it affects every later 16-bit
            // read and write. Reader and writer must agree on it.
            if (NumberConvert.little_endian)
            {
                // The two bytes are joined as hex text and parsed: 0x34, 0x12 in little endian
                // give "1234", which is 4660.
                return Convert.ToUInt16(buffer[position + 1].ToString("X2") + buffer[position].ToString("X2"), 16);
            }
            else
            {
                return Convert.ToUInt16(buffer[position].ToString("X2") + buffer[position + 1].ToString("X2"), 16);
            }
        }

        /// <summary>
        /// Get an array of unsigned int16 values from a buffer at a position
        /// </summary>
        public static int[] getUInt16Array(byte[] buffer, int position, int count)
        {
            int[] retarray = new int[count];

            for (int i = 0; i < count; i++)
            {
                // Values are packed back to back at 2 bytes each, so count values need 2 * count
                // bytes from position.
                retarray[i] = getUInt16(buffer, position + (i * 2));
            }

            return retarray;
        }

        /// <summary>
        /// Get a signed int16 value from a buffer at a position
        /// </summary>
        public static int getInt16(byte[] buffer, int position)
        {
            if (NumberConvert.little_endian)
            {
                // Parsing base 16 into Int16 treats the top bit as the sign: 0xFF, 0xFF gives -1.
                return Convert.ToInt16(buffer[position + 1].ToString("X2") + buffer[position].ToString("X2"), 16);
            }
            else
            {
                return Convert.ToInt16(buffer[position].ToString("X2") + buffer[position + 1].ToString("X2"), 16);
            }
        }

        /// <summary>
        /// Get an array of signed int16 values from a buffer at a position
        /// </summary>
        public static int[] getInt16Array(byte[] buffer, int position, int count)
        {
            int[] retarray = new int[count];

            for (int i = 0; i < count; i++)
            {
                retarray[i] = getInt16(buffer, position + (i * 2));
            }

            return retarray;
        }

        public static long getUInt32(byte[] buffer, int position)
        {
            // Always little endian, whatever little_endian says. Returned as long so that values
            // above Int32.MaxValue fit: FF FF FF FF gives 4294967295.
            return Convert.ToUInt32(buffer[position + 3].ToString("X2") + buffer[position + 2].ToString("X2") + buffer[position + 1].ToString("X2") + buffer[position].ToString("X2"), 16);
        }

        /// <summary>
        /// Get an array of unsigned int32 values from a buffer at a position
        /// </summary>
        public static long[] getUInt32Array(byte[] buffer, int position, int count)
        {
            long[] retarray = new long[count];

            for (int i = 0; i < count; i++)
            {
                retarray[i] = getUInt32(buffer, position + (i * 4));
            }

            return retarray;
        }

        /// <summary>
        /// Get a signed int32 value from a buffer at a position
        /// </summary>
        public static long getInt32(byte[] buffer, int position)
        {
            // Always little endian. The top bit is the sign: FF FF FF FF gives -1.
            return Convert.ToInt32(buffer[position + 3].ToString("X2") + buffer[position + 2].ToString("X2") + buffer[position + 1].ToString("X2") + buffer[position].ToString("X2"), 16);
        }

        /// <summary>
        /// Get an array of signed int32 values from a buffer at a position
        /// </summary>
        public static long[] getInt32Array(byte[] buffer, int position, int count)
        {
            long[] retarray = new long[count];

            for (int i = 0; i < count; i++)
            {
                retarray[i] = getInt32(buffer, position + (i * 4));
            }

            return retarray;
        }

        /// <summary>
        /// Convert a numeric value to a byte array representing an unsigned int8 number
        /// </summary>
        public static byte[] toBufferUInt8(int value)
        {
            byte[] buffer = new byte[1];
            // Only the low 8 bits are kept: 256 becomes 0 and -1 becomes 255.
            byte data = (byte)value;

            buffer[0] = data;

            return buffer;
        }

        /// <summary>
        /// Convert an array of numeric values to a byte array representing an array of unsigned int8 numbers
        /// </summary>
        public static byte[] toBufferUInt8(int[] values)
        {
            var buffer = new List<byte>();
            foreach (int value in values)
            {
                buffer.AddRange(toBufferUInt8(value));
            }
            return buffer.ToArray();
        }

        /// <summary>
        /// Convert a numeric value to a byte array representing a signed int8 number
        /// </summary>
        public static byte[] toBufferInt8(int value)
        {
            byte[] buffer = new byte[1];
            // Only the low byte is kept: -1 gives 0xFF and 200 gives 0xC8.
            sbyte data = (sbyte)value;

            buffer[0] = (byte)data;

            return buffer;
        }

        /// <summary>
        /// Convert an array of numeric values to a byte array representing an array of signed int8 numbers
        /// </summary>
        public static byte[] toBufferInt8(int[] values)
        {
            var buffer = new List<byte>();
            foreach (int value in values)
            {
                buffer.AddRange(toBufferInt8(value));
            }
            return buffer.ToArray();
        }

        /// <summary>
        /// Convert a numeric value to a byte array representing an unsigned int16 number
        /// </summary>
        public static byte[] toBufferUInt16(int value)
        {
            byte[] buffer = new byte[2];
            // Only the low 16 bits are kept: 70000 becomes 4464.
            UInt16 data = (UInt16)value;

            // 4660 gives 34 12 in little endian and 12 34 in big endian.
            if (NumberConvert.little_endian)
            {
                buffer[0] = (byte)data;
                buffer[1] = (byte)((data & 0xFF00) >> 8);
            }
            else
            {
                buffer[0] = (byte)((data & 0xFF00) >> 8);
                buffer[1] = (byte)data;
            }

            return buffer;
        }

        /// <summary>
        /// Convert an array of numeric values to a byte array representing an array of unsigned int16 numbers
        /// </summary>
        public static byte[] toBufferUInt16(int[] values)
        {
            var buffer = new List<byte>();
            foreach (int value in values)
            {
                buffer.AddRange(toBufferUInt16(value));
            }
            return buffer.ToArray();
        }

        /// <summary>
        /// Convert a numeric value to a byte array representing a signed int16 number
        /// </summary>
        public static byte[] toBufferInt16(int value)
        {
            byte[] buffer = new byte[2];
            // -2 becomes 0xFFFE, written as FE FF in little endian.
            Int16 data = (Int16)value;

            if (NumberConvert.little_endian)
            {
                buffer[0] = (byte)data;
                buffer[1] = (byte)((data & 0xFF00) >> 8);
            }
            else
            {
                buffer[0] = (byte)((data & 0xFF00) >> 8);
                buffer[1] = (byte)data;
            }

            return buffer;
        }

        /// <summary>
        /// Convert an array of numeric values to a byte array representing an array of signed int16 numbers
        /// </summary>
        public static byte[] toBufferInt16(int[] values)
        {
            var buffer = new List<byte>();
            foreach (int value in values)
            {
                buffer.AddRange(toBufferInt16(value));
            }
            return buffer.ToArray();
        }

        /// <summary>
        /// Convert a numeric value to a byte array representing an unsigned int32 number
        /// </summary>
        public static byte[] toBufferUInt32(long value)
        {
            byte[] buffer = new byte[4];
            // Always little endian. The cast keeps the low 32 bits of the long.
            uint data = (uint)value;

            buffer[0] = (byte)data;
            buffer[1] = (byte)((data & 0xFF00) >> 8);
            buffer[2] = (byte)((data & 0xFF0000) >> 16);
            buffer[3] = (byte)((data & 0xFF000000) >> 24);

            return buffer;
        }

        /// <summary>
        /// Convert an array of numeric values to a byte array representing an array of unsigned int32 numbers
        /// </summary>
        public static byte[] toBufferUInt32(int[] values)
        {
            var buffer = new List<byte>();
            foreach (int value in values)
            {
                // Each int is widened to long first, so a negative value is written as its two's
                // complement: -1 gives FF FF FF FF.
                buffer.AddRange(toBufferUInt32(value));
            }
            return buffer.ToArray();
        }

        /// <summary>
        /// Convert a numeric value to a byte array representing a signed int32 number
        /// </summary>
        public static byte[] toBufferInt32(long value)
        {
            byte[] buffer = new byte[4];
            int data = (int)value;

            buffer[0] = (byte)data;
            buffer[1] = (byte)((data & 0xFF00) >> 8);
            buffer[2] = (byte)((data & 0xFF0000) >> 16);
            buffer[3] = (byte)((data & 0xFF000000) >> 24);

            return buffer;
        }

        /// <summary>
        /// Convert an array of numeric values to a byte array representing an array of signed int32 numbers
        /// </summary>
        public static byte[] toBufferInt32(int[] values)
        {
            var buffer = new List<byte>();
            foreach (int value in values)
            {
                buffer.AddRange(toBufferInt32(value));
            }
            return buffer.ToArray();
        }

        /// <summary>
        /// Convert a string value to a byte array representing a UTF8 encoded string
        /// </summary>
        public static byte[] toBufferString(string value)
        {
            // Uses string_encoding, which defaults to UTF-8 but can be reassigned.
            return string_encoding.GetBytes(value);
        }

        /// <summary>
        /// Convert a string value to a byte array representing a UTF8 encoded string
        /// and pad it to the specified size (fill the rest of th array with 0's. If the string exceeds the 
        /// size, only the first part is returned)
        /// </summary>
        public static byte[] toBufferString(string value, int size)
        {
            // Cutting is done on bytes, so a multi-byte character can be split at the size
            // boundary. A string that exactly fills size has no terminating zero byte.
            return toBuffer(string_encoding.GetBytes(value), size);
        }

        /// <summary>
        /// Convert a string value to a byte array representing a UTF8 encoded string
        /// </summary>
        public static byte[] toBufferStringUTF8(string value)
        {
            return Encoding.UTF8.GetBytes(value);
        }

        /// <summary>
        /// Convert a string value to a byte array representing a UTF8 encoded string and pad it to the specified size (fill the rest of th array with 0's. If the string exceeds the size, only the first part is returned)
        /// </summary>
        public static byte[] toBufferStringUTF8(string value, int size)
        {
            return toBuffer(Encoding.UTF8.GetBytes(value), size);
        }

        /// <summary>
        /// Convert a string value to a byte array representing a ASCII encoded string and pad it to the specified size (fill the rest of th array with 0's. If the string exceeds the size, only the first part is returned)
        /// </summary>
        public static byte[] toBufferStringASCII(string value, int size)
        {
            // Characters outside ASCII become '?' before the padding is added.
            return toBuffer(Encoding.ASCII.GetBytes(value), size);
        }

        /// <summary>
        /// Makes sure the supplied array has the specified size. The array is padded with 0 if it's to small otherwise it is copied to the end of a new array
        /// of the specified size if it's to long
        /// </summary>
        /// <param name="value">the byte array to make sure has the specified size</param>
        /// <param name="size">the size of the byte array to return</param>
        /// <returns></returns>
        public static byte[] toBuffer(byte[] value, int size)
        {
            // Gives exactly size bytes and keeps the start of value: {1,2,3} with size 5 gives
            // {1,2,3,0,0}, and with size 2 gives {1,2}. A size of 0 or less gives an empty array.
            var buffer = new List<byte>();

            if (value.Length > size)
            {
                value = value.Take(size).ToArray();
            }

            buffer.AddRange(value);

            while (buffer.Count < size)
            {
                buffer.Add(0);
            }

            return buffer.ToArray();
        }

    }
}
