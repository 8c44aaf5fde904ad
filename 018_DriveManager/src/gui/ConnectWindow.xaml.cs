/*
 * Shows a progress dialog while a device connection runs, driven by entries in the launcher's data
 * dictionary. The constructor merges the resource dictionary, keeps the scale in Tag and makes the
 * launcher's main window its owner. ShowConnectDialog resets text and progress, picks an icon for
 * the connection type and shows the window. Each LauncherDataChanged event copies step text, step
 * count and current step into the label and progress control, and hides the window once the step
 * reaches the count.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DriveManager.gui.content;
using FenroNor.component;
using FenroNor.util;
using Microsoft.Win32;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Launcher;

namespace DriveManager.gui
{
    public partial class ConnectWindow : Window
    {
        /// <summary>
        /// Supplies the data dictionary read on every data change and the main window that becomes
        /// this window's owner.
        /// </summary>
        private DriveContentControl launcher;

        public ConnectWindow(DriveContentControl launcher, ResourceDictionary dict, double scale)
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(dict);
            this.launcher = launcher;

            // Tag carries the scale until the first activation, where OnActivated applies it and
            // clears it.
            this.Tag = scale;
            connectText.Content = FindResource("CONNECT_TEXT");
            // Progress starts at 0 of 1; a connectwindow_stepcount entry later replaces the
            // maximum.
            progress.Minimum = 0;
            progress.Maximum = 1;
            progress.Value = 0;

            launcher.LauncherDataChanged += new EventHandler(OnLauncherDataChanged);
            Owner = launcher.getMainWindow();
        }

        public void ShowConnectDialog(String deviceType)
        {
            connectText.Content = FindResource("CONNECT_TEXT");
            progress.Minimum = 0;
            progress.Maximum = 1;
            progress.Value = 0;

            // USB is the fallback: any deviceType other than the four listed strings, null
            // included, keeps this image.
            String image = "connection_usb";
            if (deviceType == "BTLE")
            {
                image = "connection_bluetooth_le";
            }
            else if (deviceType == "BT")
            {
                image = "connection_bluetooth";
            }
            else if (deviceType == "TCP")
            {
                image = "connection_wifi";
            }
            else if (deviceType == "TRANSPORTSERVER")
            {
                image = "connection_transportserver";
            }
            this.deviceType.Source = (ImageSource) FindResource(image);

            launcher.LauncherDataChanged += new EventHandler(OnLauncherDataChanged);

            // Calling the handler directly picks up data already present; its update is queued on
            // the dispatcher ahead of the show action below, so the window appears with the
            // current text and progress.
            OnLauncherDataChanged(this, EventArgs.Empty);
            Dispatcher.BeginInvoke(new Action(() =>
                {
                    InvalidateVisual();
                    Show();
                }));
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnActivated(object sender, EventArgs e)
        {
            if (this.Tag != null)
            {
                //scale
                try
                {
                    double dScale = (double) this.Tag;
                    ScaleTransform scale = new ScaleTransform(dScale, dScale, 0, 0);
                    windowGrid.RenderTransform = scale;
                    this.Width = this.ActualWidth * dScale;
                    this.Height = this.ActualHeight * dScale;
                    this.UpdateLayout();
                }
                catch (Exception)
                {
                }
                this.Tag = null;
            }
            // Horizontally centred over the owner; vertically the free space is divided by 1.7, so
            // an owner 600 high and a window 260 high put the top 200 below the owner's top
            // instead of a centred 170.
            Point scaling = UITool.getDisplayScaling(this.Owner);
            Point offset = this.Owner.PointToScreen(new Point(0,0));
            this.Left = offset.X / scaling.X + (this.Owner.ActualWidth - this.ActualWidth) / 2;
            this.Top = offset.Y / scaling.Y + (this.Owner.ActualHeight - this.ActualHeight) / 1.7;
        }

        private void OnDeactivated(object sender, EventArgs e)
        {
            // Queued on the dispatcher so the owner is brought into view and focused after this
            // event returns.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Owner.BringIntoView();
                this.Owner.Focus();
            }));
        }

        private void OnLauncherDataChanged(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    if (launcher.getData().ContainsKey("connectwindow_steptext"))
                    {
                        String text = launcher.getData()["connectwindow_steptext"];
                        connectText.Content = text;
                    }
                    // Step count is applied before the step so the completion check below compares
                    // against the new maximum; a count Convert.ToInt32 cannot parse leaves the
                    // previous maximum.
                    if (launcher.getData().ContainsKey("connectwindow_stepcount"))
                    {
                        String count = launcher.getData()["connectwindow_stepcount"];
                        try
                        {
                            progress.Maximum = Convert.ToInt32(count);
                        }
                        catch { }
                    }
                    if (launcher.getData().ContainsKey("connectwindow_step"))
                    {
                        String step = launcher.getData()["connectwindow_step"];
                        try
                        {
                            progress.Value = Convert.ToInt32(step);
                        }
                        catch { }
                        // With stepcount "4" and step "4" the window hides and resets to 0 and the
                        // default text, ready for the next ShowConnectDialog.
                        if (progress.Value == progress.Maximum)
                        {
                            Hide();
                            progress.Value = 0;
                            connectText.Content = FindResource("CONNECT_TEXT");
                        }
                    }
                }
                catch { }
            }));
        }
    }
}
