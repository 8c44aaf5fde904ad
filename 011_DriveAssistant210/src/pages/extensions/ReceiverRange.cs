/*
 * A WPF canvas that draws a channel's accepted receiver range as a bar and the live receiver value
 * as a vertical line. Once loaded it listens to the device's RC input event, and it stops
 * listening on unload. Each event copies the selected channel's value and requests a redraw.
 * Rendering maps min, max and current values from the 1800 to 4200 span onto the control width.
 */
using DriveAssistant_2_0_1.communication.messages;
using DriveAssistant_2_0_1.util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FenroNor.util;

namespace DriveAssistant_2_0_1.pages.extensions {
    //snapstodevicepixels important für scharfe linien.

    public class ReceiverRange : Canvas {

        /// <summary>
        /// Shared by every instance; the bar switches to the highlight brush while the value is in
        /// range.
        /// </summary>
        private static Pen rxPen = new Pen( new SolidColorBrush(Color.FromRgb(200, 130, 130)), 2);
        private static Brush fgBrush = new SolidColorBrush(Color.FromRgb(44, 90, 145));
        private static Brush fgBrush_highlight = new SolidColorBrush(Color.FromRgb(64, 138, 225));

        public int channel { get; set; }
        public int receiverValue { get; set; }
        public int minValue { get; set; }
        public int maxValue { get; set; }

        public ReceiverRange() {
            SnapsToDevicePixels = true;
            ClipToBounds = true;
            Loaded += OnLoaded;
            Unloaded += OnUnload;
        }

        private void OnLoaded(object sender, RoutedEventArgs e) {
            communication.DriveAssistantDevice.getInstance().RCInputAvailable += OnRCInputAvailable;
        }

        private void OnUnload(object sender, RoutedEventArgs e) {
            communication.DriveAssistantDevice.getInstance().RCInputAvailable -= OnRCInputAvailable;
        }

        private void OnRCInputAvailable(object sender, EventArgs e) {
            // Queued on this control's dispatcher, so reading the message and InvalidateVisual run
            // on the UI thread.
            Dispatcher.BeginInvoke(new Action(() => {
                RAWRCInputMessage msg = communication.DriveAssistantDevice.getInstance().rcInput;
                if (msg != null) {
                    if(channel < msg.channels.Length) {
                        receiverValue = msg.channels[channel];
                    } else {
                        // A channel the message doesn't carry is shown at 3000.
                        receiverValue = 3000;
                    }
                    InvalidateVisual();
                }
            }));
        }

        protected override void OnRender(DrawingContext drawingContext) {
            base.OnRender(drawingContext);

            int minPX = UITool.map(minValue, 1800, 4200, 0, (int)ActualWidth);
            int maxPX = UITool.map(maxValue, 1800, 4200, 0, (int)ActualWidth);
            int currPX = UITool.map(receiverValue, 1800, 4200, 0, (int)ActualWidth);
            // Bounds are inclusive, so with min 2000 and max 4000 a value of 4000 still
            // highlights.
            bool isOk = receiverValue >= minValue && receiverValue <= maxValue;

            // Starting at -5 and adding 5 to the height pushes the top edge past the clipped
            // bounds.
            drawingContext.DrawRectangle(isOk ? fgBrush_highlight : fgBrush, null, new Rect(minPX, -5, maxPX - minPX, ActualHeight + 5 ));

            drawingContext.DrawLine(rxPen, new Point(currPX, 0), new Point(currPX, ActualHeight));

        }

    }
}
