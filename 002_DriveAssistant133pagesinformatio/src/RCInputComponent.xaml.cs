/*
 * A labelled RC input display whose bar and text can show different values. setValue takes one
 * number for the bar and another for the text. GainName, passed in from XAML through the
 * dependency property callback, sets the label. GainWidth and GainProgress pass straight through
 * to the progress control.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_3_3.pages.information
{
    /// <summary>
    /// Interaction logic for RCInputComponent.xaml
    /// </summary>
    public partial class RCInputComponent : UserControl
    {
        public static readonly DependencyProperty GainNameProperty =
            DependencyProperty.RegisterAttached("GainName", typeof(string), typeof(RCInputComponent),
                new FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnGainNameChanged)));

        int input;

        public RCInputComponent()
        {
            InitializeComponent();
            // Every instance starts with ProgressMode false; GainProgress can change it later.
            progress.ProgressMode = false;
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

        private static void OnGainNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((RCInputComponent)source).GainName = (string)e.NewValue;
        }

        public double GainWidth
        {
            get
            {
                // The getter returns the rendered ActualWidth but the setter sets the requested
                // Width, so reading right after setting can return the old width until the next
                // layout pass.
                return progress.ActualWidth;
            }
            set
            {
                progress.Width = value;
            }
        }
        public bool GainProgress
        {
            get
            {
                return progress.ProgressMode;
            }
            set
            {
                progress.ProgressMode = value;
            }
        }

        public void setValue(int value, int absolut)
        {
            input = absolut;
            progress.Value = value;
            // The text shows absolut halved with integer division, which truncates toward zero:
            // 1501 shows "750" and -3 shows "-1". The bar gets value unscaled.
            this.value.Content = (absolut/2).ToString();
        }
    }
}
