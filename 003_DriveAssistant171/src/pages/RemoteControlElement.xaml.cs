/*
 * A WPF user control that pairs a name label with a slider, shows the slider's whole-number value
 * and raises ValueChange each time the slider moves. Turning ProcessedValue on recentres the
 * slider on a -1000 to 1000 range. The button resets the value to 0 in that mode and to 1500
 * otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_7_1.pages
{
    /// <summary>
    /// Interaction logic for RemoteControlElement.xaml
    /// </summary>
    public partial class RemoteControlElement : UserControl
    {
        public event EventHandler ValueChange;
        /// <summary>
        /// Starts false and changes only through ProcessedValue, whose setter also resets the
        /// slider.
        /// </summary>
        private bool processedValue = false;

        public RemoteControlElement()
        {
            InitializeComponent();
        }


        public string RCName
        {
            get
            {
                return lblName.Content.ToString();
            }
            set
            {
                lblName.Content = value;
            }
        }

        public int Value
        {
            get
            {
                return (int)sldValue.Value;
            }
            set
            {
                sldValue.Value = value;
            }
        }

        public bool ProcessedValue
        {
            get
            {
                return processedValue;
            }
            set
            {
                processedValue = value;
                // Setting false leaves the current value and range as they are.
                if (processedValue)
                {
                    Value = 0;
                    sldValue.Minimum = -1000;
                    sldValue.Maximum = 1000;

                }

            }

        }

        private void SldValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates the slider's double, so 12.7 shows as 12.
            lblValue.Content = (int)sldValue.Value;
            if(ValueChange != null)
            {
                ValueChange(this, EventArgs.Empty);
            }

        }

        /// <summary>
        /// Registered under the name "RCName" with a default of "def"; its callback copies each new
        /// value onto the label.
        /// </summary>
        public static readonly DependencyProperty InputNameProperty =
        DependencyProperty.RegisterAttached("RCName", typeof(string), typeof(RemoteControlElement),
            new FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnRCNameChanged)));
        private static void OnRCNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((RemoteControlElement)source).RCName = (string)e.NewValue;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Value = processedValue ? 0 : 1500;
        }
    }
}
