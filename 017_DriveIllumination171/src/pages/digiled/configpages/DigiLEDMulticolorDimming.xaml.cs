#region

using System.Windows. Controls;
using DriveIllumination_1_7_1.pages.digiled.function.management;
using FenroNor.util;

#endregion

namespace DriveIllumination_1_7_1.pages.digiled.configpages {

    ///<summary>
    /// Interaction logic for DigiLEDMulticolorDimming.xaml
    /// A foldable group containing all digiled multicolor light functions.
    ///</summary>
    public partial class DigiLEDMulticolorDimming : UserControl {

        public DigiLEDMulticolorDimming() {

            InitializeComponent();

            // The shared DeviceInterface dictionary is merged here, making its resources reachable
            // from the foldable group declared in XAML.
            this.Resources.MergedDictionaries.Add( DeviceInterface.dict );
        }
    }
}
