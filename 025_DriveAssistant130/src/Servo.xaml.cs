/*
 * A WPF control for one RC servo output: it edits the servo's configuration values, previews trim
 * changes on the device and lets the user drive the servo directly. Trim edits go through a
 * TransmitThread that sends RCServoTrimMessage from a background thread. Slider moves go through a
 * DirectControlTransmitThread that sends DirectServoControlMessage until the latest requested
 * position has gone out. Device status and config events are marshalled onto the UI dispatcher to
 * update the position bars, the position text and the editor highlighting. The bound child editors
 * get their keys from CommunicationName, built from "system.rcout." plus the servo index, and
 * updateValues refreshes them.
 */
using DriveAssistant_1_3_0.communication;
using DriveAssistant_1_3_0.communication.messages;
using DriveAssistant_1_3_0.pages;
using DriveAssistant_1_3_0.util;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace DriveAssistant_1_3_0
{
    /// <summary>
    /// Interaction logic for Servo.xaml
    /// </summary>
    public partial class Servo : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Keeps the latest requested trim value in fields and starts a worker only when no thread
        /// is recorded. The worker sends until the sent value matches the latest request, so a
        /// burst of edits is folded into fewer messages.
        /// </summary>
        class TransmitThread
        {
            Thread thread = null;
            int value;
            int servo;
            int type;
            /// <summary>
            /// Starts at 0, so a first request whose value is 0 is dropped by the equality check in
            /// transmit.
            /// </summary>
            int lastTransmitted = 0;

            public void transmit(int servo, int type, int value)
            {
                if (value == lastTransmitted)
                {
                    return;
                }
                // While a worker is busy with one trim type (type is nonzero), requests for
                // another type are ignored until the worker resets type to 0. For example, while a
                // middle (2) update is in flight, a minimum (1) change is dropped.
                if (type != this.type)
                {
                    if (this.type != 0)
                    {
                        return;
                    }
                }
                this.value = value;
                this.type = type;
                this.servo = servo;
                if (thread == null)
                {
                   thread = new Thread(this.worker);
                   thread.Start();
                }
            }

            /// <summary>
            /// Each pass reads the current fields again, so a value written by transmit during a
            /// send goes out on the next pass. The 100 ms sleep paces the messages.
            /// </summary>
            public void worker()
            {
                while (this.value != lastTransmitted)
                {
                    RCServoTrimMessage message = new RCServoTrimMessage();
                    message.servo = this.servo;
                    message.type = this.type;
                    // Minimum, position and maximum all carry the same value; the type field set
                    // above distinguishes which trim is meant.
                    message.minimum = this.value;
                    message.position = this.value;
                    message.maximum = this.value;

                    DriveAssistantDevice.getInstance().sendMessageAndReceive(RCServoTrimMessage.RCSERVO_TRIM, message.getBuffer());
                    // Records the value copied at the start of the pass; if transmit changed
                    // this.value meanwhile, the loop condition stays true and sends again.
                    lastTransmitted = message.position;

                    Thread.Sleep(100);
                }
                // Clearing thread lets the next transmit start a new worker, and type 0 reopens
                // the gate for any trim type.
                this.thread = null;
                this.type = 0;
                this.servo = 0;

            }

        }

        /// <summary>
        /// Works like TransmitThread but paces at 20 ms, allows a forced send of an unchanged
        /// value, and guards the hand-over between transmit and the ending worker with the sync
        /// lock.
        /// </summary>
        class DirectControlTransmitThread
        {
            Thread thread = null;
            int value;
            int servo;
            bool forced;
            int lastTransmitted = 0;
            readonly object sync = new object();

            public void transmit(int servo, int value, bool forced = false)
            {
                // This unchanged-value check runs outside the lock, against the last value the
                // worker sent.
                if (value == lastTransmitted && !forced)
                {
                    return;
                }
                lock (sync)
                {
                    this.value = value;
                    this.servo = servo;
                    this.forced = forced;
                    if (thread == null)
                    {
                        thread = new Thread(this.worker);
                        thread.Start();
                    }
                }
            }

            public void worker()
            {
                // A forced request makes the loop run at least once even if the value equals
                // lastTransmitted; forced is cleared after that send.
                while (this.value != lastTransmitted || forced)
                {
                    DirectServoControlMessage message = new DirectServoControlMessage();
                    message.servo = this.servo;
                    message.position_relative = this.value;

                    DriveAssistantDevice.getInstance().sendMessageAndReceive(DirectServoControlMessage.DIRECTSERVO_CONTROL, message.getBuffer());
                    lastTransmitted = message.position_relative;
                    forced = false;
                    Thread.Sleep(20);
                }
                // Rechecking under the same lock that transmit takes means a request written after
                // the loop test failed, while thread was still set, is not lost.
                lock (sync)
                {
                    // A request that arrived while the loop was ending gets a new worker.
                    if (this.value != lastTransmitted || forced)
                    {
                        thread = new Thread(this.worker);
                        thread.Start();
                        return;
                    }
                    this.thread = null;
                    this.servo = 0;
                }

            }

        }


        /// <summary>
        /// Each control owns its own pair of senders, so every servo control has separate worker
        /// state.
        /// </summary>
        TransmitThread servoTrimPreviewThread = new TransmitThread();
        DirectControlTransmitThread servoDirectControlThread = new DirectControlTransmitThread();

        private String communicationName;

        private int servo;

        /// <summary>
        /// Light gray brush that marks the editors relevant to the servo's current direction;
        /// neutral is transparent.
        /// </summary>
        private System.Windows.Media.Brush highlight = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0xF0, 0xF0, 0xF0));
        private System.Windows.Media.Brush neutral = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);


        public Servo(int servo, PageSwitchInterface pageSwitch)
        {
            InitializeComponent();

            this.servo = servo;
            // The merged dictionary must be in place before the FindResource calls below, which
            // look up tooltip strings from it.
            this.Resources.MergedDictionaries.Add(WingstabiInterface.dict);

            // The label is 1-based: servo index 0 shows as number 1.
            name.Content = StringResource.getResourceString("SERVO_LABEL") + " " + (servo + 1);
            servoFrequency.addItem(42000, StringResource.getString("system.rcout.frequency_42000"));
            servoFrequency.addItem(16666, StringResource.getString("system.rcout.frequency_16666"));
            servoFrequency.addItem(10000, StringResource.getString("system.rcout.frequency_10000"));
            servoFrequency.addItem(6006, StringResource.getString("system.rcout.frequency_6006"));
            servoFrequency.setValue(42000);

            failsafeFunction.addItem(2, StringResource.getString("system.rcout.failsafe_type_2"));
            failsafeFunction.addItem(3, StringResource.getString("system.rcout.failsafe_type_3"));
            failsafeFunction.addItem(1, StringResource.getString("system.rcout.failsafe_type_1"));
            failsafeFunction.setValue(2);
            failsafeFunction.ValueChange += OnFailsafeFunctionChange;
            // Called once by hand to set the failsafe controls' visibility for the initial value
            // 2, which hides them because only type 3 shows them.
            OnFailsafeFunctionChange(null, null);


            DriveAssistantDevice.getInstance().StatusDataAvailable += OnStatusDataAvailable;
            DriveAssistantDevice.getInstance().SystemConfigChanged += OnSystemConfigChanged;
            // The setter spreads the key to all bound editors; servo 2 gives keys such as
            // "system.rcout.2.endpos_b".
            CommunicationName = "system.rcout." + servo.ToString();

            applyCurrentPositionFailsafe.Visibility = Visibility.Collapsed;

            middlePosition.ValueChange += OnServoMiddlePositionChanged;
            limitMinimum.ValueChange += OnServoMinimumChanged;
            limitMaximum.ValueChange += OnServoMaximumChanged;

            directControlGroup.Visibility = Visibility.Hidden;
            directControl.Expanded += OnDirectControlChanged;
            directControl.Collapsed += OnDirectControlChanged;
            directControlSlider.ValueChanged += OnDirectControlPositionChanged;

            btnGoMaximum.MouseLeftButtonDown += OGoMaximum;
            btnGoMiddle.MouseLeftButtonDown += OGoMiddle;
            btnGoMinimum.MouseLeftButtonDown += OGoMinimum;

            directControl.ToolTip = UITool.createTooltip((String)this.FindResource("SERVO_DIRECTCONTROL_TOOLTIP"), "", "");
            btnGoMaximum.ToolTip = UITool.createTooltip((String)this.FindResource("SERVO_DIRECTCONTROL_GO_MAXIMUM_TOOLTIP"), "", "");
            btnGoMiddle.ToolTip = UITool.createTooltip((String)this.FindResource("SERVO_DIRECTCONTROL_GO_MIDDLE_TOOLTIP"), "", "");
            btnGoMinimum.ToolTip = UITool.createTooltip((String)this.FindResource("SERVO_DIRECTCONTROL_GO_MINIMUM_TOOLTIP"), "", "");
            directControlValue.ToolTip = UITool.createTooltip((String)this.FindResource("SERVO_DIRECTCONTROL_POSITION_TOOLTIP"), "", "");


            pageSwitch.PageChanged += onPageChanged;

            // Only servo 0 gets the setup group; the others get the no-setup group. Frequency and
            // failsafe stay visible in both branches.
            if (servo == 0)
            {
                servoSetupGroup.Visibility = Visibility.Visible;
                servoNoSetupGroup.Visibility = Visibility.Collapsed;
                servoFrequency.Visibility = Visibility.Visible;
                failsafeGroup.Visibility = Visibility.Visible;
            }
            else
            {
                servoSetupGroup.Visibility = Visibility.Collapsed;
                servoNoSetupGroup.Visibility = Visibility.Visible;
                servoFrequency.Visibility = Visibility.Visible;
                failsafeGroup.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Leaving this page collapses the direct control expander, which raises Collapsed and so
        /// sends the deactivation through OnDirectControlChanged.
        /// </summary>
        public void onPageChanged(object sender, PageSwitchEventArgs args)
        {
            if (args.page != this)
            {
                directControl.IsExpanded = false;
            }
        }

        private void OnDirectControlChanged(object sender, System.EventArgs e)
        {
            directControlGroup.Visibility = directControl.IsExpanded ? Visibility.Visible : Visibility.Hidden;
            if (directControl.IsExpanded == false)
            {
                // de-activate movement
                servoDirectControlThread.transmit(255, 0, true);
            } else
            {
                // force transmission of current position
                directControlSlider.Value = 1.0;
                directControlSlider.Value = 0.0;
            }
        }

        private void OnDirectControlPositionChanged(object sender, System.EventArgs e)
        {
            // The cast truncates the slider's double toward zero.
            servoDirectControlThread.transmit(this.servo, (int) directControlSlider.Value);
        }

        private void OnServoMiddlePositionChanged(object sender, System.EventArgs e)
        {
            // Trim type codes used here: 1 minimum, 2 middle, 3 maximum. TransmitThread handles
            // only one of them at a time.
            servoTrimPreviewThread.transmit(this.servo, 2, middlePosition.getValue());
        }

        private void OnServoMinimumChanged(object sender, System.EventArgs e)
        {
            servoTrimPreviewThread.transmit(this.servo, 1, limitMinimum.getValue());
        }

        private void OnServoMaximumChanged(object sender, System.EventArgs e)
        {
            servoTrimPreviewThread.transmit(this.servo, 3, limitMaximum.getValue());
        }

        /// <summary>
        /// The buttons only move the slider; the slider's ValueChanged handler does the sending.
        /// </summary>
        private void OGoMaximum(object sender, System.EventArgs e) { directControlSlider.Value = 1000; }
        private void OGoMiddle(object sender, System.EventArgs e) { directControlSlider.Value = 0; }
        private void OGoMinimum(object sender, System.EventArgs e) { directControlSlider.Value = -1000; }


        private void OnStatusDataAvailable(object sender, System.EventArgs e)
        {
            // The status event may be raised off the UI thread, so the update is queued onto the
            // dispatcher without waiting.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                StatusMessage statusData = DriveAssistantDevice.getInstance().statusData;
                Configuration systemConfig = DriveAssistantDevice.getInstance().systemConfig;
                if (statusData != null && systemConfig != null)
                {
                    // The bar's range comes from endpos_a and endpos_b.
                    this.prgPosition.Minimum = systemConfig.system.rcout[this.servo].endpos_a;
                    this.prgPosition.Maximum = systemConfig.system.rcout[this.servo].endpos_b;
                    // Shows the negated offset from the middle: rc_out 1600 with middlepos 1500
                    // gives -100.
                    this.prgPosition.Value = (statusData.rc_out[this.servo] - systemConfig.system.rcout[this.servo].middlepos) * -1;

                    this.prgPositionNoSetup.Value = statusData.rc_out[this.servo];

                    // With the slider at 0 the text shows the configured middle, otherwise the
                    // live output, both halved with integer division: 1501 becomes 750.
                    if (((int) this.directControlSlider.Value) == 0)
                    {
                        directControlValue.Text = (systemConfig.system.rcout[this.servo].middlepos / 2).ToString();
                    } else
                    {
                        directControlValue.Text = (statusData.rc_out[this.servo] / 2).ToString();
                    }
                    

                    // A band of 100 on each side of the middle decides the highlighting. With
                    // middlepos 1500, an output of 1650 takes this branch; outputs from 1400 to
                    // 1600 inclusive take the last one.
                    if (statusData.rc_out[this.servo] > systemConfig.system.rcout[this.servo].middlepos + 100)
                    {
                        middlePosition.NumberBackground = highlight;
                        limitMinimum.NumberBackground = highlight;
                        limitMaximum.NumberBackground = neutral;
                    } else if (statusData.rc_out[this.servo] < systemConfig.system.rcout[this.servo].middlepos - 100)
                    {
                        middlePosition.NumberBackground = highlight;
                        limitMinimum.NumberBackground = neutral;
                        limitMaximum.NumberBackground = highlight;
                    } else
                    {
                        middlePosition.NumberBackground = neutral;
                        limitMinimum.NumberBackground =highlight;
                        limitMaximum.NumberBackground = highlight;
                    }

                }

            }));
        }

        /// <summary>
        /// Of the bound editors, only reverse is refreshed on a config change.
        /// </summary>
        private void OnSystemConfigChanged(object sender, System.EventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                reverse.updateValue();
            }));

        }



        /// <summary>
        /// Re-reads every bound editor's value; the caller decides when the underlying
        /// configuration is current.
        /// </summary>
        public void updateValues()
        {
            servoFrequency.updateValue();
            limitMaximum.updateValue();
            limitMinimum.updateValue();
            middlePosition.updateValue();
            reverse.updateValue();

            failsafePosition.updateValue();
            failsafeFunction.updateValue();
        }

        /// <summary>
        /// Only failsafe type 3 shows the position editor and the apply button; any other type
        /// hides both.
        /// </summary>
        public void OnFailsafeFunctionChange(object sender, EventArgs args)
        {
            failsafePosition.Visibility = failsafeFunction.getValue() == 3 ? Visibility.Visible : Visibility.Collapsed;
            applyCurrentPositionFailsafe.Visibility = failsafeFunction.getValue() == 3 ? Visibility.Visible : Visibility.Collapsed;

        }

        /// <summary>
        /// Clamps the live output into the range shown by the minimum and maximum editors, writes
        /// it as the failsafe position, then refreshes that editor. With minimum 1100, maximum 1900
        /// and output 2000, 1900 is stored. Without status data nothing happens.
        /// </summary>
        private void applyCurrentPositionFailsafe_Click(object sender, RoutedEventArgs e)
        {

            StatusMessage statusData = DriveAssistantDevice.getInstance().statusData;
            if (statusData != null)
            {
                int currentPosition = statusData.rc_out[this.servo];
                if (currentPosition < limitMinimum.getValue())
                {
                    currentPosition = limitMinimum.getValue();
                }
                if (currentPosition > limitMaximum.getValue())
                {
                    currentPosition = limitMaximum.getValue();
                }

                DriveAssistantDevice.getInstance().setConfigValue("system.rcout." + this.servo + ".failsafe_position", currentPosition);

                failsafePosition.updateValue();
            }
        }

        /// <summary>
        /// Setting the name rebinds every child editor to a key under it; reading returns the
        /// stored name.
        /// </summary>
        public String CommunicationName
        {
            set
            {


                this.communicationName = value;
                servoFrequency.CommunicationName = value + ".frequency";
                limitMaximum.CommunicationName = value + ".endpos_b";
                limitMinimum.CommunicationName = value + ".endpos_a";
                middlePosition.CommunicationName = value + ".middlepos";

                failsafeFunction.CommunicationName = value + ".failsafe_type";
                failsafePosition.CommunicationName = value + ".failsafe_position";
              
                reverse.CommunicationName = value + ".reverse";

            }
            get
            {
                return this.communicationName;
            }
        }

    }
}
