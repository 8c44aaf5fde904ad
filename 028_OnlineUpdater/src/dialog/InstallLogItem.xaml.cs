namespace OnlineUpdater.dialog
{
    using System.Windows.Controls;

    /// <summary>
    /// One row of the install log: date, added/removed, package.
    /// </summary>
    public partial class InstallLogItem : UserControl
    {
        public InstallLogItem()
        {
            this.InitializeComponent();
        }
    }
}
