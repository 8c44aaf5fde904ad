using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_7_0.pages.digiled.configpages
{
    /// <summary>
    /// Interaction logic for DigiLEDMulticolorDimming.xaml
    /// </summary>
    public partial class DigiLEDMulticolorDimming : UserControl
    {
        public DigiLEDMulticolorDimming()
        {
            // This call resolves StaticResource references first; the device dictionary merged
            // afterwards is invisible to them.
            this.InitializeComponent();
            // Insert code required on object creation below this point.
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }
    }
}
