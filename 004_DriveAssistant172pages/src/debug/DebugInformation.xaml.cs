/*
 * Shows live device diagnostics: a loop rate, four debug values and an appended text log. It also
 * has buttons to clear or copy the log and to open a remote-control window. Controls are looked up
 * by name inside rootExpander once the control has loaded. Only after that does it subscribe to
 * the device's status event and to page changes. Each status event is passed to the UI thread,
 * where the shared debug text buffer is moved into the log and then emptied.
 */
using DriveAssistant_1_7_2.communication;
using DriveAssistant_1_7_2.communication.messages;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DriveAssistant_1_7_2.pages.debug {
    public partial class DebugInformation : UserControl {
        private PageSwitchInterface pageSwitch;
        private Label performance;
        private Label debug1;
        private Label debug2;
        private Label debug3;
        private Label debug4;
        private RichTextBox tbDebugOutput;
        private Label lblOverrun;

        public DebugInformation(PageSwitchInterface pageSwitch) {
            InitializeComponent();
            this.pageSwitch = pageSwitch;
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e) {
            this.Loaded -= OnLoaded; //remove to avoid repeated listening

            performance = rootExpander.getChild<Label>("PERFORMANCE");
            debug1 = rootExpander.getChild<Label>("DEBUG1");
            debug2 = rootExpander.getChild<Label>("DEBUG2");
            debug3 = rootExpander.getChild<Label>("DEBUG3");
            debug4 = rootExpander.getChild<Label>("DEBUG4");
            tbDebugOutput = rootExpander.getChild<RichTextBox>("DEBUG_OUTPUT");
            lblOverrun = rootExpander.getChild<Label>("OVERRUN");

            // The panel height is the control's height minus a fixed 120; for example, an
            // ActualHeight of 600 gives a panel of 480.
            rootExpander.getChild<Grid>("PANEL").Height = this.ActualHeight - 120;

            //useful data can only be obtained after this point
            DriveAssistantDevice.getInstance().StatusDataAvailable += OnStatusDataAvailable;

            // Height is worked out again whenever this control is shown, because the value set at
            // load may no longer match the current layout.
            pageSwitch.PageChanged += OnPageChanged;
        }

        private void OnPageChanged(object sender, PageSwitchEventArgs e) {
            // Both sides are cast to object so the comparison is by reference, and only a switch
            // to this very instance resizes the panel.
            if ((object)e.page == (object)this) {
                rootExpander.getChild<Grid>("PANEL").Height = this.ActualHeight - 120; 
            }
        }

        private void btnClear_Click(object sender, RoutedEventArgs e) {
            tbDebugOutput.Document.Blocks.Clear();
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e) {
            // The range spans the whole document, so the clipboard receives every block appended
            // so far as plain text.
            TextRange tr = new TextRange(tbDebugOutput.Document.ContentStart, tbDebugOutput.Document.ContentEnd);
            string alltities = tr.Text;
            Clipboard.SetText(alltities);
        }

        private void btnRCRemote_Click(object sender, RoutedEventArgs e) {
            // The window is held in a shared static field, so only one is opened, and clicking
            // again while the field is set does nothing.
            if (DeviceInterface.remoteControlWindow == null) {
                DeviceInterface.remoteControlWindow = new RemoteControlWindow();
                DeviceInterface.remoteControlWindow.Owner = Window.GetWindow(this);
                DeviceInterface.remoteControlWindow.Show();
            }
        }

        private void OnStatusDataAvailable(object sender, EventArgs e) {
            // Label and log updates are queued on this control's dispatcher, since WPF controls
            // may only be changed on their owning thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                StatusMessage sd = DriveAssistantDevice.getInstance().statusData;
                if (sd != null) {
                    performance.Content = sd.performance + "hz";
                    debug1.Content = sd.debug1;
                    debug2.Content = sd.debug2;
                    debug3.Content = sd.debug3;
                    debug4.Content = sd.debug4;
                }
                // The shared buffer is appended and then reset to empty, so each chunk of text
                // appears once. The overrun label updates only when new text arrived.
                if (DeviceInterface.debugOutput != "") {
                    tbDebugOutput.AppendText(DeviceInterface.debugOutput);
                    DeviceInterface.debugOutput = "";
                    tbDebugOutput.ScrollToEnd();
                    lblOverrun.Content = DeviceInterface.debugOutputBufferUnderrun;
                }
            }));
        }
    }
}
