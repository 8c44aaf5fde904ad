/*
 * Shows live device diagnostics on a debug page. After load it finds its labels and output box by
 * name under rootExpander, subscribes to the device's status event, and resizes its panel whenever
 * the page switcher shows it. Each status event queues an update onto the UI dispatcher. That
 * update copies the latest status fields into the labels and moves any pending text from the
 * shared DeviceInterface.debugOutput buffer into the output box. Buttons clear or copy that output
 * and open the remote-control and sub-device windows.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using DriveAssistant_2_0_1.util;

namespace DriveAssistant_2_0_1.pages.debug
{
    /// <summary>
    /// Interaktionslogik für DebugInformation.xaml
    /// </summary>
    public partial class DebugInformation : UserControl
    {
        private PageSwitchInterface pageSwitch;

        public DebugInformation(PageSwitchInterface pageSwitch)
        {
            InitializeComponent();
            this.pageSwitch = pageSwitch;
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private Label performance;
        private Label debug1;
        private Label debug2;
        private Label debug3;
        private Label debug4;
        private RichTextBox tbDebugOutput;
        private Label lblOverrun;

        /// <summary>
        /// Runs once, because the handler detaches itself first, so the subscriptions below are not
        /// added again if the control is loaded a second time. The named children are looked up
        /// only here, so the status and button handlers depend on this having run.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= new RoutedEventHandler(OnLoaded);
            performance = rootExpander.getChild<Label>("PERFORMANCE");
            debug1 = rootExpander.getChild<Label>("DEBUG1");
            debug2 = rootExpander.getChild<Label>("DEBUG2");
            debug3 = rootExpander.getChild<Label>("DEBUG3");
            debug4 = rootExpander.getChild<Label>("DEBUG4");
            tbDebugOutput = rootExpander.getChild<RichTextBox>("DEBUG_OUTPUT");
            lblOverrun = rootExpander.getChild<Label>("OVERRUN");

            // Leaves 120 units for the rest of the page: an ActualHeight of 600 gives a panel of
            // 480.
            rootExpander.getChild<Grid>("PANEL").Height = ActualHeight - 120;
            DriveAssistantDevice.getInstance().StatusDataAvailable += new EventHandler(OnStatusDataAvailable);
            pageSwitch.PageChanged += new EventHandler<PageSwitchEventArgs>(OnPageChanged);
        }

        private void OnPageChanged(object sender, PageSwitchEventArgs e)
        {
            if (e.page == this)
                rootExpander.getChild<Grid>("PANEL").Height = ActualHeight - 120;

        }

        /// <summary>
        /// Also resets the shared overrun counter, so the label starts from zero the next time
        /// output arrives.
        /// </summary>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            tbDebugOutput.Document.Blocks.Clear();
            DeviceInterface.debugOutputBufferUnderrun = 0;
        }
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(new TextRange(tbDebugOutput.Document.ContentStart, tbDebugOutput.Document.ContentEnd).Text);
        }

        private void btnRCRemote_Click(object sender, RoutedEventArgs e)
        {
            // Only one remote-control window is opened while the shared field holds one, so
            // further clicks do nothing.
            if (DeviceInterface.remoteControlWindow == null)
            {
                DeviceInterface.remoteControlWindow = new gui.remotecontrol.RemoteControlWindow();
                DeviceInterface.remoteControlWindow.Owner = Window.GetWindow(this);
                DeviceInterface.remoteControlWindow.Show();
            }
        }

        private void btnTesting_Click(object sender, RoutedEventArgs e)
        {
            new gui.subdevice.SubDeviceWindow() { Owner = Window.GetWindow(this) }.Show();
        }

        private void OnStatusDataAvailable(object sender, EventArgs e)
        {
            // The lambda runs later on the UI thread and reads statusData at that point, so it
            // shows the newest status rather than the one current when the event was raised.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                StatusMessage data = DriveAssistantDevice.getInstance().statusData;
                if (data != null)
                {
                    // A performance of 100 shows as "100hz". When statusData is null the labels
                    // keep their previous values, but pending debug output is still shown.
                    performance.Content = data.performance + "hz";
                    debug1.Content = data.debug1;
                    debug2.Content = data.debug2;
                    debug3.Content = data.debug3;
                    debug4.Content = data.debug4;
                }
                if (DeviceInterface.debugOutput != "")
                {
                    // The shared buffer is appended and then emptied, so each piece of output
                    // appears once. The overrun label is refreshed only in this branch.
                    tbDebugOutput.AppendText(DeviceInterface.debugOutput);
                    DeviceInterface.debugOutput = "";
                    tbDebugOutput.ScrollToEnd();
                    lblOverrun.Content = DeviceInterface.debugOutputBufferUnderrun;
                }
            }));
        }
    }
}
