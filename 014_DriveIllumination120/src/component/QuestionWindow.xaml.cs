/*
 * A borderless confirmation dialog: the caller sets Header and Content, shows the window and reads
 * WasOK after it closes. OK and Cancel set WasOK and close the window. Each time the window is
 * activated with an owner, it places itself horizontally centred over that owner and 150 units
 * below the owner's top edge.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DriveIllumination_1_2_0.util;

namespace DriveIllumination_1_2_0.component
{
    /// <summary>
    /// Interaction logic for QuestionWindow.xaml
    /// </summary>
    public partial class QuestionWindow : Window
    {
        public QuestionWindow()
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            // Starts false so that closing the window any way other than the OK button reads as
            // not confirmed.
            WasOK = false;
            Activated += OnActivated;

            new NoBorderWindowMoveHandler(this, header);
        }

        private void OnActivated(object sender, EventArgs e)
        {
            if (Owner != null)
            {
                // PointToScreen gives device pixels, while Left and Top are in device-independent
                // units, so the owner's screen position is divided by this scaling factor.
                Point displayScale = UITool.getDisplayScaling(Owner);

                Point controlPT = Owner.PointToScreen(new Point(0, 0));

                // Example: owner at screen X 300 with scale 1.5 gives 200, plus half of an
                // 800-wide owner (400), minus half of a 400-wide dialog (200), so Left is 400.
                Left = (double)controlPT.X / (double)displayScale.X + Owner.ActualWidth / 2 - ActualWidth / 2;
                Top = (double)controlPT.Y / (double)displayScale.Y + 150;
            }
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            WasOK = true;
            Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            WasOK = false;
            Close();
        }

        public string Content
        {
            get { return content.Content.ToString(); }
            set { content.Content = value; }
        }

        public string Header
        {
            get { return header.Content.ToString(); }
            set { header.Content = value; }
        }

        public bool WasOK { get; set; }
    }

}
