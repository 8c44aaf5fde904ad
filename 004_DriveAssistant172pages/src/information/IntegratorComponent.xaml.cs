/*
 * Shows an integrator reading with a name label, a progress bar and a number label; the
 * IntegratorName property lets XAML set the name through its change callback, and Value feeds one
 * int to both the bar and the text.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_7_2.pages.information {
    public partial class IntegratorComponent : UserControl {
        public static readonly DependencyProperty IntegratorNameProperty =
            DependencyProperty.RegisterAttached("IntegratorName", typeof (string), typeof (IntegratorComponent),
                                                new FrameworkPropertyMetadata("def", OnIntegratorNameChanged));

        private int gain;

        public IntegratorComponent() {
            InitializeComponent();
        }

        public string IntegratorName {
            get { return name.Content.ToString(); }
            set {
                name.Content = value;
            }
        }

        /// <summary>
        /// Only reached when the attached value changes, so an element left at "def" keeps whatever
        /// text its XAML label already holds.
        /// </summary>
        private static void OnIntegratorNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((IntegratorComponent)source).IntegratorName = (string)e.NewValue;
        }

        public int Value {
            get {  return gain; }
            set {
                gain = value;
                progress.Value = value;
                this.value.Content = value.ToString();
            }
        }
    }
}
