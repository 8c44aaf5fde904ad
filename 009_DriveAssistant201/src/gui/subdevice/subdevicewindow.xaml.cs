/*
 * Window that scans a daisy chain of sub-devices behind the connected device and lists each one
 * that answers. A background thread sends a version request to daisy ids 1, 2, 3 and so on until
 * replies stop. It posts every UI change through the dispatcher. Clicking a listed item stores its
 * id with the launcher, requests a reconnect, and closes both the device and the window. The scan
 * runs once when the window loads and again on each Start search click.
 */
using System.Windows;
using System.Linq;

using Launcher.Communication;

using DriveAssistant_2_0_1.util;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using FenroNor.util;

namespace DriveAssistant_2_0_1.gui.subdevice
{
    /// <summary>
    /// Interaction logic for SubDeviceWindow.xaml
    /// </summary>
    public partial class SubDeviceWindow : Window
    {
        public SubDeviceWindow()
        {
            InitializeComponent();

            NoBorderWindowResizeHandler ResizeHandler = new NoBorderWindowResizeHandler(this, header, null);
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, System.EventArgs e)
        {
            // The window is centred on the owner in WPF units, then moved 50 units lower.
            if (Owner != null)
            {
                Point scaling = UITool.getDisplayScaling(Owner);
                Point ownerPoint = Owner.PointToScreen(new Point(0, 0));

                Left = ownerPoint.X / scaling.X + Owner.ActualWidth / 2 - this.ActualWidth / 2;
                Top = ownerPoint.Y / scaling.Y + Owner.ActualHeight / 2 - this.ActualHeight / 2;
                Top += 50;
            }

            // The scan runs off the UI thread, because each request can wait for the device
            // timeout.
            System.Threading.Thread thread = new System.Threading.Thread(discoveryThread);
            thread.Start();

        }

        void discoveryThread()
        {
            // Status updates stay off for the whole scan and are switched back on only after the
            // loop ends.
            DeviceInterface.statusupdate_enabled = false;
            // Clearing the list is queued before any item is added, so new results always land in
            // an empty list.
            Dispatcher.BeginInvoke(
                        new System.Action(() =>
                        {
                            devicelist.Children.Clear();
                            startSearch.IsEnabled = false;
                        })
                        );
            System.Threading.Thread.Sleep(150);
       
            // The current timeout is saved so it can be restored after the scan, which uses 400
            // for each request.
            int timeout = DriveAssistantDevice.getInstance().getTimeout();
            DriveAssistantDevice.getInstance().setTimeout(400);
            int daisyid = 1;
            // The first id gets three attempts, because each failure decrements the counter and it
            // breaks at 0. After each success the counter resets to 2, so every later id gets two
            // attempts. The scan therefore ends at the first id that fails all its attempts.
            int retry_counter = 3;
            while (true)
            {
                try
                {
                    DaisyChainMessage daisychainout = new DaisyChainMessage();
                    daisychainout.daisyid = daisyid;
                    daisychainout.messageid = VersionMessage.GETVERSION;
                    // The request is a version query with no payload, wrapped in a daisy-chain
                    // message addressed to the current id.
                    daisychainout.messagedatasize = 0;

                    Message reply = DriveAssistantDevice.getInstance().sendMessageAndReceive(DaisyChainMessage.DAISYCHAINMESSAGE, 
                        daisychainout.getBuffer(), false, false);

                    if (reply != null)
                    {
                        if (reply.messageID == DaisyChainMessage.DAISYCHAINMESSAGE)
                        {
                            DaisyChainMessage daisychainin = new DaisyChainMessage();
                            daisychainin.fromBuffer(reply.data, 0);

                            // The first four bytes of the reply data are skipped, and the rest is
                            // parsed as the version message.
                            byte[] versiondata = reply.data.Skip(4).ToArray<byte>();
                            VersionMessage vm = new VersionMessage(versiondata);

                            Dispatcher.BeginInvoke(
                                new System.Action(() =>
                                {
                                    gui.subdevice.SubDeviceItem devitem = new gui.subdevice.SubDeviceItem();
                                    devitem.deviceType.Content = VersionHelper.getDeviceNameString(vm);
                                    devitem.deviceSerial.Content = VersionHelper.getDeviceSerialStringDisplay(vm);
                                    devitem.deviceSoftware.Content = VersionHelper.getSoftwareVersionString(vm);
                                    // Items are added in id order starting from an empty list, so
                                    // this 1-based position equals the daisy id that answered.
                                    devitem.Tag = (devicelist.Children.Count+1);
                                    devitem.MouseDown += OnConnectSubdevice;
                                    devicelist.Children.Add(devitem);
                                })
                                );

                            daisyid++;
                            retry_counter = 2;
                        }
                        else
                            throw new System.Exception("Invalid message reply");
                    }
                    else
                        throw new System.Exception("No reply");
                }
                catch
                {
                    // Any exception counts as one failed attempt for the current id. That includes
                    // no reply, a reply with the wrong message id, or a failure while parsing.
                    retry_counter--;
                    if (retry_counter == 0)
                        break;
                    System.Threading.Thread.Sleep(150);
                    // The input queue is cleared before retrying, so leftover bytes from the
                    // failed attempt are not read as the next reply.
                    DriveAssistantDevice.getInstance().clearInputQueue();
                }
            }
            Dispatcher.BeginInvoke(
                        new System.Action(() =>
                        {
                            seachLabel.Visibility = System.Windows.Visibility.Hidden;
                            startSearch.IsEnabled = true;
                        })
                        );
            // The saved timeout is restored only after the loop has finished.
            DriveAssistantDevice.getInstance().setTimeout(timeout);
            DeviceInterface.statusupdate_enabled = true;
        }


        void OnConnectSubdevice(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The Tag set when the item was created holds the daisy id.
            int daisyid = (int)((SubDeviceItem)sender).Tag;
            DeviceInterface.launcher.setData("connect_daisychain", daisyid.ToString());
            DeviceInterface.launcher.setData("reconnect", "true");
            // The launcher data is written before the device is closed and the window shuts.
            DriveAssistantDevice.getInstance().close();
            Close();
        }

        void OnOKClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void startSearch_Click(object sender, RoutedEventArgs e)
        {
            // This runs the same scan as on load, which clears the current list first.
            System.Threading.Thread thread = new System.Threading.Thread(discoveryThread);
            thread.Start();
        }
    }
}
