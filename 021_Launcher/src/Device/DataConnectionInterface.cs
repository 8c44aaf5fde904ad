using System.Collections.Generic;

namespace Launcher.Device
{
    /// <summary>
    /// MessageCoder reads frames through readByte one byte at a time and treats any exception from
    /// it as a failed read.
    /// </summary>
    public interface DataConnectionInterface
    {
        int readTimeout { get; set; }
        int writeTimeout { get; set; }

        /// <summary>
        /// Write bytes
        /// </summary>
        bool writeBytes(byte[] buffer);
        
        /// <summary>
        /// check if bytes are available to be read
        /// </summary>
        bool available();

        /// <summary>
        /// Read a byte
        /// </summary>
        byte readByte();

        /// <summary>
        /// close this connection
        /// </summary>
        void close();

        /// <summary>
        /// contains metadata (mostly connection details for track)
        /// </summary>
        Dictionary<string, string> info { get; }
    }
}
