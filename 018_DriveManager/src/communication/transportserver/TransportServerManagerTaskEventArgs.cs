using System;

namespace DriveManager.communication.transportserver
{
    public class TransportServerManagerTaskEventArgs : EventArgs
    {
        public TransportServerManagerTask Task { get; internal set; }
    }
}
