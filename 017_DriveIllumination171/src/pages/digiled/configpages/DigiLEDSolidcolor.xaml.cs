#region

using System.Windows.Controls;
using DriveIllumination_1_7_1.pages.digiled.function.management;
using FenroNor.util;

#endregion

namespace DriveIllumination_1_7_1.pages.digiled.configpages {

    ///<summary>
    /// Interaction logic for DigiLEDSolidcolor.xaml
    /// A foldable group containing all digiled solid color light functions.
    ///</summary>
    public partial class DigiLEDSolidcolor : UserControl {

        public DigiLEDSolidcolor() {

            InitializeComponent();

            // The foldable group finds its resources through this control, which is why the shared
            // dictionary is merged here.
            this.Resources.MergedDictionaries.Add( DeviceInterface.dict );
        }
    }
}
