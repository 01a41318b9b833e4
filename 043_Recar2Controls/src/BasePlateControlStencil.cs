/*
 * Provides the shared base for plate stencils: subclasses supply a sample plate, validation and
 * drawing, and reuse the static GDI+ helpers defined here. FillGlyph and DrawGlyph place a path
 * drawn in its own glyph units into a target rectangle. They do this by composing a
 * translate-and-scale onto the Graphics transform for one call and then restoring it.
 * GetRoundedRectangle builds corner-rounded outlines, which the fill and draw helpers paint and
 * then dispose. FixPaintRect trims a target rectangle to a fixed width-to-height ratio and centres
 * it, so that later uniform scaling does not distort the plate.
 */
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Recar2.Controls
{
    /// <summary>
    /// SamplePlate, Validate and Draw are left abstract; only stateless static helpers live here,
    /// so derived stencils share no instance state through this class.
    /// </summary>
    public abstract class BasePlateControlStencil : IPlateControlStencil
    {
        public abstract string SamplePlate { get; }
        public abstract bool Validate(string plate);
        public abstract void Draw(Graphics gx, Rectangle targetRect, string plate);


        #region static helpers

        protected BasePlateControlStencil()
        {
        }

        /// <summary>
        /// The move is composed into the current transform rather than replacing it, so pos is read
        /// in whatever space the caller already set up, such as a scaled plate space. The glyph
        /// path is expected to start at its own origin, and no scaling is added when pos matches
        /// glyphSize exactly. Example: a 12x17 glyph drawn into a 13x21 slot is scaled by about
        /// 1.083 horizontally and 1.235 vertically.
        /// </summary>
        protected static void FillGlyph(Graphics g, Brush b, GraphicsPath glyph, SizeF glyphSize, RectangleF pos)
        {
            var savedTransform = g.Transform;

            var transform = savedTransform.Clone();
            transform.Translate(pos.X, pos.Y);

            if (pos.Size != glyphSize)
            {
                float scaleX = pos.Width / glyphSize.Width;
                float scaleY = pos.Height / glyphSize.Height;
                transform.Scale(scaleX, scaleY);
            }

            g.Transform = transform;

            g.FillPath(b, glyph);

            g.Transform = savedTransform;
        }

        /// <summary>
        /// Outline counterpart of FillGlyph with the same placement rules; the pen is applied under
        /// the composed transform, so its width scales along with the path.
        /// </summary>
        protected static void DrawGlyph(Graphics g, Pen p, GraphicsPath glyph, SizeF glyphSize, RectangleF pos)
        {
            Matrix savedTransform = g.Transform;

            Matrix transform = savedTransform.Clone();
            transform.Translate(pos.X, pos.Y);

            if (pos.Size != glyphSize)
            {
                float scaleX = pos.Width / glyphSize.Width;
                float scaleY = pos.Height / glyphSize.Height;
                transform.Scale(scaleX, scaleY);
            }

            g.Transform = transform;

            g.DrawPath(p, glyph);

            g.Transform = savedTransform;
        }

        /// <summary>
        /// Traces the outline clockwise from the top-left, with a quarter arc of diameter
        /// 2*arcRadius at each corner joined by straight edges. The right and bottom edges sit at
        /// Width-1 and Height-1, which keeps the stroke inside a pixel-inclusive rectangle.
        /// Example: rect (0,0,10,6) with radius 2 gives a top edge from x=2 to x=7 and a right edge
        /// at x=9.
        /// </summary>
        protected static GraphicsPath GetRoundedRectangle(RectangleF rect, float arcRadius)
        {
            float x = rect.X;
            float y = rect.Y;
            float w = rect.Width;
            float h = rect.Height;

            var path = new GraphicsPath();

            path.AddArc(x, y, 2.0f * arcRadius, 2.0f * arcRadius, 180, 90); // tl
            path.AddLine(x + arcRadius, y, x + w - arcRadius - 1, y);
            path.AddArc(x + w - arcRadius - arcRadius - 1, y, 2.0f * arcRadius, 2.0f * arcRadius, 270, 90); // tr
            path.AddLine(x + w - 1, y + arcRadius, x + w - 1, y + h - arcRadius - 1);
            path.AddArc(x + w - arcRadius - arcRadius - 1, y + h - arcRadius - arcRadius - 1, 2.0f * arcRadius, 2.0f * arcRadius, 0, 90); // br
            path.AddLine(x + w - arcRadius - 1, y + h - 1, x + arcRadius, y + h - 1);
            path.AddArc(x, y + h - arcRadius - arcRadius - 1, 2.0f * arcRadius, 2.0f * arcRadius, 90, 90); // bl
            path.AddLine(x, y + h - arcRadius - 1, x, y + arcRadius);

            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Follows the same trace as the two-argument overload, but each flag chooses between a
        /// quarter arc and a square corner. The end points of the adjoining edges shift by
        /// arcRadius to match that choice, and CloseFigure joins the last point back to the first.
        /// </summary>
        protected static GraphicsPath GetRoundedRectangle(RectangleF rect, float arcRadius, bool topLeftCorner, bool topRightCorner, bool bottomLeftCorner, bool bottomRightCorner)
        {
            float x = rect.X;
            float y = rect.Y;
            float w = rect.Width;
            float h = rect.Height;

            var path = new GraphicsPath();

            if (topLeftCorner)
            {
                path.AddArc(x, y, 2.0f * arcRadius, 2.0f * arcRadius, 180, 90); // tl

                if (topRightCorner)
                    path.AddLine(x + arcRadius, y, x + w - arcRadius - 1, y);
                else
                    path.AddLine(x + arcRadius, y, x + w - 1, y);
            }
            else
            {
                if (topRightCorner)
                    path.AddLine(x, y, x + w - arcRadius - 1, y);
                else
                    path.AddLine(x, y, x + w - 1, y);
            }

            if (topRightCorner)
            {
                path.AddArc(x + w - arcRadius - arcRadius - 1, y, 2.0f * arcRadius, 2.0f * arcRadius, 270, 90); // tr

                if (bottomRightCorner)
                    path.AddLine(x + w - 1, y + arcRadius, x + w - 1, y + h - arcRadius - 1);
                else
                    path.AddLine(x + w - 1, y + arcRadius, x + w - 1, y + h - 1);
            }
            else
            {
                if (bottomRightCorner)
                    path.AddLine(x + w - 1, y, x + w - 1, y + h - arcRadius - 1);
                else
                    path.AddLine(x + w - 1, y, x + w - 1, y + h - 1);
            }

            if (bottomRightCorner)
            {
                path.AddArc(x + w - arcRadius - arcRadius - 1, y + h - arcRadius - arcRadius - 1, 2.0f * arcRadius, 2.0f * arcRadius, 0, 90); // br

                if (bottomLeftCorner)
                    path.AddLine(x + w - arcRadius - 1, y + h - 1, x + arcRadius, y + h - 1);
                else
                    path.AddLine(x + w - arcRadius - 1, y + h - 1, x, y + h - 1);
            }
            else
            {
                if (bottomLeftCorner)
                    path.AddLine(x + w, y + h - 1, x + arcRadius, y + h - 1);
                else
                    path.AddLine(x + w, y + h - 1, x, y + h - 1);
            }

            if (bottomLeftCorner)
            {
                path.AddArc(x, y + h - arcRadius - arcRadius - 1, 2.0f * arcRadius, 2.0f * arcRadius, 90, 90); // bl

                if (topLeftCorner)
                    path.AddLine(x, y + h - arcRadius - 1, x, y + arcRadius);
                else
                    path.AddLine(x, y + h - arcRadius - 1, x, y);
            }
            else
            {
                if (topLeftCorner)
                    path.AddLine(x, y + h - arcRadius - 1, x, y + arcRadius);
                else
                    path.AddLine(x, y + h - arcRadius - 1, x, y + arcRadius);
            }

            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Keeps the height when the target is too wide and the width when it is too tall, then
        /// centres the trimmed rectangle in the original; the integer casts truncate the new size.
        /// Example with defaultWH 1.4: an 84x120 target is too tall, so its height becomes
        /// (int)(84/1.4) = 60 and Y moves down by (120-60)/2 = 30, giving 84x60.
        /// </summary>
        protected static void FixPaintRect(ref Rectangle targetRect, float defaultWH)
        {
            float test = (float) targetRect.Width / (float) targetRect.Height;
            if (test == defaultWH)
                return;

            if (test > defaultWH)
            {
                int newWidth = (int) (defaultWH * targetRect.Height);
                targetRect = new Rectangle(
                    targetRect.X + (targetRect.Width - newWidth) / 2, targetRect.Y, newWidth, targetRect.Height);
            }
            else
            {
                int newHeight = (int) (targetRect.Width / defaultWH);
                targetRect = new Rectangle(
                    targetRect.X, targetRect.Y + (targetRect.Height - newHeight) / 2, targetRect.Width, newHeight);
            }
        }

        /// <summary>
        /// Builds a temporary path with all four corners rounded and disposes it after the single
        /// fill.
        /// </summary>
        protected static void FillRoundedRectangle(Graphics g, Brush b, RectangleF rect, float arcRadius)
        {
            using (GraphicsPath path = GetRoundedRectangle(rect, arcRadius))
                g.FillPath(b, path);
        }

        protected static void DrawRoundedRectangle(Graphics g, Pen p, RectangleF rect, float arcRadius)
        {
            using (GraphicsPath path = GetRoundedRectangle(rect, arcRadius))
                g.DrawPath(p, path);
        }


        #endregion // static helpers
    }
}
