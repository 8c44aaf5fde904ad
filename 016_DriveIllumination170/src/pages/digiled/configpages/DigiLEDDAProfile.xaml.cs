using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_7_0.pages.digiled.configpages
{
    /// <summary>
    /// Interaction logic for DigiLEDDAProfile.xaml
    /// </summary>
    public partial class DigiLEDDAProfile : UserControl
    {
        public DigiLEDDAProfile()
        {
            // StaticResource references in this XAML resolve during InitializeComponent, before
            // DeviceInterface.dict is merged below.
            this.InitializeComponent();
            // Insert code required on object creation below this point.
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }
    }
}
