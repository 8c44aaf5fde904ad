/*
 * Exception subclass whose only constructor passes a message string straight to Exception.
 */
namespace OnlineUpdater.communication
{
    using System;

    public class ServerErrorResponseException : Exception
    {
        public ServerErrorResponseException(string message) : base(message)
        {
        }
    }
}
