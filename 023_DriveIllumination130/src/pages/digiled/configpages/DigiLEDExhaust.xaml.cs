/*
 * Loads the control's markup and then adds the DeviceInterface dictionary to its own resources.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_3_0.pages.digiled.configpages {
    /// <summary>
    /// Interaction logic for DigiLEDExhaust.xaml
    /// </summary>
    public partial class DigiLEDExhaust : UserControl {
        public DigiLEDExhaust() {
            InitializeComponent();
            // Comes after InitializeComponent, so static resource lookups in the markup cannot see
            // it.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }      
    }
}
