using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DriveManager
{
    /// <summary>
    /// The program's borderless window: its header moves it, its grip resizes it.
    /// </summary>
    public partial class MainWindow : Window
    {
        public WindowHandler windowHandler;

        public MainWindow()
        {
            InitializeComponent();
            windowHandler = new WindowHandler(this, content.header);
            content.init(this, false);
        }
    }

    /// <summary>
    /// Moves the window by the empty part of its header; LockWindow keeps it where and as large as
    /// it is.
    /// </summary>
    public class WindowHandler
    {
        private Window window;
        private bool lockWindow;

        public WindowHandler(Window window, Panel header)
        {
            this.window = window;
            // a transparent background makes the empty header hit-testable
            header.Background = Brushes.Transparent;
            header.MouseLeftButtonDown += (sender, e) =>
            {
                if (!lockWindow && e.OriginalSource == header && e.ButtonState == MouseButtonState.Pressed)
                {
                    window.DragMove();
                }
            };
        }

        public bool LockWindow
        {
            get { return lockWindow; }
            set
            {
                lockWindow = value;
                window.ResizeMode = value ? ResizeMode.NoResize : ResizeMode.CanResizeWithGrip;
            }
        }
    }
}
