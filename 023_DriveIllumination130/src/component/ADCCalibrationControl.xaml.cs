/*
 * Lets the user tune two calibration values, for the BEC input voltage and the driver input
 * voltage, with sliders and step buttons, and shows the measured voltages from the device's status
 * data. Every slider change goes to TransmitThread, which sends the newest pair to the device from
 * a background thread, so a fast drag yields a few messages instead of one per step. The values
 * loaded through VersionInfo are the reset point; Reset_Click, also run on Loaded, restores them
 * and forces a send. SaveClick only raises the event, and the chosen values are read through
 * CalibrationBEC and CalibrationDrive.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DriveIllumination_1_7_1.communication.messages;
using DriveIllumination_1_7_1.communication;

namespace DriveIllumination_1_7_1.component
{
    /// <summary>
    /// Interaktionslogik für ADCCalibrationControl.xaml
    /// </summary>
    public partial class ADCCalibrationControl : UserControl
    {
        public ADCCalibrationControl()
        {
            InitializeComponent();
            // Status events come from the device singleton and may arrive off the UI thread, which
            // is why the handler dispatches.
            DriveIlluminationDevice.getInstance().StatusDataAvailable += OnStatusDataAvailable;
            Loaded += OnLoaded;

        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Until VersionInfo is assigned both initial values are 0, so a reset at that point
            // sends 0 and 0 with force.
            Reset_Click(null,null);
        }

        /// <summary>
        /// Hold options 6 and 7 of the last VersionMessage; Reset_Click returns the sliders to
        /// them.
        /// </summary>
        private int initial_bec;
        private int initial_drive;

        public VersionMessage VersionInfo
        {
            set
            {
                initial_bec = value.options[6];
                initial_drive = value.options[7];

                //einstellen der Regler auf die geladenen Werte
                bec_slider.Value = value.options[6];
                drive_slider.Value = value.options[7];
                // Forced so the device gets the loaded pair even when it equals the pair last
                // transmitted.
                transmitThread.transmit(value.options[6], value.options[7], true);
            }
        }

        //Liefert den Kalibrationswert für die BEC-Eingangsspannung zurück
        public int CalibrationBEC
        {
            get { return (int)bec_slider.Value; }
        }

        //Liefert den Kalibrationswert für die Treibereingangsspannung zurück
        public int CalibrationDrive
        {
            get { return (int)drive_slider.Value; }
        }

        private void OnStatusDataAvailable(object sender, EventArgs e)
        {
            //zur GUI-Thread verzweigen
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Statusdaten
                StatusMessage status = DriveIlluminationDevice.getInstance().statusData;
                if (status != null)
                {
                    // Voltages arrive in hundredths of a volt, e.g. 1234 is shown as "12.34 V".
                    voltage_bec.Content = ((status.voltage_bec / 100.0).ToString("0.00") + " V");
                    voltage_drive.Content = ((status.voltage_drive / 100.0).ToString("0.00") + " V");
                }
            }));

        }
        
        //Ereignis tritt beim Speichern der Kalibrierung auf
        public event EventHandler SaveClick;
        
        private void save_Click(object sender, RoutedEventArgs e)
        {
            if (SaveClick != null)
            {
                SaveClick(this, e);
            }
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            bec_slider.Value = initial_bec;
            drive_slider.Value = initial_drive;
            transmitThread.transmit(initial_bec, initial_drive, true);
        }

        private void bec_dec_Click(object sender, RoutedEventArgs e)
        {
            // The slider keeps the value inside its Minimum and Maximum, so at a limit nothing
            // changes and no ValueChanged, hence no transmission, follows.
            bec_slider.Value--;
        }

        private void bec_add_Click(object sender, RoutedEventArgs e)
        {
            bec_slider.Value++;
        }

        private void drive_dec_Click(object sender, RoutedEventArgs e)
        {
            drive_slider.Value--;
        }

        private void drive_add_Click(object sender, RoutedEventArgs e)
        {
            drive_slider.Value++;
        }

        /// <summary>
        /// Merges calibration requests: transmit only records the newest pair and starts a worker
        /// if none runs, and the worker sends until the last sent pair matches the newest one.
        /// Example: while 100 is being sent the slider moves to 101 and then 102; the worker next
        /// sends 102, and 101 is never sent.
        /// </summary>
        private class TransmitThread
        {
            private readonly object sync = new object();
            private Thread thread;
            private int bec;
            private int drive;
            /// <summary>
            /// Lets one request through even if its pair equals the last transmitted one; the
            /// worker clears it when it takes the pair.
            /// </summary>
            private bool forced;
            private int lastTransmitted_bec;
            private int lastTransmitted_drive;

            public void transmit(int bec, int drive, bool forced = false)
            {
                lock (sync)
                {
                    // A pair equal to the last sent one is dropped unless forced.
                    if (((bec != lastTransmitted_bec) || (drive != lastTransmitted_drive)) | forced)
                    {
                        this.bec = bec;
                        this.drive = drive;
                        this.forced = forced;

                        // A running worker picks the new pair up on its next pass, so at most one
                        // worker exists; thread is only touched under sync.
                        if (thread == null)
                        {
                            thread = new Thread(worker);
                            thread.Start();
                        }
                    }
                }
            }

            public void worker()
            {
                while (true)
                {
                    int sendBec;
                    int sendDrive;
                    lock (sync)
                    {
                        // Nothing pending: thread is cleared inside the lock before the worker
                        // ends, so a transmit after this starts a new worker.
                        if (!((bec != lastTransmitted_bec) || (drive != lastTransmitted_drive) || forced))
                        {
                            thread = null;
                            drive = 0;
                            break;
                        }
                        sendBec = bec;
                        sendDrive = drive;
                        forced = false;
                    }

                    ADCCalibrationMessage ret = new ADCCalibrationMessage();
                    ret.function = 1;
                    ret.drive = sendDrive;
                    ret.bec = sendBec;

                    // Sent outside the lock so transmit calls from the UI thread don't wait for
                    // the device round trip.
                    DriveIlluminationDevice.getInstance().sendMessageAndReceive(ADCCalibrationMessage.CALIBRATEADC, ret.getBuffer());

                    lock (sync)
                    {
                        // Records what was actually sent, so a pair changed during the send is
                        // still seen as pending.
                        lastTransmitted_bec = sendBec;
                        lastTransmitted_drive = sendDrive;
                    }

                    // Keeps sends at least 20 ms apart; requests in between merge into the next
                    // send.
                    Thread.Sleep(20);
                }
            }
        }

        private TransmitThread transmitThread = new TransmitThread();

        private void bec_slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            bec_value.Content = (int)bec_slider.Value;
            // Transmits only once both slider fields are set, since ValueChanged can fire while
            // the XAML is still being loaded.
            if ((bec_slider != null) && (drive_slider != null))
            {
                transmitThread.transmit((int)bec_slider.Value, (int)drive_slider.Value);
            }

        }

        private void drive_slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            drive_value.Content = (int)drive_slider.Value;
            if ((bec_slider != null) && (drive_slider != null))
            {
                transmitThread.transmit((int)bec_slider.Value, (int)drive_slider.Value);
            }
        }
    }
}
