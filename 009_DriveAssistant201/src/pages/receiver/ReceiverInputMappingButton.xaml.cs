/*
 * A picker that shows which receiver channel is mapped and lets the user change it through a modal
 * ReceiverChannelWindow. Indices 0 to 17 are real channels, and their bar follows the live RC
 * input; any higher index is a label without a bar. When AutoSelectChannel is on, it compares each
 * input message with the previous one and selects a channel that moved far enough. Both user picks
 * and automatic picks raise SelectionChanged, but assigning SelectedIndex from code does not.
 */
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DriveAssistant_2_0_1.pages.receiver
{
    /// <summary>
    /// Interaction logic for ReceiverInputMappingButton.xaml
    /// </summary>
    public partial class ReceiverInputMappingButton : UserControl
    {
        public event EventHandler SelectionChanged;
        private int selection = 0;
        /// <summary>
        /// The previous message, used as the baseline for movement; it is only replaced while
        /// auto-select is on, so the first message after enabling only seeds it.
        /// </summary>
        private RAWRCInputMessage lastInput = null;
        private ReceiverChannelWindow channelWindow;
        /// <summary>
        /// Running movement total for each of the 18 channels.
        /// </summary>
        private int[] channelDiffs = new int[18];

        public ReceiverInputMappingButton()
        {
            InitializeComponent();
            this.AutoSelectChannel = false;
            DriveAssistantDevice.getInstance().RCInputAvailable += new EventHandler(OnRCInputAvailable);
            DriveAssistantDevice.getInstance().ConnectionStateChanged += this.OnConnectionChanged;
        }

        private void OnRCInputAvailable(Object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                RAWRCInputMessage input = DriveAssistantDevice.getInstance().rcInput;
                if(input != null)
                {
                    // Indices 18 and above have no channel data, so the bar is not updated for
                    // them.
                    if(this.SelectedIndex < 18)
                    {
                        this.progress.Value = input.channels[SelectedIndex];
                    }
                    if(this.AutoSelectChannel)
                    {
                        if(lastInput != null)
                        {
                            int max = 0;
                            // 18 means no channel qualified in this pass.
                            int diffsel = 18;
                            for(int i = 0; i < 18; i++)
                            {
                                int diff = Math.Abs(input.channels[i] - lastInput.channels[i]);
                                channelDiffs[i] += diff;
                                // Taking off 100 whenever the total passes 100 keeps slow drift
                                // from building up, so a channel qualifies only when the leftover
                                // plus one step's jump exceeds 600. For example, 50 plus a jump of
                                // 560 gives 610, trimmed to 510, which is above 500.
                                if(channelDiffs[i] > 100)
                                    channelDiffs[i] -= 100;
                                if(((int)(channelDiffs[i])) > max && ((int)(channelDiffs[i])) > 500)
                                {
                                    max = (int)channelDiffs[i];
                                    diffsel = i;
                                    // A qualifying channel resets every total, its own included; a
                                    // later channel in the same pass must then beat both 500 and
                                    // max by itself.
                                    for(int j = 0; j < 18; j++)
                                        channelDiffs[j] = 0;
                                }
                            }
                            // The event fires only when the detected channel differs from the
                            // current one.
                            if(diffsel != 18 && this.SelectedIndex != diffsel)
                            {
                                this.SelectedIndex = diffsel;
                                if(SelectionChanged != null)
                                    SelectionChanged(this, EventArgs.Empty);
                            }
                        }
                        lastInput = input;
                    }
                }
            }));
        }


        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            channelWindow = new ReceiverChannelWindow(this.ChannelName, this.selection);

            Window mainWindow = Window.GetWindow(this);

            Point windowCoordinates = mainWindow.PointToScreen(new Point(0, 0));
            // Places the dialog 100 px inside the owner's right edge and 160 px below its top, in
            // screen coordinates.
            channelWindow.Left = windowCoordinates.X + mainWindow.ActualWidth - (channelWindow.Width) - 100;
            channelWindow.Top = windowCoordinates.Y + 160;
            channelWindow.Owner = Window.GetWindow(this);
            channelWindow.ShowDialog();
            // A negative id means the dialog closed without a choice, and the selection stays as
            // it was.
            if (channelWindow.selectedItemID >= 0)
            {
                this.SelectedIndex = channelWindow.selectedItemID;
                if (SelectionChanged != null)
                {
                    SelectionChanged(this, EventArgs.Empty);
                }
            }
            // Cleared so OnConnectionChanged does not try to close a dialog that is already gone.
            channelWindow = null;
        }

        private void OnConnectionChanged(Object sender, EventArgs args)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                // On disconnect any open dialog is closed, and an exception from Close is
                // swallowed.
                if(!DriveAssistantDevice.getInstance().connected())
                {
                    if(channelWindow != null)
                    {
                        try
                        {
                            channelWindow.Close();
                        }catch(Exception)
                        {
                            //don't kill everything for not closing the window
                        }
                    }
                }
            }));
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            grid.Background = new SolidColorBrush(Color.FromRgb(240, 240, 240));
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            grid.Background = new SolidColorBrush(Color.FromRgb(220, 220, 220));
        }

        public int SelectedIndex
        {
            get {
                return selection; 
            }
            set {
                this.selection = value;
                // The label comes from the localization key "system.rcin_channelmapping_" plus the
                // index, e.g. 3 gives "system.rcin_channelmapping_3".
                if(value < 18)
                {
                    Grid.SetColumnSpan(channel, 1);
                    this.channel.Content = DriveAssistant_2_0_1.util.LocaleManager.getString("system.rcin_channelmapping_" + value.ToString());
                    this.progress.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // Without a bar, the label spans both columns.
                    this.progress.Visibility = System.Windows.Visibility.Collapsed;
                    Grid.SetColumnSpan(channel, 2);
                    this.channel.Content = DriveAssistant_2_0_1.util.LocaleManager.getString("system.rcin_channelmapping_" + value.ToString());
                }
            }
        }

        public double ProgressWidth
        {
            get
            {
                return this.progress.Width;
            }
            set
            {
                this.progress.Width = value;
            }
        }

        public string ChannelName { get; set; }

        /// <summary>
        /// Set to false in the constructor; the input handler reads it on every message, so it can
        /// be switched on or off at any time.
        /// </summary>
        public bool AutoSelectChannel { get; set; }
        
        
    }
}
