/*
 * Debug page for the illumination device: shows the performance value and four debug values from
 * each status message, appends the device's debug text to a rich text box and offers direct LED
 * control. The child controls are fetched from rootExpander once on Loaded, and only then are the
 * device and page-switch events subscribed, so those handlers never see the fields still null.
 * Direct-control buttons send DirectLEDControlMessage requests and set
 * DeviceInterface.directControlEnabled; Sequence and Blink run loops on their own threads that
 * stop through the shared exit flag, set by DcExit_Click or a lost connection.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenroNor.component;
using DriveIllumination_1_7_1.communication;
using DriveIllumination_1_7_1.communication.messages;
using DriveIllumination_1_7_1.component;
using DriveAssistant_2_0_1.pages;

namespace DriveIllumination_1_7_1.pages.debug
{
    /// <summary>
    /// Logik für DebugInformation.xaml
    /// </summary>
    public partial class DebugInformation : UserControl
    {
        //Referenz auf Seitenanzeigeobjekt
        PageSwitchInterface pageSwitch = null;

        //Labels für Statuszeile
        Label performance = null;

        //Schnittstelle zur Debugausgabe
        Label debug1 = null;
        Label debug2 = null;
        Label debug3 = null;
        Label debug4 = null;

        //Debugausgabe
        RichTextBox tbDebugOutput = null;

        //Überschreiungen anzeigen
        Label lblOverrun = null;

        //Slider für Ausgabevorgaben
        Slider dcSlider = null;

        //Signalisiert Beenden der Ausgabe
        bool exit = false;

        public DebugInformation(PageSwitchInterface pageSwitch)
        {
            InitializeComponent();
            this.pageSwitch = pageSwitch;
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Removed at once so the lookups and subscriptions run on the first load only, not
            // again each time the control is loaded.
            this.Loaded -= OnLoaded;

            //Initialisierungen
            performance = rootExpander.getChild<Label>("PERFORMANCE");

            debug1 = rootExpander.getChild<Label>("DEBUG1");
            debug2 = rootExpander.getChild<Label>("DEBUG2");
            debug3 = rootExpander.getChild<Label>("DEBUG3");
            debug4 = rootExpander.getChild<Label>("DEBUG4");

            dcSlider = rootExpander.getChild<Slider>("DCSLIDER");

            tbDebugOutput = rootExpander.getChild<RichTextBox>("DEBUG_OUTPUT");

            lblOverrun = rootExpander.getChild<Label>("OVERRUN");

            // The panel gets the control's height minus 120; OnPageChanged repeats this whenever
            // this page is shown, as ActualHeight may have changed meanwhile.
            rootExpander.getChild<Grid>("PANEL").Height = this.ActualHeight - 120;

            DriveIlluminationDevice.getInstance().StatusDataAvailable += OnStatusDataAvailable;
            DriveIlluminationDevice.getInstance().ConnectionStateChanged += OnConnectionStateChanged;

            //Ereignisbehandlung für Seitenanzeige
            pageSwitch.PageChanged += OnPageChanged;
        }

        private void OnPageChanged(object sender, PageSwitchEventArgs e)
        {
            if (e.page == this)
            {
                rootExpander.getChild<Grid>("PANEL").Height = this.ActualHeight - 120;
            }
        }

        //Direktsteuerung

        private void DcSet_Click(object sender, RoutedEventArgs e)
        {
            // Sends the slider value, truncated to int, with ledid 255, the same id the All ON
            // (255) and All OFF (0) buttons use.
            DirectLEDControlMessage request = new DirectLEDControlMessage();
            request.ledid = 255;
            request.ledvalue = (int)(dcSlider.Value);

            DriveIlluminationDevice.getInstance().sendMessageAndReceive(DirectLEDControlMessage.SETLEDDIRECTSTATUS, request.getBuffer());

            // Marks direct control as active; in this code only DcExit_Click sets it back to
            // false.
            DeviceInterface.directControlEnabled = true;
        }

        private void DcAllON_Click(object sender, RoutedEventArgs e)
        {
            DirectLEDControlMessage request = new DirectLEDControlMessage();
            request.ledid = 255;
            request.ledvalue = 255;

            DriveIlluminationDevice.getInstance().sendMessageAndReceive(DirectLEDControlMessage.SETLEDDIRECTSTATUS, request.getBuffer());

            DeviceInterface.directControlEnabled = true;
        }

        private void DcAllOFF_Click(object sender, RoutedEventArgs e)
        {
            DirectLEDControlMessage request = new DirectLEDControlMessage();
            request.ledid = 255;
            request.ledvalue = 0;

            DriveIlluminationDevice.getInstance().sendMessageAndReceive(DirectLEDControlMessage.SETLEDDIRECTSTATUS, request.getBuffer());

            DeviceInterface.directControlEnabled = true;
        }

        private void DcSequence_Click(object sender, RoutedEventArgs e)
        {
            // Cleared so a loop can run again after an earlier exit.
            exit = false;
            Thread thread = new Thread(() =>
                {
                    DirectLEDControlMessage request = new DirectLEDControlMessage();
                    int i = 0;
                    // One pass: ledid 255 to 0, wait 200 ms, then ledid i to 255, wait 500 ms, so
                    // a pass takes about 700 ms plus two round trips and i walks 0 to 11, about
                    // 8.4 s per full cycle. exit is checked only here, so stopping can take up to
                    // one pass.
                    while (!exit)
                    {
                        request.ledid = 255;
                        request.ledvalue = 0;

                        DriveIlluminationDevice.getInstance().sendMessageAndReceive(DirectLEDControlMessage.SETLEDDIRECTSTATUS, request.getBuffer());

                        Thread.Sleep(200);

                        request.ledid = i;
                        request.ledvalue = 255;

                        DriveIlluminationDevice.getInstance().sendMessageAndReceive(DirectLEDControlMessage.SETLEDDIRECTSTATUS, request.getBuffer());

                        Thread.Sleep(500);

                        i++;

                        if (i >= 12) i = 0;
                    }
                    // After the loop ends, ledid 254 with value 0 is sent.
                    request.ledid = 254;
                    request.ledvalue = 0;

                    DriveIlluminationDevice.getInstance().sendMessageAndReceive(DirectLEDControlMessage.SETLEDDIRECTSTATUS, request.getBuffer());
                });
            thread.Start();
            // Set right after starting the thread, without waiting for its first message.
            DeviceInterface.directControlEnabled = true;
        }

        private void DcBlink_Click(object sender, RoutedEventArgs e)
        {
            exit = false;
            Thread thread = new Thread(() =>
                {
                    DirectLEDControlMessage request = new DirectLEDControlMessage();
                    // Alternates ledid 255 between 0 and 255, 800 ms each, a period of about 1.6
                    // s; like the sequence it sees exit only at the top of a pass, so stopping can
                    // lag by up to 1.6 s.
                    while (!exit)
                    {
                        request.ledid = 255;
                        request.ledvalue = 0;

                        DriveIlluminationDevice.getInstance().sendMessageAndReceive(DirectLEDControlMessage.SETLEDDIRECTSTATUS, request.getBuffer());

                        Thread.Sleep(800);

                        request.ledid = 255;
                        request.ledvalue = 255;

                        DriveIlluminationDevice.getInstance().sendMessageAndReceive(DirectLEDControlMessage.SETLEDDIRECTSTATUS, request.getBuffer());

                        Thread.Sleep(800);

                    }
                    request.ledid = 254;
                    request.ledvalue = 0;

                    DriveIlluminationDevice.getInstance().sendMessageAndReceive(DirectLEDControlMessage.SETLEDDIRECTSTATUS, request.getBuffer());
                });
            thread.Start();
            DeviceInterface.directControlEnabled = true;
        }

        private void DcExit_Click(object sender, RoutedEventArgs e)
        {
            //Direktsteuerung ausschalten
            exit = true;
            // A running loop thread also sends its own ledid 254 when it notices exit, so the
            // device can receive this request twice.
            DirectLEDControlMessage request = new DirectLEDControlMessage();
            request.ledid = 254;

            DriveIlluminationDevice.getInstance().sendMessageAndReceive(DirectLEDControlMessage.SETLEDDIRECTSTATUS, request.getBuffer());

            DeviceInterface.directControlEnabled = false;
        }

        //Debugausgabe

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Empties the view only; text already taken from DeviceInterface.debugOutput does not
            // come back.
            tbDebugOutput.Document.Blocks.Clear();
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copies the whole document as plain text, from its start to its end.
            Clipboard.SetText(new TextRange(tbDebugOutput.Document.ContentStart, tbDebugOutput.Document.ContentEnd).Text);
        }

        //Service Seiten

        //Spannungskalibrierung
        private void voltageCalibration_Click(object sender, RoutedEventArgs e)
        {
            // A new ServicePage is built on each click and handed to pageSwitch.
            ServicePage page = new ServicePage();
            pageSwitch.switchTo(page);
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
                    // The performance value is shown with an " hz" suffix.
                    performance.Content = status.performance.ToString() + " hz";
                    debug1.Content = status.debug1;
                    debug2.Content = status.debug2;
                    debug3.Content = status.debug3;
                    debug4.Content = status.debug4;
                }

                //Debugausgabe
                if (DeviceInterface.debugOutput != "")
                {
                    // DeviceInterface.debugOutput works as a buffer: its text is appended once and
                    // then emptied, so each chunk appears only once; the overrun label updates
                    // only when new text arrived.
                    tbDebugOutput.AppendText(DeviceInterface.debugOutput);
                    DeviceInterface.debugOutput = "";
                    tbDebugOutput.ScrollToEnd();
                    lblOverrun.Content = DeviceInterface.debugOutputBufferUnderrun;
                }
            }));

        }

        private void OnConnectionStateChanged(object sender, EventArgs e)
        {
            //Direktausgabe stoppen falls die Verbindung abbricht
            if (!DriveIlluminationDevice.getInstance().connected())
            {
                // Only a lost connection matters here: exit ends a running loop at its next check,
                // and that thread then sends its closing ledid 254 message.
                exit = true;
            }
        }
    }
}
