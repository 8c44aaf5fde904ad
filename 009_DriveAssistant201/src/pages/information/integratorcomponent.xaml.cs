/*
 * Labeled bar display for an integrator value. The IntegratorName dependency property is copied
 * into the name label by a change callback. Value drives both the progress bar and the numeric
 * text.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages.information
{
    /// <summary>
    /// Interaction logic for IntegratorComponent.xaml
    /// </summary>
    public partial class IntegratorComponent : UserControl
    {
        /// <summary>
        /// Registered as "IntegratorName" with default "def"; the callback fires only on changes,
        /// so the default is never written to the label.
        /// </summary>
        public static readonly DependencyProperty IntegratorNameProperty =
DependencyProperty.RegisterAttached("IntegratorName", typeof(string), typeof(IntegratorComponent),
                                    new FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnIntegratorNameChanged)));

        private int gain = 0;

        public IntegratorComponent()
        {
            InitializeComponent();
        }

        public string IntegratorName
        {
            // Reads back the label content, so it returns whatever was last written there.
            get { return name.Content.ToString(); }
            set { name.Content = value; }
        }

        private static void OnIntegratorNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            IntegratorComponent mc = (IntegratorComponent)source;
            mc.IntegratorName = (string)e.NewValue;
        }

        public int Value
        {
            get { return gain; }
            set
            {
                // The same integer goes to the bar and the text, so 42 gives a bar value of 42 and
                // the text "42"; any range limit comes from the progress control.
                gain = value;
                progress.Value = value;
                this.value.Content = value.ToString();
            }
        }
    }
}
