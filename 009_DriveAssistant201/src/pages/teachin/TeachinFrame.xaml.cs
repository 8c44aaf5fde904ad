/*
 * Guides the user through a device teach-in sequence. From construction on, it listens for device
 * status updates. Each update is handled on the UI thread, where the reported teach-in step
 * chooses the instruction text and picture. Next and Exit send TEACHIN_SETSTATE commands 3 and 10.
 * Exit, or a step past the image table, calls close, which unsubscribes, detaches the frame and
 * raises Closing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using DriveAssistant_2_0_1.util;
using FenroNor.util;
using System.Windows.Media.Imaging;

namespace DriveAssistant_2_0_1.pages.teachin
{
    /// <summary>
    /// Interaction logic for TeachinFrame.xaml
    /// </summary>
    public partial class TeachinFrame : UserControl
    {
        public event EventHandler Closing;

        public TeachinFrame()
        {
            InitializeComponent();
            // This makes DeviceInterface.dict's entries reachable for the FindResource lookup of
            // TEACHIN_TEXT_ keys below.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);

            btnNext.Darken = true;
            btnExit.Darken = true;

            btnNext.Click += OnNext;
            btnExit.Click += OnExit;

            DriveAssistantDevice.getInstance().StatusDataAvailable += OnStatusDataAvailable;
        }

        /// <summary>
        /// The array is indexed by status.teachin, which covers steps 0–5. Any step from 6 upward
        /// closes the frame.
        /// </summary>
        private static String[] IMAGENAMES = { "", "stear_center.png", "stear_left.png", "stear_right.png", "turn.png", "finished.png" };

        public void close()
        {
            // The status handler is unsubscribed first, so no further updates reach a frame that
            // is being removed. The code requires the parent to be a Grid, and the cast throws
            // otherwise.
            DriveAssistantDevice.getInstance().StatusDataAvailable -= OnStatusDataAvailable;

            if (Parent != null)
                ((Grid)Parent).Children.Remove(this);

            if (Closing != null)
                Closing(this, EventArgs.Empty);
        }

        private void OnStatusDataAvailable(object sender, EventArgs e)
        {
            // The work is queued on the dispatcher so that UI elements are touched only there. It
            // reads the device's latest statusData when it runs.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                StatusMessage status = DriveAssistantDevice.getInstance().statusData;
                if (status != null)
                {
                    // Step 4 hides Next, and nothing in this code makes the button visible again.
                    if (status.teachin == 4)
                        btnNext.Visibility = Visibility.Collapsed;

                    // For example, teachin = 2 shows TEACHIN_TEXT_2 with res/stear_left.png, while
                    // teachin = 6 closes the frame.
                    if (status.teachin < IMAGENAMES.Length)
                    {
                        stepText.Text = (String)FindResource("TEACHIN_TEXT_" + status.teachin);
                        stepImage.Source = new BitmapImage(UITool.getResourceURI(this, "res/" + IMAGENAMES[status.teachin]));
                    }
                    else
                    {
                        close();
                    }
                }
            }));
        }

        private void OnNext(object sender, EventArgs args)
        {
            TeachinControlMessage message = new TeachinControlMessage();
            message.command = 3;
            DriveAssistantDevice.getInstance().sendMessageAndReceive(TeachinControlMessage.TEACHIN_SETSTATE, message.getBuffer(), true, true);
        }

        private void OnExit(object sender, EventArgs args)
        {
            TeachinControlMessage message = new TeachinControlMessage();
            message.command = 10;
            DriveAssistantDevice.getInstance().sendMessageAndReceive(TeachinControlMessage.TEACHIN_SETSTATE, message.getBuffer(), true, true);
            // The frame closes straight after the request is sent, without waiting for the next
            // status update.
            close();
        }
    }
}
