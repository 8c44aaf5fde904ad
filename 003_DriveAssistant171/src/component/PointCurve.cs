using DriveAssistant_1_7_1.util;
using System.Windows.Controls;
using System.Windows;
using System.Drawing;
using System.Windows.Media;

namespace DriveAssistant_1_7_1.component
{
	/// <summary>
	/// Kurve of points. Kurve positiv or positiv/negative
	/// </summary>
	public class PointCurve : UserControl
	{
		// point values
		private int[] pointvalue;
		// Pen to draw the graph
		private System.Windows.Media.Pen pen_raster = new System.Windows.Media.Pen(new SolidColorBrush(System.Windows.Media.Color.FromRgb(230, 230, 230)), 1);
		private System.Windows.Media.Pen pen_nullline = new System.Windows.Media.Pen(new SolidColorBrush(System.Windows.Media.Color.FromRgb(200, 200, 200)), 2);
		private System.Windows.Media.Pen pen_graph = new System.Windows.Media.Pen(new SolidColorBrush(System.Windows.Media.Color.FromRgb(250, 120, 120)), 2);
		private System.Windows.Media.Pen pen_graph_shadow = new System.Windows.Media.Pen(new SolidColorBrush(System.Windows.Media.Color.FromRgb(200, 180, 180)), 1);

		/// <summary>
		/// Constructor.
		/// </summary>
		public PointCurve()
		{
			PointMinValue = 0;
			PointMaxValue = 120;
			Symetric = false;
			Smooth = false;
		}

		/// <summary>
		/// Draw the curve graph. UserControl override render function.
		/// </summary>
		/// <param name="drawingContext">The drawing context give from UserControl</param>
		override protected void OnRender(System.Windows.Media.DrawingContext drawingContext)
		{
			double[] x = null;

			// The base line sits 2 px above the bottom. In symmetric mode it is the vertical
			// centre, so values can go below it.
			double nullline = ActualHeight - 2;
			if (Symetric)
			{
				nullline = ActualHeight / 2;
			}

			// print vertical lines, distance between points
			if (pointvalue != null)
			{
				x = new double[PointCount];
				for (int i = 0; i < PointCount; i++)
				{
					// Points are spread evenly over the full width, e.g. width 300 with 4 points
					// gives x = 0, 100, 200, 300.
					x[i] = ActualWidth / (PointCount - 1) * i;
					drawingContext.DrawLine(pen_raster, new System.Windows.Point(x[i], ActualHeight), new System.Windows.Point(x[i], 0));
				}
			}

			// print the nullline
			drawingContext.DrawLine(pen_nullline, new System.Windows.Point(0, nullline), new System.Windows.Point(ActualWidth, nullline));

			// print the kurve points
			if (pointvalue != null)
			{
				for (int i = 0; i < PointCount - 1; i++)
				{
					// Screen y grows downward, so the scaled value is subtracted from the base
					// line.
					double ypt0 = +(nullline - point2pos(getPoint(i)));
					double ypt1 = nullline - point2pos(getPoint(i + 1));

					// When smoothing, the straight segments are only a thin shadow under the
					// smoothed line.
					drawingContext.DrawLine(Smooth ? pen_graph_shadow : pen_graph, new System.Windows.Point(x[i], ypt0), new System.Windows.Point(x[i + 1], ypt1));
				}
			}

			// print smooth graph
			if (Smooth)
			{
				drawSmooth(drawingContext, nullline);
			}
		}

		/// <summary>
		/// print the smooth graph
		/// </summary>
		/// <param name="drawingContext">Drawing contect given from UserControl</param>
		/// <param name="nullline">Nullline graph. Calculated from OnRender function</param>
		private void drawSmooth(System.Windows.Media.DrawingContext drawingContext, double nullline)
		{
			if (PointCount > 0)
			{
				// calculate graph points.
				System.Windows.Point[] pt = new System.Windows.Point[PointCount];
				for (int i = 0; i < PointCount; i++)
				{
					// Y holds the raw value, not a pixel position; it is scaled after the control
					// points are computed.
					pt[i] = new System.Windows.Point(ActualWidth / (PointCount - 1) * i, getPoint(i));
				}
				System.Windows.Point[] ptsplin = BezierCurve.getCurveControlPoints(pt);

				// print smooth line
				for (int i = 0; i < ptsplin.Length - 1; i++)
				{
					double ypt0 = +(nullline - point2pos(ptsplin[i].Y));
					double ypt1 = nullline - point2pos(ptsplin[i + 1].Y);

					drawingContext.DrawLine(pen_graph, new System.Windows.Point(ptsplin[i].X, ypt0), new System.Windows.Point(ptsplin[i + 1].X, ypt1));

				}
			}
		}

		/// <summary>
		/// calculate the position in graph for point
		/// </summary>
		/// <param name="point">point value</param>
		/// <returns>graph value</returns>
		private double point2pos(double point)
		{

			// With the default minimum of 0, negative values are clamped onto the base line.
			if (point < PointMinValue)
			{
				point = PointMinValue;
			}
			if (point > PointMaxValue)
			{
				point = PointMaxValue;
			}
			if (Symetric)
			{
				// Values scale by PointMaxValue, not by the range. E.g. height 126, max 120: value
				// 60 maps to 30 px from the centre.
				return (((double)point / PointMaxValue) * ((ActualHeight -6) / 2));
			}
			else
			{
				return (((double)point / PointMaxValue) * (ActualHeight - 3));
			}
		}

		/// <summary>
		/// Get point value in the array
		/// </summary>
		/// <param name="point">value index in the point value array</param>
		/// <returns>point value from the point value array</returns>
		public int getPoint(int point)
		{
			int p = 0;
			if (pointvalue != null)
			{
				// An index at or beyond the array length reads as 0.
				if (pointvalue.Length > point)
				{
					p = pointvalue[point];
				}
			}
			return p;
		}

		/// <summary>
		/// Set a value in the pointvalue
		/// </summary>
		/// <param name="point">value index in the value array</param>
		/// <param name="value">value for the graph</param>
		public void setPoint(int point, int value)
		{
			if (pointvalue != null)
			{
				// Writes past the end, or before PointCount is set, are ignored.
				if (pointvalue.Length > point)
				{
					pointvalue[point] = value;
					this.InvalidateVisual();
				}
			}
		}

		/// <summary>Lowest point value</summary>
		public int PointMinValue { get; set; }

		/// <summary>Highest point value</summary>
		public int PointMaxValue { get; set; }

		/// <summary>Number of points</summary>
		public int PointCount
		{
			set
			{
				// Replaces the array with zeros, dropping all earlier values.
				pointvalue = new int[value];
			}
			get
			{
				int p = 0;
				if (pointvalue != null)
				{
					p = pointvalue.Length;
				}
				return p;
			}
		}

		public bool Symetric { get; set; }

		/// <summary>Draw the smoothed graph</summary>
		public bool Smooth { get; set; }
	}
}
