/*
 * Shows a named integrator with a progress element and its number. IntegratorName writes the name
 * element, and Value keeps the integer in gain and copies it to the progress element and the value
 * text. A registered IntegratorName dependency property passes each change through
 * OnIntegratorNameChanged to the same setter, so markup bindings can set the name.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_0_0.pages.information
{
    /// <summary>
    /// Interaction logic for IntegratorComponent.xaml
    /// </summary>
    public partial class IntegratorComponent : UserControl
    {
        int gain;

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

        // Dependency property declaration:
        public static readonly DependencyProperty IntegratorNameProperty =
            DependencyProperty.RegisterAttached(
                "IntegratorName", // Name of property
                typeof(string), // Type of property
                typeof(IntegratorComponent), // Type of class where property belongs
                new FrameworkPropertyMetadata(
                    "def", // default value
                    new PropertyChangedCallback(OnIntegratorNameChanged)
                )
            );

        // Static change handler required signature:
        private static void OnIntegratorNameChanged(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            // Because the property is registered as attached, any element may carry it; a target
            // that is not an IntegratorComponent makes this cast throw InvalidCastException.
            IntegratorComponent myClass = (IntegratorComponent)source;
            myClass.IntegratorName = (string)e.NewValue;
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
                // Both displays receive the same integer, so Value = 75 sets progress to 75 and
                // shows "75".
                progress.Value = value;
                this.value.Content = value.ToString();
            }
        }
    }
}
