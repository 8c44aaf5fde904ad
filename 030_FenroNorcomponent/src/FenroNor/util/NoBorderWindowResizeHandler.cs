/*
 * Lets the user both move a borderless window by its header elements and resize it from the right
 * edge, the bottom edge and the bottom-right corner. The header handlers work like a plain move:
 * they track the pointer in screen coordinates and shift Left and Top. The window handlers set the
 * cursor on every move, from where the pointer sits within BorderWidth of an edge. A press while
 * the cursor is not the arrow records the size and start point and captures the mouse, and later
 * moves change Height, Width or both. Both paths share pos, orgLeft and orgTop, so a mouse up on
 * either path ends a drag on the other.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenroNor.util
{
    public class NoBorderWindowResizeHandler
    {
        // --------------------------------------------------------------------
        public const int BORDER_WIDTH = 5;
        // --------------------------------------------------------------------
        private Window window = null;
        private FrameworkElement header = null;
        private Point? pos;
        private double orgLeft = -1;
        private double orgTop = -1;
        /// <summary>
        /// This is the cursor seen at the press, which fixes which edges a drag resizes, since
        /// window.Cursor keeps changing as the pointer moves. It stays null during a header drag,
        /// so the window handler, which also receives the bubbled moves, changes no size.
        /// </summary>
        private Cursor currentCursor = null;
        private double orgWidth;
        private double orgHeight;
        /// <summary>
        /// This is the width, in WPF units, of the band along the right and bottom edges where a
        /// resize can start; it defaults to BORDER_WIDTH.
        /// </summary>
        public int BorderWidth { get; set; }
        // --------------------------------------------------------------------
        public NoBorderWindowResizeHandler(Window window, FrameworkElement header) : this(window, new FrameworkElement[] { header })
        {
        }
        // --------------------------------------------------------------------
        public NoBorderWindowResizeHandler(Window window, FrameworkElement header, FrameworkElement secondHeader) : this(window, secondHeader == null ? new FrameworkElement[] { header } : new FrameworkElement[] { header, secondHeader })
        {
        }
        // --------------------------------------------------------------------
        public NoBorderWindowResizeHandler(Window window, FrameworkElement[] headerList)
        {
            this.window = window;
            // The first header is used for position readings, for capture, and for the height
            // below which the right edge is not a resize zone.
            this.header = headerList[0];
            // These window-level handlers also receive mouse events that bubble up from the
            // headers.
            this.window.MouseDown += OnWindowMouseDown;
            this.window.MouseUp += OnWindowMouseUp;
            this.window.MouseMove += OnWindowMouseMove;

            foreach (FrameworkElement header in headerList)
            {
                header.MouseDown += OnMouseDown;
                header.MouseUp += OnMouseUp;
                header.MouseMove += OnMouseMove;
            }

            BorderWidth = BORDER_WIDTH;
        }
        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed && e.ChangedButton == MouseButton.Left)
            {
                pos = window.PointToScreen(Mouse.GetPosition(header));
                orgLeft = window.Left;
                orgTop = window.Top;
                Mouse.Capture(header);
            }
        }
        // --------------------------------------------------------------------
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture(null);
            pos = null;
        }
        // --------------------------------------------------------------------
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (pos.HasValue)
            {
                Point pformPos = window.PointToScreen(Mouse.GetPosition(header));
                if (pformPos != pos.Value)
                {
                    Point scaling = UITool.getDisplayScaling(window);
                    var newLeft = orgLeft + ((pformPos.X - pos.Value.X) / scaling.X);
                    var newTop = orgTop + ((pformPos.Y - pos.Value.Y) / scaling.Y);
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
        private void OnWindowMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press starts a resize only when the pointer is on a resize zone; everywhere else
            // getCursor set the arrow.
            if (window.Cursor != Cursors.Arrow)
            {
                currentCursor = window.Cursor;
                // The position is relative to the window, which stays stable here because resizing
                // from the right or bottom never moves Left or Top.
                pos = Mouse.GetPosition(window);
                orgWidth = window.Width;
                orgHeight = window.Height;
                orgLeft = window.Left;
                orgTop = window.Top;
                // The sender is the window, so capture keeps the drag going when the pointer
                // leaves the window while it is being enlarged.
                Mouse.Capture((UIElement)sender);
            }
        }
        // --------------------------------------------------------------------
        private void OnWindowMouseUp(object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture(null);
            currentCursor = null;
            pos = null;
        }
        // --------------------------------------------------------------------
        private void OnWindowMouseMove(object sender, MouseEventArgs e)
        {
            // The cursor is updated on every move, even during a drag; currentCursor keeps the
            // drag type fixed.
            window.Cursor = getCursor(e.GetPosition(window));
            if (pos.HasValue)
            {
                Point wformPos = Mouse.GetPosition(window);

                // SizeNWSE appears in both checks, so a drag from the corner changes both the
                // height and the width.
                if (currentCursor == Cursors.SizeNS || currentCursor == Cursors.SizeNWSE)
                {
                    if (e.LeftButton == MouseButtonState.Pressed && wformPos != pos.Value)
                    {
                        // For example, an original height of 600 and a pointer 40 units lower
                        // gives 640. A value not above MinHeight is ignored, so shrinking stops
                        // just above it.
                        var newHgt = orgHeight + (wformPos.Y - pos.Value.Y);
                        if (newHgt > window.MinHeight )
                            window.Height = newHgt;
                    }
                }
                if (currentCursor == Cursors.SizeWE || currentCursor == Cursors.SizeNWSE)
                {
                    if (e.LeftButton == MouseButtonState.Pressed && wformPos != pos.Value)
                    {
                        // Same as the height case: the horizontal travel is added to the original
                        // width, and a value not above MinWidth is ignored.
                        var newWth = orgWidth + (wformPos.X - pos.Value.X);
                        if (newWth > window.MinWidth )
                            window.Width = newWth;
                    }
                }
            }
        }

        private Cursor getCursor(Point pos)
        {

            Cursor cursor = null;
            // The corner is checked first so it wins over the separate bottom and right zones.
            if (pos.Y > window.ActualHeight - BorderWidth && pos.X > window.ActualWidth - BorderWidth)
            {
                cursor = Cursors.SizeNWSE;
            }
            else if (pos.Y > window.ActualHeight - BorderWidth)
            {
                cursor = Cursors.SizeNS;
            }
            else if (pos.Y > header.ActualHeight && pos.X > window.ActualWidth - BorderWidth)
            {
                cursor = Cursors.SizeWE;
            }
            else
            {
                // Anywhere else gives the arrow, which also makes OnWindowMouseDown ignore the
                // press; there is no resizing from the top or left.
                cursor = Cursors.Arrow;
            }
            return cursor;
        }
    }
}
