/*
 * Shows the device's error counters in four controls named brownout, watchdog, i2cerror and
 * rcinput, and lets the user ask the device to reset them. The counters are refreshed from the
 * device singleton's latest error log in two cases: when the device raises ErrorLogAvailable, and
 * when the information page switches to this view. The reset button only sends a command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Launcher;
using DriveAssistant_1_3_3.communication.messages;
using DriveAssistant_1_3_3.communication;

namespace DriveAssistant_1_3_3.pages.information
{
    /// <summary>
    /// Interaction logic for ErrorLog.xaml
    /// </summary>
    public partial class ErrorLog : UserControl
    {
        public ErrorLog()
        {
            InitializeComponent();

            Resources.MergedDictionaries.Add(WingstabiInterface.dict);//Copies the global Langauge resource to the local one

            DriveAssistantDevice.getInstance().ErrorLogAvailable += OnErrorLogAvailable;
            InformationPage.pageSwitch.PageChanged += OnPageSwitch;
        }

        private void OnPageSwitch(object sender, PageSwitchEventArgs args)
        {
            if (args.page == this)
            {
                // Passing nulls works because the handler ignores its arguments and reads the
                // stored log itself, so showing the page redraws the last received counters.
                OnErrorLogAvailable(null, null);
            }
        }

        private void OnErrorLogAvailable(object sender, EventArgs args)
        {
            DriveAssistant_1_3_3.communication.messages.ErrorLog errorLog = DriveAssistantDevice.getInstance().errorLog;
            // Until a log has been received the counters keep whatever values they already show.
            if (errorLog != null)
            {
                brownout.Value = errorLog.errorcount_brownout;
                watchdog.Value = errorLog.errorcount_watchdog;
                i2cerror.Value = errorLog.errorcount_i2c;
                rcinput.Value = errorLog.errorcount_rcinput;
            }
        }

        private void OnResetErrorLogClicked(object sender, RoutedEventArgs e)
        {
            // The displayed counters are not cleared here; they change only when ErrorLogAvailable
            // fires again.
            DriveAssistantDevice.getInstance().sendMessageAndReceive(DriveAssistant_1_3_3.communication.messages.ErrorLog.RESETERRORLOG, null);
        }
    }
}
