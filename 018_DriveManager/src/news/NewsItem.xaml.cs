using System.Windows;
using System.Windows.Controls;

namespace DriveManager.news
{
    /// <summary>
    /// Interaction logic for NewsItem.xaml
    /// </summary>
    public partial class NewsItem : UserControl
    {
        /// <summary>
        /// Display-only entry; date, title and content are named parts of the XAML with no logic
        /// here.
        /// </summary>
        public NewsItem()
        {
            InitializeComponent();
        }
    }
}
