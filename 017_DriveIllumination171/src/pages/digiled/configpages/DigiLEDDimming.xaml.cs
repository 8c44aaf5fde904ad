/*
 * Code-behind for a DigiLED dimming control that builds its XAML and then pulls in the shared
 * DeviceInterface resource dictionary.
 */
using System.Windows;
using System.Windows.Controls;
using DriveIllumination_1_7_1.pages.digiled.function.management;
using FenroNor.util;

namespace DriveIllumination_1_7_1.pages.digiled.configpages {
    ///<summary>
    /// Interaction logic for DigiLEDDimming.xaml
    ///</summary>
    public partial class DigiLEDDimming : UserControl {

        public DigiLEDDimming() {

            InitializeComponent();

            // The merge happens after InitializeComponent has built the XAML content.
            this.Resources.MergedDictionaries.Add( DeviceInterface.dict );
        }
    }
}
