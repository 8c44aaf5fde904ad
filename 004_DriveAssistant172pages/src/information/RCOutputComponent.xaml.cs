/*
 * Shows one receiver output channel with name and function labels set as plain properties, and a
 * Value that drives a progress bar and a numeric label.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_7_2.pages.information {
    public partial class RCOutputComponent : UserControl {
        private int gain;

        public RCOutputComponent() {
            InitializeComponent();
        }

        public string RCName {
            get { return name.Content.ToString(); }
            set {
                name.Content = value;
            }
        }

        public string Function {
            get { return function.Content.ToString(); }
            set {
                function.Content = value;
            }
        }

        public int Value {
            get {  return gain; }
            set {
                gain = value;
                progress.Value = value;
                // The label shows half the raw value with integer division, e.g. 255 shows "127",
                // while the bar gets the full 255.
                this.value.Content = (value / 2).ToString();
            }
        }
    }
}
