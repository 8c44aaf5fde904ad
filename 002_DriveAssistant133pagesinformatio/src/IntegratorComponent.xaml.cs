/*
 * A labelled integrator display: IntegratorName sets the name label, and Value sends one integer
 * to both a progress control and a text label. The dependency property lets XAML supply the name,
 * and its change callback forwards each new value into the label through the CLR setter, which
 * keeps the two in step.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_3_3.pages.information
{
    /// <summary>
    /// Interaction logic for IntegratorComponent.xaml
    /// </summary>
    public partial class IntegratorComponent : UserControl
    {
        /// <summary>
        /// The "def" default never reaches the label, because WPF callbacks fire only when the
        /// value actually changes.
        /// </summary>
        public static readonly DependencyProperty IntegratorNameProperty =
            DependencyProperty.RegisterAttached("IntegratorName", typeof(string), typeof(IntegratorComponent),
                new FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnIntegratorNameChanged)));

        int gain;

        public IntegratorComponent()
        {
            InitializeComponent();
        }

        public string IntegratorName
        {
            get
            {
                // Reads the label itself, so it reflects the last assignment from either path.
                return name.Content.ToString();
            }
            set
            {
                name.Content = value;
            }
        }

        private static void OnIntegratorNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((IntegratorComponent)source).IntegratorName = (string)e.NewValue;
        }

        public int Value
        {
            get
            {
                return gain;
            }
            set
            {
                // The raw integer is cached so the getter returns it without parsing any displayed
                // text.
                gain = value;
                progress.Value = value;
                this.value.Content = value.ToString();
            }
        }
    }
}
