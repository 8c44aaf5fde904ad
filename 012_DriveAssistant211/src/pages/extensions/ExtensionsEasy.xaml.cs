using DriveAssistant_2_0_1.communication;
using FenroNor.component;
using FenroNor.component.data;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages.extensions
{
    /// <summary>
    /// Interaction logic for ExtensionsEasy.xaml
    /// </summary>
    public partial class ExtensionsEasy : UserControl
    {
        private FoldableGroup rotaryGroup;
        private DataSelectionComponent rotaryFunction;
        private receiver.ReceiverInputMapping channel;
        private receiver.ReceiverInputMapping channel1;
        private receiver.ReceiverInputMapping channel2;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ExtensionsEasy()
        {
            InitializeComponent();

            // The shared dictionary is merged so resource lookups inside this page resolve.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);

            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Called when this component is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Descriptors must be converted before any getChild lookup below, which finds children
            // by name.
            rootExpander.convertDescriptors();

            // Open all if the user has enabled auto open
            if (DeviceInterface.expert_autoopen)
            {
                rootExpander.expandAll();
            }

            // These fields stay null until the first load has run.
            rotaryGroup = rootExpander.getChild<FoldableGroup>("ROTARYGROUP");
            rotaryFunction = rotaryGroup.getChild<DataSelectionComponent>("ROTARY_FUNCTION");

            channel = rotaryGroup.getChild<receiver.ReceiverInputMapping>("CHANNEL");
            channel1 = rotaryGroup.getChild<receiver.ReceiverInputMapping>("CHANNEL1");
            channel2 = rotaryGroup.getChild<receiver.ReceiverInputMapping>("CHANNEL2");

            rotaryFunction.ValueChange += OnRotaryFuntionChange;
            // Calling the handler once applies the visibility for the value already selected.
            OnRotaryFuntionChange(this, EventArgs.Empty);

            // Removing the handler makes this setup run only once, even if the page is loaded
            // again after a page switch.
            Loaded -= OnLoaded;
        }

        /// <summary>
        /// Called when the rotary function is selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRotaryFuntionChange(object sender, EventArgs e)
        {
            int value = rotaryFunction.getValue();
            // Values 2 and 3 use a single channel, and value 4 uses the channel pair. Any other
            // value hides all three.
            rotaryGroup.setVisible(channel, value == 3 || value == 2);

            bool ismix = value == 4;
            rotaryGroup.setVisible(channel1, ismix);
            rotaryGroup.setVisible(channel2, ismix);
        }

        /// <summary>
        /// Called to set the max motor rpm to the current value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSetMotorRPMMaxForward(object sender, RoutedEventArgs e)
        {
            // The rpm is only copied while the device flags it as valid.
            if (DriveAssistantDevice.getInstance().statusData != null && DriveAssistantDevice.getInstance().statusData.motor_rpm_valid != 0)
            {
                DriveAssistantDevice.getInstance().setConfigValue("system.motor_rpm_maxforward",
                    DriveAssistantDevice.getInstance().statusData.motor_rpm);
                // Firing this event makes inputs bound to the configuration re-read and show the
                // new maximum.
                DriveAssistantDevice.getInstance().fireSystemConfigAvailable();
            }
        }

        /// <summary>
        /// Called to set the max reward motor rpm to the current value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSetMotorRPMMaxReward(object sender, RoutedEventArgs e)
        {
            if (DriveAssistantDevice.getInstance().statusData != null && DriveAssistantDevice.getInstance().statusData.motor_rpm_valid != 0)
            {
                DriveAssistantDevice.getInstance().setConfigValue("system.motor_rpm_maxreward",
                    DriveAssistantDevice.getInstance().statusData.motor_rpm);
                DriveAssistantDevice.getInstance().fireSystemConfigAvailable();
            }
        }
    }
}
