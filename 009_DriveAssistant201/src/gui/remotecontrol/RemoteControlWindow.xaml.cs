/*
 * Remote-control window for the device. Four channel sliders write the public rc fields, and a
 * thread started in the constructor repeatedly sends a RemoteControlMessage built from those
 * fields until stop is set. The fields and stop are written on the UI thread and read by the
 * sender thread. Closing the window sets stop; the thread then leaves its loop and closes the
 * window through the dispatcher, which also happens when a send throws. Four buttons each send a
 * LogicSwitchMessage for switch ids 0 to 3.
 */
using System;
using System.Threading;
using System.Windows;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using DriveAssistant_2_0_1.gui.remotecontrol;
using DriveAssistant_2_0_1.util;
using FenroNor.util;

namespace DriveAssistant_2_0_1.gui.remotecontrol
{
    /// <summary>
    /// Interaktionslogik für RemoteControlWindow.xaml
    /// </summary>
    public partial class RemoteControlWindow : Window
    {
        /// <summary>
        /// Set by OnWindowClosed and checked by the sender loop once per pass, so the thread ends
        /// within about one 500 ms sleep plus a send.
        /// </summary>
        public bool stop;

        /// <summary>
        /// Mode and gain start at 3000 until their sliders move; after that they hold twice the
        /// slider value.
        /// </summary>
        public int rcMode = 3000;
        public int rcGain = 3000;
        public int rcThrottle;
        public int rcStear;

        public RemoteControlWindow()
        {
            InitializeComponent();
            new FramePositionSaver(this, "SOFTWARE\\CysaLor\\Drive Assistant", "RCControl");

            new NoBorderWindowResizeHandler(this, header, null);

            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
            throttle.ValueChange += OnThrotteChange;
            stear.ValueChange += OnStearChange;
            mode.ValueChange += OnModeChange;
            gain.ValueChange += OnGainChange;
            Closed += OnWindowClosed;

            // This is a foreground thread, so it keeps the process alive until stop ends its loop
            // or a send throws.
            Thread rcThread = new Thread(rcSendThread);
            rcThread.Start();
        }

        private void btnSwitch1_Click(object sender, RoutedEventArgs e)
        {
            LogicSwitchMessage swMsg = new LogicSwitchMessage();
            swMsg.switchid = 0;
            swMsg.value = 0xff;
            DriveAssistantDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, swMsg.getBuffer(), true, true);
        }

        private void btnSwitch2_Click(object sender, RoutedEventArgs e)
        {
            LogicSwitchMessage swMsg = new LogicSwitchMessage();
            swMsg.switchid = 1;
            swMsg.value = 0xff;
            DriveAssistantDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, swMsg.getBuffer(), true, true);
        }
        private void btnSwitch3_Click(object sender, RoutedEventArgs e)
        {
            LogicSwitchMessage swMsg = new LogicSwitchMessage();
            swMsg.switchid = 2;
            swMsg.value = 0xff;
            DriveAssistantDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, swMsg.getBuffer(), true, true);
        }

        private void btnSwitch4_Click(object sender, RoutedEventArgs e)
        {
            LogicSwitchMessage swMsg = new LogicSwitchMessage();
            swMsg.switchid = 3;
            swMsg.value = 0xff;
            DriveAssistantDevice.getInstance().sendMessageAndReceive(LogicSwitchMessage.SETLOGICSWITCH, swMsg.getBuffer(), true, true);
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
            stop = true;
            DeviceInterface.remoteControlWindow = null;
        }

        private void OnGainChange(object sender, EventArgs e)
        {
            // The slider value is doubled, e.g. 750 becomes 1500.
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

        /// <summary>
        /// Sends a first message with checktime 200 under a 6000 timeout, then restores the
        /// previous timeout and waits 2 s before status updates are switched back on. After that it
        /// sends with checktime 20 every 500 ms using the latest field values.
        /// </summary>
        private void rcSendThread()
        { 
            try
            {
                // Status updates stay off for the first exchange and the 2 s pause that follows.
                DeviceInterface.statusupdate_enabled = false;

                RemoteControlMessage message = new RemoteControlMessage();
                message.checktime = 200;
                message.throttle = rcThrottle;
                message.stear = rcStear;
                message.mode = rcMode;
                message.gain = rcGain;

                int timeout = DriveAssistantDevice.getInstance().getTimeout();
                DriveAssistantDevice.getInstance().setTimeout(6000);
                DriveAssistantDevice.getInstance().sendMessageAndReceive(RemoteControlMessage.REMOTECONTROL, message.getBuffer(), true, true);
                DriveAssistantDevice.getInstance().setTimeout(timeout);

                Thread.Sleep(2000);
                DeviceInterface.statusupdate_enabled = true;

                message.checktime = 20;
                while (!stop)
                {
                    message.throttle = rcThrottle;
                    message.stear = rcStear;
                    message.mode = rcMode;
                    message.gain = rcGain;

                    DriveAssistantDevice.getInstance().sendMessageAndReceive(RemoteControlMessage.REMOTECONTROL, message.getBuffer(), true, true);
                    Thread.Sleep(500);
                }
            }
            catch (Exception) { }

            // Close has to run on the UI thread, so it is posted through the dispatcher; status
            // updates are switched on again even when an exception ended the thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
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
