using DriveIllumination_1_4_0.interfaces;
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_4_0.pages.digiled.configpages
{
    /// <summary>
    /// Logica di interazione per DigiLEDFlashLight.xaml
    /// </summary>
    public partial class DigiLEDFlashLight : UserControl
    {
        public DigiLEDFlashLight()
        {
            // Merged after InitializeComponent, as on every effect page, so this page resolves the
            // shared global resource keys.
            InitializeComponent();
            //carico il dizionario dei global resource
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }
    }
}
