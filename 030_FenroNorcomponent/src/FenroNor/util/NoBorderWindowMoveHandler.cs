/*
 * Lets the user drag a window by one or more header elements. A left-button press on any header
 * records the pointer's screen position and the window's top-left corner, then captures the mouse.
 * While that record exists, each move shifts the window by the pointer's travel. Releasing the
 * mouse clears the record and releases capture. All headers share this one state, and every
 * measurement is taken against the first header.
 */
using FenroNor.util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenroNor.util
{
    public class NoBorderWindowMoveHandler
    {
        // --------------------------------------------------------------------
        private Window window = null;
        private UIElement header = null;
        private Point? pos;
        private double orgLeft = -1;
        private double orgTop = -1;
        // --------------------------------------------------------------------
        public NoBorderWindowMoveHandler(Window window, UIElement header) : this(window, new UIElement[] { header })
        {
        }
        // --------------------------------------------------------------------
        public NoBorderWindowMoveHandler(Window window, UIElement[] headerList)
        {
            this.window = window;
            // headerList must hold at least one element; the first one is used for every position
            // reading and for capture.
            this.header = headerList[0];
            foreach (UIElement header in headerList)
            {
                header.MouseDown += OnMouseDown;
                header.MouseUp += OnMouseUp;
                header.MouseMove += OnMouseMove;
            }
        }
        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed
              && e.ChangedButton == MouseButton.Left)
            {
                // The position is converted to screen coordinates so the reference stays fixed
                // while the window moves; a position taken relative to the header would move along
                // with it.
                pos = window.PointToScreen(Mouse.GetPosition(header));
                orgLeft = window.Left;
                orgTop = window.Top;
                // Capture keeps move and up events coming to the header while a fast drag puts the
                // pointer outside it.
                Mouse.Capture(header);
            }
        }
        // --------------------------------------------------------------------
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing any button ends the drag.
            Mouse.Capture(null);
            pos = null;
        }
        // --------------------------------------------------------------------
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (pos.HasValue)
            {
                Point pformPos = window.PointToScreen(Mouse.GetPosition(header));
                if (pformPos != pos)
                {
                    Point scaling = UITool.getDisplayScaling(window);
                    // Screen offsets are in device pixels and are divided by the display scale to
                    // get WPF units. For example, at a scale of 1.25 a drag of 100 pixels moves
                    // Left by 80.
                    var newLeft = orgLeft + ((pformPos.X - pos.Value.X) / scaling.X);
                    var newTop = orgTop + ((pformPos.Y - pos.Value.Y) / scaling.Y);
                    // The window is never moved past the left or top edge of the coordinate
                    // origin.
                    if (newLeft < 0) newLeft = 0;
                    if (newTop < 0) newTop = 0;
                    window.Left = newLeft;
                    window.Top = newTop;
                }
            }
        }
        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
    }
}
