/*
 * Expert view of the information page that shows live device status: RC inputs, servo outputs, two
 * integrators, pitch and roll angles, logic switch state and demo mode. Child controls are looked
 * up by name inside rootExpander once the control has loaded, and ten LogicSwitch controls are
 * created there. Only after that is the StatusDataAvailable handler attached, so status updates
 * find the fields filled. Each status event is moved to the UI thread and copies fields from the
 * device's statusData into the controls.
 */
using DriveAssistant_2_0_1.communication;
using System;
using System.Windows;
using System.Windows.Controls;
using DriveAssistant_2_0_1.communication.messages;
using FenroNor.component;

namespace DriveAssistant_2_0_1.pages.information
{
    /// <summary>
    /// Interaction logic for InformationExpert.xaml
    /// </summary>
    public partial class InformationExpert : UserControl
    {

        PageSwitchInterface pageSwitch;
        RCInputComponent rcinThrottle = null;
        RCInputComponent rcinStear = null;
        RCInputComponent rcinMode = null;
        RCInputComponent rcinGain = null;
        RCOutputComponent servo_stear = null;
        RCOutputComponent servo_throttle = null;
        IntegratorComponent integrator;
        IntegratorComponent throttle_integrator;
        Label switchProfileSwitchState = null;

        Button demomode = null;

        Label anglePitch = null;
        Label angleRoll = null;
        StackPanel logicSwitchPanel = null;
        LogicSwitch[] logicSwitch = null;
       

        public InformationExpert(PageSwitchInterface pageSwitch)
        {
            InitializeComponent();
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);

            this.pageSwitch = pageSwitch;

            // Clicking the expander's expand control hands back to the easy view through
            // pageSwitch.
            rootExpander.expandClicked += new EventHandler(OnExpertSwitch);

            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unhooked so the lookups and switch creation run once; a second run would add another
            // ten switches to the panel and attach the status handler again.
            this.Loaded -= new RoutedEventHandler(OnLoaded);

            // These fields stay null until this point, so any access before the first Loaded would
            // throw.
            rcinThrottle = rootExpander.getChild<RCInputComponent>("RCINTHROTTLE");
            rcinStear = rootExpander.getChild<RCInputComponent>("RCINSTEAR");
            rcinMode = rootExpander.getChild<RCInputComponent>("RCINMODE");
            rcinGain = rootExpander.getChild<RCInputComponent>("RCINGAIN");
            servo_stear = rootExpander.getChild<RCOutputComponent>("RCOUTSTEAR");
            servo_throttle = rootExpander.getChild<RCOutputComponent>("RCOUTTHROTTLE");
            integrator = rootExpander.getChild<IntegratorComponent>("INTEGRATOR");
            throttle_integrator = rootExpander.getChild<IntegratorComponent>("INTEGRATOR_THROTTLE");
            switchProfileSwitchState = rootExpander.getChild<Label>("LOGICSWITCHPROFILE_STATE");
            demomode = rootExpander.getChild<Button>("DEMOMODE");
            anglePitch = rootExpander.getChild<Label>("ANGLE_PITCH");
            angleRoll = rootExpander.getChild<Label>("ANGLE_ROLL");
            logicSwitchPanel = rootExpander.getChild<StackPanel>("LOGICSWITCHPANEL");

            // Ten switches numbered 0 to 9; the same index reads systemConfig.system.logicswitch
            // in OnLoadedCheckSwitch, so that array must hold at least ten entries.
            logicSwitch = new LogicSwitch[10];

            for (int i = 0; i < logicSwitch.Length; i++)
            {
                LogicSwitch logicSw = new LogicSwitch();
                logicSw.SwitchNr = i;

                logicSwitchPanel.Children.Add(logicSw);
                logicSwitch[i] = logicSw;
            }

            DriveAssistantDevice.getInstance().StatusDataAvailable += new EventHandler(OnStatusDataAvailable);

            // Hooked for later Loaded events so switch visibility is rechecked each time the
            // control is loaded again; called directly below because the current Loaded is already
            // being handled.
            this.Loaded += new RoutedEventHandler(OnLoadedCheckSwitch);

            OnLoadedCheckSwitch(sender, e);
        }

        private void OnLoadedCheckSwitch(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < logicSwitch.Length; i++)
            {
                // A switch is visible only when its configured activation is nonzero; otherwise it
                // is collapsed and takes no space.
                logicSwitch[i].Visibility = (DriveAssistantDevice.getInstance().systemConfig.system.logicswitch[i].activation != 0) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        

        private void OnExpertSwitch(object sender, EventArgs e)
        {
            pageSwitch.showEasy();
        }

        private void demomode_Click(object sender, RoutedEventArgs e)
        {
            DemoModeSwitchMessage demoMode = new DemoModeSwitchMessage();

            // The button label is not changed here; it follows the demomode field of later status
            // data.
            demoMode.command = 255;

            DriveAssistantDevice.getInstance().sendMessageAndReceive(DemoModeSwitchMessage.SETDEMOMODE, demoMode.getBuffer(),true,true);
            
        }

        void OnStatusDataAvailable(object sender, EventArgs e)
        {
            // The empty catch means an exception on any field, such as rc_out holding fewer than
            // two entries, silently skips the remaining updates for that event.
            this.Dispatcher.BeginInvoke(new Action(delegate()
            {
                try
                {
                    var status = DriveAssistantDevice.getInstance().statusData;
                    if (status != null)
                    {
                        // The same reading is passed as both bar value and absolute value;
                        // RCInputComponent shows the absolute value halved.
                        rcinThrottle.setValue(status.rcin_throttle, status.rcin_throttle);
                        rcinStear.setValue(status.rcin_stear, status.rcin_stear);
                        rcinMode.setValue(status.rcin_mode, status.rcin_mode);
                        rcinGain.setValue(status.rcin_gain, status.rcin_gain);
                        // Angles arrive in tenths of a degree, so 123 is shown as "12.3°".
                        anglePitch.Content = ((status.angle_rise / 10.0).ToString("0.0") + "°");
                        angleRoll.Content = ((status.angle_inclination / 10.0).ToString("0.0") + "°");
                        servo_stear.Value = status.rc_out[0];
                        servo_throttle.Value = status.rc_out[1];
                        integrator.Value = (int)status.iterator;
                        throttle_integrator.Value = (int)status.throttle_reduce_iterator;
                        switchProfileSwitchState.Content = status.logic_switchstate;
                        // Only a demomode of 1 shows the ON resource; every other value shows OFF.
                        demomode.Content = (status.demomode == 1) ? FindResource("INFOEXPERT_DEMOMODE_ON") : FindResource("INFOEXPERT_DEMOMODE_OFF");
                    }
                }
                catch
                {
                }
            }));
        }
    }



}
