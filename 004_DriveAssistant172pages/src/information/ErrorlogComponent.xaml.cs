/*
 * Shows an error entry as a name label and a number label; the ErrorName property registered here
 * lets XAML set the name, and Value keeps an integer while showing its text.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_7_2.pages.information {
    public partial class ErrorlogComponent : UserControl {
        /// <summary>
        /// The change callback runs only when a value differs from the current one, so the default
        /// "def" alone never reaches the label.
        /// </summary>
        public static readonly DependencyProperty IntegratorNameProperty =
            DependencyProperty.RegisterAttached("ErrorName", typeof (string), typeof (ErrorlogComponent),
                                                new FrameworkPropertyMetadata("def", OnErrorNameChanged));

        private int gain;

        public ErrorlogComponent() {
            InitializeComponent();
        }

        public string ErrorName {
            get { return name.Content.ToString(); }
            set {
                name.Content = value;
            }
        }

        private static void OnErrorNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((ErrorlogComponent)source).ErrorName = (string)e.NewValue;
        }

        public int Value {
            get {  return gain; }
            set {
                gain = value;
                this.value.Content = value.ToString();
            }
        }
    }
}
