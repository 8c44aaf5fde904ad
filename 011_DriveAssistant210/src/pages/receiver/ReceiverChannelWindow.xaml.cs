/*
 * Shows a movable dialog listing 18 receiver channels plus a "not assigned" entry, and reports
 * which one the user clicked. Each entry's Tag equals its index in panel, with 0 to 17 for the
 * channels and 18 for "not assigned", so selectedChannel and selectedItemID both use that range.
 * Live RC input updates channel values and hides channels that read 0, for as long as the window
 * is open. Clicking an entry stores its Tag in selectedItemID and closes the window; Escape or the
 * close button close it with selectedItemID left at -1. The header acts as a drag handle that
 * moves the window on screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DriveAssistant_2_1_0.util;
using DriveAssistant_2_1_0.communication;
using DriveAssistant_2_1_0.communication.messages;

namespace DriveAssistant_2_1_0.pages.receiver
{
    /// <summary>
    /// Interaktionslogik für ReceiverChannelWindow.xaml
    /// </summary>
    public partial class ReceiverChannelWindow : Window
    {
        /// <summary>
        /// Stays -1 unless an entry is clicked, so a caller can tell a cancel from a choice.
        /// </summary>
        public int selectedItemID = -1;
        /// <summary>
        /// Non-null only while the header is being dragged; OnMouseMove uses it as the drag flag.
        /// </summary>
        private Cursor currentCursor = null;
        /// <summary>
        /// Screen position of the pointer when the drag started, paired with orgLeft and orgTop.
        /// </summary>
        private Point pos;
        private double orgLeft;
        private double orgTop;

        public ReceiverChannelWindow(string channelName, int selectedChannel)
            : base()
        {
            InitializeComponent();
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
            header.Content = (string)this.FindResource("RECEIVER_CHANNELSELECTION_HEADER") + " " + channelName;
            System.Windows.Media.FormattedText test = new System.Windows.Media.FormattedText(header.Content.ToString(), System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface(header.FontFamily, header.FontStyle, header.FontWeight, header.FontStretch), header.FontSize, System.Windows.Media.Brushes.Black);
            // If the header text is wider than the window minus 70 pixels, the font shrinks once
            // by 3 points; longer names are not shrunk further.
            if (test.Width > Width - 70)
            {
                header.FontSize = header.FontSize - 3;
            }

 

            // Tags 0 to 17 map directly to rcInput.channels indices and to the 1-based labels
            // "Channel 1" to "Channel 18".
            for (int i = 0; i < 18; i++)
            {
                ReceiverChannelComponent channelcomponent = new ReceiverChannelComponent();
                channelcomponent.Tag = i;
                channelcomponent.ChannelName = (string)this.FindResource("RECEIVER_CHANNELSELECTION_CHANNEL") + " " + (i + 1).ToString();
                channelcomponent.MouseUp += new MouseButtonEventHandler(OnItemMouseUp);
                panel.Children.Add(channelcomponent);
            }
            ReceiverChannelComponent rcc = new ReceiverChannelComponent();
            rcc.ChannelName = (string)this.FindResource("RECEIVER_CHANNELSELECTION_NOT_ASSIGNED");
            // Tag 18 lies outside the channel range, so OnRCInputAvailable never updates or hides
            // this entry.
            rcc.Tag = 18;
            rcc.MouseUp += new MouseButtonEventHandler(OnItemMouseUp);
            rcc.ShowRC = false;
            panel.Children.Add(rcc);

            PreviewKeyDown += new KeyEventHandler(HandleEsc);

            ((ReceiverChannelComponent)panel.Children[selectedChannel]).Selected = true;

            // Called once before subscribing so the list shows current values immediately; a null
            // rcInput leaves every entry unchanged.
            OnRCInputAvailable(null, null);
            DriveAssistantDevice.getInstance().RCInputAvailable += new EventHandler(OnRCInputAvailable);
            Closed += new EventHandler(OnWindowClosed);
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Close();
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
            // Removing the handler on close stops the device from calling into a closed window.
            DriveAssistantDevice.getInstance().RCInputAvailable -= new EventHandler(OnRCInputAvailable);
        }

        private void OnRCInputAvailable(object sender, EventArgs e)
        {
            // MUST BE CALLED USING DISPATCHER BECAUSE IT MAY BE CALLED
            // FROM AN NATIVE THREAD OUTSIDE THE GUI THREAD.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                RAWRCInputMessage rcInput = DriveAssistantDevice.getInstance().rcInput;
                if (rcInput == null) return;
                foreach (ReceiverChannelComponent rcc in panel.Children)
                {
                    int id = (int)rcc.Tag;
                    // Skips the "not assigned" entry, which has no channel value.
                    if (id < 18)
                    {
                        rcc.ChannelValue = rcInput.channels[id];
                        // A channel reading 0 is collapsed and loses its highlight; as soon as it
                        // reads non-zero it becomes visible again.
                        if (rcInput.channels[id] == 0)
                        {
                            rcc.Visibility = Visibility.Collapsed;
                            rcc.highlighted = false;
                        }
                        else
                            rcc.Visibility = Visibility.Visible;
                    }
                }
            }));
        }

        private void OnItemMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The Tag doubles as the result, so clicking "not assigned" yields 18.
            selectedItemID = (int)((ReceiverChannelComponent)sender).Tag;
            Close();
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            currentCursor = Cursors.Arrow;
            // Screen coordinates are used so the offset stays correct while the window itself
            // moves under the pointer.
            pos = this.PointToScreen(Mouse.GetPosition(this));
            orgLeft = Left;
            orgTop = Top;

            // Capturing to the header keeps move events coming even when the pointer leaves the
            // window during a fast drag.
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

            // Dragging is detected by the cursor set in OnMouseDown; OnMouseUp clears it.
            if (currentCursor == Cursors.Arrow)
            {
                Point p = this.PointToScreen(Mouse.GetPosition(this));
                if (p != pos)
                {
                    // New position is the starting corner plus pointer travel, e.g. orgLeft 100,
                    // pos.X 500, p.X 540 gives left 140.
                    double left = orgLeft + p.X - pos.X;
                    double top = orgTop + p.Y - pos.Y;
                    // Clamped so the window cannot be dragged past the top or left screen edge.
                    if (left < 0) left = 0;
                    if (top < 0) top = 0;
                    Left = left;
                    Top = top;
                }
            }
        }

        private void OnCloseMouseEnter(object sender, MouseEventArgs e)
        {
            btnClose.Source = UITool.getImageResource("/res/window_close_highlighted.png");
        }

        private void OnCloseMouseLeave(object sender, MouseEventArgs e)
        {
            btnClose.Source = UITool.getImageResource("/res/window_close.png");
        }

        private void OnCloseMouseDown(object sender, MouseButtonEventArgs e)
        {
            btnClose.Source = UITool.getImageResource("/res/window_close_pressed.png");
        }

        /// <summary>
        /// Closing on release rather than press lets the pressed image show first.
        /// </summary>
        private void OnCloseMouseUp(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Every position yields the arrow cursor, so the pointer looks the same across the whole
        /// window.
        /// </summary>
        private Cursor getCursor(Point pos)
        {
            return Cursors.Arrow;
        }
    }
}
