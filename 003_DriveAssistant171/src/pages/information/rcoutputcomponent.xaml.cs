/*
 * Displays one RC output channel with name and function labels, a progress bar and a numeric
 * label. Value stores the raw number, sends it unchanged to the bar and shows half of it as text.
 */
using DriveAssistant_1_7_1.component;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_7_1.pages.information
{
    /// <summary>
    /// Interaction logic for RCOutputComponent.xaml
    /// </summary>
    public partial class RCOutputComponent : UserControl
    {
        int gain = 0;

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
                // Division truncates toward zero, so 1501 shows 750 and -3 shows -1; the getter
                // still returns the undivided value.
                this.value.Content = ((int)value/2).ToString();
            }
        }
    }
}
