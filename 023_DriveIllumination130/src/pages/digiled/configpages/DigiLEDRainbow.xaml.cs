/*
 * Initializes the control from markup, then makes the DeviceInterface dictionary's entries
 * available through its resources.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_3_0.pages.digiled.configpages {
    /// <summary>
    /// Interaction logic for DigiLEDRainbow.xaml
    /// </summary>
    public partial class DigiLEDRainbow : UserControl {
        public DigiLEDRainbow() {
            InitializeComponent();
            // Added once loading finishes, so markup that needs these entries must reference them
            // dynamically.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }       
    }
}
