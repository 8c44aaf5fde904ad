/*
 * Labelled slider acting as one remote-control channel. It exposes the slider as an integer Value,
 * updates its value label and raises ValueChange on every move, and has a button that jumps to a
 * preset. Setting ProcessedValue to true switches to a centred range of -1000 to 1000 with 0 as
 * the preset.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.gui.remotecontrol
{
    /// <summary>
    /// Interaktionslogik für RemoteControlElement.xaml
    /// </summary>
    public partial class RemoteControlElement : UserControl
    {
        /// <summary>
        /// Backing field for ProcessedValue; Button_Click also reads it to choose the preset.
        /// </summary>
        private bool processedValue;

        public RemoteControlElement()
        {
            InitializeComponent();
        }

        public string RCName
        {
            get { return lblName.Content.ToString(); }
            set { lblName.Content = value; }
        }

        /// <summary>
        /// Registered as an attached property named "RCName" with default "def"; each change is
        /// copied to the label by OnRCNameChanged.
        /// </summary>
        public static readonly DependencyProperty InputNameProperty =
            DependencyProperty.RegisterAttached ("RCName", typeof (string), typeof (RemoteControlElement),
                new FrameworkPropertyMetadata ("def", OnRCNameChanged));


        public int Value
        {
            // The slider's double value is truncated, e.g. 749.9 reads as 749.
            get { return (int)sldValue.Value; }
            set { sldValue.Value = value; }
        }

        public bool ProcessedValue
        {
            get { return processedValue; }
            set 
            { 
                processedValue = value;
                // Only true changes the range; setting false afterwards leaves the -1000 to 1000
                // range in place.
                if (processedValue)
                {
                    Value = 0;
                    sldValue.Minimum = -1000;
                    sldValue.Maximum = 1000;
                }
            }
        }

        public event System.EventHandler ValueChange;

        private void SldValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            lblValue.Content = (int)sldValue.Value;
            if (this.ValueChange != null)
            {
                this.ValueChange(this, System.EventArgs.Empty);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The preset is 0 in processed mode and 1500 otherwise; it goes through Value, so
            // ValueChange fires as well.
            Value = processedValue ? 0 : 1500;
        }

        private static void OnRCNameChanged (DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((RemoteControlElement)source).RCName = (string)e.NewValue;
        }

    }
}
