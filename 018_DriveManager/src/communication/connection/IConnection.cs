using Launcher.Communication;
using Launcher.Device;

namespace DriveManager.communication.connection
{
    /// <summary>
    /// Common contract for every transport: framed messages, raw bytes, single-wire echo handling
    /// and traffic counters.
    /// </summary>
    public interface IConnection : MessageConnectionInterface, DataConnectionInterface
    {
        void setSingleWire(bool singleWire);
        int bytesSend { get; }
        int bytesReceived { get; }
        /// <summary>
        /// Transport-specific base read timeout in ms, such as 0 for serial or 400 for TCP.
        /// </summary>
        int getBaseReadTimeOut();
    }
}
