using System;

namespace DriveManager.communication.transportserver
{
    /// <summary>
    /// Carries the manager task that an event concerns.
    /// </summary>
    public class TransportServerManagerEventArgs : EventArgs
    {
        public TransportServerManagerTask CurrentTask { get; internal set; }
    }
}
