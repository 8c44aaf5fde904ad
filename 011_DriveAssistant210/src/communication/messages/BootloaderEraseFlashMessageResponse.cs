/*
 * Models the bootloader's reply to an erase-flash request as a 3-byte record: a 16-bit page
 * followed by an 8-bit result. Bytes are parsed by the buffer constructor or fromBuffer, and
 * getBuffer writes the fields back in the same order, so the two must change together.
 */
namespace DriveAssistant_2_0_1.communication.messages
{
    public class BootloaderEraseFlashMessageResponse
    {
        public BootloaderEraseFlashMessageResponse()
        {
        }

        public BootloaderEraseFlashMessageResponse(byte[] buffer)
        {
            // Requires an exact length, whereas fromBuffer accepts a larger buffer read from an
            // offset.
            if (buffer.Length != getSize())
                throw new System.Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");

            fromBuffer(buffer, 0);
        }

        public BootloaderEraseFlashMessageResponse(BootloaderEraseFlashMessageResponse obj)
        {
            this.page = obj.page;
            this.result = obj.result;

        }

        /// <summary>
        /// The command code is not written by getBuffer.
        /// </summary>
        public static byte ERASEFLASH = 0x04;

        public int page;
        public int result;

        public static int getSize()
        {
            // Two bytes for page plus one for result.
            return 2 + 1;
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // For example, position 4 in a 6-byte buffer needs 4+3=7 bytes, so it throws.
            if (position + getSize() > buffer.Length)
                throw new System.Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");

            page = Launcher.Communication.NumberConvert.getUInt16(buffer, position);
            position += 2;
            result = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
            position += 1;
        }

        public byte[] getBuffer()
        {
            System.Collections.Generic.List<byte> buffer = new System.Collections.Generic.List<byte>();
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt16(page));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(result));

            return buffer.ToArray();
        }

        /// <summary>
        /// Equal when both page and result match.
        /// </summary>
        public bool Equals(BootloaderEraseFlashMessageResponse obj)
        {
            if (this.page.Equals(obj.page) &&
                this.result.Equals(obj.result))
            {

                return true;

            }
            else
            {
                return false;
            }

        }
    }
}
