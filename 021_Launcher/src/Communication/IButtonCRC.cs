namespace Launcher.Communication
{
    /// <summary>
    /// This class is used to calculate the Dallas IButton CRC needed to ensure the correctness of a
    /// data transfer
    /// </summary>
    public class IButtonCRC
    {
        /// <summary>
        /// Running CRC state. It starts at zero and keeps accumulating across every update call on
        /// this instance; nothing resets it.
        /// </summary>
        private byte crc = 0x00;

        /// <summary>
        /// add the data of the byte to the crc calculation
        /// </summary>
        /// <param name="ucData">the byte to calculate the crc of</param>
        public byte update(byte ucData)
        {
            // Bitwise reflected CRC-8 with polynomial 0x8C (0x31 reversed), the Dallas/Maxim
            // 1-Wire CRC. Example: a fresh instance updated with 0x01 gives 0x5E.
            crc ^= ucData;

            for (byte i = 0; i < 8; i++)
            {
                if ((crc & 1) != 0)
                {
                    crc = (byte)((crc >> 1) ^ 0x8C);

                }
                else
                {
                    crc >>= 1;
                }
            }
            return crc;
        }

        /// <summary>
        /// add the data of the buffer to the crc calculation
        /// </summary>
        /// <param name="vaucBuffer">the byte to calculate the crc of</param>
        public byte update(byte[] vaucBuffer)
        {

            // An empty array leaves the CRC unchanged.
            for (int i = 0; i < vaucBuffer.Length; i++)
            {
                update(vaucBuffer[i]);
            }

            return crc;
        }

        /// <summary>
        /// add the data of the buffer to the crc calculation
        /// </summary>
        /// <param name="vaucBuffer">the byte to calculate the crc of</param>
        /// <param name="vnBufferLength">how many bytes of the array to process</param>
        public byte update(byte[] vaucBuffer, int vnBufferLength)
        {
            // vnBufferLength must not exceed the array length, or indexing throws.
            for (int i = 0; i < vnBufferLength; i++)
            {
                update(vaucBuffer[i]);
            }
            return crc;
        }

        /// <summary>
        /// add the data of the buffer to the crc calculation
        /// </summary>
        /// <param name="vaucBuffer">the byte to calculate the crc of</param>
        /// <param name="start">starting position</param>
        /// <param name="count">how many bytes of the array to process</param>
        public byte update(byte[] vaucBuffer, int start, int count)
        {
            // start + count must stay within the array, or indexing throws.
            for (int i = 0; i < count; i++)
            {
                update(vaucBuffer[start + i]);
            }
            return crc;
        }

        /// <summary>
        /// calculate the crc
        /// </summary>
        public byte getCRC()
        {
            // Reading the value does not reset it; later updates continue from here.
            return crc;
        }

        /// <summary>
        /// Calculate the IButtonCRC of the byte array
        /// </summary>
        public static byte getCRC(byte[] vaucBuffer)
        {
            // A fresh instance, so the result does not depend on earlier calculations. Appending
            // this CRC byte to the data and checking again gives 0.
            IButtonCRC crc = new IButtonCRC();
            return crc.update(vaucBuffer);
        }

        /// <summary>
        /// Calculate the IButtonCRC of the byte array
        /// </summary>
        /// <param name="vnBufferLength">how many bytes of the array to process</param>
        public static byte getCRC(byte[] vaucBuffer, int vnBufferLength)
        {
            IButtonCRC crc = new IButtonCRC();
            return crc.update(vaucBuffer, vnBufferLength);
        }

    }
}
