/*
 * Builds the control's XAML content, then merges the shared DeviceInterface.dict into its own
 * resources so lookups from this control can find those entries.
 */
using DriveIllumination_1_4_0.interfaces;
using DriveIllumination_1_4_0.pages.digiled.control;
using DriveIllumination_1_4_0.pages.digiled.DataStructure;
using VALLATECControlsDI_1_4_0.component;
using VALLATECControlsDI_1_4_0.pages.digiled.control;
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_4_0.pages.digiled.configpages
{
    /// <summary>
    /// Logica di interazione per DigiLEDDAProfile.xaml
    /// </summary>
    public partial class DigiLEDDAProfile : UserControl
    {
        public DigiLEDDAProfile()
        {
            // This runs before the merge, so the dictionary is added after the XAML content has
            // been created.
            InitializeComponent();
            //carico il dizionario dei global resource
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }

        
    }
}
