/*
 * Builds the expert information page, which mirrors live device status and sends logic-switch and
 * demo-mode commands. The constructor hooks the device singleton's status event, the expander
 * toggle and page changes; each status event queues a UI-thread refresh that copies the newest
 * status message into the servo, integrator, receiver-input, switch and demo-mode controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DriveAssistant_1_7_2.communication;
using DriveAssistant_1_7_2.communication.messages;

namespace DriveAssistant_1_7_2.pages.information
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
            // Merged before any lookup so that the FindResource calls in the status refresh can
            // resolve their keys.
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
            this.pageSwitch = pageSwitch;
            DriveAssistantDevice.getInstance().StatusDataAvailable += new EventHandler(OnStatusDataAvailable);
            this.rootExpander.expandClicked += new EventHandler(OnExpertSwitch);
            pageSwitch.PageChanged += new EventHandler<PageSwitchEventArgs>(OnPageChange);
        }

        void OnPageChange(object sender, PageSwitchEventArgs e)
        {
            // Runs its check only when this page becomes current; logicswitch_enable 0 collapses
            // the group, any other value shows it.
            if (e.page == this)
            {
                this.logicswitchGroup.Visibility = DriveAssistantDevice.getInstance().systemConfig.system.logicswitch_enable == 0 ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        void OnExpertSwitch(object sender, EventArgs e)
        {
            pageSwitch.showEasy();
        }

        void OnLogicSwitch(object sender, RoutedEventArgs e)
        {
            LogicSwitchMessage msg = new LogicSwitchMessage();
            // The switch id comes from the pressed button's Tag; Convert throws if it isn't
            // numeric text.
            msg.switchid = Convert.ToInt32(((Button)sender).Tag);
            msg.value = 255;
            DriveAssistantDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, msg.getBuffer());
        }

        private void demomode_Click(object sender, RoutedEventArgs e)
        {
            DemoModeSwitchMessage msg = new DemoModeSwitchMessage();
            msg.command = 255;
            DriveAssistantDevice.getInstance().sendMessageAndReceive(DemoModeSwitchMessage.SETDEMOMODE, msg.getBuffer());
        }

        private void OnStatusDataAvailable(object sender, EventArgs e)
        {
            // Controls belong to the dispatcher thread, so the update is queued there; statusData
            // is read when the action runs, so it is the newest message at that moment.
            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    StatusMessage msg = DriveAssistantDevice.getInstance().statusData;
                    if (msg != null)
                    {
                        servo_stear.Value = msg.rc_out[0];
                        servo_throttle.Value = msg.rc_out[1];
                        integrator.Value = (int)msg.iterator;
                        throttle_integrator.Value = (int)msg.throttle_reduce_iterator;

                        rcinThrottle.setValue(msg.rcin_throttle, msg.rcin_throttle);
                        rcinStear.setValue(msg.rcin_stear, msg.rcin_stear);
                        rcinMode.setValue(msg.rcin_mode, msg.rcin_mode);
                        rcinGain.setValue(msg.rcin_gain, msg.rcin_gain);

                        // Each switch byte picks a resource key: 0 gives INFOEXPERT_SWITCH_OFF,
                        // any other value INFOEXPERT_SWITCH_ON; FindResource throws if the key is
                        // missing.
                        switch1.Content = this.FindResource("INFOEXPERT_SWITCH_" + (msg.switches[0] == 0 ? "OFF" : "ON")).ToString(); ;
                        switch2.Content = this.FindResource("INFOEXPERT_SWITCH_" + (msg.switches[1] == 0 ? "OFF" : "ON")).ToString();
                        switch3.Content = this.FindResource("INFOEXPERT_SWITCH_" + (msg.switches[2] == 0 ? "OFF" : "ON")).ToString();
                        switch4.Content = this.FindResource("INFOEXPERT_SWITCH_" + (msg.switches[3] == 0 ? "OFF" : "ON")).ToString();

                        switchProfileSwitchState.Content = msg.logic_switch;
                        // Only demomode 1 counts as on; every other value shows the off text.
                        demomode.Content = msg.demomode == 1 ? this.FindResource("INFOEXPERT_DEMOMODE_ON") : this.FindResource("INFOEXPERT_DEMOMODE_OFF");
                    }
                }));
        }


    }
}
