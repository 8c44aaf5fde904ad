/*
 * Builds the sensor settings page. On first load it looks up four child editors by key inside
 * rootExpander, fills the low-pass and orientation selectors with localized options, and sets the
 * expander's open state. A button handler sends an accelerometer calibration request to the
 * device.
 */
using System.Windows;
using System.Windows.Controls;
using FenroNor.component;
using FenroNor.component.data;
using DriveAssistant_2_0_1.util;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;

namespace DriveAssistant_2_0_1.pages.sensor
{
    /// <summary>
    /// Interaction logic for Sensor.xaml
    /// </summary>
    public partial class Sensor : UserControl
    {
        public Sensor()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so this setup runs once even though WPF raises Loaded
            // again each time the control is re-attached to a visual tree.
            Loaded -= OnLoaded;

            rootExpander.convertDescriptors();

            lowpass = rootExpander.getChild<DataSelectionComponent>("LOWPASS");
            deadzone = rootExpander.getChild<DataNumberComponent>("DEADZONE");
            orientation = rootExpander.getChild<DataSelectionComponent>("ORIENTATION");
            invert = rootExpander.getChild<DataSwitchComponent>("INVERT");

            // Adds keys 0–6 with labels from system.sensor_lowpass_0 to system.sensor_lowpass_6.
            // updateValue is called only once every option exists.
            for (int i = 0; i < 7; i++)
                lowpass.addItem(i, LocaleManager.getString("system.sensor_lowpass_" + i));
            lowpass.updateValue();

            for (int i = 0; i < 3; i++)
                orientation.addItem(i, LocaleManager.getString("system.sensor_orientation_" + i));
            orientation.updateValue();

            rootExpander.Expand = DeviceInterface.expert_autoopen;
        }

        /// <summary>
        /// These are assigned in OnLoaded and stay null until the control has loaded.
        /// </summary>
        private DataSelectionComponent lowpass, orientation;
        private DataNumberComponent deadzone;
        private DataSwitchComponent invert;

        private void OnACCCalibrate(object sender, RoutedEventArgs e)
        {
            // The message is sent with ACC_CALIBRATE and no payload.
            DriveAssistantDevice.getInstance().sendMessageAndReceive(ACCCalibrationMessage.ACC_CALIBRATE, null, true, true);
        }
    }
}
