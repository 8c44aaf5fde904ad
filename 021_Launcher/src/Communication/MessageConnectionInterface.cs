using Launcher.Device;

namespace Launcher.Communication
{
    /// <summary>
    /// Combines raw byte access with the message-level calls that MessageCoder also provides, so a
    /// single object can serve both purposes.
    /// </summary>
    public interface MessageConnectionInterface : DataConnectionInterface
    {
        /// <summary>
        /// Send a message and wait for a result
        /// </summary>
        /// <param name="messageID">the messageID of the message to send</param>
        /// <param name="data">any data that should accompany the message</param>
        /// <param name="retry">should we retry if something fails</param>
        Message sendMessageAndReceive(byte messageID, byte[] data = null, bool retry = true);

        /// <summary>
        /// send a message with optional data
        /// </summary>
        /// <param name="data">the data to send. It will automatically prepend the size information to the data</param>
        bool sendMessage(byte messageID, byte[] data = null);

        /// <summary>
        /// Read a message
        /// </summary>
        Message readMessage(bool retry = true);

    }
}
