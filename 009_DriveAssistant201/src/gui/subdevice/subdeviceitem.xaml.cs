using System.Windows.Controls;

namespace DriveAssistant_2_0_1.gui.subdevice
{
    /// <summary>
    /// Interaction logic for SubDeviceItem.xaml
    /// </summary>
    public partial class SubDeviceItem : UserControl
    {
        /// <summary>
        /// One clickable row per sub-device; the list window fills its labels and Tag.
        /// </summary>
        public SubDeviceItem()
        {
            InitializeComponent();
        }
    }
}
