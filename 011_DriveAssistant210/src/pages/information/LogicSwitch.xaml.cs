/*
 * Displays one numbered logic switch of the device and lets the user set it, in one of two modes
 * read from the device's system configuration. When IsSwitch is false, each status update shows
 * the switch's bit as an on/off label and colour, and OnLogicSwitch sends value 255. When IsSwitch
 * is true, status updates leave the button alone, OnLogicSwitchDown sends 1 and highlights it, and
 * OnLogicSwitchUp sends 0 and restores the background. SwitchNr must be set before the control
 * loads, because the label, the configuration lookup and the status bit all index by it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using DriveAssistant_2_0_1.util;

 

namespace DriveAssistant_2_0_1.pages.information
{
    /// <summary>
    /// Eingabelogik für ein Logic Switch Interaction
    /// </summary>
    public partial class LogicSwitch : UserControl
    {
        /// <summary>
        /// Background the button had from its template, restored whenever the switch reads or is
        /// released as off.
        /// </summary>
        private Brush orginalBG;
        private SolidColorBrush activeBG;

 

        public LogicSwitch()
            : base()
        {
            InitializeComponent();
            // The shared device dictionary has to be merged here, or FindResource for the ON/OFF
            // labels would fail.
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
            // Captured after InitializeComponent, since switchButton does not exist before it.
            orginalBG = switchButton.Background;
            activeBG = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(100, 255, 90));
            // Both configuration events run the same handler, so the mode is recomputed whenever a
            // configuration arrives or changes.
            DriveAssistantDevice.getInstance().SystemConfigChanged +=new System.EventHandler(OnSystemConfigChanged);
            DriveAssistantDevice.getInstance().SystemConfigAvailable += new System.EventHandler(OnSystemConfigChanged);
            // Starts in status mode until a configuration has been read.
            IsSwitch = false;
            Loaded +=new RoutedEventHandler(OnLoaded);
            Unloaded +=new RoutedEventHandler(OnUnLoaded);
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            // Built on load rather than in the constructor, because SwitchNr is only assigned
            // after construction; switch 2 looks up "devicetext.2".
            name.Content = LocaleManager.getString("devicetext." + SwitchNr.ToString());

            // Status updates are only received while the control is in the visual tree; OnUnLoaded
            // removes this same handler again.
            DriveAssistantDevice.getInstance().StatusDataAvailable += new System.EventHandler(OnStatusDataAvailable);
            // Workaround, da die logischen Schalter als Property in status devicenames geändert wurden
            OnSystemConfigChanged(this, System.EventArgs.Empty);
        }

        private void OnUnLoaded(object sender, EventArgs e)
        {
            DriveAssistantDevice.getInstance().StatusDataAvailable -= new System.EventHandler(OnStatusDataAvailable);
        }

        /// <summary>
        /// Push mode is chosen only when this switch's activation value in the configuration equals
        /// 35; any other value keeps status mode.
        /// </summary>
        private void OnSystemConfigChanged(object sender, EventArgs e)
        {
            // Workaround, da die logischen Schalter als Property in status devicenames geändert wurden
            IsSwitch = (DriveAssistantDevice.getInstance().systemConfig.system.logicswitch[SwitchNr].activation == 35);
        }

        private void OnStatusDataAvailable(object sender, System.EventArgs e)
        {
            // MUST BE CALLED USING DISPATCHER BECAUSE IT MAY BE CALLED
            // FROM AN NATIVE THREAD OUTSIDE THE GUI THREAD.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Update the logic switch values
                StatusMessage statusData = DriveAssistantDevice.getInstance().statusData;
                if (statusData != null)
                {
                    // In push mode the button colour is driven by the press and release handlers,
                    // so status data must not overwrite it.
                    if (!IsSwitch)
                    {
                        // SwitchNr selects one bit, e.g. SwitchNr 3 gives mask 8; logic_switch
                        // 0b1010 has bit 3 set, so the switch shows ON.
                        bool state = ((statusData.logic_switch & (1 << SwitchNr)) != 0);
                        switchButton.Content = FindResource(state ? "INFOEXPERT_SWITCH_ON" : "INFOEXPERT_SWITCH_OFF").ToString();
                        switchButton.Background = state ? activeBG : orginalBG;
                    }
                }
            }));
        }

        int switchNr;
        public int SwitchNr 
        {
            get { return switchNr; }
            set { switchNr = value; }
        }

        bool isSwitch = false;
        public bool IsSwitch{
            get { return isSwitch; }
            set { isSwitch = value; }
        }


        /// <summary>
        /// Acts only in status mode; in push mode the down and up handlers do the sending.
        /// </summary>
        private void OnLogicSwitch(object sender, RoutedEventArgs e)
        {
            if (!IsSwitch)
            {
                LogicSwitchMessage message = new LogicSwitchMessage();
                message.switchid = SwitchNr;
                message.value = 255;
                DriveAssistantDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, message.getBuffer(), true, true);
            }
        }

        /// <summary>
        /// Press and release are paired: this sends 1 and the up handler sends 0, both only in push
        /// mode.
        /// </summary>
        private void OnLogicSwitchDown(object sender, RoutedEventArgs e)
        {
            if (IsSwitch)
            {
                LogicSwitchMessage message = new LogicSwitchMessage();
                message.switchid = SwitchNr;
                message.value = 1;
                DriveAssistantDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, message.getBuffer(), true, true);
                switchButton.Background = activeBG;
            }
        }

        private void OnLogicSwitchUp(object sender, RoutedEventArgs e)
        {
            if (IsSwitch)
            {
                LogicSwitchMessage message = new LogicSwitchMessage();
                message.switchid = SwitchNr;
                message.value = 0;
                DriveAssistantDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, message.getBuffer(), true, true);
                switchButton.Background = orginalBG;
            }
        }

    }
}
