/*
 * Builds this DigiLED control from its XAML, then merges the shared DeviceInterface dictionary
 * into its resources.
 */
using DriveIllumination_1_7_1.pages.digiled.function.management;
using FenroNor.util;
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_7_1.pages.digiled.configpages {
    ///<summary>
    /// A foldable group containing all DigiLED functions.
    ///</summary>
    public partial class DigiLEDDAProfile : UserControl {

        public DigiLEDDAProfile() {

            InitializeComponent();

            // Added after InitializeComponent, alongside any resources the XAML already declared.
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }
    }
}
