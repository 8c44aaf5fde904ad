/*
 * Displays one named gain value as a label, a progress bar and a number. Setting Value stores the
 * integer and pushes it into both the bar and the text. GainName reads and writes the name label
 * directly, and it is also registered as a dependency property whose change callback forwards to
 * it, so the name can be set from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages.information
{
	public partial class GainComponent : UserControl
	{

		private int gain = 0;

		public GainComponent()
		{
			InitializeComponent();            
		}

		public string GainName
		{
			get
			{
				return this.name.Content.ToString();
			}
			set
			{
                this.name.Content = value;
			}
		}

        /// <summary>
        /// The default is "def", and the callback copies each new string into the name label
        /// through GainName.
        /// </summary>
        public static readonly DependencyProperty GainNameProperty = 
		    DependencyProperty.RegisterAttached("GainName", typeof(string),
			typeof(DriveAssistant_2_0_1.pages.information.GainComponent), new FrameworkPropertyMetadata("def",OnGainNameChanged));

        private static void OnGainNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as DriveAssistant_2_0_1.pages.information.GainComponent).GainName = (string)e.NewValue;
        }

		public int Value
		{
			get
			{
				return this.gain;
			}
			set
			{
				// The getter returns this stored copy, not the bar's value.
				this.gain = value;
                this.progress.Value = value;
                this.value.Content = value.ToString();
			}
		}

	}
}
