/*
 * Draws line graphs on a canvas, one per visible Line, with each data point 3 pixels apart
 * horizontally and scaled vertically around the middle of the control. cropLine and cropLines trim
 * each series to the number of points that fit in the current Width, so callers append values to a
 * Line's data and crop it before a redraw.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace DriveAssistant_1_7_1.pages.information
{
    class DiagrammComponent : Canvas
    {
        public List<Line> lineList = new List<Line>();

        public DiagrammComponent()
        {

        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            foreach (Line l in lineList)
            {
                if (!l.visible) continue;
                Pen linePen = new Pen(new SolidColorBrush(l.color), 1);
                // The first data value is placed furthest right, at x = Count*3, and the last
                // lands at x = 3.
                int x = l.data.Count * 3;
                int y = (int)Height / 2;
                foreach (int value in l.data)
                {
                    // Values are divided by 15 and measured up from the vertical centre, with
                    // integer division; for example, with Height 200, value 300 gives 100 - 20 =
                    // 80.
                    int newY = (int)Height / 2 - value / 15;
                    
                    
                    if (newY < 0) newY = 0;
                    if (newY > Height - 1) newY = (int)Height - 1;
                    // The first segment starts at the vertical centre, since y begins at Height /
                    // 2.
                    drawingContext.DrawLine(linePen, new Point(x + 3, y), new Point(x, newY));
                    y = newY;
                    x -= 3;
                }
            }
        }

        public void cropLines()
        {
            int maxCount = (int)Width / 3;
            foreach (Line l in lineList)
            {
                cropLine(l);    
            }
        }

        public void cropLine(Line line)
        {
            // At 3 pixels per point, a Width of 300 allows 100 points.
            int maxCount = (int)Width / 3;

            line.cropData(maxCount);
        }

        public class Line
        {
            public bool visible;
            public void cropData(int maxCount)
            {
                try
                {
                    // Removes the oldest entries from the front, so 110 values cropped to 100 drop
                    // indices 0 to 9.
                    if (data.Count > maxCount)
                        data.RemoveRange(0, data.Count - maxCount);
                }
                catch { }
            }
            public List<int> data = new List<int>();
            public Color color = Colors.Black;
        }

    }
}
