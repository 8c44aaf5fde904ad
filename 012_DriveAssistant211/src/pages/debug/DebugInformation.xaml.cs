using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using FenroNor.component;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DriveAssistant_2_0_1.pages.debug
{
    /// <summary>
    /// Interaction logic for DebugInformation.xaml
    /// </summary>
    public partial class DebugInformation : UserControl
    {
        private PageSwitchInterface pageSwitch;

        private Label performance;
        private Label debug1;
        private Label debug2;
        private Label debug3;
        private Label debug4;

        private RichTextBox tbDebugOutput;
        private Label lblOverrun;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pageSwitch"></param>
        public DebugInformation(PageSwitchInterface pageSwitch)
        {
            InitializeComponent();

            this.pageSwitch = pageSwitch;

            Loaded += OnLoaded;
        }

        /// <summary>
        /// Called when this page is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself first, so lookups and subscriptions happen only on the
            // first load.
            Loaded -= OnLoaded;

            performance = rootExpander.getChild<Label>("PERFORMANCE");
            debug1 = rootExpander.getChild<Label>("DEBUG1");
            debug2 = rootExpander.getChild<Label>("DEBUG2");
            debug3 = rootExpander.getChild<Label>("DEBUG3");
            debug4 = rootExpander.getChild<Label>("DEBUG4");
            tbDebugOutput = rootExpander.getChild<RichTextBox>("DEBUG_OUTPUT");
            lblOverrun = rootExpander.getChild<Label>("OVERRUN");

            // The panel fills the page height minus 120 for the surrounding content. For example,
            // an ActualHeight of 600 gives 480.
            rootExpander.getChild<Grid>("PANEL").Height = ActualHeight - 120;

            // Status updates and page switches are subscribed to once, for the lifetime of this
            // page.
            DriveAssistantDevice.getInstance().StatusDataAvailable += OnStatusDataAvailable;
            pageSwitch.PageChanged += OnPageChanged;
        }

        /// <summary>
        /// Called when the page has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPageChanged(Object sender, PageSwitchEventArgs e)
        {
            // The panel is resized only when this page becomes the active one, since the page
            // height can differ from its height at load.
            if (e.page == this)
            {
                rootExpander.getChild<Grid>("PANEL").Height = ActualHeight - 120;
            }
        }

        /// <summary>
        /// Called when the debug output text buffer shall be cleared.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            tbDebugOutput.Document.Blocks.Clear();

            // The underrun counter is reset together with the text, so the count starts fresh for
            // new output.
            DeviceInterface.debugOutputBufferUnderrun = 0;
        }

        /// <summary>
        /// Called when the debug output text buffer shall be copied into the clipboard.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(new TextRange(tbDebugOutput.Document.ContentStart, tbDebugOutput.Document.ContentEnd).Text);
        }

        /// <summary>
        /// Called when the "Remote" button is pressed. Does nothing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRCRemote_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Called when the "Testing" button is pressed. This opens the config manipulator.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTesting_Click(object sender, RoutedEventArgs e)
        {
            // A new instance is created on every press, so its list is rebuilt from the current
            // configuration each time.
            pageSwitch.switchTo(new TextConfiguration());
        }

        /// <summary>
        /// Called when new status data is available.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnStatusDataAvailable(object sender, EventArgs e)
        {
            // The work is queued on this control's dispatcher, because WPF controls may only be
            // changed on their own thread.
            this.Dispatcher.BeginInvoke((Action)(() =>{

                // Update the status values
                StatusMessage status = DriveAssistantDevice.getInstance().statusData;
                if (status != null)
                {
                    // The performance value is shown with an "hz" suffix.
                    performance.Content = status.performance + "hz";
                    debug1.Content = status.debug1;
                    debug2.Content = status.debug2;
                    debug3.Content = status.debug3;
                    debug4.Content = status.debug4;
                }

                // Append debug output from the device to the debug output window.
                if (DeviceInterface.debugOutput != "")
                {
                    // The shared buffer is drained: its text is appended and then emptied, so each
                    // chunk appears once.
                    tbDebugOutput.AppendText(DeviceInterface.debugOutput);
                    DeviceInterface.debugOutput = "";
                    tbDebugOutput.ScrollToEnd();

                    // The underrun count is refreshed only when new output has arrived.
                    lblOverrun.Content = DeviceInterface.debugOutputBufferUnderrun;
                }
            }));
        }
    }
}
