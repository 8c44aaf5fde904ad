#region

using System.Windows.Controls;
using DriveIllumination_1_7_1.pages.digiled.function.management;
using FenroNor.util;

#endregion

namespace DriveIllumination_1_7_1.pages.digiled.configpages {

    ///<summary>
    /// A foldable group containing all DigiLED menu only.
    ///</summary>
    public partial class DigiLEDColorPattern : UserControl {

        /// <summary>
        /// Each panel instance merges the shared DeviceInterface dictionary so keyed resources
        /// resolve inside its foldable group.
        /// </summary>
        public DigiLEDColorPattern() {

            InitializeComponent();

            this.Resources.MergedDictionaries.Add( DeviceInterface.dict );
        }
    }
}
