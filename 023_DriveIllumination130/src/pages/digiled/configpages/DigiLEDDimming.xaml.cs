/*
 * Builds this control from its markup, then merges the DeviceInterface dictionary into its
 * resources.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_3_0.pages.digiled.configpages {
    /// <summary>
    /// Interaction logic for DigiLEDDimming.xaml
    /// </summary>
    public partial class DigiLEDDimming : UserControl {
        public DigiLEDDimming() {
            InitializeComponent();
            // Merged after InitializeComponent, so static lookups during markup loading miss these
            // entries.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }       
    }
}
