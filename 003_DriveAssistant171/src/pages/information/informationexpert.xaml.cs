/*
 * Expert-level live status view. The constructor merges the device resource dictionary, subscribes
 * to the device singleton's StatusDataAvailable event and wires the expander to switch to the easy
 * page. Each event posts a UI-thread update that copies servo outputs, integrators, RC inputs and
 * the four switch states from the latest StatusMessage into child controls.
 */
using DriveAssistant_1_7_1.communication;
using DriveAssistant_1_7_1.communication.messages;
using DriveAssistant_1_7_1.component;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_7_1.pages.information
{
    /// <summary>
    /// Interaction logic for InformationExpert.xaml
    /// </summary>
    public partial class InformationExpert : UserControl
    {
        private PageSwitchInterface pageSwitch;

        public InformationExpert(PageSwitchInterface pageSwitch)
        {
            InitializeComponent();
            // Merging DeviceInterface.dict lets the INFOEXPERT_SWITCH_* keys resolve from this
            // control; FindResource throws if a key cannot be found.
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
            this.pageSwitch = pageSwitch;
            // Status updates reach this page only through this event. The handler marshals its
            // work to the UI thread before touching child controls.
            DriveAssistantDevice.getInstance().StatusDataAvailable += new EventHandler(OnStatusDataAvailable);
            this.rootExpander.expandClicked += new EventHandler(OnExpertSwitch);
        }

        private void OnExpertSwitch(object sender, EventArgs e)
        {
            this.pageSwitch.showEasy();
        }

        private void OnStatusDataAvailable(object sender, EventArgs e)
        {
            // BeginInvoke queues the work asynchronously. statusData is read when the delegate
            // runs, so it shows the newest message at that moment.
            Dispatcher.BeginInvoke(new Action(delegate
            {
                StatusMessage statusData = DriveAssistantDevice.getInstance().statusData;
                // Skips the update while no status message has been stored yet.
                if (statusData != null)
                {
                    // Index 0 of rc_out feeds steering and index 1 feeds throttle.
                    // RCOutputComponent shows half of each as text.
                    this.servo_stear.Value = statusData.rc_out[0];
                    this.servo_throttle.Value = statusData.rc_out[1];
                    this.integrator.Value = (int)statusData.iterator;
                    this.throttle_integrator.Value = (int)statusData.throttle_reduce_iterator;
                    // The same reading serves as bar value and displayed number; RCInputComponent
                    // shows half, so 3000 displays as 1500.
                    this.rcinThrottle.setValue(statusData.rcin_throttle, statusData.rcin_throttle);
                    this.rcinStear.setValue(statusData.rcin_stear, statusData.rcin_stear);
                    this.rcinMode.setValue(statusData.rcin_mode, statusData.rcin_mode);
                    this.rcinGain.setValue(statusData.rcin_gain, statusData.rcin_gain);
                    // Any nonzero entry shows the ON text. Reading indexes 0 to 3 requires
                    // switches to hold at least four entries.
                    switch1.Content = FindResource(statusData.switches[0] != 0 ? "INFOEXPERT_SWITCH_ON" : "INFOEXPERT_SWITCH_OFF").ToString();
                    switch2.Content = FindResource(statusData.switches[1] != 0 ? "INFOEXPERT_SWITCH_ON" : "INFOEXPERT_SWITCH_OFF").ToString();
                    switch3.Content = FindResource(statusData.switches[2] != 0 ? "INFOEXPERT_SWITCH_ON" : "INFOEXPERT_SWITCH_OFF").ToString();
                    switch4.Content = FindResource(statusData.switches[3] != 0 ? "INFOEXPERT_SWITCH_ON" : "INFOEXPERT_SWITCH_OFF").ToString();
                    this.switchProfileSwitchState.Content = statusData.logic_switch;
                }
                return;
            }), new object[0]);
        }
    }
}
