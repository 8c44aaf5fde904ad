namespace Launcher.Communication
{
    /// <summary>
    /// A message used for communicating with the hardware
    /// </summary>
    public class Message
    {
        /// <summary>
        /// Sync byte that starts every frame. It is static, so changing it changes framing
        /// everywhere.
        /// </summary>
        public static byte HEADERSYNC = 0xCB;
        public byte messageID;
        public byte[] data;

        /// <summary>
        /// Check if this message contains data representing a supplied version number
        /// </summary>
        public bool isVersion(int version)
        {
            bool retValue = false;
            // Reads the first two data bytes with NumberConvert.little_endian. Shorter or null
            // data never matches.
            if (this.data != null && this.data.Length >= 2 && NumberConvert.getUInt16(this.data, 0) == version)
            {
                retValue = true;
            }
            return retValue;
        }

        public bool isMessageIDVersion(byte messageid, int version)
        {
            bool retValue = false;
            if (this.messageID == messageid && this.data != null && this.data.Length >= 2 && NumberConvert.getUInt16(this.data, 0) == version)
            {
                retValue = true;
            }
            return retValue;
        }

    }
}
