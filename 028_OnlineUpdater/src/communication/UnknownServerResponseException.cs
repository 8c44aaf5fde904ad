/*
 * Exception subclass whose only constructor passes a message string straight to Exception.
 */
namespace OnlineUpdater.communication
{
    using System;

    public class UnknownServerResponseException : Exception
    {
        public UnknownServerResponseException(string message) : base(message)
        {
        }
    }
}
