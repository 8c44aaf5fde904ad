/*
 * A two-state switch whose state is held in ischecked. It is shown by swapping which left-hand and
 * right-hand box parts are visible. Setting IsChecked only updates the visuals, while a mouse
 * press toggles the state, updates the visuals and raises Click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace FenroNor.component
{
    /// <summary>
    /// Interaction logic for SwitchBox.xaml
    /// </summary>
    public partial class SwitchBox : UserControl
    {
        private bool ischecked = false;
        private SolidColorBrush boxInnerFillInactive = new SolidColorBrush(Color.FromRgb(0xE0, 0xE0, 0xE0));
        private SolidColorBrush boxInnerFillActive = new SolidColorBrush(Color.FromRgb(44,90,145));

        public event EventHandler Click;
        public event EventHandler ValueChange;

        public bool IsChecked
        {
            get
            {
                return ischecked;
            }
            set
            {
                ischecked = value;
                updateState();
            }
        }

        public SwitchBox()
        {
            InitializeComponent();
            updateState();
        }

        /// <summary>
        /// Checked shows the left parts and hides the right ones. Unchecked does the reverse.
        /// </summary>
        private void updateState()
        {
            BoxInnerRight.Visibility = ischecked ? Visibility.Collapsed : Visibility.Visible;
            BoxRight.Visibility = ischecked ? Visibility.Collapsed : Visibility.Visible;
            BoxInnerLeft.Visibility = ischecked ? Visibility.Visible : Visibility.Collapsed;
            BoxLeft.Visibility = ischecked ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Flips the state directly rather than through IsChecked, then raises Click after the
        /// visuals are updated.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            ischecked = !ischecked;
            updateState();
            if (Click != null)
            {
                Click(this, new EventArgs());
            }
        }
    }
}
