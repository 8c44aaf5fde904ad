using System;

namespace DriveManager.communication.transportserver
{
    /// <summary>
    /// Thrown when a reply lacks the expected TRANSPORTSERVER header.
    /// </summary>
    public class UnknownServerResponseException : Exception
    {
        public UnknownServerResponseException(string message)
            : base(message)
        { }
    }
}
