/*
 * Expert view of live device status. Each StatusDataAvailable event queues a UI update that copies
 * the latest status message into the controls: two servo outputs, the iterator value and four RC
 * inputs. When the information page switches to this view, the shared sidebar panel is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Launcher;
using DriveAssistant_1_3_3.communication;

namespace DriveAssistant_1_3_3.pages.information
{
    /// <summary>
    /// Interaction logic for InformationExpert.xaml
    /// </summary>
    public partial class InformationExpert : UserControl
    {
        public InformationExpert()
        {
            InitializeComponent();

            Resources.MergedDictionaries.Add(WingstabiInterface.dict);//Copies the global Langauge resource to the local one

            InformationPage.pageSwitch.PageChanged += OnPageSwitch;
            DriveAssistantDevice.getInstance().StatusDataAvailable += OnStatusDataAvailable;
        }

        private void OnPageSwitch(object sender, PageSwitchEventArgs args)
        {
            if (args.page == this)
            {
                InformationPage.pageSwitch.showSidebar(InformationPage.panel);
            }
        }

        private void OnStatusDataAvailable(object sender, EventArgs e)
        {
            // BeginInvoke runs the update asynchronously on this control's UI thread, so the event
            // may be raised from any thread. statusData is read when the lambda runs, not when the
            // event fires, so the newest snapshot is shown and earlier ones may be skipped.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                DriveAssistant_1_3_3.communication.messages.StatusMessage statusmessage = DriveAssistantDevice.getInstance().statusData;
                if(statusmessage != null) {
                    // The outputs are assigned by position: index 0 goes to servo_stear and index
                    // 1 to servo_throttle.
                    servo_stear.Value = statusmessage.rc_out[0];
                    servo_throttle.Value = statusmessage.rc_out[1];

                    // iterator is explicitly cast to int before it is given to the Value property.
                    integrator.Value = (int)statusmessage.iterator;

                    // The first argument drives the bar and the second the text. Only steering
                    // differs: its bar shows the processed input while its text shows the raw
                    // rcin_stear.
                    rcinThrottle.setValue(statusmessage.rcin_throttle, statusmessage.rcin_throttle);
                    rcinStear.setValue(statusmessage.rcin_stear_processed, statusmessage.rcin_stear);
                    rcinMode.setValue(statusmessage.rcin_mode, statusmessage.rcin_mode);
                    rcinGain.setValue(statusmessage.rcin_gain, statusmessage.rcin_gain);
                }
            }));
        }
    }
}
