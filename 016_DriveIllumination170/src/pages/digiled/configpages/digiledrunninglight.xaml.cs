/*
 * Code-behind for a WPF user control for the running-light settings: it loads the XAML, then
 * merges the device resource dictionary into its resources.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_7_1.pages.digiled.configpages
{
    /// <summary>
    /// Interaction logic for DigiLEDRunningLight.xaml
    /// </summary>
    public partial class DigiLEDRunningLight : UserControl
    {
        public DigiLEDRunningLight()
        {
            InitializeComponent();
            // Added after InitializeComponent, so the XAML is already loaded when
            // DeviceInterface.dict is merged.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }
    }
}
