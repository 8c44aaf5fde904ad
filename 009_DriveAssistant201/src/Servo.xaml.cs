/*
 * Edits the settings of one RC servo output, with data-bound child controls tied to configuration
 * keys under "system.rcout.<servo>". After load, CommunicationName binds the fields to those keys
 * and updateValues fills them. Status events then move the position bars and highlight fields.
 * Edits to middle, minimum or maximum are previewed on the device by a TransmitThread, which sends
 * RCServoTrimMessage packets from a background thread at most every 100 ms and skips values
 * replaced while it waits. Failsafe position controls appear only for failsafe type 3, and only
 * servo 0 shows the setup group.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;

using DriveAssistant_2_0_1.pages;
using Launcher.Communication;
using DriveAssistant_2_0_1.communication;
using FenroNor.component;
using DriveAssistant_2_0_1.communication.messages;
using DriveAssistant_2_0_1.util;
using FenroNor.component.data;

namespace DriveAssistant_2_0_1
{
    public partial class Servo : UserControl
    {
        private string communicationName;
        /// <summary>
        /// Zero-based servo index: the title uses servo+1, while config keys and rc_out use it
        /// directly.
        /// </summary>
        private int servo;

        private FoldableGroup failsafeGroup;
        private DataSelectionComponent servoFrequency;
        private ProgressComponent prgPositionNoSetup;
        private ProgressComponent prgPosition;

        private DataSwitchBox reverse;
        private DataNumberComponent limitMaximum;
        private DataNumberComponent middlePosition;
        private DataNumberComponent limitMinimum;
        private DataSelectionComponent failsafeFunction;
        private DataNumberSliderComponent failsafePosition;
        private Button applyCurrentPositionFailsafe;

        private Grid servoNoSetupGroup;
        private Grid servoSetupGroup;

        /// <summary>
        /// One preview sender per control, shared by the three trim handlers.
        /// </summary>
        private TransmitThread servoTrimPreviewThread = new TransmitThread();
        private DirectControlTransmitThread servoDirectControlThread = new DirectControlTransmitThread();

        /// <summary>
        /// Background for the fields relevant to the current output position; neutral clears it
        /// again.
        /// </summary>
        private Brush highlight = new SolidColorBrush(Color.FromRgb(240, 240, 240));
        private Brush neutral = new SolidColorBrush(Colors.Transparent);

        /// <summary>
        /// Merges rapid trim changes into one background sender. transmit only records the newest
        /// value, and a single worker keeps sending until the last value sent matches it. type
        /// locks the sender to one trim kind until the worker finishes; 0 means idle.
        /// </summary>
        private class TransmitThread
        {
            private Thread thread;
            private int value, servo, type, lastTransmitted;
            private readonly object sync = new object();

            public void transmit(int servo, int type, int value)
            {
                // A value equal to the last one sent is ignored, so re-entering the same number
                // sends nothing.
                if (value != this.lastTransmitted)
                {
                    lock (sync)
                    {
                        // While a minimum change (type 1) is being sent, a middle change (type 2)
                        // is discarded, not queued.
                        if (type == this.type || this.type == 0)
                        {
                            this.value = value;
                            this.type = type;
                            this.servo = servo;
                            // Only one worker exists at a time; a running worker picks up the new
                            // value on its next pass.
                            if (this.thread == null)
                            {
                                this.thread = new Thread(this.worker);
                                this.thread.Start();
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Sends whatever value is newest on each pass. Values set quickly as 10, 11, 12 during
            /// the 100 ms pause may go out only as 10 and 12.
            /// </summary>
            public void worker()
            {
                while (value != lastTransmitted)
                {
                    // Send position value
                    RCServoTrimMessage servoTrimMessage = new RCServoTrimMessage();
                    servoTrimMessage.servo = servo;
                    servoTrimMessage.type = type;
                    servoTrimMessage.minimum = value;
                    // The same value goes into minimum, position and maximum whatever the type.
                    servoTrimMessage.position = value;
                    servoTrimMessage.maximum = value;
                    DriveAssistantDevice.getInstance().sendMessageAndReceive(RCServoTrimMessage.RCSERVO_TRIM, servoTrimMessage.getBuffer(), true, true);
                    // Taken from the message rather than re-reading value, so a value changed
                    // during the send makes the loop run again.
                    lastTransmitted = servoTrimMessage.position;

                    // Wait some time to prevent device from jamming
                    Thread.Sleep(100);
                }
                // Re-checked under the lock because transmit may have stored a value after the
                // loop condition failed but before thread was cleared; without this, that value
                // would never be sent.
                lock (sync)
                {
                    // A value that arrived while the loop was ending gets a new worker.
                    if (value != lastTransmitted)
                    {
                        this.thread = new Thread(this.worker);
                        this.thread.Start();
                        return;
                    }
                    this.thread = null;
                    // Resetting type to 0 lifts the lock-in, so the next change of any kind is
                    // accepted.
                    type = 0;
                    servo = 0;
                }
            }
        }

        /// <summary>
        /// Uses the same merging at a 20 ms pace for direct position control, with no type lock-in.
        /// forced sends once even when the value equals the last one sent.
        /// </summary>
        private class DirectControlTransmitThread
        {
            private Thread thread;
            private int value, servo, lastTransmitted;
            private bool forced = false;

            public void transmit(int servo, int value, bool forced = false)
            {
                if (value != this.lastTransmitted || forced)
                {
                    this.value = value;
                    this.servo = servo;
                    this.forced = forced;
                    if (this.thread == null)
                    {
                        this.thread = new Thread(this.worker);
                        this.thread.Start();
                    }
                }
            }

            public void worker()
            {
                while (value != lastTransmitted || forced)
                {
                    // Send position value
                    DirectServoControlMessage directServoControlMessage = new DirectServoControlMessage();
                    directServoControlMessage.servo = servo;
                    directServoControlMessage.position_relative = value;
                    DriveAssistantDevice.getInstance().sendMessageAndReceive(DirectServoControlMessage.DIRECTSERVO_CONTROL, directServoControlMessage.getBuffer(), true, true);
                    lastTransmitted = directServoControlMessage.position_relative;
                    // forced is cleared after one send, so a forced repeat of the same value goes
                    // out once and then the loop ends.
                    forced = false;
                    Thread.Sleep(20);
                }
                this.thread = null;
                servo = 0;
            }
        }

        public Servo(int servo, PageSwitchInterface pageSwitch)
        {
            InitializeComponent();
            this.servo = servo;
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            // Resource keys are one-based: servo 0 uses SERVO_LABEL1.
            rootExpander.Title = LocaleManager.getResourceString("SERVO_LABEL"+(servo+1));

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= OnLoaded;
            failsafeGroup = rootExpander.getChild<FoldableGroup>("FAILSAVE");
            servoFrequency = rootExpander.getChild<DataSelectionComponent>("SERVOFREQUENCY");
            prgPositionNoSetup = rootExpander.getChild<ProgressComponent>("PRGPOSITIONNOSETUP");
            prgPosition = rootExpander.getChild<ProgressComponent>("PRGPOSITION");
            reverse = rootExpander.getChild<DataSwitchBox>("REVERSE");
            limitMaximum = rootExpander.getChild<DataNumberComponent>("LIMITMAXIMUM");
            middlePosition = rootExpander.getChild<DataNumberComponent>("MIDDLEPOSITION");
            limitMinimum = rootExpander.getChild<DataNumberComponent>("LIMITMINIMUM");
            failsafeFunction = failsafeGroup.getChild<DataSelectionComponent>("FAILSAFEFUNCTION");
            failsafePosition = failsafeGroup.getChild<DataNumberSliderComponent>("FAILSAFEPOSITION");
            applyCurrentPositionFailsafe = failsafeGroup.getChild<Button>("APPLYCURRENTPOSITIONFAILSAFE");
            servoNoSetupGroup = rootExpander.getChild<Grid>("SERVONOSETUPGROUP");
            servoSetupGroup = rootExpander.getChild<Grid>("SERVOSETUPGROUP");

            // These defaults apply until updateValues at the end of this method refreshes the
            // components.
            servoFrequency.addItem(42000L, LocaleManager.getString("system.rcout.frequency_42000"));
            servoFrequency.addItem(16666L, LocaleManager.getString("system.rcout.frequency_16666"));
            servoFrequency.addItem(10000L, LocaleManager.getString("system.rcout.frequency_10000"));
            servoFrequency.addItem(6006L, LocaleManager.getString("system.rcout.frequency_6006"));
            servoFrequency.setValue(42000);

            failsafeFunction.addItem(2L, LocaleManager.getString("system.rcout.failsafe_type_2"));
            failsafeFunction.addItem(3L, LocaleManager.getString("system.rcout.failsafe_type_3"));
            failsafeFunction.addItem(1L, LocaleManager.getString("system.rcout.failsafe_type_1"));
            failsafeFunction.setValue(2);
            failsafeFunction.ValueChange += OnFailsafeFunctionChange;

            // Called once directly so the failsafe controls match the initial selection.
            OnFailsafeFunctionChange(null, null);

            DriveAssistantDevice.getInstance().StatusDataAvailable += OnStatusDataAvailable;
            DriveAssistantDevice.getInstance().SystemConfigChanged += OnSystemConfigChanged;
            // Must follow the lookups above: the setter writes into the child components and would
            // throw on null ones.
            CommunicationName = "system.rcout."+servo;
            rootExpander.convertDescriptors();

            middlePosition.ValueChange += OnServoMiddlePositionChanged;
            limitMinimum.ValueChange += OnServoMinimumChanged;
            limitMaximum.ValueChange += OnServoMaximumChanged;
            applyCurrentPositionFailsafe.Click += applyCurrentPositionFailsafe_Click;
            // Failsafe position controls start hidden; OnFailsafeFunctionChange shows them when
            // type 3 is chosen.
            failsafeGroup.setVisible(applyCurrentPositionFailsafe, false);
            failsafeGroup.setVisible(failsafePosition, false);

            // Only servo 0 gets the setup group; other servos show the no-setup group with the
            // plain position bar.
            if (servo == 0)
            {
                rootExpander.setVisible(servoSetupGroup, true);
                rootExpander.setVisible(servoNoSetupGroup, false);
            }
            else
            {
                rootExpander.setVisible(servoSetupGroup, false);
                rootExpander.setVisible(servoNoSetupGroup, true);
            }

            // Loads the current values now that every component has its key.
            updateValues();
        }

        private void OnServoMiddlePositionChanged(object sender, System.EventArgs e)
        {
            servoTrimPreviewThread.transmit(servo, 2, middlePosition.getValue());
        }

        private void OnServoMinimumChanged(object sender, System.EventArgs e)
        {
            servoTrimPreviewThread.transmit(servo, 1, limitMinimum.getValue());
        }

        private void OnServoMaximumChanged(object sender, System.EventArgs e)
        {
            servoTrimPreviewThread.transmit(servo, 3, limitMaximum.getValue());
        }

        private void OnStatusDataAvailable(object sender, EventArgs e)
        {
            // Posted to the dispatcher because it touches controls. Nothing updates until both
            // status and configuration are present.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                StatusMessage statusMessage = DriveAssistantDevice.getInstance().statusData;
                Configuration configuration = DriveAssistantDevice.getInstance().systemConfig;
                if (statusMessage != null && configuration != null)
                {
                    prgPosition.Minimum = configuration.system.rcout[servo].endpos_a;
                    prgPosition.Maximum = configuration.system.rcout[servo].endpos_b;
                    // Shows the offset from middle with its sign flipped: middlepos 1500 and
                    // rc_out 1600 give -100.
                    prgPosition.Value = (statusMessage.rc_out[servo] - configuration.system.rcout[servo].middlepos) * -1;
                    prgPositionNoSetup.Value = statusMessage.rc_out[servo];
                    // A ±100 band around middle picks the highlight. With middle 1500, output 1650
                    // highlights middle and minimum, and 1350 highlights middle and maximum. From
                    // 1400 to 1600 inclusive it highlights both limits and clears middle.
                    if (statusMessage.rc_out[servo] > configuration.system.rcout[servo].middlepos + 100)
                    {
                        middlePosition.NumberBackground = highlight;
                        limitMinimum.NumberBackground = highlight;
                        limitMaximum.NumberBackground = neutral;
                    }
                    else if (statusMessage.rc_out[servo] < configuration.system.rcout[servo].middlepos - 100)
                    {
                        middlePosition.NumberBackground = highlight;
                        limitMinimum.NumberBackground = neutral;
                        limitMaximum.NumberBackground = highlight;
                    }
                    else
                    {
                        middlePosition.NumberBackground = neutral;
                        limitMinimum.NumberBackground = highlight;
                        limitMaximum.NumberBackground = highlight;
                    }
                }
            }));
        }

        private void OnSystemConfigChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only reverse is refreshed on a config change; the other fields keep their values
                // until updateValues.
                reverse.updateValue();
            }));
        }

        public void updateValues()
        {
            // A null servoFrequency means OnLoaded has not run yet, so calls before load do
            // nothing.
            if (servoFrequency != null)
            {
                servoFrequency.updateValue();
                limitMaximum.updateValue();
                limitMinimum.updateValue();
                middlePosition.updateValue();
                reverse.updateValue();
                failsafePosition.updateValue();
                failsafeFunction.updateValue();
            }
        }

        public void OnFailsafeFunctionChange(object sender, EventArgs args)
        {
            // Type 3 is the only failsafe type that shows the position entry and the apply button.
            failsafeGroup.setVisible(failsafePosition, failsafeFunction.getValue() == 3);
            failsafeGroup.setVisible(applyCurrentPositionFailsafe, failsafeFunction.getValue() == 3);
        }

        void applyCurrentPositionFailsafe_Click(object sender, RoutedEventArgs e)
        {
            StatusMessage statusMessage = DriveAssistantDevice.getInstance().statusData;
            if (statusMessage != null)
            {
                // The current output is clamped to the configured limits before storing: with min
                // 1000 and max 2000, an output of 2100 stores 2000. Without status data the click
                // does nothing.
                int position = statusMessage.rc_out[servo];
                if (position < limitMinimum.getValue())
                {
                    position = limitMinimum.getValue();
                }
                if (position > limitMaximum.getValue())
                {
                    position = limitMaximum.getValue();
                }
                // Written straight to the device config; the slider is then refreshed to show the
                // stored value.
                DriveAssistantDevice.getInstance().setConfigValue("system.rcout." + servo + ".failsafe_position", position);
                failsafePosition.updateValue();
            }
        }

        /// <summary>
        /// Setting this rebinds every data component to a sub-key, so "system.rcout.1" binds
        /// limitMinimum to "system.rcout.1.endpos_a". The setter only works after OnLoaded has
        /// looked up the components.
        /// </summary>
        public string CommunicationName
        {
            get
            {
                return communicationName;
            }
            set
            {
                communicationName = value;
                servoFrequency.CommunicationName = value + ".frequency";
                limitMaximum.CommunicationName = value + ".endpos_b";
                limitMinimum.CommunicationName = value + ".endpos_a";
                middlePosition.CommunicationName = value + ".middlepos";
                failsafeFunction.CommunicationName = value + ".failsafe_type";
                failsafePosition.CommunicationName = value + ".failsafe_position";
                reverse.CommunicationName = value + ".reverse";
            }
        }
    }
}
