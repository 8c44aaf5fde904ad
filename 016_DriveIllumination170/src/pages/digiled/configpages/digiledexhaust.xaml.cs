/*
 * Code-behind for a WPF user control for the exhaust settings: it loads the XAML, then merges in
 * the device resource dictionary.
 */
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_7_0.pages.digiled.configpages
{
    /// <summary>
    /// Interaction logic for DigiLEDExhaust.xaml
    /// </summary>
    public partial class DigiLEDExhaust : UserControl
    {
        public DigiLEDExhaust()
        {
            InitializeComponent();
            // Happens after InitializeComponent, so the XAML is already built when these shared
            // resources arrive.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }
    }
}
