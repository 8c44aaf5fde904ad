/*
 * A button that shows the currently mapped receiver channel together with a live progress bar of
 * its input value. Clicking it opens ReceiverChannelWindow as a dialog near the button; a choice
 * made there is applied and raises SelectionChanged. When AutoSelectChannel is on, incoming RC
 * input messages are compared with the previous one, and a channel that keeps moving strongly is
 * selected automatically. Device subscriptions follow Loaded/Unloaded, and losing the connection
 * closes any open dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using FenroNor.util;
using DriveAssistant_2_0_1.util;

namespace DriveAssistant_2_0_1.pages.receiver
{
    public partial class ReceiverInputMappingButton : UserControl
    {
        #region Globals

		/// <summary>
		/// 0–17 are channels; 18 means "not assigned" and hides the progress bar.
		/// </summary>
		private int selection = 0;
		/// <summary>
		/// The previous RC input message used for the movement comparison; it is updated only while
		/// AutoSelectChannel is on.
		/// </summary>
		private RAWRCInputMessage lastInput = null;
        /// <summary>
        /// Movement accumulated per channel across messages, decayed by 100 per message once above
        /// 100.
        /// </summary>
        private int[] channelDiffs = new int[18];
		/// <summary>
		/// Non-null only while the dialog is open, so OnConnectionChanged knows there is a window
		/// to close.
		/// </summary>
		ReceiverChannelWindow channelWindow;
        #endregion

        public ReceiverInputMappingButton()
        {
            this.InitializeComponent();
            AutoSelectChannel = false;
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnload;
        }

        private void OnLoaded(Object sender, RoutedEventArgs e)
        {
            // Subscribed on Loaded and removed on Unloaded, so a control that has left the visual
            // tree receives no device events; keep the two lists symmetric.
            DriveAssistantDevice.getInstance().RCInputAvailable += OnRCInputAvailable;
			DriveAssistantDevice.getInstance().ConnectionStateChanged += OnConnectionChanged;
        }

        private void OnUnload(Object sender, RoutedEventArgs e)
        {
            DriveAssistantDevice.getInstance().RCInputAvailable -= OnRCInputAvailable;
			DriveAssistantDevice.getInstance().ConnectionStateChanged -= OnConnectionChanged;
        }

        private void OnRCInputAvailable(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                RAWRCInputMessage input = DriveAssistantDevice.getInstance().rcInput;
                if (input != null)
                {
                    // Index 18 ("not assigned") and above have no input value to show.
                    if (SelectedIndex < 18) {
                        progress.Value = input.channels[SelectedIndex];
                    }

                    if (AutoSelectChannel)
                    {
                        if (lastInput != null)
                        {
							int maxDiff = 0;
						    int maxChannel = 18;
						    for (int i = 0; i < 18; i++)
						    {
						        // Accumulates the absolute change per channel. A channel moving
						        // 100 or less per message never exceeds 100 after the decay below,
						        // so it can never pass 500. A steady change of 300 goes 300→200,
						        // 500→400, 700→600, and wins on the third message.
						        int channelDiff = Math.Abs(input.channels[i] - lastInput.channels[i]);
                                
						        channelDiffs[i] += channelDiff;

                                if (channelDiffs[i] > 100)
                                {
                                    channelDiffs[i] -= 100;
                                }
						        if (channelDiffs[i] > maxDiff && channelDiffs[i] > 500)
						        {
						            maxDiff = channelDiffs[i];
						            maxChannel = i;

                                    // Once a channel qualifies, every accumulator is cleared, so
                                    // the next automatic pick needs fresh movement.
                                    for (int z = 0; z < 18; z++)
                                    {
                                        channelDiffs[z] = 0;
                                    }
						        }
						    }

							// maxChannel still at 18 means no channel passed the threshold; the
							// event is raised only when the selection actually changes.
							if (maxChannel != 18 && SelectedIndex != maxChannel) {
								SelectedIndex = maxChannel;
								if (SelectionChanged != null)
								{
									SelectionChanged(this, new EventArgs());
								}
							}
                        }
						lastInput = input;
                    }
                }
            }));
        }

		public event EventHandler SelectionChanged;

        public int SelectedIndex
        {
            get { return selection; }
            set
            {
                selection = value;
                // Indexes below 18 show the progress bar; 18 or higher hides it and lets the label
                // span both grid columns.
                if (value < 18)
                {
					// The label text comes from a locale key built from the index, for example
					// "system.rcin_channelmapping_3" for index 3.
					channel.Content = LocaleManager.getString("system.rcin_channelmapping_" + value);
					progress.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    progress.Visibility = System.Windows.Visibility.Hidden;
                    Grid.SetColumnSpan(channel, 2);
					channel.Content = LocaleManager.getString("system.rcin_channelmapping_" + value);
                }
            }
        }

        public double ProgressWidth
        {
            get { return progress.Width; }
            set { progress.Width = value; }
        }

		public String ChannelName 
		{
			get;
			set;
		}

		public Boolean AutoSelectChannel
		{
			get;
			set;
		}

        #region Logic
        
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
			channelWindow = new ReceiverChannelWindow(ChannelName, selection);
            // PointToScreen returns device pixels, so the result is divided by the display scaling
            // to get window coordinates.
            Point displayScale = UITool.getDisplayScaling(this);
            
            // A point 10 units inside the button, so the dialog opens slightly offset from the
            // button's top-left corner.
            Point location = new Point(10,10);
            Point wpfLocation = this.PointToScreen(location);

            channelWindow.Left = wpfLocation.X / displayScale.X;
            channelWindow.Top = wpfLocation.Y / displayScale.Y;

            // The owner keeps the dialog tied to the main window; ShowDialog blocks here until the
            // dialog closes.
            channelWindow.Owner = Window.GetWindow(this);
            channelWindow.ShowDialog();

            // -1 means the dialog closed without a choice, and the selection is left unchanged.
            if (channelWindow.selectedItemID >= 0)
            {
                SelectedIndex = channelWindow.selectedItemID;
				if (SelectionChanged != null)
				{
					SelectionChanged(this, new EventArgs());
				}
            }

			// Cleared so OnConnectionChanged no longer targets a window that has already closed.
			channelWindow = null;
        }

		private void OnConnectionChanged(Object sender, EventArgs args)
		{
			this.Dispatcher.BeginInvoke(new Action(() =>
            {
				if (!DriveAssistantDevice.getInstance().connected() && channelWindow != null)
				{
                    try
                    {
                        // Closing here ends the ShowDialog call in OnMouseUp with selectedItemID
                        // still -1, so no selection is applied; any exception from Close is
                        // ignored.
                        channelWindow.Close();
                    }
                    catch { }
				}
            }));
		}

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // The hover color is lighter than the resting color set in OnMouseLeave.
            grid.Background = new SolidColorBrush(Color.FromRgb(240, 240, 240));
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            grid.Background = new SolidColorBrush(Color.FromRgb(220, 220, 220));
        }
        #endregion
    }
}
