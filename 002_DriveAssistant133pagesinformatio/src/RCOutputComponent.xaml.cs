/*
 * A labelled RC output display. RCName and Function fill two labels, and Value drives a progress
 * control and a text label. The names are plain CLR properties rather than dependency properties,
 * so XAML can assign them directly but cannot bind to them.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_3_3.pages.information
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
                // The bar gets the full value while the text shows half of it by integer division,
                // so 3001 shows "1500" and 1 shows "0".
                this.value.Content = (value / 2).ToString();
            }
        }
    }
}
