/*
 * Draws a line graph of a fixed number of integer points across the full width of the control: a
 * vertical grid line at each point, a baseline, and segments between neighbouring points. Values
 * are clamped and scaled against PointMaxValue upward from the baseline, which sits at the bottom
 * or, when Symetric, in the middle. With Smooth, the straight segments use a lighter pen and the
 * points from BezierCurve.getCurveControlPoints are drawn over them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using FenroNor.util;

namespace FenroNor.component
{
    public class PointCurve : UserControl
	{

		Pen pen_raster = new Pen(new SolidColorBrush(Color.FromRgb(230, 230, 230)), 1);
		Pen pen_nullline = new Pen(new SolidColorBrush(Color.FromRgb(200, 200, 200)), 2);
		Pen pen_graph = new Pen(new SolidColorBrush(Color.FromRgb(250, 120, 120)), 2);
		Pen pen_graph_shadow = new Pen(new SolidColorBrush(Color.FromRgb(200, 180, 180)), 1);

		int[] pointvalue;



		public PointCurve()
		{
			PointMinValue = 0;
			PointMaxValue = 120;
			Symetric = false;
			Smooth = false;

		}


		protected override void OnRender(DrawingContext drawingContext)
		{
			double[] xvalues = null;
			double nullline = this.ActualHeight - 2;
			if (Symetric == true)
			{
				nullline = this.ActualHeight / 2;
			}

			if (pointvalue != null)
			{
				xvalues = new double[PointCount];

				for (int i = 0; i < PointCount; i++)
				{
					// Points are evenly spaced from x=0 to ActualWidth; a width of 300 with 4
					// points gives 0, 100, 200 and 300.
					xvalues[i] = this.ActualWidth / (PointCount-1) * i;
					drawingContext.DrawLine(pen_raster, new Point(xvalues[i], this.ActualHeight), new Point(xvalues[i], 0));
				}
			}

            drawingContext.DrawLine(pen_nullline, new Point(0, nullline), new Point(this.ActualWidth, nullline));


			if (pointvalue != null)
			{
				for (int i = 0; i <  PointCount - 1; i++)
				{
					double y1 = nullline - point2pos(getPoint(i));
					double y2 = nullline - point2pos(getPoint(i + 1));


					drawingContext.DrawLine(Smooth ? pen_graph_shadow : pen_graph, new Point(xvalues[i], y1), new Point(xvalues[i + 1], y2));

				}
			}

			if (Smooth)
			{
				drawSmooth(drawingContext, nullline);

			}
		}

		void drawSmooth(DrawingContext drawingContext, double nullline)
		{						
			if (PointCount > 0)
			{
				Point[] points = new Point[PointCount];

				for (int i = 0; i < PointCount; i++)
				{
					// Y stays in value units here and is converted by point2pos only after the
					// curve has been computed.
					points[i] = new Point(this.ActualWidth / (PointCount-1) * i, getPoint(i));
				}

				Point[] curve = BezierCurve.getCurveControlPoints(points);

				for (int i = 0; i < curve.Length - 1; i++)
				{
					double y1 = nullline - point2pos(curve[i].Y);
					double y2 = nullline - point2pos(curve[i+1].Y);
					drawingContext.DrawLine(pen_graph, new Point(curve[i].X, y1), new Point(curve[i + 1].X, y2));

				}

			}

			
		}

		/// <summary>
		/// Converts a value to pixels above the baseline, scaling by PointMaxValue alone. With max
		/// 120, value 60 and height 103: 60/120*100 = 50. Symmetric mode uses half of the height
		/// less 6, and values below the middle need PointMinValue set below zero.
		/// </summary>
		private double point2pos(double point)
		{
			if (point < PointMinValue) point = PointMinValue;
			if (point > PointMaxValue) point = PointMaxValue;

			if (Symetric)
			{
				return (point / PointMaxValue) * ((this.ActualHeight - 6) / 2);
			}
			else
			{
                return (point / PointMaxValue) * (this.ActualHeight - 3);
			} 
		}

		public int getPoint(int point)
		{
			int retval = 0;

			// With no array, or an index past its end, the result is 0.
			if (pointvalue != null && pointvalue.Length > point)
			{
				retval = pointvalue[point];
			}

			return retval;
		}

		public void setPoint(int point, int value)
		{
			// Writes past the end of the array are ignored and cause no redraw.
			if (pointvalue != null && pointvalue.Length > point)
			{
				pointvalue[point] = value;
				this.InvalidateVisual();
			}
		}


		public int PointMinValue
		{
			get;
			set;
		}

		public int PointMaxValue
		{
			get;
			set;
		}

		public int PointCount
		{
			get
			{
				int retval = 0;
				if(pointvalue != null) retval = pointvalue.Length;

				return retval;
			}
			set
			{
				// Previous values are discarded, every point starts at 0, and no redraw is
				// requested.
				pointvalue = new int[value];
			}
		}

		public bool Symetric
		{
			get;
			set;
		}

		public bool Smooth
		{
			get;
			set;
		}
	}
}
