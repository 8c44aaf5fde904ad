namespace DriveManager.communication.transportserver
{
    /// <summary>
    /// The relay waits on a task only until it reaches FINISHED or ERROR; these are its two final
    /// states.
    /// </summary>
    public enum TransportServerManagerTaskState { PENDING, TRANSMITTED, WORKING, FINISHED, ERROR }
}
