/*
 * Code-behind for a WPF user control for the dimming settings: it loads the control's XAML, then
 * makes the device resource dictionary available to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_7_0.pages.digiled.configpages
{
    /// <summary>
    /// Interaction logic for DigiLEDDimming.xaml
    /// </summary>
    public partial class DigiLEDDimming : UserControl
    {
        public DigiLEDDimming()
        {
            InitializeComponent();
            // Merged only after InitializeComponent has loaded the XAML, so each new instance adds
            // the same DeviceInterface.dict object.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }
    }
}
