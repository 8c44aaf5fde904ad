using System.Windows.Controls;

namespace DriveManager.devicelist
{
    /// <summary>
    /// One row of the device list: link type image, device name and address.
    /// </summary>
    public partial class DeviceItem : UserControl
    {
        public DeviceItem()
        {
            InitializeComponent();
        }
    }
}
