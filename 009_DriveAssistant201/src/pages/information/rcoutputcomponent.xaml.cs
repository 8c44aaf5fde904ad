/*
 * Shows one RC output channel with name and function labels. Value drives a bar and a halved
 * numeric text.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages.information
{
    /// <summary>
    /// Interaction logic for RCOutputComponent.xaml
    /// </summary>
    public partial class RCOutputComponent : UserControl
    {
        private int gain = 0;

        public RCOutputComponent()
        {
            InitializeComponent();
        }

        public string RCName
        {
            // RCName and Function are plain CLR properties that read and write the label contents
            // directly, so they cannot be data-bound.
            get { return name.Content.ToString(); }
            set { name.Content = value; }
        }

        public string Function
        {
            get { return function.Content.ToString(); }
            set { function.Content = value; }
        }

        public int Value
        {
            get { return gain; }
            set
            {
                gain = value;
                progress.Value = value;
                // The bar gets the raw value while the text is halved with integer division, so
                // 3001 shows "1500".
                this.value.Content = (value / 2).ToString();
            }
        }
    }
}
