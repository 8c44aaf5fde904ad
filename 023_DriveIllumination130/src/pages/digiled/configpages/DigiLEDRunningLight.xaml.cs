/*
 * Constructs the control from its markup and merges in the DeviceInterface dictionary as an extra
 * resource source.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_3_0.pages.digiled.configpages {
    /// <summary>
    /// Interaction logic for DigiLEDRunningLight.xaml
    /// </summary>
    public partial class DigiLEDRunningLight : UserControl {
        public DigiLEDRunningLight() {
            InitializeComponent();
            // Because this runs after InitializeComponent, static lookups made while loading
            // markup will not find these entries.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }       
    }
}
