/*
 * Shows one logic switch of the device as a button and sends that switch's state when the button
 * is used. While IsSwitch is false, each status message sets the label and colour from this
 * switch's bit, and a click sends value 255. While IsSwitch is true, status updates are ignored;
 * OnLogicSwitchDown and OnLogicSwitchUp send 1 and 0 and repaint the button themselves. Each
 * system config event, and each load, sets IsSwitch back to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DriveIllumination_1_7_1.communication;
using DriveIllumination_1_7_1.communication.messages;
using DriveIllumination_1_7_1.util;
using DriveAssistant_2_0_1.communication.messages;

namespace DriveIllumination_1_7_1.pages.information
{
    /// <summary>
    /// Interaction logic for LogicSwitch.xaml
    /// </summary>
    public partial class LogicSwitch : UserControl
    {
        public int SwitchNr { get; set; }
        public Boolean IsSwitch { get; set; }

        Brush orginalBG;
        SolidColorBrush activeBG;

        public LogicSwitch()
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            // Keeps the background from the markup so the off state can be restored after activeBG
            // has been shown.
            orginalBG = switchButton.Background;

            activeBG = new SolidColorBrush(Color.FromRgb(100, 255, 90));

            // These two subscriptions are made once, in the constructor. The status subscription
            // is instead made on Loaded and removed on Unloaded.
            DriveIlluminationDevice.getInstance().SystemConfigChanged += OnSystemConfigChanged;
            DriveIlluminationDevice.getInstance().SystemConfigAvailable += OnSystemConfigChanged;

            IsSwitch = false;
            Loaded += OnLoaded;
            Unloaded += OnUnLoaded;
        }

        private void OnLoaded(Object sender, RoutedEventArgs e)
        {
            // The label counts switches from one, e.g. SwitchNr 0 is shown as switch 1.
            name.Content = FindResource("INFOEXPERT_SWITCH") + " " + (SwitchNr + 1);
            DriveIlluminationDevice.getInstance().StatusDataAvailable += OnStatusDataAvailable;
            OnSystemConfigChanged(this, EventArgs.Empty);
        }

        private void OnUnLoaded(Object sender, RoutedEventArgs e)
        {
            DriveIlluminationDevice.getInstance().StatusDataAvailable -= OnStatusDataAvailable;
        }

        private void OnSystemConfigChanged(object sender, EventArgs e)
        {
            IsSwitch = false;
        }

        private void OnStatusDataAvailable(Object sender, EventArgs e)
        {
            // The handler queues its work on the control's dispatcher, so the button is only
            // touched on the UI thread, whichever thread raises the event.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                StatusMessage message = DriveIlluminationDevice.getInstance().statusData;
                if (message != null && !IsSwitch)
                {
                    // Tests bit SwitchNr of the status field, e.g. SwitchNr 2 gives mask 4, so a
                    // field value of 6 shows ON and 3 shows OFF.
                    Boolean value = (message.da_logic_switch & (1 << SwitchNr)) != 0;
                    switchButton.Content = FindResource(value ? "INFOEXPERT_SWITCH_ON" : "INFOEXPERT_SWITCH_OFF").ToString();
                    switchButton.Background = value ? activeBG : orginalBG;
                }
            }));
        }

        private void OnLogicSwitch(Object sender, RoutedEventArgs e)
        {
            if (!IsSwitch)
            {
                LogicSwitchMessage msg = new LogicSwitchMessage();
                msg.switchid = SwitchNr;
                msg.value = 255;

                DriveIlluminationDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, msg.getBuffer(), true, true);
            }
        }

        private void OnLogicSwitchDown(Object sender, RoutedEventArgs e)
        {
            if (IsSwitch)
            {
                LogicSwitchMessage msg = new LogicSwitchMessage();
                msg.switchid = SwitchNr;
                msg.value = 1;

                DriveIlluminationDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, msg.getBuffer(), true, true);
                // Paints the button at once, because status updates do not repaint it while
                // IsSwitch is true.
                switchButton.Background = activeBG;
            }
        }

        private void OnLogicSwitchUp(Object sender, RoutedEventArgs e)
        {
            if (IsSwitch)
            {
                LogicSwitchMessage msg = new LogicSwitchMessage();
                msg.switchid = SwitchNr;
                msg.value = 0;

                DriveIlluminationDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, msg.getBuffer(), true, true);
                switchButton.Background = orginalBG;
            }
        }

    }
}
