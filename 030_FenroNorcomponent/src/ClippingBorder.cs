/*
 * Clips a Border's child to a rounded rectangle built from the border's CornerRadius and
 * BorderThickness. Each render pass rebuilds the clip from the child's current RenderSize through
 * GetRoundRectangle and assigns it to the child's Clip, so the clip follows size changes. The
 * Child setter records the incoming child's own local Clip value and writes it back when that
 * child is replaced, so a removed child keeps the clip it had before. GetRoundRectangle is static
 * and can be used on its own: it sizes one ellipse box per corner, shrinks overlapping boxes in
 * proportion and traces them into one closed figure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenroNor.component
{
    public class ClippingBorder : Border
    {
        /// <summary>
        /// Holds what ReadLocalValue returned for the current child. It is typed object because
        /// that value can be a sentinel such as DependencyProperty.UnsetValue rather than a
        /// Geometry.
        /// </summary>
        private object oldClip = null;

        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            // The clip is recomputed before the base draws, on each render pass, because
            // RenderSize may have changed since the last pass.
            OnApplyChildClip();
            base.OnRender(dc);
        }

        public override UIElement Child
        {
            get { return base.Child; }
            set
            {
                // Assigning the same child again is ignored, so oldClip is not overwritten with
                // the clip this class set itself.
                if (this.Child != value)
                {
                    if (this.Child != null)
                    {
                        // Puts back the outgoing child's original local Clip in place of the
                        // rounded geometry applied by OnApplyChildClip.
                        this.Child.SetValue(UIElement.ClipProperty, oldClip);
                    }

                    if (value != null)
                    {
                        // This is read before base.Child is set and before any render, so it is
                        // the child's own value and not one set by this class.
                        this.oldClip = value.ReadLocalValue(UIElement.ClipProperty);
                    }
                    else
                    {
                        this.oldClip = null;
                    }

                    base.Child = value;
                }
            }
        }

        /// <summary>
        /// Last geometry assigned to the child; it is replaced on each call to OnApplyChildClip.
        /// </summary>
        private Geometry clipGeometry = null;

        protected virtual void OnApplyChildClip()
        {
            UIElement child = Child;

            if (child != null)
            {
                // The rectangle starts at 0,0 because Clip is interpreted in the child's own
                // coordinate space.
                clipGeometry = GetRoundRectangle(new Rect(Child.RenderSize), BorderThickness, CornerRadius);
                child.Clip = clipGeometry;
            }
        }

        public static Geometry GetRoundRectangle(Rect baseRect, Thickness thickness, CornerRadius cornerRadius)
        {
            // Negative radii and radii below Epsilon become 0, which later gives that corner an
            // empty box and a square corner.
            if (cornerRadius.TopLeft < double.Epsilon) { cornerRadius.TopLeft = 0; }
            if (cornerRadius.TopRight < double.Epsilon) { cornerRadius.TopRight = 0; }
            if (cornerRadius.BottomLeft < double.Epsilon) { cornerRadius.BottomLeft = 0; }
            if (cornerRadius.BottomRight < double.Epsilon) { cornerRadius.BottomRight = 0; }

            // Half of each border width is subtracted from the adjacent radii. For example,
            // TopLeft 9 with Left and Top 2 gives an 8 by 8 box at the rectangle's origin.
            double borderHalfL = thickness.Left * 0.5;
            if (borderHalfL < double.Epsilon) { borderHalfL = 0; }
            double borderHalfT = thickness.Top * 0.5;
            if (borderHalfT < double.Epsilon) { borderHalfT = 0; }
            double borderHalfR = thickness.Right * 0.5;
            if (borderHalfR < double.Epsilon) { borderHalfR = 0; }
            double borderHalfB = thickness.Bottom * 0.5;
            if (borderHalfB < double.Epsilon) { borderHalfB = 0; }

            Rect tlBaseRect = new Rect(
               baseRect.Location.X,
               baseRect.Location.Y,
               Math.Max(0, cornerRadius.TopLeft - borderHalfL),
               Math.Max(0, cornerRadius.TopLeft - borderHalfT));

            // Right-hand boxes are placed so their right edge meets the rectangle's right edge.
            // With width 100, TopRight 9 and Right 2, x = 100 - 9 + 1 = 92 and the width is 8.
            Rect trBaseRect = new Rect(
                 baseRect.Location.X + baseRect.Width - cornerRadius.TopRight + borderHalfR,
                 baseRect.Location.Y,
                 Math.Max(0, cornerRadius.TopRight - borderHalfR),
                 Math.Max(0, cornerRadius.TopRight - borderHalfT));

            Rect brBaseRect = new Rect(
                    baseRect.Location.X + baseRect.Width - cornerRadius.BottomRight + borderHalfR,
                    baseRect.Location.Y + baseRect.Height - cornerRadius.BottomRight + borderHalfB,
                    Math.Max(0, cornerRadius.BottomRight - borderHalfR),
                    Math.Max(0, cornerRadius.BottomRight - borderHalfB));

            Rect blBaseRect = new Rect(
                baseRect.Location.X,
                baseRect.Location.Y + baseRect.Height - cornerRadius.BottomLeft + borderHalfB,
                Math.Max(0, cornerRadius.BottomLeft - borderHalfL),
                Math.Max(0, cornerRadius.BottomLeft - borderHalfB));

            // When the two top boxes overlap, the width is split between them in proportion to
            // their widths. For example, 80 and 60 on a width of 100 give 80/140*100 ≈ 57.1 and
            // the remaining 42.9. The next three checks do the same for the right, bottom and left
            // edges in this order, so each later check sees boxes already resized.
            if (tlBaseRect.Right > trBaseRect.Left)
            {
                var oldWidth = tlBaseRect.Width + trBaseRect.Width;
                var newWidth = tlBaseRect.Width / oldWidth * baseRect.Width;
                tlBaseRect = new Rect(tlBaseRect.Location.X, tlBaseRect.Location.Y, newWidth, tlBaseRect.Height);
                trBaseRect = new Rect(
                    baseRect.Left + newWidth,
                    trBaseRect.Location.Y,
                    Math.Max(0, baseRect.Width - newWidth),
                    trBaseRect.Height);
            }

            if (trBaseRect.Bottom > brBaseRect.Top)
            {
                var oldHeight = trBaseRect.Height + brBaseRect.Height;
                var newHeight = trBaseRect.Height / oldHeight * baseRect.Height;
                trBaseRect = new Rect(trBaseRect.Location.X, trBaseRect.Location.Y, trBaseRect.Width, newHeight);
                brBaseRect = new Rect(
                    brBaseRect.Location.X,
                    baseRect.Top + newHeight,
                    brBaseRect.Width,
                    Math.Max(0, baseRect.Height - newHeight));
            }

            if (brBaseRect.Left < blBaseRect.Right)
            {
                var oldWidth = blBaseRect.Width + brBaseRect.Width;
                var newWidth = blBaseRect.Width / oldWidth * baseRect.Width;
                blBaseRect = new Rect(blBaseRect.Location.X, blBaseRect.Location.Y, newWidth, blBaseRect.Height);
                brBaseRect = new Rect(
                    baseRect.Left + newWidth,
                    brBaseRect.Location.Y,
                    Math.Max(0, baseRect.Width - newWidth),
                    brBaseRect.Height);
            }

            if (blBaseRect.Top < tlBaseRect.Bottom)
            {
                var oldHeight = tlBaseRect.Height + blBaseRect.Height;
                var newHeight = tlBaseRect.Height / oldHeight * baseRect.Height;
                tlBaseRect = new Rect(tlBaseRect.Location.X, tlBaseRect.Location.Y, tlBaseRect.Width, newHeight);
                blBaseRect = new Rect(
                    blBaseRect.Location.X,
                    baseRect.Top + newHeight,
                    blBaseRect.Width,
                    Math.Max(0, baseRect.Height - newHeight));
            }

            StreamGeometry geometry = new StreamGeometry();

            // The figure starts at the top-left box's lower-left corner and runs clockwise. Each
            // ArcTo sweeps a quarter ellipse across its box, and each LineTo runs along an edge to
            // the next box. A box of zero size has the same start and end point, so that corner
            // stays square. The geometry is complete once the context is disposed at the end of
            // this block.
            using (StreamGeometryContext context = geometry.Open())
            {
                context.BeginFigure(tlBaseRect.BottomLeft, isFilled: true, isClosed: true);
                context.ArcTo(tlBaseRect.TopRight, tlBaseRect.Size, 0, false, SweepDirection.Clockwise, isStroked: true, isSmoothJoin: true);

                context.LineTo(trBaseRect.TopLeft, isStroked: true, isSmoothJoin: true);
                context.ArcTo(trBaseRect.BottomRight, trBaseRect.Size, 0, false, SweepDirection.Clockwise, isStroked: true, isSmoothJoin: true);

                context.LineTo(brBaseRect.TopRight, isStroked: true, isSmoothJoin: true);
                context.ArcTo(brBaseRect.BottomLeft, brBaseRect.Size, 0, false, SweepDirection.Clockwise, isStroked: true, isSmoothJoin: true);

                context.LineTo(blBaseRect.BottomRight, isStroked: true, isSmoothJoin: true);
                context.ArcTo(blBaseRect.TopLeft, blBaseRect.Size, 0, false, SweepDirection.Clockwise, isStroked: true, isSmoothJoin: true);
            }

            return geometry;
        }
    }
}
