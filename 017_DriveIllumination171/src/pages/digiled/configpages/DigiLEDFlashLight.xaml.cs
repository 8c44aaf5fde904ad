#region

using System.Windows. Controls;
using DriveIllumination_1_7_1.pages.digiled.function.management;
using FenroNor.util;

#endregion

namespace DriveIllumination_1_7_1.pages.digiled.configpages {

    ///<summary>
    /// Interaction logic for DigiLEDFlashLight.xaml
    /// A foldable group containing all digiled flash light functions.
    ///</summary>
    public partial class DigiLEDFlashLight : UserControl {

        public DigiLEDFlashLight() {

            InitializeComponent();

            // Merges the shared DeviceInterface resources into this panel after its XAML content
            // has been created by InitializeComponent.
            this.Resources.MergedDictionaries.Add( DeviceInterface.dict );
        }
    }
}
