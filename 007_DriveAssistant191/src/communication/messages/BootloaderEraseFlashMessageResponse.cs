/*
 * Holds a bootloader erase-flash reply as a 16-bit page and an 8-bit result, converting between
 * these fields and a 3-byte buffer through NumberConvert. fromBuffer reads and getBuffer writes in
 * the same order: page in the first two bytes, result in the third.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_1_9_1.communication.messages
{
    public class BootloaderEraseFlashMessageResponse
    {
        public BootloaderEraseFlashMessageResponse()
        {
        }

        public BootloaderEraseFlashMessageResponse(byte[] buffer)
        {
            // The whole buffer must be exactly 3 bytes long, while fromBuffer on its own only
            // checks that enough bytes remain after the position.
            if (buffer.Length != getSize())
            {
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }

            fromBuffer(buffer, 0);
        }

        public BootloaderEraseFlashMessageResponse(BootloaderEraseFlashMessageResponse obj)
        {
            page = obj.page;
            result = obj.result;
        }

        public static int getSize()
        {
            return 3;
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // For example, a 5-byte buffer read at position 3 needs bytes 3 to 5, so 3 + 3 > 5
            // throws.
            if (position + getSize() > buffer.Length)
            {
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }

            page = NumberConvert.getUInt16(buffer, position);
            position += 2;

            result = NumberConvert.getUInt8(buffer, position);
            // position is a value parameter, so the caller never sees this advance.
            position += 1;
        }

        public byte[] getBuffer()
        {

            List<byte> bytes = new List<byte>();

            bytes.AddRange(NumberConvert.toBufferUInt16(this.page));
            bytes.AddRange(NumberConvert.toBufferUInt8(this.result));

            return bytes.ToArray();
        }

        public bool Equals(BootloaderEraseFlashMessageResponse obj)
        {
            // Only page and result are compared, and a null obj throws when its fields are read.
            if ((this.page.Equals(obj.page)) &&
                (this.result.Equals(obj.result)))
                return true;

            return false;
        }

        public int page;
        public int result;

        public static byte ERASEFLASH = 0x04;
    }
}
