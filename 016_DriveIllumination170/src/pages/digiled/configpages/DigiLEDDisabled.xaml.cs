using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_7_0.pages.digiled.configpages
{
    /// <summary>
    /// Interaction logic for DigiLEDDisabled.xaml
    /// </summary>
    public partial class DigiLEDDisabled : UserControl
    {
        public DigiLEDDisabled()
        {
            // XAML StaticResource lookups happen in this call, so they run before the device
            // resources merge.
            this.InitializeComponent();
            // Insert code required on object creation below this point.
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }
    }
}
