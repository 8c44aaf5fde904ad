/*
 * Displays a named integer as both a bar and text. Value stores the number, pushes it into the
 * progress element and writes it to the value label. GainName is fed either directly or through
 * the GainNameProperty change callback.
 */
using DriveAssistant_1_7_1.component;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_7_1.pages.information
{
    /// <summary>
    /// Interaction logic for GainComponent.xaml
    /// </summary>
    public partial class GainComponent : UserControl
    {
        /// <summary>
        /// Only non-default assignments trigger OnGainNameChanged, so the default "def" never
        /// reaches the label through this path.
        /// </summary>
        public static readonly DependencyProperty GainNameProperty =
                                    DependencyProperty.RegisterAttached("GainName", typeof(string), typeof(GainComponent),
                                                                    new FrameworkPropertyMetadata("def", OnGainNameChanged));

        int gain = 0;

        public GainComponent()
        {
            InitializeComponent();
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



        private static void OnGainNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            GainComponent control = (GainComponent)source;
            // The cast expects a string or null, matching the type the property was registered
            // with.
            control.GainName = (string)e.NewValue;
        }



        public int Value
        {
            get
            {
                return gain;
            }
            set
            {
                gain = value;
                // The field is stored before the bar and label are updated, so the getter already
                // returns the new number if a later step throws.
                progress.Value=value;
                this.value.Content = value.ToString();
            }
        }
    }
}
