/*
 * A borderless hint dialog with a header and a message text, closed by its OK button and placed
 * over its owner each time it is activated.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace FenroNor.component
{
    /// <summary>
    /// Interaction logic for HintWindow.xaml
    /// </summary>
    public partial class HintWindow : Window
    {

        public HintWindow()
        {
            InitializeComponent();

            // The move handler receives the window and its header element and is not kept in a
            // field.
            new FenroNor.util.NoBorderWindowMoveHandler(this, header);
        }

        void OnOKClick(object sender, RoutedEventArgs e)
        {
            this.Close();

        }
        void OnActivated(object sender, EventArgs e)
        {
            if (this.Owner != null)
            {
                // PointToScreen gives device pixels, so dividing by the owner's display scaling
                // converts them to the units Left and Top use; the hint is centered horizontally
                // on the owner and placed 150 units below its top.
                var dpiScale = FenroNor.util.UITool.getDisplayScaling(Owner);
                var positionOwner = Owner.PointToScreen(new Point(0, 0));
                this.Left = positionOwner.X / dpiScale.X + Owner.ActualWidth / 2 - this.ActualWidth / 2;
                this.Top = positionOwner.Y / dpiScale.Y + 150;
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
