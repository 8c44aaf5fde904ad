/*
 * Shows a named gain as a label, a progress bar and a number; XAML sets the name through GainName,
 * whose callback writes it into the label, and setting Value updates the stored int, the bar and
 * the text together.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_7_2.pages.information {
    public partial class GainComponent : UserControl {
        public static readonly DependencyProperty GainNameProperty =
            DependencyProperty.RegisterAttached("GainName", typeof (string), typeof (GainComponent),
                                                new FrameworkPropertyMetadata("def", OnGainNameChanged));

        private int gain;

        public GainComponent() {
            InitializeComponent();
        }

        public string GainName {
            get { return name.Content.ToString(); }
            set {
                name.Content = value;
            }
        }

        private static void OnGainNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((GainComponent)source).GainName = (string)e.NewValue;
        }

        public int Value {
            get {  return gain; }
            set {
                gain = value;
                // The bar clamps to its own Minimum and Maximum, while the text below still shows
                // the unclamped number.
                progress.Value = value;
                this.value.Content = value.ToString();
            }
        }
    }
}
