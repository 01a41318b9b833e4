namespace Recar2.Controls.Stencils
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Dalledor;
    using Dalledor.Framework;

    /// <summary>
    /// Заменитель гос.номера для Франции
    /// 1li: N0 AAA 0000 N1 AA 000 (до 2009? N0 AAA 0000 N1 AAA 00)
    /// 2li: N0 AA 000 N1 AA 000
    /// 3li: N0 AA 000 N1 AA 000 N2 AA 000 (задняя)
    /// 1bi: N0 AA 00 (передняя)
    /// 2bi: N0 AAA 00 (передняя)
    /// </summary>
    public abstract class BaseFrStencil: BasePlateControlStencil
    {
        #region Protected static field
        /// <summary>
        /// The integer copy is used as the bounds of the gradient brush.
        /// </summary>
        protected static readonly Rectangle   DefaultPaintRect  = new(0, 0, (int) DrawRegionWidth, (int) DrawRegionHeight);
        protected static readonly RectangleF  DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

        protected static readonly SizeF       LetterSize = new(14f, 17f);
        protected static readonly SizeF       SymbolSize = new(13f, 21f);
        protected static readonly SizeF       DashSize   = new(21f, 17f);
        #endregion

        #region Protected const

        /// <summary>
        /// The same fixed 152 by 32 unit canvas as the other stencils, so they scale alike.
        /// </summary>
        protected const float DrawRegionWidth     = 152f;
        protected const float DrawRegionHeight    = 32f;
        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;
        protected const float BorderSize          = 1.2f;

        protected const float   MainPartWidth  = 149.6f;
        protected const float   MainPartHeight = 29.6f;

        protected const float   MainTextTopAlign       = 5.5f;
        protected const float   MainTextNumberSpacing  = 15f;
        protected const float   MainTextSymbolSpacing  = 16f;
        #endregion

        #region SetScale  (private static method)
        /// <summary>
        /// Масштабирует и смещает
        /// </summary>
        /// <param name="rect">Куда рисовать</param>
        protected static Matrix SetScale(Rectangle rect)
        {
            // A single zoom is taken from the width and used on both axes, so the drawn height
            // follows the width, not the target height.
            var zoom = rect.Width/DrawRegionWidth;

            var m = new Matrix();
            // The translation is added before the scale, so the target offset is applied in device
            // units and is not itself scaled.
            if (rect.X != 0 || rect.Y != 0)
                m.Translate(rect.X, rect.Y);

            if (zoom != 1)
                m.Scale(zoom, zoom);

            return m;
        }
        #endregion
        #region FixPaintRect (private static method)
        /// <summary>
        /// Умный fixup переданного прямоугольника
        /// </summary>
        /// <remarks>
        /// Оказывает воздействие только на растягивание крыш, нижние и задние торцевые части машинок
        /// </remarks>
        /// <param name="targetRect">Прямоугольник fixup</param>
        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            // Both parameters are passed on unchanged. The second argument of the base method is
            // 4.75.
            BasePlateControlStencil.FixPaintRect(ref targetRect, 4.75f); // Рекомендовали так делать. Рисунок номера отображается на 2-х и более мониторах, в том числе Ultra HD без проблем
        }
        #endregion
    }
}
