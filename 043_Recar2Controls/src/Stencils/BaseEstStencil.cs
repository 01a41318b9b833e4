/*
 * Shared geometry and scaling for the Estonian stencils: every size, radius and offset here is in
 * a fixed 152 by 32 drawing space, and derived classes draw in that space after SetScale maps it
 * onto the caller's rectangle. The main part is the region inset by the 1.2 border on each side,
 * so 149.6 by 29.6.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Dalledor;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Базовый класс для стилей тиражированных трафаретов Эстонии.
    /// </summary>
    public abstract class BaseEstStencil : BasePlateControlStencil
    {
        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);
        protected static readonly SizeF LetterSize = new SizeF(14, 17);
        protected static readonly SizeF SymbolSize = new SizeF(13, 21);
        protected static readonly SizeF DashSize = new SizeF(21, 17); // с учетом полей

        protected const Single DrawRegionWidth = 152;
        protected const Single DrawRegionHeight = 32;
        protected const Single OuterRoundingRadius = 2.5f;
        protected const Single InnerRoundingRadius = 1.5f;
        protected const Single BorderSize = 1.2f;

        protected const Single MainPartWidth = DrawRegionWidth - 2.4f;
        protected const Single MainPartHeight = DrawRegionHeight - 2.4f;
        protected const Single MainTextTopAlign = BorderSize + 4.3f;
        protected const Single MainTextNumberSpacing = 15;
        protected const Single MainTextSymbolSpacing = 16;

        protected BaseEstStencil()
        {
        }

        /// <summary>
        /// Применяет масштаб и смещение для интегрирования стиля в пользовательский интерфейс.
        /// </summary>
        protected static Matrix SetScale(Rectangle rect)
        {
            // Only the width ratio is used, for both axes; with rect (10, 20, 304, 64) the scale
            // is 2 and, because Matrix operations prepend, a point is scaled before it is
            // translated, so (152, 32) maps to (314, 84).
            var scale = rect.Width / DrawRegionWidth;
            var gm = new Matrix();
            if (rect.X != 0 || rect.Y != 0)
            {
                gm.Translate(rect.X, rect.Y);
            }
            if (scale != 1)
            {
                gm.Scale(scale, scale);
            }
            return gm;
        }
        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            // Passes the 152:32 ratio, 4.75, to the base overload.
            FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
        }
    }
}
