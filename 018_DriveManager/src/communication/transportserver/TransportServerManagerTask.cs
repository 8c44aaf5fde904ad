using System;

namespace DriveManager.communication.transportserver
{
    /// <summary>
    /// One command sent through the relay server to a client, advanced step by step through
    /// process().
    /// </summary>
    public class TransportServerManagerTask
    {
        public string ClientID { get; internal set; }
        public TransportServerManagerTaskState State { get; internal set; }
        public string Command { get; internal set; }
        public string Result { get; internal set; }
        public Exception Exception { get; internal set; }
        public int TryCount { get; internal set; }
        public String StatusText { get; internal set; }
        public Object UserData { get; set; }

        internal enum TaskProcessResult
        {
            OK,
            WAIT,
            FINISHED
        };

        /// <summary>
        /// In QUEUE state sends the command; in any other state polls for the response. Returns
        /// WAIT while the client works and FINISHED once an "OK " reply arrives. StateChanged fires
        /// only when the state changes.
        /// </summary>
        internal TaskProcessResult process()
        {
            TaskProcessResult taskResult = TaskProcessResult.OK;
            TransportServerManagerTaskState oldState = this.State;
            if (this.State == TransportServerManagerTaskState.PENDING)
            {
                String result = this.serverSendCommand();
                if (result == "OK")
                {
                    State = TransportServerManagerTaskState.TRANSMITTED;
                }
                else
                {
                    if (result == "ERROR_NOT_ONLINE")
                    {
                        throw new ClientNotOnlineException("Client not online: " + this.ClientID);
                    }
                    else
                    {
                        // On busy the command stays queued and the pending response is fetched
                        // once, so the next attempt sends again.
                        if (result == "ERROR_BUSSY")
                        {
                            // Right busines, send response for all other task so they report ERROR_BUSSY instead of OK
                            this.serverReceiveResponse();
                        }
                        else
                        {
                            if (result.StartsWith("ERROR:"))
                            {
                                throw new ServerErrorResponseException(result);
                            }
                        }
                    }
                }
            }
            else
            {
                String result = this.serverReceiveResponse();
                if (result == "ERROR_NOT_ONLINE")
                {
                    throw new ClientNotOnlineException("Client not online: " + this.ClientID);
                }
                if (result == "NO_COMMAND")
                {
                    throw new NoCommandException("Client has no command");
                }
                if (result == "WORKING")
                {
                    this.State = TransportServerManagerTaskState.WORKING;
                    taskResult = TaskProcessResult.WAIT;
                }
                else
                {
                    // A reply "OK x" stores "x" as the result; any other unknown reply leaves the
                    // state unchanged and returns OK.
                    if (result.StartsWith("OK "))
                    {
                        this.State = TransportServerManagerTaskState.FINISHED;
                        taskResult = TaskProcessResult.FINISHED;
                        this.Result = result.Substring("OK ".Length);
                    }
                }
            }
            if (State != oldState) // Notify on change
            {
                this.fireStateChanged();
            }
            return taskResult;
        }

        internal void fireStateChanged()
        {
            TransportServerManagerTaskEventArgs e = new TransportServerManagerTaskEventArgs();
            e.Task = this;
            if (this.StateChanged != null)
            {
                this.StateChanged(this, e);
            }
        }

        private String serverSendCommand()
        {
            System.Collections.Specialized.NameValueCollection postData = new System.Collections.Specialized.NameValueCollection();
            postData["username"] = TransportServerManager.SERVER_USERNAME;
            postData["password"] = TransportServerManager.SERVER_PASSWORD;
            postData["id"] = this.ClientID;
            postData["channel"] = "DEVICE";
            postData["command"] = this.Command;
            String result = util.HTTPUtil.postDataResultString(TransportServerManager.SERVER_URL + "sendcommand.php", postData);
            // Every reply must start with this header line; it is stripped before the status text
            // is compared.
            if (result.StartsWith("TRANSPORTSERVER SENDCOMMAND\n"))
            {
                result = result.Substring("TRANSPORTSERVER SENDCOMMAND\n".Length);
            }
            else
            {
                throw new UnknownServerResponseException("Unknown server response: " + result);
            }
            return result;

        }

        private String serverReceiveResponse()
        {
            System.Collections.Specialized.NameValueCollection postData = new System.Collections.Specialized.NameValueCollection();
            postData["username"] = TransportServerManager.SERVER_USERNAME;
            postData["password"] = TransportServerManager.SERVER_PASSWORD;
            postData["id"] = this.ClientID;
            postData["channel"] = "DEVICE";
            String result = util.HTTPUtil.postDataResultString(TransportServerManager.SERVER_URL + "receiveresponse.php", postData);
            if (result.StartsWith("TRANSPORTSERVER RECEIVERESPONSE\n"))
            {
                result = result.Substring("TRANSPORTSERVER RECEIVERESPONSE\n".Length);
            }
            else
            {
                throw new UnknownServerResponseException("Unknown server response: " + result);
            }
            return result;
        }
        public event EventHandler<TransportServerManagerTaskEventArgs> StateChanged;
    }
}
