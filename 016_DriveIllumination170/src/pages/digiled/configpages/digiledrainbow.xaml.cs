/*
 * Code-behind for a WPF user control for the rainbow settings: it builds the XAML content and then
 * adds the device resource dictionary.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_7_0.pages.digiled.configpages
{
    /// <summary>
    /// Interaction logic for DigiLEDRainbow.xaml
    /// </summary>
    public partial class DigiLEDRainbow : UserControl
    {
        public DigiLEDRainbow()
        {
            InitializeComponent();
            // Each instance adds the same DeviceInterface.dict to its own merged dictionaries,
            // after the XAML is loaded.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);            
        }        
    }
}
