namespace Recar2.Controls.Stencils
{
    using System.Drawing.Drawing2D;
    using System.Drawing;

    /// <summary>Base class for PL plate stencils.</summary>
    internal abstract class BasePlStencil : BasePlateControlStencil
    {
        /// <summary>The width of painting region.</summary>
        protected const float DrawRegionWidth = 152F;

        /// <summary>The height of painting region.</summary>
        protected const float DrawRegionHeight = 32F;

        /// <summary>The circular arc's radius of the border.</summary>
        protected const float OuterRoundingRadius = 2.5F;

        /// <summary>The circular arc's radius of the main part.</summary>
        protected const float InnerRoundingRadius = 1.5F;

        /// <summary>The size of border.</summary>
        protected const float BorderSize = 1.2F;

        /// <summary>The width of main part.</summary>
        protected const float MainPartWidth = 149.6F;

        /// <summary>The height of main part.</summary>
        protected const float MainPartHeight = 29.6F;

        /// <summary>The alignment of text from top.</summary>
        protected const float MainTextTopAlign = 5.5F;

        /// <summary>The spacing of numbers in the main part.</summary>
        protected const float MainTextNumberSpacing = 15F;

        /// <summary>The spacing of symbols in the main part.</summary>
        protected const float MainTextSymbolSpacing = 2F;

        /// <summary>The default target paint rect.</summary>
        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);

        /// <summary>The default target paint rect who float type.</summary>
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

        /// <summary>The letter size.</summary>
        protected static readonly SizeF LetterSize = new SizeF(14, 17);

        /// <summary>The symbol size.</summary>
        protected static readonly SizeF SymbolSize = new SizeF(13, 21);

        /// <summary>The dash size.</summary>
        protected static readonly SizeF DashSize = new SizeF(21, 17);

        /// <summary>Initializes a new instance of the <see cref="BasePlStencil"/> class.</summary>
        protected BasePlStencil()
        {
        }

        /// <summary>Sets the scale (ground 152px).</summary>
        /// <param name="rect">The target rect.</param>
        /// <returns>The matrix to transform the context.</returns>
        protected static Matrix SetScale(Rectangle rect)
        {
            // Drawing is laid out on a 152-unit-wide plate. For example, a target 304 px wide
            // gives scaleFactor 2, and the height scales by the same factor.
            float scaleFactor = rect.Width / DrawRegionWidth;

            Matrix transform = new Matrix();
            // The translation is added first, so the scale applies in plate units before the shift
            // to the target origin.
            if (rect.X != 0 || rect.Y != 0)
            {
                transform.Translate(rect.X, rect.Y);
            }

            if (scaleFactor != 1)
            {
                transform.Scale(scaleFactor, scaleFactor);
            }

            return transform;
        }
        /// <summary>
        /// Adjusts the target rectangle with the factor 4.75 before scaling. The stencil draws in a
        /// 152x32 region, and 152/32 is 4.75.
        /// </summary>
        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            FixPaintRect(ref targetRect, 4.75F);
        }
    }
}
