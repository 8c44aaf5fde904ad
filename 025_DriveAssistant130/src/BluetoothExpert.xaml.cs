/*
 * A user control for sending commands to a Bluetooth module through the device. Each button starts
 * a worker thread: a fixed baud-rate command, name or PIN from the text boxes, a free-form
 * command, or a query of version, name and PIN. sendCommand and sendInformationRequest both go
 * through sendBTCommand, which blocks until the device answers. Status and results reach the UI
 * only through Dispatcher.BeginInvoke. Unlike the simpler variant, nothing is queried when the
 * control is built.
 */
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using FenroNor.component;
using DriveAssistant_2_0_1.pages;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DriveAssistant_2_0_1
{
    public partial class BluetoothExpert : UserControl
    {
        private PageSwitchInterface pageSwitch;
        private Dictionary<String, String> replyStrings = new Dictionary<string, string>();
        /// <summary>
        /// Baud rate passed to every sendBTCommand call; nothing here changes it.
        /// </summary>
        private int baudrate = 115200;

        public BluetoothExpert(PageSwitchInterface pageSwitch)
        {
            this.pageSwitch = pageSwitch;
            InitializeComponent();

            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);

            replyStrings["OKsetPIN"] = "Pincode gespeichert";
            replyStrings["OKsetname"] = "Name gespeichert";
            replyStrings["OK115200"] = "Baudrate gespeichert";
            this.lblAction.Content = "";
        }

        private void btnSendBaudrate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Threading.Thread workerThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(sendCommand));
            // Sends a fixed command; sendCommand labels any command starting with AT+BAUD as
            // "Baudrate" in the status.
            workerThread.Start("AT+BAUD8");
        }

        private void btnSendName_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Threading.Thread workerThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(sendCommand));
            workerThread.Start("AT+NAME" + tbName.Text);
        }

        private void btnSendPincode_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Threading.Thread workerThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(sendCommand));
            workerThread.Start("AT+PIN" + tbPincode.Text);
        }

        private void btnSendCommand_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Threading.Thread workerThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(sendCommand));
            // The free-form command is sent as typed, with "\n" appended when the box is checked.
            // IsChecked is a nullable bool, so the indeterminate state counts as unchecked.
            workerThread.Start(tbCommand.Text + (cbCommandEnter.IsChecked == true ? "\n" : ""));
        }

        private void btnGetVersion_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Threading.Thread workerThread = new System.Threading.Thread(new System.Threading.ThreadStart(sendInformationRequest));
            workerThread.Start();
        }

        private void sendCommand(object cmd)
        {
            // The prefix checks run in order and each match overwrites the label; any other
            // command is shown in quotes, for example 'AT'.
            String cmdStr = cmd.ToString();
            String infoCommand = "'" + cmdStr + "'";
            if (cmdStr.StartsWith("AT+BAUD"))
            {
                infoCommand = "Baudrate";
            }
            if (cmdStr.StartsWith("AT+NAME"))
            {
                infoCommand = "Modulname";
            }
            if (cmdStr.StartsWith("AT+PIN"))
            {
                infoCommand = "Pincode"; ;
            }
            if (cmdStr.StartsWith("AT+VER?"))
            {
                infoCommand = "Versionsabfrage"; ;
            }

            showInfo("Sende " + infoCommand);
            // Blocks this worker thread until the device answers; the showInfo calls before and
            // after are only posted to the UI thread.
            String reply = sendBTCommand(baudrate, cmdStr);
            if (replyStrings.ContainsKey(reply))
            {
                reply = replyStrings[reply];
            }
            // sendBTCommand returns "" both when no response arrives and when the reply held only
            // NUL characters, so both cases show "Keine Antwort!".
            if (reply != "")
            {
                showInfo("Antwort: " + reply);
            }
            else
            {
                showInfo("Keine Antwort!");
            }
        }

        /// <summary>
        /// Runs the three queries one after another on the worker thread, stripping known prefixes
        /// from each reply before showing all three together.
        /// </summary>
        private void sendInformationRequest()
        {
            showInfo("Sende Versionsabfrage");
            String version = sendBTCommand(baudrate, "AT+VERR?").Trim();
            if (version.StartsWith("+"))
            {
                version = version.Substring(1);
            }
            showInfo("Sende Namensabfrage");
            String name = sendBTCommand(baudrate, "AT+NAME?").Trim();
            // Either format yields the bare name: "+NAME:abc" and "OK+NAME:abc" both become "abc".
            if (name.StartsWith("+NAME:"))
            {
                name = name.Substring("+NAME:".Length);
            }
            if (name.StartsWith("OK+NAME:"))
            {
                name = name.Substring("OK+NAME:".Length);
            }
            showInfo("Sende Pinabfrage");
            String pin = sendBTCommand(baudrate, "AT+PASS?").Trim();
            if (pin.StartsWith("OK+PASS:"))
            {
                pin = pin.Substring("OK+PASS:".Length);
            }

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Shows all three values in one multi-line box; a query without an answer leaves
                // an empty value after its label.
                tbVersion.Text = "Version: " + version + "\nName: " + name + "\nPin: " + pin;
            }));
        }

        /// <summary>
        /// The int field passed as baudrate widens to long implicitly. Returns the reply with NUL
        /// characters trimmed from both ends, or "" when the device returns null.
        /// </summary>
        private String sendBTCommand(long baudrate, String command)
        {
            String reply = "";

            BluetoothCommandMessage bluetoothCommand = new BluetoothCommandMessage();
            bluetoothCommand.baudrate = baudrate;
            bluetoothCommand.command = command;
            Launcher.Communication.Message response = DriveAssistantDevice.getInstance().sendMessageAndReceive(BluetoothCommandMessage.BLUETOOTH_COMMAND, bluetoothCommand.getBuffer());
            if (response != null)
            {
                BluetoothCommandResponse btResponse = new BluetoothCommandResponse(response.data);
                reply = btResponse.reply.Trim('\0');
            }
            return reply;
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
