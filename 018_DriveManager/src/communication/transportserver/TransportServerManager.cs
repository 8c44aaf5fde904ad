using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Threading;

namespace DriveManager.communication.transportserver
{
    /// <summary>
    /// Client of the transport server: queues the commands for its clients and has one worker
    /// carry them out in order, each until it is FINISHED. A task whose steps keep failing gets
    /// State ERROR and its handler is told.
    /// </summary>
    public class TransportServerManager
    {
        /// <summary>the server's base URL (ends in '/') and account; the stand-in listens here</summary>
        public static string SERVER_URL = "http://localhost:8092/";
        public static string SERVER_USERNAME = "drivemanager";
        public static string SERVER_PASSWORD = "";

        private const int POLL_INTERVAL = 50;
        private const int MAX_TRIES = 3;

        private static TransportServerManager instance;
        private static object instanceLock = new object();

        private ConcurrentQueue<TransportServerManagerTask> queue = new ConcurrentQueue<TransportServerManagerTask>();
        private AutoResetEvent queued = new AutoResetEvent(false);
        private volatile bool running = true;

        private TransportServerManager()
        {
            new Thread(work) { Name = "TransportServerManager", IsBackground = true }.Start();
        }

        public static TransportServerManager getInstance()
        {
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new TransportServerManager();
                }
                return instance;
            }
        }

        /// <summary>stops the worker; tasks still queued end in ERROR</summary>
        public static void dispose()
        {
            lock (instanceLock)
            {
                if (instance != null)
                {
                    instance.running = false;
                    instance.queued.Set();
                    instance = null;
                }
            }
        }

        /// <summary>one line per client, fields separated by '|': id, name, ..., [6] set while online</summary>
        public static string getClientList()
        {
            NameValueCollection postData = new NameValueCollection();
            postData["username"] = SERVER_USERNAME;
            postData["password"] = SERVER_PASSWORD;
            string result = util.HTTPUtil.postDataResultString(SERVER_URL + "clientlist.php", postData);
            if (!result.StartsWith("TRANSPORTSERVER CLIENTLIST\n"))
            {
                throw new UnknownServerResponseException("Unknown server response: " + result);
            }
            return result.Substring("TRANSPORTSERVER CLIENTLIST\n".Length);
        }

        public TransportServerManagerTask sendCommand(string clientId, string command, EventHandler<TransportServerManagerTaskEventArgs> onStateChanged)
        {
            TransportServerManagerTask task = new TransportServerManagerTask();
            task.ClientID = clientId;
            task.Command = command;
            task.State = TransportServerManagerTaskState.PENDING;
            task.StateChanged += onStateChanged;
            queue.Enqueue(task);
            queued.Set();
            return task;
        }

        private void work()
        {
            while (running)
            {
                TransportServerManagerTask task;
                if (!queue.TryPeek(out task))
                {
                    queued.WaitOne(POLL_INTERVAL);
                    continue;
                }
                Thread.Sleep(POLL_INTERVAL);
                try
                {
                    if (task.process() == TransportServerManagerTask.TaskProcessResult.FINISHED)
                    {
                        queue.TryDequeue(out _);
                    }
                }
                catch (Exception e)
                {
                    task.TryCount++;
                    task.Exception = e;
                    if (task.TryCount >= MAX_TRIES)
                    {
                        fail(task);
                    }
                }
            }
            TransportServerManagerTask left;
            while (queue.TryPeek(out left))
            {
                left.Exception = new ObjectDisposedException("TransportServerManager");
                fail(left);
            }
        }

        /// <summary>takes the task off the queue in State ERROR and tells its handler</summary>
        private void fail(TransportServerManagerTask task)
        {
            task.State = TransportServerManagerTaskState.ERROR;
            queue.TryDequeue(out _);
            task.fireStateChanged();
        }
    }
}
