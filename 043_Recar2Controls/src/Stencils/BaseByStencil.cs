using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    ///     Задний фон белорусских гос. номеров.
    /// </summary>
    /// <seealso cref="Recar2.Controls.Stencils.BasePlateControlStencil" />
    internal abstract class BaseByStencil : BasePlateControlStencil
    {
        /// <summary>
        ///     Прямоугольник рисования трафарета, размещаемого в начале координат (0, 0).
        /// </summary>
        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);

        /// <summary>
        ///     Прямоугольник рисования трафарета, размещаемого в начале координат (0, 0).
        /// </summary>
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

        /// <summary>
        ///     Ширина прямоугольника рисования.
        /// </summary>
        protected const float DrawRegionWidth = 152;

        /// <summary>
        ///     Высота прямоугольника рисования.
        /// </summary>
        protected const float DrawRegionHeight = 32;

        /// <summary>
        ///     Радиус округления фона.
        /// </summary>
        protected const float OuterRoundingRadius = 2.5f;

        /// <summary>
        ///     Радиус округления фона.
        /// </summary>
        protected const float InnerRoundingRadius = 1.5f;

        /// <summary>
        ///     Размер свободной области по краям, в которой ничего не рисуется.
        /// </summary>
        protected const float BorderSize = 1.2f;

        /// <summary>
        ///     Ширина доступной области для рисования.
        /// </summary>
        protected const float MainPartWidth = DrawRegionWidth - BorderSize * 2;

        /// <summary>
        ///     Высота доступной области для рисования.
        /// </summary>
        protected const float MainPartHeight = DrawRegionHeight - BorderSize * 2;

        /// <summary>
        ///     Размер символов1, выводимых в области трафарета.
        /// </summary>
        protected static readonly SizeF SymbolSize = new SizeF(13f, 21f);

        /// <summary>
        ///     The symbol size president
        /// </summary>
        protected static readonly SizeF SymbolSizePresident = new SizeF(18f, 21f);

        /// <summary>
        ///     Размер символа тире, выводимого в области трафарета.
        /// </summary>
        protected static readonly SizeF DashSize = new SizeF(21f, 17f);

        /// <summary>
        ///     Вертикальное выравнивание основных символов
        /// </summary>
        protected const float MainTextTopAlign = 5f;

        /// <summary>
        ///     Вертикальное выравнивание мелких символов
        /// </summary>
        protected const float SmallTextTopAlign = 9f;

        /// <summary>
        ///     Горизонтальный зазор между символами-цифрами
        /// </summary>
        protected const float MainTextNumberSpacing = 15f;

        /// <summary>
        ///     Горизонтальный зазор между символами-буквами
        /// </summary>
        protected const float MainTextSymbolSpacing = 17f;

        /// <summary>
        ///     Gets the set scale.
        /// </summary>
        /// <param name="rect">The rect.</param>
        /// <returns>Matrix.</returns>
        protected static Matrix SetScale(Rectangle rect)
        {
            // The scale comes only from the width, so every drawing operates in 152-unit stencil
            // space. For example, a 304-pixel-wide target gives a scale of 2, and the target's
            // height is not used.
            float s = rect.Width / DrawRegionWidth;
            var result = new Matrix();

            // Translation is applied before scaling, so the offset stays in device pixels and is
            // not multiplied by the scale.
            if (rect.X != 0 || rect.Y != 0)
            {
                result.Translate(rect.X, rect.Y);
            }

            // A scale of exactly 1 is skipped; the resulting drawing is the same either way.
            if (!s.Equals(1))
            {
                result.Scale(s, s);
            }

            return result;
        }

        /// <summary>
        ///     Модифицирует прямоугольник таким образом, чтобы номер не касался границ цели.
        /// </summary>
        /// <param name="targetRect">Целевой прямоугольник. Результат операции нужно присвоить параметру.</param>
        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            // The drawing rectangle is inset by 4.75 so that the plate does not touch the edges of
            // the target.
            FixPaintRect(ref targetRect, 4.75f);
        }
    }
}
