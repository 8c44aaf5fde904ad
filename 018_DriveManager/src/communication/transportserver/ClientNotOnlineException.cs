using System;

namespace DriveManager.communication.transportserver
{
    /// <summary>
    /// Thrown when the relay server reports the target client as offline.
    /// </summary>
    public class ClientNotOnlineException : Exception
    {
        public ClientNotOnlineException(string message)
            : base(message)
        { }
    }
}
