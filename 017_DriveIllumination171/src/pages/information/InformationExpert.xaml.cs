/*
 * Expert information page: once loaded, it looks up named child controls inside rootExpander,
 * fills a panel with 20 numbered LogicSwitch controls and subscribes to the device singleton's
 * status event. Each status notification is queued onto the UI thread, where the alarm labels, RC
 * input displays and gyro profile text are refreshed from the device's latest status message.
 * Clicking the expander returns to the easy page through the page switch interface.
 */
using DriveIllumination_1_7_1.communication;
using Launcher;
using FenroNor.component;
using System;
using System.Windows;
using System.Windows.Controls;
using DriveAssistant_2_0_1.pages;

namespace DriveIllumination_1_7_1.pages.information
{
    public partial class InformationExpert : UserControl
    {
        private PageSwitchInterface pageSwitch;
        private StackPanel logicSwitchPanel;
        private Label gyroMode;
        private Label alarmVoltage;
        private Label alarmPitch;
        private Label alarmRoll;
        private RCInputComponent rcinStear;
        private RCInputComponent rcinThrottle;
        private RCInputComponent rcinMode;
        private RCInputComponent rcinGain;

        public InformationExpert(PageSwitchInterface pageSwitch)
        {
            InitializeComponent();

            // Merges the shared dictionary so the FindResource lookups for the alarm and mode
            // texts below can resolve.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);

            this.pageSwitch = pageSwitch;
            rootExpander.expandClicked += OnExpertSwitch;

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes first so the child lookups, the 20 switches and the device subscription
            // happen only once, even if Loaded fires again.
            Loaded -= OnLoaded;

            rootExpander.convertDescriptors();

            logicSwitchPanel = rootExpander.getChild<StackPanel>("LOGICPANEL");
            gyroMode = rootExpander.getChild<Label>("GYROPROFILE");
            alarmVoltage = rootExpander.getChild<Label>("VOLTAGEALARM");
            alarmPitch = rootExpander.getChild<Label>("PITCHALARM");
            alarmRoll = rootExpander.getChild<Label>("ROLLALARM");
            rcinStear = rootExpander.getChild<RCInputComponent>("RCINSTEAR");
            rcinThrottle = rootExpander.getChild<RCInputComponent>("RCINTHROTTLE");
            rcinMode = rootExpander.getChild<RCInputComponent>("RCINMODE");
            rcinGain = rootExpander.getChild<RCInputComponent>("RCINGAIN");

            // Switches are numbered 0 to 19 through SwitchNr.
            for (int i = 0; i < 20; i++)
            {
                LogicSwitch l = new LogicSwitch();
                l.SwitchNr = i;
                logicSwitchPanel.Children.Add(l);
            }

            // Subscribed last, after every field above is assigned, so the handler never reads an
            // unassigned label or input control.
            DriveIlluminationDevice.getInstance().StatusDataAvailable += OnStatusDataAvailable;
        }

        private void OnExpertSwitch(object sender, EventArgs e)
        {
            pageSwitch.showEasy();
        }

        private void OnStatusDataAvailable(object sender, EventArgs e)
        {
            // BeginInvoke queues the update on this control's dispatcher without blocking the
            // thread that raised the event.
            Dispatcher.BeginInvoke(
                (Action)(() =>
                {
                    // Reads the device's current statusData when the queued work runs, so it can
                    // be newer than the message that raised the event; null is skipped.
                    DriveIllumination_1_7_1.communication.messages.StatusMessage statusMessage = DriveIlluminationDevice.getInstance().statusData;
                    if (statusMessage != null)
                    {
                        // da_alarm bits are 0x04 voltage, 0x02 pitch and 0x01 roll; for example
                        // 0x05 shows voltage and roll on and pitch off.
                        alarmVoltage.Content = FindResource((statusMessage.da_alarm & 0x04) != 0 ? "INFOEXPERT_ALARM_ON" : "INFOEXPERT_ALARM_OFF").ToString();
                        alarmPitch.Content = FindResource((statusMessage.da_alarm & 0x02) != 0 ? "INFOEXPERT_ALARM_ON" : "INFOEXPERT_ALARM_OFF").ToString();
                        alarmRoll.Content = FindResource((statusMessage.da_alarm & 0x01) != 0 ? "INFOEXPERT_ALARM_ON" : "INFOEXPERT_ALARM_OFF").ToString();

                        rcinStear.setValue(statusMessage.da_rcin_stear_processed, statusMessage.da_rcin_stear);
                        rcinThrottle.setValue(statusMessage.da_rcin_throttle_processed, statusMessage.da_rcin_throttle);
                        // Mode and gain pass the same raw value as both arguments, whereas stear
                        // and throttle pass the processed value first and the raw value second.
                        rcinMode.setValue(statusMessage.da_rcin_mode, statusMessage.da_rcin_mode);
                        rcinGain.setValue(statusMessage.da_rcin_gain, statusMessage.da_rcin_gain);

                        try
                        {
                            // The key is built from the mode number, so mode 2 gives
                            // INFOEASY_STATUSDA_MODE_2; FindResource throws for a missing key, and
                            // the empty catch then leaves the previous text shown.
                            gyroMode.Content = FindResource("INFOEASY_STATUSDA_MODE_" + statusMessage.da_mode).ToString();
                        }
                        catch
                        {
                        }
                    }
                }),
                new object[] { }
            );
        }
    }
}
