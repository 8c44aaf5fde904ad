/*
 * A window for picking one receiver channel. It lists 18 channel entries plus a "not assigned"
 * entry. Clicking an entry stores its index in selectedItemID and closes the window, and the
 * caller reads that field after ShowDialog returns. While the window is open, RC input from the
 * device singleton updates each channel's value and hides channels that read zero; the
 * subscription is added in the constructor and removed on Closed. The header can be dragged to
 * move the window, and the position is clamped to non-negative coordinates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenroNor.component;
using DriveAssistant_2_0_1.util;
using System.Windows.Media;
using DriveAssistant_2_0_1.communication;

namespace DriveAssistant_2_0_1.pages.receiver
{
    public partial class ReceiverChannelWindow : Window
    {

        /// <summary>
        /// Stays -1 when the window is closed without clicking an entry (Escape or close button),
        /// so callers treat only values of 0 or more as a choice.
        /// </summary>
        public int selectedItemID = -1;

        public ReceiverChannelWindow(String channelName, int selectedChannel)
        {
            InitializeComponent();
            // Must be merged before the FindResource calls below, which read the localized header
            // and channel labels from this dictionary.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            header.Content = (string)FindResource("RECEIVER_CHANNELSELECTION_HEADER") + " " + channelName;
            // Measures the header text in its current font so the next check can tell whether it
            // fits.
            FormattedText text = new FormattedText(header.Content.ToString(), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(header.FontFamily, header.FontStyle, header.FontWeight, header.FontStretch), header.FontSize, Brushes.Black);
            // If the text is wider than the window width minus a 70-unit margin, the font is
            // reduced once by 3; for example, with Width 400 the text must stay within 330.
            if (text.Width > (Width - 70))
            {
                header.FontSize -= 3;
            }

            // Tag holds the zero-based index 0–17, which is both the index into input.channels and
            // the value returned in selectedItemID; the visible label shows i + 1.
            for (int i = 0; i < 18; i++)
            {
                ReceiverChannelComponent component = new ReceiverChannelComponent();
                component.Tag = i;
                component.ChannelName = (string)FindResource("RECEIVER_CHANNELSELECTION_CHANNEL") + " " + (i + 1);
                component.MouseUp += OnItemMouseUp;
                panel.Children.Add(component);
            }

            ReceiverChannelComponent notAssigned = new ReceiverChannelComponent();
            notAssigned.ChannelName = (string)FindResource("RECEIVER_CHANNELSELECTION_NOT_ASSIGNED");
			// Tag 18 marks the "not assigned" entry; OnRCInputAvailable only handles tags below
			// 18, so this entry never gets a value and is never hidden.
			notAssigned.Tag = 18;
			notAssigned.MouseUp += OnItemMouseUp;
			notAssigned.ShowRC = false;
			panel.Children.Add(notAssigned);

            PreviewKeyDown += HandleEsc;

			((ReceiverChannelComponent)panel.Children[selectedChannel]).Selected = true;

			// Fills in values from the last received input right away instead of waiting for the
			// next event; the handler does not use its arguments, so nulls are harmless.
			OnRCInputAvailable(null, null);

            // Paired with the removal in OnWindowClosed, so a closed window stops receiving
            // updates.
            DriveAssistantDevice.getInstance().RCInputAvailable += OnRCInputAvailable;
			this.Closed += OnWindowClosed;
		}

		private void HandleEsc(object sender, System.Windows.Input.KeyEventArgs e) 
		{
			if (e.Key == Key.Escape) 
			{
				Close();
			}
		}

		private void OnWindowClosed(object sender, EventArgs e)
		{
			DriveAssistantDevice.getInstance().RCInputAvailable -= OnRCInputAvailable;
		}

		private void OnRCInputAvailable(object sender, EventArgs e)
		{
            // Runs the update through the window's dispatcher, because the panel's children are UI
            // elements.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var input = DriveAssistantDevice.getInstance().rcInput;
                if (input != null)
                {
                    foreach (ReceiverChannelComponent component in panel.Children)
                    {
                        int tag = (int)component.Tag;
                        if (tag < 18)
                        {
                            component.ChannelValue = input.channels[tag];

                            // A zero reading hides the channel and clears its highlight; Hidden
                            // keeps the layout space, so the other entries do not shift.
                            if (input.channels[tag] == 0)
                            {
                                component.Visibility = System.Windows.Visibility.Hidden;
                                component.highlighted = false;
                            }
                            else
                            {
                                component.Visibility = System.Windows.Visibility.Visible;
                            }
                        }
                    }
                }
            }));
		}

		private void OnItemMouseUp(object sender, MouseButtonEventArgs e)
		{
			// Returns the clicked entry's Tag: 0–17 for a channel, or 18 for "not assigned".
			selectedItemID = (int)((ReceiverChannelComponent)sender).Tag;
			this.Close();
		}

        #region drag

        /// <summary>
        /// Drag state: currentCursor is non-null only between mouse down and mouse up; pos is the
        /// screen point of the press; orgLeft and orgTop hold the window position at that moment.
        /// </summary>
        Cursor currentCursor = null;
        Point pos;
        double orgLeft, orgTop;

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            currentCursor = Cursors.Arrow;
            pos = this.PointToScreen(Mouse.GetPosition(this));
            orgLeft = this.Left;
            orgTop = this.Top;
            // Captures the mouse to the header so move and up events keep arriving even if the
            // pointer leaves the header during a fast drag.
            Mouse.Capture(header);
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture(null);
            currentCursor = null;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            this.Cursor = getCursor(e.GetPosition(this));
            if (currentCursor == Cursors.Arrow)
            {
                Point curPos = this.PointToScreen(Mouse.GetPosition(this));
                if (curPos != pos)
                {
                    // The new position is the original position plus the pointer's movement. For
                    // example, with orgLeft 100, a press at X 300 and the pointer now at X 250,
                    // Left becomes 50; moving to X 150 gives -50, which is clamped to 0.
                    double diffx = orgLeft + curPos.X - pos.X;
                    double diffy = orgTop + curPos.Y - pos.Y;
                    if (diffx < 0)
                        diffx = 0;
                    if (diffy < 0)
                        diffy = 0;
                    this.Left = diffx;
                    this.Top = diffy;
                }
            }
        }

        private void OnCloseClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private Cursor getCursor(System.Windows.Point pos)
        {
            return Cursors.Arrow;
        }
        #endregion
    }
}
