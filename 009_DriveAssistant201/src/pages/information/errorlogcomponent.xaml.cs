/*
 * A labeled counter control. The ErrorName dependency property copies its text into the name label
 * through a change callback. Value stores an integer and shows it as text in the value label.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages.information
{
    /// <summary>
    /// Interaction logic for ErrorlogComponent.xaml
    /// </summary>
    public partial class ErrorlogComponent : UserControl
    {
        /// <summary>
        /// Registered as "ErrorName" with default "def"; the callback runs only when the value
        /// changes, so the default never reaches the label.
        /// </summary>
        public static readonly DependencyProperty IntegratorNameProperty =
DependencyProperty.RegisterAttached("ErrorName", typeof(string), typeof(ErrorlogComponent),
                                    new FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnErrorNameChanged)));

        private int gain = 0;

        public ErrorlogComponent()
        {
            InitializeComponent();
        }

        public string ErrorName
        {
            // Reads the label rather than the dependency property, so it reflects whichever path
            // last wrote the label.
            get { return name.Content.ToString(); }
            set { name.Content = value; }
        }

        private static void OnErrorNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ErrorlogComponent mc = (ErrorlogComponent)source;
            mc.ErrorName = (string)e.NewValue;
        }

        public int Value
        {
            get { return gain; }
            set
            {
                // Keeping the int in a field lets the getter return it without parsing the label
                // text.
                gain = value;                
                this.value.Content = value.ToString();
            }
        }
    }
}
