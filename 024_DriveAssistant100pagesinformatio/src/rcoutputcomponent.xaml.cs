/*
 * Shows a name, a function label, a progress element and a number, each set through a plain
 * property that writes into its markup element; no dependency property is registered, so none of
 * these can be a binding target.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_0_0.pages.information
{
    /// <summary>
    /// Interaction logic for RCOutputComponent.xaml
    /// </summary>
    public partial class RCOutputComponent : UserControl
    {
        int gain;

        public RCOutputComponent()
        {
            InitializeComponent();
        }

        public string RCName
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

        public string Function
        {
            get
            {
                return function.Content.ToString();
            }

            set
            {
                function.Content = value;
            }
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
                progress.Value = value;
                // Progress gets the full value but the text shows half with integer division, so
                // Value = 7 sets progress to 7 and shows "3".
                this.value.Content = ( value / 2 ).ToString();
            }
        }
    }
}
