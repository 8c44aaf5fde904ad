using System.Windows;
using System.Windows.Controls;

namespace DriveManager.manual
{
    /// <summary>
    /// Interaction logic for SeparatorItem.xaml
    /// </summary>
    public partial class SeparatorItem : UserControl
    {
        /// <summary>
        /// Labelled divider between manual entries; holds no behaviour.
        /// </summary>
        public SeparatorItem()
        {
            InitializeComponent();
        }
    }
}
