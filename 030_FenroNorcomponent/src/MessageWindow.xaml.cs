using System;
using System.Windows;
using System.Windows.Media.Imaging;
using FenroNor.util;

namespace FenroNor.component
{
    /// <summary>
    /// A borderless message box with an information or error icon, a header, a text and OK.
    /// </summary>
    public partial class MessageWindow : Window
    {
        public enum Icon { INFO, ERROR }

        private Icon iconType;

        public MessageWindow()
        {
            InitializeComponent();
            IconType = Icon.INFO;

            new NoBorderWindowMoveHandler(this, header);
        }

        void OnOKClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Centres the window on the owner, 150 units below its top, as HintWindow does.
        /// </summary>
        void OnActivated(object sender, EventArgs e)
        {
            if (this.Owner != null)
            {
                var dpiScale = UITool.getDisplayScaling(Owner);
                var positionOwner = Owner.PointToScreen(new Point(0, 0));
                this.Left = positionOwner.X / dpiScale.X + Owner.ActualWidth / 2 - this.ActualWidth / 2;
                this.Top = positionOwner.Y / dpiScale.Y + 150;
            }
        }

        public Icon IconType
        {
            get
            {
                return iconType;
            }
            set
            {
                iconType = value;
                icon.Source = new BitmapImage(UITool.getResourceURI(this, value == Icon.ERROR ? "res/ui/message_error.png" : "res/ui/message_info.png"));
            }
        }

        public String Content
        {
            get
            {
                return content.Content.ToString();
            }
            set
            {
                content.Content = value;
            }
        }

        public String Header
        {
            get
            {
                return header.Content.ToString();
            }
            set
            {
                header.Content = value;
            }
        }
    }
}
