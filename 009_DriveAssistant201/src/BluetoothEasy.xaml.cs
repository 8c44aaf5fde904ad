/*
 * Reads and changes the settings of a Bluetooth module on the device by wrapping AT command
 * strings in BluetoothCommandMessage packets and showing the replies. On load, a background thread
 * queries version, name and PIN and fills the text boxes, which stay disabled until it finishes. A
 * button repeats the same three queries into a multi-line info box. Each send button starts its
 * own thread for the blocking device call, and every UI change from those threads goes back
 * through Dispatcher.BeginInvoke to one action label, which the latest message overwrites.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System;
using System.Threading;

using DriveAssistant_2_0_1.pages;
using FenroNor.component;
using DriveAssistant_2_0_1.util;
using DriveAssistant_2_0_1.communication;
using FenroNor.component.data;
using DriveAssistant_2_0_1.communication.messages;

namespace DriveAssistant_2_0_1
{
    public partial class BluetoothEasy : UserControl
    {
        private PageSwitchInterface pageSwitch;
        private TextBox tbName;
        private TextBox tbPincode;
        private Label lblAction;
        private Label lblVersion;
		private TextBox tbCommand;
		private SwitchBox cbCommandEnter;
        private TextBox lblModuleInformation;

        /// <summary>
        /// Maps raw module replies to the German status texts shown by sendCommand: "OKsetname"
        /// becomes "Name gespeichert", and any reply not listed here is shown verbatim.
        /// </summary>
        private Dictionary<string, string> replyStrings = new Dictionary<string, string>();
        /// <summary>
        /// Baud rate packed into every command message; nothing in this control changes it.
        /// </summary>
        private int baudrate = 115200;

        public BluetoothEasy(PageSwitchInterface pageSwitch)
        {
            this.pageSwitch = pageSwitch;
            InitializeComponent();
            Resources.MergedDictionaries.Add(DeviceInterface.dict);

            replyStrings["OKsetPIN"] = "Pincode gespeichert";
            replyStrings["OKsetname"] = "Name gespeichert";
            replyStrings["OK115200"] = "Baudrate gespeichert";

            // Setup that needs the named children of rootExpander is deferred to the Loaded event.
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing makes the setup run only once, even if the control is loaded again
            // later.
            Loaded -= OnLoaded;
            tbName = rootExpander.getChild<TextBox>("NAME");
            tbPincode = rootExpander.getChild<TextBox>("PIN");
            lblAction = rootExpander.getChild<Label>("ACTION");
            lblVersion = rootExpander.getChild<Label>("VERSION");
            tbCommand = rootExpander.getChild<TextBox>("COMMAND");
            cbCommandEnter = rootExpander.getChild<SwitchBox>("SEND_ENTER");
            lblModuleInformation = rootExpander.getChild<TextBox>("MODULEINFO");
            lblAction.Content = "";
            // Name and PIN stay disabled until the background query has filled them, so typed text
            // cannot be overwritten by a late reply.
            tbName.IsEnabled = false;
            tbPincode.IsEnabled = false;
            rootExpander.Expand = false;

            // Abfrage von Name, Pin und Version
            Thread thread = new Thread(sendVersionNamePinInformationRequest);
            // The three queries run one after another on this thread because each sendBTCommand
            // waits for its reply.
            thread.Start();
        }

        /// <summary>
        /// Queries in a fixed order and strips the known reply prefixes, so "OK+NAME:DriveControl"
        /// becomes "DriveControl". A reply with no known prefix is kept as it is. An empty reply
        /// leaves the existing text box contents untouched.
        /// </summary>
        private void sendVersionNamePinInformationRequest()
        {
            // Version abfragen
            showInfo("Sende Versionsabfrage");
            string version = sendBTCommand("AT+VERR?").Trim();
            if (version.StartsWith("+")) version = version.Substring(1);
            
            // Name
            showInfo("Sende Namensabfrage");
            string name = sendBTCommand("AT+NAME?").Trim();
            if (name.StartsWith("+NAME:")) name = name.Substring("+NAME:".Length);
            if (name.StartsWith("OK+NAME:")) name = name.Substring("OK+NAME:".Length);

            // Pincode
            showInfo("Sende Pinabfrage");
            string pin = sendBTCommand("AT+PASS?").Trim();
            if (pin.StartsWith("OK+PASS:")) pin = pin.Substring("OK+PASS:".Length);
            if (pin.StartsWith("OK+Get:")) pin = pin.Substring("OK+Get:".Length);

			// Clears the action label once all three replies are in.
			showInfo("");
			
            // Anzeigen
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (name != "") tbName.Text = name;
                if (pin != "") tbPincode.Text = pin;
                // Re-enabled even when a query got no reply, so values can still be entered by
                // hand.
                tbName.IsEnabled = true;
                tbPincode.IsEnabled = true;
                lblVersion.Content = version;
            }));
        }

        /// <summary>
        /// Runs the same queries as sendVersionNamePinInformationRequest but writes every result,
        /// empty ones included, into the info box. The action label is left showing the last
        /// progress text.
        /// </summary>
        private void sendModuleInformationRequest()
        {
            // Version abfragen
            showInfo("Sende Versionsabfrage");
            string version = sendBTCommand("AT+VERR?").Trim();
            if (version.StartsWith("+")) version = version.Substring(1);

            // Name
            showInfo("Sende Namensabfrage");
            string name = sendBTCommand("AT+NAME?").Trim();
            if (name.StartsWith("+NAME:")) name = name.Substring("+NAME:".Length);
            if (name.StartsWith("OK+NAME:")) name = name.Substring("OK+NAME:".Length);

            // Pincode
            showInfo("Sende Pinabfrage");
            string pin = sendBTCommand("AT+PASS?").Trim();
            if (pin.StartsWith("OK+PASS:")) pin = pin.Substring("OK+PASS:".Length);
            if (pin.StartsWith("OK+Get:")) pin = pin.Substring("OK+Get:".Length);

            // Anzeigen
            Dispatcher.BeginInvoke(new Action(() =>
            {
                lblModuleInformation.Text = "Version: " + version + "\nName: " + name + "\nPin: " + pin;
            }));
        }

        // Bluetooth-Name senden
        private void btnSendName_Click(object sender, RoutedEventArgs e)
        {
            Thread thread = new Thread(sendCommand);
            // The name is appended with no separator: "Car1" gives "AT+NAMECar1". The text is read
            // here on the UI thread before the worker starts.
            thread.Start("AT+NAME"+tbName.Text);
        }

        // Pincode senden
        private void btnSendPincode_Click(object sender, RoutedEventArgs e)
        {
            Thread thread = new Thread(sendCommand);
            thread.Start("AT+PIN"+tbPincode.Text);
        }

        // Eigenes Kommando senden
        private void btnSendCommand_Click(object sender, RoutedEventArgs e)
        {
            Thread thread = new Thread(sendCommand);
			// Adds a newline only when the SEND_ENTER switch is checked; otherwise the text goes
			// out exactly as typed.
			thread.Start(tbCommand.Text + (cbCommandEnter.IsChecked ? "\n" : ""));
        }

        // Modul-Informationen abfragen
        private void btnGetModuleInformation_Click(object sender, RoutedEventArgs e)
        {
            // +VERR1.09._CT2000
            // +NAME:DriveControl
            // +PASS:123
            Thread thread = new Thread(sendModuleInformationRequest);
            thread.Start();
        }

        // Sendet Kommando ans Modul
        private string sendBTCommand(string command)
        {
            string result = "";

            BluetoothCommandMessage bluetoothCommandMessage = new BluetoothCommandMessage();
            bluetoothCommandMessage.baudrate = baudrate;
            bluetoothCommandMessage.command = command;

            Launcher.Communication.Message message = DriveAssistant_2_0_1.communication.DriveAssistantDevice.getInstance().sendMessageAndReceive(BluetoothCommandMessage.BLUETOOTH_COMMAND, bluetoothCommandMessage.getBuffer(), true, true);
            if (message != null)
            {
                result = new BluetoothCommandResponse(message.data).reply.Trim('\0');
            }

            return result;
        }

        // Sendet Kommando und zeigt eine Meldung
        private void sendCommand(object cmd) {
            string command = cmd.ToString();

            Dispatcher.BeginInvoke(new Action(() =>
            {
                string additional = "'" + command + "'";
                // For name and PIN commands the label shows only what is being set, not the value.
                // Any other command is shown in quotes.
                if (command.StartsWith("AT+NAME")) additional = "Modulname";
                if (command.StartsWith("AT+PIN")) additional = "Pincode";
                lblAction.Content = "Sende " + additional;
            }));

            // Kommando senden
            BluetoothCommandMessage bluetoothCommandMessage = new BluetoothCommandMessage();
            bluetoothCommandMessage.baudrate = baudrate;
            bluetoothCommandMessage.command = command;

            Launcher.Communication.Message message = DriveAssistant_2_0_1.communication.DriveAssistantDevice.getInstance().sendMessageAndReceive(BluetoothCommandMessage.BLUETOOTH_COMMAND, bluetoothCommandMessage.getBuffer(), true, true);
            if (message != null)
            {
                BluetoothCommandResponse response = new BluetoothCommandResponse(message.data);
                // Antwort anzeigen (sollte OK sein)
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // NUL characters are trimmed before the lookup, otherwise padded replies would
                    // not match the dictionary keys.
                    string reply = response.reply.Trim('\0');
                    if (replyStrings.ContainsKey(reply)) reply = replyStrings[reply];
                    lblAction.Content = "Antwort: " + reply;
                }));
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A null message shows as no reply; the label keeps this text until the next
                    // action.
                    lblAction.Content = "Keine Antwort!";
                }));
            }
        }

        // Zeigt eine Meldung an
        private void showInfo(string info)
        {
            // BeginInvoke returns at once, so worker threads never wait on the UI. Messages appear
            // in the order they were posted.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                lblAction.Content = info;
            }));
        }
    }
}
