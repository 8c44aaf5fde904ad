#region

using System.Windows.Controls;
using DriveIllumination_1_7_1.pages.digiled.function.management;
using FenroNor.util;

#endregion

namespace DriveIllumination_1_7_1.pages.digiled.configpages {

    ///<summary>
    /// Interaction logic for DigiLEDRainbow.xaml
    /// A foldable group containing all digiled rainbow functions.
    ///</summary>
    public partial class DigiLEDRainbow : UserControl {

        public DigiLEDRainbow() {

            InitializeComponent();

            // Merged per instance so the rainbow panel's foldable group can resolve keys from the
            // shared DeviceInterface dictionary.
            this.Resources.MergedDictionaries.Add( DeviceInterface.dict );
        }
    }
}
