/*
 * Dialog that edits the connected device's name and description and writes them to the device. The
 * constructor fills both fields from the device singleton's cached info when it has any. OK trims
 * the text, sends a SET_DEVICEINFO message, and re-reads the device info when the reply echoes
 * that ID. Register first stores the untrimmed text in the singleton, then opens the registration
 * dialog. If that dialog succeeds, it runs the same OK path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using FenroNor.component;
using DriveAssistant_2_0_1.util;
using FenroNor.util;

namespace DriveAssistant_2_0_1.gui.database
{
    /// <summary>
    /// Interaktionslogik für DeviceInfoWindow.xaml
    /// </summary>
    public partial class DeviceInfoWindow : Window
    {

        public DeviceInfoWindow()
        {
            InitializeComponent();
            new NoBorderWindowResizeHandler(this, header);
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            this.Loaded += OnLoaded;
            btnRegister.Click += OnRegisterClicked;
            btnRegister.ToolTip = UITool.createTooltip(FindResource("MENU_DEVICEREGISTER").ToString(), "", "", 220);
            // A null cache leaves both text boxes at their designer defaults.
            DeviceInfoMessage deviceInfo = DriveAssistantDevice.getInstance().deviceInfo;
            if (deviceInfo != null)
            {
                deviceName.Text = deviceInfo.name;
                deviceDescription.Text = deviceInfo.description;
            }
        }

        private void OnRegisterClicked(object sender, EventArgs e)
        {
            DeviceInfoMessage deviceInfo = new DeviceInfoMessage();
            deviceInfo.name = deviceName.Text;
            deviceInfo.description = deviceDescription.Text;
            // Replaces the singleton's cached info before registration, so DeviceRegisterWindow
            // can read the entered values from it.
            DriveAssistantDevice.getInstance().deviceInfo = deviceInfo;
            DeviceRegisterWindow window = new DeviceRegisterWindow();
            window.Owner = this.Owner;
            if (window.ShowDialog().Value)
            {
                // Successful registration also writes the values to the device and closes this
                // window.
                this.OnOKClick(sender, new EventArgs());
            }
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            if (Owner != null)
            {
                Point database = UITool.getDisplayScaling(Owner);
                Point p = Owner.PointToScreen(new Point(0, 0));
                Left = p.X / database.X + (Owner.ActualWidth / 2) - (this.ActualWidth / 2);
                Top = p.Y / database.Y + (Owner.ActualHeight / 2) - (this.ActualHeight / 2);
                // Same centring on the owner as in the export dialog, shifted 50 units down.
                Top += 50;
            }
        }

        private void OnOKClick(object sender, EventArgs e)
        {
            try
            {
                DeviceInfoMessage message = new DeviceInfoMessage();
                message.name = deviceName.Text.Trim();
                message.description = deviceDescription.Text.Trim();

                Launcher.Communication.Message m = DriveAssistantDevice.getInstance().sendMessageAndReceive(DeviceInfoMessage.SET_DEVICEINFO, message.getBuffer(), true, true);
                // Only a reply carrying the same message ID counts as confirmation; any other
                // reply, or none, skips the refresh.
                if (m != null && m.messageID == DeviceInfoMessage.SET_DEVICEINFO)
                {
                    DriveAssistantDevice.getInstance().readDeviceInfo();
                }
            }
            catch
            {
                
            }
            // Runs after the catch, so the window closes even when sending fails, and no error is
            // shown.
            this.Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
