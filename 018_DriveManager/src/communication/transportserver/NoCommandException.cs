using System;

namespace DriveManager.communication.transportserver
{
    /// <summary>
    /// Thrown when the server says the client has no pending command.
    /// </summary>
    public class NoCommandException : Exception
    {
        public NoCommandException(string message)
            : base(message)
        { }
    }
}
