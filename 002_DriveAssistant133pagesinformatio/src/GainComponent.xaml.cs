/*
 * A labelled gain display: GainName sets the name label, and Value pushes one integer to both a
 * progress control and a text label. The attached GainName property lets XAML supply the name, and
 * its change callback copies each new value into the label through the CLR setter.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_3_3.pages.information
{
    /// <summary>
    /// Interaction logic for GainComponent.xaml
    /// </summary>
    public partial class GainComponent : UserControl
    {
        /// <summary>
        /// WPF does not call the change callback for the "def" default, so the label keeps its XAML
        /// content until a value is actually assigned.
        /// </summary>
        public static readonly DependencyProperty GainNameProperty =
            DependencyProperty.RegisterAttached("GainName", typeof(string), typeof(GainComponent),
                new FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnGainNameChanged)));

        int gain;

        public GainComponent()
        {
            InitializeComponent();
        }

        public string GainName
        {
            get
            {
                // Reads from the label rather than from the dependency property.
                return name.Content.ToString();
            }
            set
            {
                name.Content = value;
            }
        }

        private static void OnGainNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((GainComponent)source).GainName = (string) e.NewValue;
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
                // The same unscaled number drives the bar and the text; no clamping or conversion
                // is done here.
                progress.Value = value;
                this.value.Content = value.ToString();
            }
        }
     }
}
