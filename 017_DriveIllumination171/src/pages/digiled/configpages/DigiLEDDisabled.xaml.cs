#region

using System.Windows. Controls;
using DriveIllumination_1_7_1.pages.digiled.function.management;
using FenroNor.util;

#endregion

namespace DriveIllumination_1_7_1.pages.digiled.configpages {

    ///<summary>
    /// Interaction logic for DigiLEDDisabled.xaml
    /// A foldable group containing all digiled disable function.
    ///</summary>
    public partial class DigiLEDDisabled : UserControl {

        public DigiLEDDisabled() {

            InitializeComponent();

            // Resource lookups from the foldable group walk up to this control, so the shared
            // dictionary is merged here.
            this.Resources.MergedDictionaries.Add( DeviceInterface.dict );
        }
    }
}
