using System.Collections.Generic;
using System.Windows;

namespace FenroNor.util
{
    /// <summary>
    /// Smooth curve through a row of knots, for PointCurve's smoothed graph.
    /// </summary>
    public class BezierCurve
    {
        private const int STEPS = 16;

        /// <summary>
        /// Points along a smooth curve through the knots: each span between two knots is a cubic
        /// Bezier whose control points follow the neighbouring knots (Catmull-Rom tangents),
        /// sampled in STEPS pieces. Fewer than three knots come back as they are.
        /// </summary>
        public static Point[] getCurveControlPoints(Point[] knots)
        {
            if (knots == null || knots.Length < 3)
            {
                return knots;
            }
            List<Point> curve = new List<Point>();
            for (int i = 0; i < knots.Length - 1; i++)
            {
                Point p0 = knots[i == 0 ? 0 : i - 1];
                Point p1 = knots[i];
                Point p2 = knots[i + 1];
                Point p3 = knots[i + 2 < knots.Length ? i + 2 : i + 1];
                Point c1 = new Point(p1.X + (p2.X - p0.X) / 6, p1.Y + (p2.Y - p0.Y) / 6);
                Point c2 = new Point(p2.X - (p3.X - p1.X) / 6, p2.Y - (p3.Y - p1.Y) / 6);
                for (int s = 0; s < STEPS; s++)
                {
                    double t = (double)s / STEPS;
                    double u = 1 - t;
                    curve.Add(new Point(
                        u * u * u * p1.X + 3 * u * u * t * c1.X + 3 * u * t * t * c2.X + t * t * t * p2.X,
                        u * u * u * p1.Y + 3 * u * u * t * c1.Y + 3 * u * t * t * c2.Y + t * t * t * p2.Y));
                }
            }
            curve.Add(knots[knots.Length - 1]);
            return curve.ToArray();
        }
    }
}
