using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace DriveManager.communication.transportserver
{
    /// <summary>
    /// Gives listeners the manager's pending task queue.
    /// </summary>
    public class TransportServerManagerQueueEventArgs : EventArgs
    {
        public ConcurrentQueue<TransportServerManagerTask> Queue { get; set; }
    }
}
