/*
 * Shows one RC input channel as a named bar with a number. GainName is copied into the name label
 * through a change callback. GainWidth and GainProgress pass straight through to the bar control,
 * and setValue updates the bar and the text together.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages.information
{
    /// <summary>
    /// Interaction logic for rcinputcomponent.xaml
    /// </summary>
    public partial class RCInputComponent : UserControl
    {
        public static readonly DependencyProperty GainNameProperty =
DependencyProperty.RegisterAttached("GainName", typeof(string), typeof(RCInputComponent),
                                    new FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnGainNameChanged)));

        private int input = 0;

        public RCInputComponent()
        {
            InitializeComponent();
            // Starts with the bar's ProgressMode off; GainProgress can switch it back on.
            progress.ProgressMode = false;
        }

        public string GainName
        {
            get { return name.Content.ToString(); }
            set { name.Content = value; }
        }

        private static void OnGainNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            RCInputComponent mc = (RCInputComponent)source;
            mc.GainName = (string)e.NewValue;
        }

        public double GainWidth
        {
            // The getter returns the rendered ActualWidth while the setter sets the requested
            // Width, so a read right after a write can differ until layout runs.
            get { return progress.ActualWidth; }
            set { progress.Width = value; }
        }

        public bool GainProgress
        {
            get { return progress.ProgressMode; }
            set { progress.ProgressMode = value; }
        }

        public void setValue(int value, int absolut)
        {
            input = absolut;
            progress.Value = value;
            // The text shows absolut halved with integer division, so 1501 shows "750", while the
            // bar receives value unscaled.
            this.value.Content = (absolut/ 2).ToString();
        }
    }
}
