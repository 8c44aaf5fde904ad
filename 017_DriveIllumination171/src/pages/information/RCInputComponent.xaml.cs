/*
 * Shows one RC input channel as a name label, a progress bar and a number. GainName is a
 * registered property whose change callback copies the new value into the label, so XAML bindings
 * reach the control. setValue feeds the bar and shows half of the raw value as text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DriveIllumination_1_7_1.util;
using FenroNor.util;

namespace DriveIllumination_1_7_1.pages.information
{
    /// <summary>
    /// Interaktionslogik für RCInputComponent.xaml
    /// </summary>
    public partial class RCInputComponent : UserControl
    {

        /// <summary>
        /// The property is registered as attached with the default "def"; each change runs
        /// OnGainNameChanged, which writes the new value into the label.
        /// </summary>
        public static readonly DependencyProperty GainNameProperty = DependencyProperty.RegisterAttached("GainName", typeof(string), typeof(RCInputComponent), new FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnGainNameChanged)));

        int input;

        public RCInputComponent()
        {
            InitializeComponent();
            progress.ProgressMode = false;
        }

        /// <summary>
        /// This wrapper reads and writes the label directly rather than calling GetValue or
        /// SetValue, so the label text is the value that is actually stored.
        /// </summary>
        public string GainName
        {
            get { return name.Content.ToString(); }
            set { name.Content = value; }
        }

        private static void OnGainNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            RCInputComponent control = (RCInputComponent)source;
            control.GainName = (string)e.NewValue;
        }

        /// <summary>
        /// The getter returns the rendered ActualWidth, while the setter sets the requested Width,
        /// so a read can differ from the last value written until layout has run.
        /// </summary>
        public double GainWidth
        {
            get { return progress.ActualWidth; }
            set { progress.Width = value; }
        }

        public bool GainProgress
        {
            get { return progress.ProgressMode; }
            set { progress.ProgressMode = value; }
        }

        /// <summary>
        /// value sets the bar. absolut is kept in input and shown halved with integer division, so
        /// 3001 is shown as 1500.
        /// </summary>
        public void setValue(int value, int absolut)
        {
            input = absolut;
            progress.Value = value;
            this.value.Content = (absolut / 2).ToString();
        }
    }
}
