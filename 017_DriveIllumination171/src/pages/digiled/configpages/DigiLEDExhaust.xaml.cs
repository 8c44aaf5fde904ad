/*
 * Code-behind for a DigiLED exhaust control that builds its XAML and merges the shared
 * DeviceInterface dictionary into its resources.
 */
#region

using System.Windows.Controls;
using DriveIllumination_1_7_1.pages.digiled.function.management;
using FenroNor.util;

#endregion

namespace DriveIllumination_1_7_1.pages.digiled.configpages {

    ///<summary>
    /// Interaction logic for DigiLEDExhaust.xaml
    ///</summary>
    public partial class DigiLEDExhaust : UserControl {

        public DigiLEDExhaust() {

            InitializeComponent();

            // The merge adds to, rather than replaces, the control's existing resource
            // dictionaries.
            this.Resources.MergedDictionaries.Add( DeviceInterface.dict );
        }
    }
}
