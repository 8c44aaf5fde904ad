using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_7_0.pages.digiled.configpages
{
    /// <summary>
    /// Interaction logic for DigiLEDFlashLight.xaml
    /// </summary>
    public partial class DigiLEDFlashLight : UserControl
    {
        public DigiLEDFlashLight()
        {
            // The device dictionary is added after this call; only lookups made later can find its
            // keys.
            this.InitializeComponent();
            // Insert code required on object creation below this point.
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }
    }
}
