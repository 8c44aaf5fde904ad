/*
 * Displays an error entry as a name and an integer. ErrorName and Value write straight into the
 * markup's name and value elements. A registered ErrorName dependency property sends each change
 * through OnErrorNameChanged into the same setter, so bindings can drive the name.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_0_0.pages.information
{
    /// <summary>
    /// Interaction logic for ErrorlogComponent.xaml
    /// </summary>
    public partial class ErrorlogComponent : UserControl
    {
        int gain;

        public ErrorlogComponent()
        {
            InitializeComponent();
        }

        public string ErrorName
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

        // Dependency property declaration:
        public static readonly DependencyProperty IntegratorNameProperty =
            DependencyProperty.RegisterAttached(
                "ErrorName", // Name of property
                typeof(string), // Type of property
                typeof(ErrorlogComponent), // Type of class where property belongs
                new FrameworkPropertyMetadata(
                    "def", // default value
                    new PropertyChangedCallback(OnErrorNameChanged)
                )
            );

        // Static change handler required signature:
        private static void OnErrorNameChanged(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            // The property is registered as attached, so any element can carry it; on an element
            // that is not an ErrorlogComponent this cast throws InvalidCastException.
            ErrorlogComponent myClass = (ErrorlogComponent)source;
            myClass.ErrorName = (string)e.NewValue;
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
                // this.value is the markup element and value is the incoming int, so Value = 42
                // shows "42".
                this.value.Content = value.ToString();
            }
        }
    }
}
