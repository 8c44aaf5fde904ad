/*
 * A WPF dialog that registers the connected DriveAssistant device with a database account. The
 * constructor shows the device name and serial from the device singleton and fills in the account
 * kept in the registry. On OK, the account and device data are posted as a form to a registration
 * endpoint, and the reply's last line is turned into a success or error toast. The account is then
 * written back to the registry, with the password encrypted, whatever the outcome.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using FenroNor.component;
using DriveAssistant_2_0_1.util;
using System.Net;
using System.Collections.Specialized;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using FenroNor.util;

namespace DriveAssistant_2_0_1.gui.database
{
    /// <summary>
    /// Interaktionslogik für DeviceRegisterWindow.xaml
    /// </summary>
    public partial class DeviceRegisterWindow : Window
    {

        public DeviceRegisterWindow()
        {
            InitializeComponent();
            new NoBorderWindowResizeHandler(this, header);
            // Merging the shared dictionary lets FindResource in this window resolve the keys it
            // holds.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            this.Loaded += OnLoaded;
            
            DeviceInfoMessage message = DriveAssistantDevice.getInstance().deviceInfo;
            if (message != null)
            {
                deviceName.Content = message.name;
            }
            VersionMessage version = DriveAssistantDevice.getInstance().versionInfo;
            if (version != null)
            {
                serial.Content = VersionHelper.getDeviceSerialStringDisplay(version);
            }
            
            // Load database account from registry
            username.Text = DeviceInterface.regkey.GetValue("Username", "").ToString();
            // The password is kept encrypted for this Windows user; one stored as text before is read as it is.
            Object storedPassword = DeviceInterface.regkey.GetValue("Password", "");
            // A byte array is taken to be a DPAPI blob for the current Windows user and is
            // decrypted as UTF-8 text. Any other stored value is used through ToString. The ""
            // default leaves the box empty.
            password.Password = storedPassword is Byte[] encrypted ? Encoding.UTF8.GetString(ProtectedData.Unprotect(encrypted, null, DataProtectionScope.CurrentUser)) : storedPassword.ToString();
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            if (Owner != null)
            {
                Point database = UITool.getDisplayScaling(Owner);
                Point p = Owner.PointToScreen(new Point(0, 0));
                // PointToScreen returns device pixels, so it is divided by the display scaling to
                // get WPF units. Example: owner at screen x 300 with scaling 1.5 gives 200; owner
                // width 800 and dialog width 400 give Left = 200 + 400 − 200 = 400.
                Left = p.X / database.X + (Owner.ActualWidth / 2) - (this.ActualWidth / 2);
                Top = p.Y / database.Y + (Owner.ActualHeight / 2) - (this.ActualHeight / 2);
                // After centring, the dialog is moved 50 units down from the owner's middle.
                Top += 50;
            }
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            // Write account to registry
            DriveAssistant_2_0_1.communication.messages.DeviceInfoMessage deviceInfo = DriveAssistantDevice.getInstance().deviceInfo;
            DriveAssistant_2_0_1.communication.messages.VersionMessage version = DriveAssistantDevice.getInstance().versionInfo;
            // Without both device and version info, no upload is tried and only the account is
            // saved below.
            if (deviceInfo != null && version != null)
            {
                try
                {
                    using (var client = new System.Net.WebClient())
                    {
                        // Read DeviceInfo.txt
                        ConfigurationDatabase.writeDeviceInfo(deviceInfo.name, deviceInfo.description, username.Text);
                        // The device_info field carries the raw text of DeviceInfo.txt from the
                        // device database directory, read after writeDeviceInfo has run.
                        String message = File.ReadAllText(System.IO.Path.Combine(ConfigurationDatabase.getDeviceDatabaseDirectory(), "DeviceInfo.txt"), Encoding.UTF8);
                    
                        var values = new NameValueCollection();
                        values["username"] = username.Text;
                        values["password"] = password.Password;
                        values["device_type"] = "DriveAssistant";
                        values["device_serial"] = VersionHelper.getDeviceSerialString(version);
                        values["device_info"] = message;

                        // The endpoint is the trimmed text of DatabaseSync.url in the app
                        // directory with "register.php" appended directly, so that text has to end
                        // with a path separator. UploadValues sends the fields as a form POST.
                        var response = client.UploadValues(File.ReadAllText(System.IO.Path.Combine(DeviceInterface.launcher.getData()["app_dir"], "DatabaseSync.url")).Trim() + "register.php", values);

                        var responseString = Encoding.UTF8.GetString(response);

                        // A reply counts as valid only if it starts with this exact LF-terminated
                        // header. Its ending then picks the message. A valid reply with an unknown
                        // ending keeps the generic error key.
                        if (responseString.StartsWith("Device Registration\n"))
                        {
                            bool error = true;
                            String resKey = "DEVICEREGISTER_ERROR";
                            if (responseString.EndsWith("result: error, login failed\n"))
                            {
                                resKey = "DEVICEREGISTER_ERROR_LOGIN";
                            }
                            else if (responseString.EndsWith("result: error, device already registered\n"))
                            {
                                resKey = "DEVICEREGISTER_ERROR_ALREADYREGISTERED";
                            }
                            else if (responseString.EndsWith("result: ok\n"))
                            {
                                resKey = "DEVICEREGISTER_SUCCESS";
                                error = false;
                            }
                            // The toast is parented to the window that contains the owner, not to
                            // this dialog, which closes right after.
                            MessageToast toast = new MessageToast((String)FindResource(resKey), Window.GetWindow(Owner), error);
                            toast.Show();
                        }
                        else
                        {
                            MessageToast toast = new MessageToast((String)FindResource("DEVICEREGISTER_ERROR_COMMUNICATION"), Window.GetWindow(Owner), true);
                            toast.Show();
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception from the file reads, the upload or decoding ends here with the
                    // generic error toast.
                    MessageToast toast = new MessageToast((String)FindResource("DEVICEREGISTER_ERROR"), Window.GetWindow(Owner), true);
                    toast.Show();
                }
            }
            // The account is saved even when registration was skipped or failed. The password is
            // stored as a byte array, which is the form the constructor decrypts.
            DeviceInterface.regkey.SetValue("Username", username.Text);
            DeviceInterface.regkey.SetValue("Password", ProtectedData.Protect(Encoding.UTF8.GetBytes(password.Password), null, DataProtectionScope.CurrentUser));
            // OK always reports true to ShowDialog, even when registration failed.
            this.DialogResult = true;
            this.Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false, and nothing is
            // saved.
            this.Close();
        }
    }
}
