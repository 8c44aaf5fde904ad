/*
 * A labelled counter: ErrorName sets the text of the name label, and Value holds an integer and
 * writes it as text into the value label. The dependency property lets XAML set ErrorName, and its
 * change callback forwards each new value into the label through the CLR setter.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_3_3.pages.information
{
    /// <summary>
    /// Interaction logic for ErrorlogComponent.xaml
    /// </summary>
    public partial class ErrorlogComponent : UserControl
    {
        /// <summary>
        /// Registered under the name "ErrorName". The "def" default is never copied into the label,
        /// because WPF does not run change callbacks for a default value.
        /// </summary>
        public static readonly DependencyProperty IntegratorNameProperty =
            DependencyProperty.RegisterAttached("ErrorName", typeof(string), typeof(ErrorlogComponent),
                new FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnErrorNameChanged)));

        int gain;

        public ErrorlogComponent()
        {
            InitializeComponent();
        }

        public string ErrorName
        {
            get
            {
                // Reads back from the label, so it returns whatever was last assigned through
                // either the setter or the dependency property.
                return name.Content.ToString();
            }
            set
            {
                name.Content = value;
            }
        }

        private static void OnErrorNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((ErrorlogComponent)source).ErrorName = (string)e.NewValue;
        }

        public int Value
        {
            get
            {
                return gain;
            }
            set
            {
                // The integer is kept in its own field so that the getter never has to parse the
                // label text.
                gain = value;
                this.value.Content = value.ToString();
            }
        }
    }
}
