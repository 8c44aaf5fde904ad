using System;

namespace OnlineUpdate
{
    public class UpdateManagerEventArgs : EventArgs
    {
        public enum Action { CHECK_SERVER_STATE, UPDATE_PACKAGEDEFINITION, DOWNLOAD_UPDATE, INSTALL_UPDATE, DOWNLOAD_NEWS, FINISHED }

        public Action CurrentAction { get; set; }
        // Package downloads of this update, and the number of the current one (from 1).
        public int UpdateCount { get; set; }
        public int UpdateNumber { get; set; }
        public string PackageName { get; set; }
        public long UpdateTimestamp { get; set; }
    }
}
