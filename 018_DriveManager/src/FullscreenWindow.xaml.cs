using System.Windows;

namespace DriveManager
{
    /// <summary>
    /// The program's window filling the screen (registry value Fullscreen = "true").
    /// </summary>
    public partial class FullscreenWindow : Window
    {
        public FullscreenWindow()
        {
            InitializeComponent();
            content.init(this, true);
        }
    }
}
