/*
 * Code-behind for a WPF user control for the solid-color settings: the constructor loads the XAML
 * and then merges in the device resource dictionary.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_7_0.pages.digiled.configpages
{
    /// <summary>
    /// Interaction logic for DigiLEDSolidcolor.xaml
    /// </summary>
    public partial class DigiLEDSolidcolor : UserControl
    {
        public DigiLEDSolidcolor()      
        {
            InitializeComponent();
            // Merged after InitializeComponent, like the other config pages, so every instance
            // shares the same DeviceInterface.dict.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);                    
        }                
    }
}
