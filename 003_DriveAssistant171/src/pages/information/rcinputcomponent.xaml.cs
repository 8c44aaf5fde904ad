/*
 * Displays one RC input channel with a name label, a progress element and a numeric label.
 * setValue takes the bar position and the displayed number separately. The number is stored and
 * shown halved, while the bar gets its argument unchanged.
 */
using DriveAssistant_1_7_1.component;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_7_1.pages.information
{
    /// <summary>
    /// Interaction logic for RCInputComponent.xaml
    /// </summary>
    public partial class RCInputComponent : UserControl
    {
        int input = 0;

        public RCInputComponent()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so it overrides any mode the markup set;
            // GainProgress can change it later.
            progress.ProgressMode = false;
            
        }

        public string GainName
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

        /// <summary>
        /// Registering the name "GainName" here as well as in GainComponent works because
        /// registrations are keyed by owner type.
        /// </summary>
        public static readonly DependencyProperty GainNameProperty =
                                    DependencyProperty.RegisterAttached("GainName", typeof(string), typeof(RCInputComponent),
                                                                    new FrameworkPropertyMetadata("def", OnGainNameChanged));

        private static void OnGainNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            RCInputComponent control = (RCInputComponent)source;
            control.GainName = (string)e.NewValue;
        }


        public double GainWidth
        {
            get
            {
                // Returns the laid-out width, so right after GainWidth is set it can still report
                // the old width, or 0 before the first layout pass.
                return progress.ActualWidth;
            }
            set
            {
                progress.Width = value;
            }
        }

        public bool GainProgress
        {
            get
            {
                return progress.ProgressMode;
            }
            set
            {
                progress.ProgressMode = value;
            }
        }

        public void setValue(int value, int absolut)
        {
            input = absolut;
            progress.Value = value;
            // Integer division truncates, so absolut 1501 shows as 750.
            this.value.Content = (absolut/2).ToString();
        }
    }
}
