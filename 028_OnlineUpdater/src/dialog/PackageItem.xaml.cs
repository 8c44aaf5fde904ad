namespace OnlineUpdater.dialog
{
    using System.Windows.Controls;

    /// <summary>
    /// One package of the package manager: its check box and name; Tag holds the package name.
    /// </summary>
    public partial class PackageItem : UserControl
    {
        public PackageItem()
        {
            this.InitializeComponent();
        }
    }
}
