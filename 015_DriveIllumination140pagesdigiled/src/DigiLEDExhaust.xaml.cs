using DriveIllumination_1_4_0.interfaces;
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_4_0.pages.digiled.configpages
{
    /// <summary>
    /// Logica di interazione per DigiLEDExhaust.xaml
    /// </summary>
    public partial class DigiLEDExhaust : UserControl
    {
        public DigiLEDExhaust()
        {
            // Merged after InitializeComponent so the shared resource keys resolve inside this
            // exhaust page.
            InitializeComponent();
            //carico il dizionario dei global resource
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }
    }
}
