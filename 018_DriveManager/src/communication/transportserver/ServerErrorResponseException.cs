using System;

namespace DriveManager.communication.transportserver
{
    /// <summary>
    /// Thrown for server replies starting with "ERROR:" on send.
    /// </summary>
    public class ServerErrorResponseException : Exception
    {
        public ServerErrorResponseException(string message)
            : base(message)
        { }
    }
}
