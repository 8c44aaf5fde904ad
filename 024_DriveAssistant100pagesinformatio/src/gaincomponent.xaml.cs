/*
 * Shows a named gain as both a progress element and a number. GainName writes the name element,
 * and Value stores the integer and pushes it to the progress element and the value text in one
 * step. A registered GainName dependency property forwards each change through OnGainNameChanged
 * into the GainName setter.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_0_0.pages.information
{
    /// <summary>
    /// Interaction logic for GainComponent.xaml
    /// </summary>
    public partial class GainComponent : UserControl
    {
        int gain;

        public GainComponent()
        {
            InitializeComponent();
        }

        public string GainName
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
        public static readonly DependencyProperty GainNameProperty =
            DependencyProperty.RegisterAttached(
                "GainName", // Name of property
                typeof(string), // Type of property
                typeof(GainComponent), // Type of class where property belongs
                new FrameworkPropertyMetadata(
                    "def", // default value
                    new PropertyChangedCallback(OnGainNameChanged)
                )
            );

        // Static change handler required signature:
        private static void OnGainNameChanged(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            // Registered as attached, the property can be set on any element; on one that is not a
            // GainComponent this cast throws InvalidCastException.
            GainComponent myClass = (GainComponent)source;
            myClass.GainName = (string)e.NewValue;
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
                // The bar and the text get the same number, so Value = 30 sets progress to 30 and
                // shows "30".
                progress.Value = value;
                this.value.Content = value.ToString();
            }
        }
    }
}
