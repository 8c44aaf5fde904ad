/*
 * A user control that reads a Bluetooth module's version, name and PIN through the device and lets
 * the user send a new name or PIN. When the control is built, a worker thread sends three queries
 * in turn through sendBTCommand, strips the reply prefixes it knows, and passes the results to the
 * UI thread, which fills the text boxes. Each button click starts its own worker thread running
 * sendCommand, which sends one command and shows the reply in lblAction. The worker threads touch
 * controls only through Dispatcher.BeginInvoke, because each device call waits for its response.
 */
using DriveAssistant_1_3_0.communication;
using DriveAssistant_1_3_0.communication.messages;
using DriveAssistant_1_3_0.component;
using DriveAssistant_1_3_0.pages;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DriveAssistant_1_3_0
{
    public partial class BluetoothEasy : UserControl
    {
        private PageSwitchInterface pageSwitch;
        /// <summary>
        /// Maps exact module replies, after NUL characters are trimmed from both ends, to status
        /// texts; any reply not listed is shown as received.
        /// </summary>
        private Dictionary<String, String> replyStrings = new Dictionary<string, string>();
        /// <summary>
        /// Baud rate put into every command message; nothing in this control changes it.
        /// </summary>
        private int baudrate = 115200;

        public BluetoothEasy(PageSwitchInterface pageSwitch)
        {
            this.pageSwitch = pageSwitch;
            InitializeComponent();

            this.Resources.MergedDictionaries.Add(WingstabiInterface.dict);

            replyStrings["OKsetPIN"] = "Pincode gespeichert";
            replyStrings["OKsetname"] = "Name gespeichert";
            replyStrings["OK115200"] = "Baudrate gespeichert";
            this.lblAction.Content = "";

            pageSwitch.PageChanged += onPageChanged;
            // The boxes stay disabled until the background queries finish, so the user cannot edit
            // or send a value before the current one is known.
            this.tbName.IsEnabled = false;
            this.tbPincode.IsEnabled = false;
            // The queries run on a separate thread because each one waits for the device's reply
            // and would otherwise block the UI thread inside the constructor.
            System.Threading.Thread workerThread = new System.Threading.Thread(new System.Threading.ThreadStart(sendInformationRequest));
            workerThread.Start();
        }

        public void onPageChanged(object sender, PageSwitchEventArgs args)
        {
        }

        private void sendInformationRequest()
        {
            showInfo("Sende Versionsabfrage");
            // sendBTCommand returns "" when no response arrives, so the prefix checks below see an
            // empty string and the value stays blank.
            String version = sendBTCommand("AT+VERR?").Trim();
            if (version.StartsWith("+"))
            {
                version = version.Substring(1);
            }
            showInfo("Sende Namensabfrage");
            String name = sendBTCommand("AT+NAME?").Trim();
            // Either reply format yields the bare name: "+NAME:abc" and "OK+NAME:abc" both become
            // "abc".
            if (name.StartsWith("+NAME:"))
            {
                name = name.Substring("+NAME:".Length);
            }
            if (name.StartsWith("OK+NAME:"))
            {
                name = name.Substring("OK+NAME:".Length);
            }

            showInfo("Sende Pinabfrage");
            String pin = sendBTCommand("AT+PASS?").Trim();
            if (pin.StartsWith("OK+Get:"))
            {
                pin = pin.Substring("OK+Get:".Length);
            }

            // Clears the status label once all three queries are done.
            showInfo("");
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // An empty result leaves the box's current text unchanged instead of blanking it.
                if (name != "")
                {
                    tbName.Text = name;
                }
                if (pin != "")
                {
                    tbPincode.Text = pin;
                }
                // The boxes are enabled even when a query got no answer.
                tbName.IsEnabled = true;
                tbPincode.IsEnabled = true;
                lblVersion.Content = version;
            }));
        }

        private void btnSendName_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Threading.Thread workerThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(sendCommand));
            // The text box is read here on the UI thread, and the worker receives only the
            // finished string, so a name "abc" is sent as "AT+NAMEabc".
            workerThread.Start("AT+NAME" + tbName.Text);
        }

        private void btnSendPincode_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Threading.Thread workerThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(sendCommand));
            workerThread.Start("AT+PIN" + tbPincode.Text);
        }

        /// <summary>
        /// Packs the command and baud rate into a BluetoothCommandMessage and sends it
        /// synchronously through the device singleton. Returns the reply with NUL characters
        /// trimmed from both ends, or "" when the device returns null.
        /// </summary>
        private String sendBTCommand(String command)
        {
            String reply = "";

            BluetoothCommandMessage bluetoothCommand = new BluetoothCommandMessage();
            bluetoothCommand.baudrate = baudrate;
            bluetoothCommand.command = command;
            Message response = DriveAssistantDevice.getInstance().sendMessageAndReceive(BluetoothCommandMessage.BLUETOOTH_COMMAND, bluetoothCommand.getBuffer());
            if (response != null)
            {
                BluetoothCommandResponse btResponse = new BluetoothCommandResponse(response.data);
                reply = btResponse.reply.Trim('\0');
            }
            return reply;
        }

        private void sendCommand(object cmd)
        {
            String command = cmd.ToString();
            // The status update is posted without waiting for it, so the send below starts at
            // once. A name or PIN command shows a short label instead of its raw text.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                String infoCommand = "'" + command + "'";
                if (command.StartsWith("AT+NAME"))
                {
                    infoCommand = "Modulname";
                }
                if (command.StartsWith("AT+PIN"))
                {
                    infoCommand = "Pincode"; ;
                }
                lblAction.Content = "Sende " + infoCommand;
            }));

            // The send is repeated inline rather than through sendBTCommand so that a null
            // response ("Keine Antwort!") can be told apart from an empty reply ("Antwort: ").
            BluetoothCommandMessage bluetoothCommand = new BluetoothCommandMessage();
            bluetoothCommand.baudrate = baudrate;
            bluetoothCommand.command = command;
            Message response = DriveAssistantDevice.getInstance().sendMessageAndReceive(BluetoothCommandMessage.BLUETOOTH_COMMAND, bluetoothCommand.getBuffer());
            if (response != null)
            {
                BluetoothCommandResponse btResponse = new BluetoothCommandResponse(response.data);

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Trimming and lookup happen on the UI thread; a reply not found in
                    // replyStrings is shown verbatim.
                    String r = btResponse.reply.Trim('\0');
                    if (replyStrings.ContainsKey(r))
                    {
                        r = replyStrings[r];
                    }
                    lblAction.Content = "Antwort: " + r;
                }));
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    lblAction.Content = "Keine Antwort!";
                }));
            }
        }

        /// <summary>
        /// Lets worker threads set the status label by posting the change to the UI thread.
        /// </summary>
        private void showInfo(String info)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                lblAction.Content = info;
            }));
        }
    }
}
