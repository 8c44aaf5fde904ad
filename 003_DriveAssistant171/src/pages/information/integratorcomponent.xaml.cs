/*
 * Displays a named integer as a bar and a text label. Value stores the number and pushes it into
 * both the progress element and the value label. IntegratorName is set either directly or via the
 * dependency-property change callback.
 */
using DriveAssistant_1_7_1.component;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_7_1.pages.information
{
    /// <summary>
    /// Interaction logic for IntegratorComponent.xaml
    /// </summary>
    public partial class IntegratorComponent : UserControl
    {
        /// <summary>
        /// Only assignments that differ from the default "def" invoke OnIntegratorNameChanged and
        /// update the label.
        /// </summary>
        public static readonly DependencyProperty IntegratorNameProperty =
                                    DependencyProperty.RegisterAttached("IntegratorName", typeof(string), typeof(IntegratorComponent),new FrameworkPropertyMetadata("def", OnIntegratorNameChanged));

        int gain = 0;

        public IntegratorComponent()
        {
            InitializeComponent();
        }

        public string IntegratorName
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



        private static void OnIntegratorNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            IntegratorComponent control = (IntegratorComponent)source;
            control.IntegratorName = (string)e.NewValue;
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
                // The bar receives the same number that the label shows as text, so both always
                // display the stored field.
                progress.Value=(int)value;
                this.value.Content = value.ToString();
            }
        }
    }
}
