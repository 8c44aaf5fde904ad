#region

using System.Windows. Controls;
using DriveIllumination_1_7_1.pages.digiled.function.management;
using FenroNor.util;

#endregion

namespace DriveIllumination_1_7_1.pages.digiled.configpages {

    ///<summary>
    /// Interaction logic for DigiLEDMulticolorRunningLight.xaml
    /// A foldable group containing all digiled running light functions.
    ///</summary>
    public partial class DigiLEDMulticolorRunningLight : UserControl {

        public DigiLEDMulticolorRunningLight() {

            InitializeComponent();

            // After InitializeComponent builds the foldable group, the shared DeviceInterface
            // dictionary is merged so its resources resolve here.
            this.Resources.MergedDictionaries.Add( DeviceInterface.dict );
        }
    }
}
