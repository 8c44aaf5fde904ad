using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_7_0.pages.digiled.configpages
{
    /// <summary>
    /// Interaction logic for DigiLEDMulticolorRunningLight.xaml
    /// </summary>
    public partial class DigiLEDMulticolorRunningLight : UserControl
    {
        public DigiLEDMulticolorRunningLight()
        {
            // StaticResource references in this XAML are resolved here, before the shared device
            // dictionary gets merged.
            this.InitializeComponent();
            // Insert code required on object creation below this point.
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }
    }
}
