using DriveIllumination_1_4_0.interfaces;
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_4_0.pages.digiled.configpages
{
    /// <summary>
    /// Logica di interazione per DigiLEDSolidcolor.xaml
    /// </summary>
    public partial class DigiLEDSolidcolor : UserControl
    {
        public DigiLEDSolidcolor()
        {
            // Each solid colour page merges the shared dictionary so the resource keys used in its
            // tree resolve.
            InitializeComponent();
            //carico il dizionario dei global resource
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }
    }
}
