using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_7_0.pages.digiled.configpages
{
    /// <summary>
    /// Interaction logic for DigiLEDColorPattern.xaml
    /// </summary>
    public partial class DigiLEDColorPattern : UserControl
    {
        public DigiLEDColorPattern()
        {
            // DeviceInterface.dict is merged only after this call, so StaticResource lookups here
            // cannot reach it.
            this.InitializeComponent();
            // Insert code required on object creation below this point.
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }
    }
}
