/*
 * Draws line graphs on a canvas from lists of integer samples. Each Line keeps its own colour,
 * visibility flag and sample list. OnRender draws every visible line as a chain of segments spaced
 * 3 pixels apart, with the first sample at the right and each later sample further left. cropLines
 * and cropLine trim every list to the number of samples that fit the canvas width.
 */
using DriveAssistant_2_0_1.communication.messages;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
namespace DriveAssistant_2_0_1.pages.information
{
    class DiagrammComponent : Canvas
    {
        public class Line
        {
            public Color color = Colors.Black;
            public List<int> data = new List<int>();
            public bool visible = false;
            /// <summary>
            /// Drops entries from the start of the list until at most maxCount remain; for example,
            /// 120 entries with maxCount 100 lose the first 20. A negative maxCount makes
            /// RemoveRange throw, and the empty catch swallows it, leaving data unchanged.
            /// </summary>
            public void cropData(int maxCount)
            {
                try
                {
                    if (data.Count > maxCount)
                    {
                        data.RemoveRange(0, data.Count - maxCount);
                    }
                }
                catch
                {

                }
            }
        };

        public List<Line> lineList = new List<Line>();

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            foreach (Line l in lineList)
            {
                if (l.visible)
                {
                    Pen p = new Pen(new SolidColorBrush(l.color), 1);

                    // Starting at x = Count*3 puts data[0] at the right and moves each following
                    // sample 3 pixels left, so the last sample lands at x = 3; the first segment
                    // starts at the vertical middle.
                    int actualXPos = l.data.Count * 3;         
                    int actualYPos = (int)this.Height / 2;
              
                    foreach (int entry in l.data)
                    {
                        // A sample is scaled down by 15 with integer division and drawn above the
                        // middle when positive; with Height 200 and entry 300 the point is at 100
                        // - 20 = 80, then clamped into 0..Height-1.
                        int nextYPos = ((int)this.Height /2) - (entry / 15);

                        if (nextYPos < 0) nextYPos = 0;
                        if (nextYPos > this.Height - 1) nextYPos = (int) this.Height - 1;

                        drawingContext.DrawLine(p, new System.Windows.Point(actualXPos + 3, actualYPos), new System.Windows.Point(actualXPos, nextYPos));

                        actualYPos = nextYPos;
                        actualXPos -= 3;
                    }
                }
            }
        }

        public void cropLines()
        {
            foreach (Line l in lineList)
            {
                cropLine(l);
            }
        }

        public void cropLine(Line line)
        {
            // One sample takes 3 pixels, so a Width of 300 keeps the latest 100 entries of the
            // list, counted from its end.
            int maxCount = (int)this.Width / 3;
            line.cropData(maxCount);
        }
    }
}
