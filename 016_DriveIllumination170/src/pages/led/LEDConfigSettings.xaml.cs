/*
 * Builds the settings panel for one LED profile. It titles the expander with a localized label
 * plus the profile number. It also prefixes each data component's communication name with
 * "mode<profile>.", so one XAML layout binds to profile-specific configuration keys.
 */
using System.Windows;
using System.Windows.Controls;
using FenroNor.util;
using FenroNor.component;
using FenroNor.component.data;

namespace DriveIllumination_1_7_1.pages.led
{
    /// <summary>
    /// Interaction logic for LEDConfigSettings.xaml
    /// </summary>
    public partial class LEDConfigSettings : UserControl
    {
        private int profile;
        public LEDConfigSettings(int profile)
        {
            InitializeComponent();

            // Added before the title lookup so that FindResource can also search keys this
            // dictionary defines.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);

            this.profile = profile;
            this.rootExpander.Title = this.FindResource("DIGILED_CONFIG_SETTINGSPROFILE").ToString() + " "+profile.ToString();

            foreach (DataComponent c in UITool.findDataComponents(this))
            {
                // For profile 2, a component named "color" becomes "mode2.color".
                c.CommunicationName = "mode" + profile.ToString() + "." + c.CommunicationName;
            }
        }
    }
}
