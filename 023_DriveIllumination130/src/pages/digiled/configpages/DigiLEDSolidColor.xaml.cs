/*
 * Loads the control's markup, then merges the DeviceInterface dictionary into the control's
 * resource lookup chain afterwards.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_3_0.pages.digiled.configpages {
    /// <summary>
    /// Interaction logic for DigiLEDSolidColor.xaml
    /// </summary>
    public partial class DigiLEDSolidcolor : UserControl {
        public DigiLEDSolidcolor() {
            InitializeComponent();

            // Merging after InitializeComponent means only lookups made after loading, such as
            // dynamic ones, can reach it.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            
        }

        
    }
}
