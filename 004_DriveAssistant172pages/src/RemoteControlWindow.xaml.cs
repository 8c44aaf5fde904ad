/*
 * Provides a window for driving the device by remote control. The slider handlers copy slider
 * values into public fields, and a background thread started by the constructor reads those fields
 * and sends them as RemoteControlMessages. The first message uses checktime 200 and a 6000 timeout
 * while status updates are paused. After a two-second pause, a message with checktime 20 is sent
 * every 500 ms until the Closed handler sets stop or an exception ends the loop. The four switch
 * buttons each send a LogicSwitchMessage with value 255 to switch ids 0 to 3.
 */
using DriveAssistant_1_7_2.communication;
using DriveAssistant_1_7_2.communication.messages;
using DriveAssistant_1_7_2.util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Interop;

namespace DriveAssistant_1_7_2.pages
{
    /// <summary>
    /// Interaction logic for RemoteControlWindow.xaml
    /// </summary>
    public partial class RemoteControlWindow : System.Windows.Window
    {
        /// <summary>
        /// Set by OnWindowClosed and read by the send thread on each loop pass to end it.
        /// </summary>
        public bool stop = false;
        /// <summary>
        /// The defaults for mode and gain equal a slider value of 1500 after the doubling in their
        /// change handlers.
        /// </summary>
        public int rcMode = 3000;
        public int rcGain = 3000;
        public int rcThrottle = 0;
        public int rcStear = 0;
        public RemoteControlWindow()
        {
            InitializeComponent();

            new FramePositionSaver(this, "SOFTWARE\\CysaLor\\Drive Assistant", false, "RCControl");
            new NoBorderWindowResizeHandler(this, header);
            // Merges the shared resource dictionary from DeviceInterface into this window's
            // resources.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);

            throttle.ValueChange += OnThrotteChange;
            stear.ValueChange += OnStearChange;
            mode.ValueChange += OnModeChange;
            gain.ValueChange += OnGainChange;
            Closed += OnWindowClosed;

            // Starts the send thread after all handlers are attached, so it reads fields the
            // sliders can already update.
            Thread t = new Thread(rcSendThread);
            t.Start();
        }
        private void btnSwitch1_Click(object sender, RoutedEventArgs e)
        {
            LogicSwitchMessage m = new LogicSwitchMessage();
            m.switchid = 0;
            m.value = 255;
            DriveAssistantDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, m.getBuffer());
        }
        private void btnSwitch2_Click(object sender, RoutedEventArgs e)
        {
            LogicSwitchMessage m = new LogicSwitchMessage();
            m.switchid = 1;
            m.value = 255;
            DriveAssistantDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, m.getBuffer());
        }
        private void btnSwitch3_Click(object sender, RoutedEventArgs e)
        {
            LogicSwitchMessage m = new LogicSwitchMessage();
            m.switchid = 2;
            m.value = 255;
            DriveAssistantDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, m.getBuffer());
        }
        private void btnSwitch4_Click(object sender, RoutedEventArgs e)
        {
            LogicSwitchMessage m = new LogicSwitchMessage();
            m.switchid = 3;
            m.value = 255;
            DriveAssistantDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, m.getBuffer());
        }
        private void OnWindowClosed(object sender, EventArgs e)
        {
            stop = true;
            // Clears the window reference held by DeviceInterface.
            DeviceInterface.remoteControlWindow = null;
        }
        private void OnGainChange(object sender, EventArgs e)
        {
            // Doubles the slider value, so a slider at 1500 sends a gain of 3000.
            rcGain = gain.Value * 2;
        }

        private void OnModeChange(object sender, EventArgs e)
        {
            rcMode = mode.Value * 2;
        }

        private void OnStearChange(object sender, EventArgs e)
        {
            rcStear = stear.Value;
        }

        private void OnThrotteChange(object sender, EventArgs e)
        {
            rcThrottle = throttle.Value;
        }
        private void rcSendThread()
        {

            try
            {
                // Status updates stay off during the first exchange and the two-second pause that
                // follows it.
                DeviceInterface.statusupdate_enabled = false;
                RemoteControlMessage m = new RemoteControlMessage();
                m.checktime = 200;
                m.throttle = rcThrottle;
                m.stear = rcStear;
                m.mode = rcMode;
                m.gain = rcGain;
                // Keeps the current timeout so it can be put back after the longer 6000 timeout
                // used for the first message.
                int old = DriveAssistantDevice.getInstance().getTimeout();
                DriveAssistantDevice.getInstance().setTimeout(6000);
                DriveAssistantDevice.getInstance().sendMessageAndReceive(RemoteControlMessage.REMOTECONTROL, m.getBuffer());
                DriveAssistantDevice.getInstance().setTimeout(old);
                Thread.Sleep(2000);


                DeviceInterface.statusupdate_enabled = true;
                // Every message after the first uses the shorter checktime.
                m.checktime = 20;

                while (!stop)
                {
                    // Reloads the fields on each pass, so slider changes are sent within about 500
                    // ms.
                    m.throttle = rcThrottle;
                    m.stear = rcStear;
                    m.mode = rcMode;
                    m.gain = rcGain;

                    DriveAssistantDevice.getInstance().sendMessageAndReceive(
                        RemoteControlMessage.REMOTECONTROL, m.getBuffer());

                    Thread.Sleep(500);

                }
            }
            catch (Exception)
            {

            }

            // Runs on the UI thread because Close must be called there; status updates are turned
            // back on here as well, in case an exception skipped the earlier re-enable.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                DeviceInterface.statusupdate_enabled = true;
                Close();
            }));
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
