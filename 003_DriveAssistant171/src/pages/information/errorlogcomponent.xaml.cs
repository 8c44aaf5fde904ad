/*
 * Shows a named entry with an integer count: the name lives in the `name` label, and the count is
 * kept in a field and mirrored as text in the `value` label.
 */
using DriveAssistant_1_7_1.component;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_7_1.pages.information
{
    /// <summary>
    /// Interaction logic for ErrorlogComponent.xaml
    /// </summary>
    public partial class ErrorlogComponent : UserControl
    {
        /// <summary>
        /// The registered name is "ErrorName". Only non-default assignments reach
        /// OnErrorNameChanged, so the default "def" is never copied into the label.
        /// </summary>
        public static readonly DependencyProperty IntegratorNameProperty =
                                    DependencyProperty.RegisterAttached("ErrorName", typeof(string), typeof(ErrorlogComponent),new FrameworkPropertyMetadata("def", OnErrorNameChanged));

        int gain = 0;

        public ErrorlogComponent()
        {
            InitializeComponent();
        }

        public string ErrorName
        {
            get
            {
                // Reads the label rather than the dependency property, so it returns whatever
                // either path wrote last.
                return name.Content.ToString();
            }
            set
            {
                name.Content = value;
            }
        }



        private static void OnErrorNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ErrorlogComponent control = (ErrorlogComponent)source;
            control.ErrorName = (string)e.NewValue;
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
                // `this.value` is the label named value, while plain `value` is the setter
                // argument.
                this.value.Content = value.ToString();
            }
        }
    }
}
