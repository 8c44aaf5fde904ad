/*
 * Shows the device's four error counters and lets the user reset them. The counters refresh when
 * the device raises ErrorLogAvailable and also whenever the page switch brings this control
 * forward. Both paths run through OnErrorLogAvailable, which moves the work to the UI thread.
 */
using DriveAssistant_2_0_1.communication;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages.information
{
    /// <summary>
    /// Interaction logic for errorlog.xaml
    /// </summary>
    public partial class ErrorLog : UserControl
    {
        public ErrorLog()
        {
            InitializeComponent();
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
            DriveAssistantDevice.getInstance().ErrorLogAvailable += new EventHandler(OnErrorLogAvailable);

            InformationPage.pageSwitch.PageChanged += new EventHandler<PageSwitchEventArgs>(OnPageSwitch);

        }

        private void OnPageSwitch(object sender, PageSwitchEventArgs args)
        {
            if (args.page == this)
            {
                // The handler ignores its arguments, so nulls are enough; re-reading the stored
                // log makes the counters current each time the page is shown.
                OnErrorLogAvailable(null, null);
            }
        }

        void OnErrorLogAvailable(object sender, EventArgs args)
        {
            // BeginInvoke is used because the device event may be raised off the UI thread; the
            // log is read inside the delegate, so the newest one is used, and a null log leaves
            // the previous numbers on screen.
            this.Dispatcher.BeginInvoke(new Action(delegate()
            {
                var errorlog = DriveAssistantDevice.getInstance().errorLog;
                if (errorlog != null)
                {
                    brownout.Value = errorlog.errorcount_brownout;
                    watchdog.Value = errorlog.errorcount_watchdog;
                    i2cerror.Value = errorlog.errorcount_i2c;
                    rcinput.Value = errorlog.errorcount_rcinput;
                }

            }));
        }

        private void OnResetErrorLogClicked(object sender, RoutedEventArgs e)
        {
            
            // Sends the reset command without a payload; the displayed counters change only when a
            // later error log arrives, not here.
            DriveAssistantDevice.getInstance().sendMessageAndReceive(communication.messages.ErrorLog.RESETERRORLOG,null,true,true);
        }
    }
}
