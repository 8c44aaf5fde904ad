/*
 * A list row for one receiver channel: a name label, plus an optional bar and number that show the
 * raw input value. Its background depends on two flags, selected and hovered, and selected wins
 * when both are set. The mouse handlers and the Selected setter both repaint through setColor, so
 * the brush follows whichever flag changed last.
 */
using DriveAssistant_2_0_1.communication;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DriveAssistant_2_0_1.pages.receiver
{
    /// <summary>
    /// Interaction logic for ReceiverChannelComponent.xaml
    /// </summary>
    public partial class ReceiverChannelComponent : UserControl
    {
        /// <summary>
        /// Backing field for Selected; write it only through that property so the background is
        /// repainted.
        /// </summary>
        private bool selected = false;
        /// <summary>
        /// Set by the mouse enter and leave handlers; assigning it directly from outside does not
        /// recolour the row until setColor runs again.
        /// </summary>
        public bool highlighted = false;

        public ReceiverChannelComponent()
        {
            InitializeComponent();
        }

        public string ChannelName
        {
            get
            {
                return name.Content.ToString();
            }
            set
            {
                name.Content = value;
            } 
        }

        public int ChannelValue
        {
            get
            {
                return progress.Value;
            }
            set
            {
                progress.Value = value;
                // The label shows half the raw value using integer division, so a value of 1001 is
                // displayed as "500".
                this.value.Content = (value / 2).ToString();
            }
        }

        public bool ShowRC
        {
            get
            {
                return this.progress.Visibility == Visibility.Visible;
            }
            set
            {
                // Hiding the bar also hides the number, and the name then spans both columns to
                // take the freed space; the getter reports only the bar's visibility.
                progress.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                this.value.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                Grid.SetColumnSpan(this.name, value ? 1 : 2);
            }
        }

        private void OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            highlighted = true;
            setColor();
        }

        private void OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            highlighted = false;
            setColor();
        }

        /// <summary>
        /// Priority is selected (darker grey, 210) over hovered (lighter grey, 230) over
        /// transparent, and a new brush is created on every call.
        /// </summary>
        private void setColor()
        {
            if (selected)
            {
                this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(210, 210, 210));
            }
            else if (highlighted)
            {
                this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(230, 230, 230));
            }
            else
            {
                this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            }
        }

        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                // Repaints right away so selection shows even when the mouse is not over the row.
                setColor();
            }
        }
    }
}
