/*
 * Bordered, rounded bar display: the outer control forwards its properties to an inner Canvas that
 * paints the bar in OnRender. In progress mode the bar fills from the left or bottom in proportion
 * to Value between Minimum and Maximum. Otherwise it grows from a middle line toward the side
 * given by Value's sign, over optional coloured ranges when horizontal. The inner canvas repaints
 * when its Value is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FenroNor.component
{
	public class ProgressComponent : ClippingBorder
    {
        Progress prg = new Progress();

        public ProgressComponent()
        {

            this.SnapsToDevicePixels = true;
            BorderBrush = new SolidColorBrush(Color.FromRgb(200, 200, 200));
            BorderThickness = new Thickness(1);
            this.ClipToBounds = true;

            prg = new Progress();
            Child = prg;

            ProgressMode = true;
            OrientationHorizontal = true;
            CornerRadius = new CornerRadius(6);

            Minimum = 0;
            Maximum = 100;
            Value = 30;

            prg.Foreground = new SolidColorBrush(Color.FromRgb(44, 90, 145));
            prg.Background = new SolidColorBrush(Color.FromRgb(238, 238, 238));
        }


        /// <summary>
        /// Bounds are value units measured from zero. They are drawn only in horizontal centre mode
        /// and picked up at the next render.
        /// </summary>
        public void addBackroundRange(int from, int to, Color color)
        {
            Progress.BackgroundRange b = new Progress.BackgroundRange();

            b.from = from;
            b.to = to;
            b.brush = new SolidColorBrush(color);

            prg.backgroundRangeList.Add(b);
        }


        /// <summary>
        /// Minimum and Maximum are read at render time; changing them alone does not repaint the
        /// inner canvas.
        /// </summary>
        public int Minimum
        {
            get { return prg.Minimum; }
            set
            {
                prg.Minimum = value;
            }
        }

        public int Maximum
        {
            get { return prg.Maximum; }
            set
            {
                prg.Maximum = value;
            }
        }

        public int Value
        {
            get { return prg.Value; }
            set
            {
                prg.Value = value;
            }
        }

        public Boolean ProgressMode
        {
            get { return prg.ProgressMode; }
            set
            {
                prg.ProgressMode = value;
                // Reassigning Value makes the inner canvas redraw, since its mode flags are plain
                // auto-properties.
                prg.Value = prg.Value;
            }
        }

        public Boolean OrientationHorizontal
        {
            get { return prg.OrientationHorizontal; }
            set
            {
                prg.OrientationHorizontal = value;
                prg.Value = prg.Value;
            }
        }

        public int Padding
        {
            get {  return prg.Padding; }
            set
            {
                prg.Padding = value;
                // Padding insets the bar at top and bottom, and only in horizontal centre mode.
                InvalidateVisual();
            }
        }




        class Progress : Canvas
        {
            public List<BackgroundRange> backgroundRangeList = new List<BackgroundRange>();

            /// <summary>
            /// Static, so one pen is shared by all instances.
            /// </summary>
            static Pen middlePen = new Pen(new SolidColorBrush(Color.FromRgb(130, 130, 130)), 1);


            public Progress()
            {
                this.SnapsToDevicePixels = true;
                this.ClipToBounds = true;
            }


            public Boolean ProgressMode
            {
                get;
                set;
            }

            public Boolean OrientationHorizontal
            {
                get;
                set;
            }

            public int Padding
            {
                get;
                set;
            }

            public int Minimum
            {
                get;
                set;
            }

            public int Maximum
            {
                get;
                set;
            }

            int value;
            public int Value
            {
                get { return value; }
                set
                {
                    this.value = value;
                    InvalidateVisual();
                }
            }

            /// <summary>
            /// Hides the Canvas brushes with plain properties used only by OnRender. Assignments
            /// through the Progress-typed field go here, not to the Canvas's own brush.
            /// </summary>
            new public Brush Foreground
            {
                get;
                set;
            }

            new public Brush Background
            {
                get;
                set;
            }


            protected override void OnRender(DrawingContext drawingContext)
            {
                if (OrientationHorizontal)
                {

                    if (ProgressMode)
                    {
                        // With range 0 to 100, Value 30 and width 200, the left 60 px get the
                        // foreground and the rest the background. Results beyond the control are
                        // clamped.
                        double width = (((double)Value - (double)Minimum) / ((double)Maximum - (double)Minimum)) * (this.ActualWidth);

                        if (width < 0) width = 0;
                        if (width > ActualWidth) width = ActualWidth;

                        drawingContext.DrawRectangle(Foreground, null, new Rect(0, 0, width, ActualHeight));
                        drawingContext.DrawRectangle(Background, null, new Rect(width, 0, ActualWidth - width, ActualHeight));
                    }
                    else
                    {
                        // Centre mode measures Value from zero, not from Minimum, and the whole
                        // range spans the full width. With range -50 to 50, width 200 and Value
                        // 20, the bar is 40 px right of the middle. The size is capped at half the
                        // width, and the sign picks the side.
                        double width = (this.ActualWidth / (Maximum - Minimum)) * Value;

                        Boolean positiv = (width > 0 ? true : false);

                        width = Math.Abs(width);

                        if (width < 0) width = 0;
                        if (width > ActualWidth / 2) width = ActualWidth / 2;

                        // Paint order: background, then ranges, then bar, then the middle line on
                        // top.
                        drawingContext.DrawRectangle(Background, null, new Rect(0, 0, ActualWidth, ActualHeight));

                        foreach (BackgroundRange r in backgroundRangeList)
                        {

                            // Bounds become offsets right of the middle, and calculateWidth turns
                            // negatives into 0. With width 200, range 100 and bounds 10 to 30, the
                            // band covers x=120 to 160.
                            int from = (int)(calculateWidth(r.from));
                            int to = (int)(calculateWidth(r.to));

                            drawingContext.DrawRectangle(r.brush, null, new Rect(ActualWidth / 2 + from, 0, to - from, ActualHeight));
                        }

                        if (positiv)
                        {
                            drawingContext.DrawRectangle(Foreground, null, new Rect(ActualWidth / 2, Padding, width, ActualHeight - Padding * 2));
                        }
                        else
                        {
                            drawingContext.DrawRectangle(Foreground, null, new Rect(ActualWidth / 2 - width, Padding, width, ActualHeight - Padding * 2));
                        }


                        //Mittellinie
                        drawingContext.DrawLine(middlePen, new Point(ActualWidth / 2, 0), new Point(ActualWidth / 2, ActualHeight));

                    }
                }
                else
                {
                    if (ProgressMode)
                    {
                        // Vertical progress fills from the bottom: the foreground rect starts at
                        // ActualHeight minus height.
                        double height = (((double)Value - (double)Minimum) / ((double)Maximum - (double)Minimum)) * (this.ActualHeight);

                        if (height < 0) height = 0;
                        if (height > ActualHeight) height = ActualHeight;


                        drawingContext.DrawRectangle(Foreground, null, new Rect(0, ActualHeight - height, ActualWidth, height));
                        drawingContext.DrawRectangle(Background, null, new Rect(0, 0, ActualWidth, ActualHeight - height));
                    }
                    else
                    {
                        // Same scale as horizontal centre mode. Positive values fill below the
                        // middle line and negative ones above, since y grows downward.
                        double height = (this.ActualHeight / (Maximum - Minimum)) * Value;

                        Boolean positive = (height > 0 ? true : false);

                        height = Math.Abs(height);

                        if (height < 0) height = 0;
                        if (height > ActualHeight / 2) height = ActualHeight / 2;

                        drawingContext.DrawRectangle(Background, null, new Rect(0, 0, ActualWidth, ActualHeight));

                        if (positive)
                        {
                            drawingContext.DrawRectangle(Foreground, null, new Rect(0, ActualHeight / 2, ActualWidth, height));
                        }
                        else
                        {
                            drawingContext.DrawRectangle(Foreground, null, new Rect(0, ActualHeight / 2 - height, ActualWidth, height));
                        }


                        //Mittellinie
                        drawingContext.DrawLine(middlePen, new Point(0, ActualHeight / 2), new Point(ActualWidth, ActualHeight / 2));
                    }
                }

            }

            /// <summary>
            /// Converts a value to a pixel offset with the centre-mode scale, clamped to
            /// 0..ActualWidth.
            /// </summary>
            double calculateWidth(int value)
            {
                double width = (this.ActualWidth / (Maximum - Minimum)) * value;

                if (width < 0) width = 0;
                if (width > ActualWidth) width = ActualWidth;

                return width;
            }

            /// <summary>
            /// One coloured band in value units; both bounds go through calculateWidth at render
            /// time.
            /// </summary>
            public class BackgroundRange
            {
                public int from;
                public int to;
                public SolidColorBrush brush;
            }


        }
    }
}
