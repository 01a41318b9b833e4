using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Базовый класс для модерновых европлатных контролов
    /// </summary>
    internal abstract class BaseEUStencil : BasePlateControlStencil
    {
        #region Constants

        /// <summary>
        /// Размер области рисования текста
        /// </summary>
        protected const float DrawRegionWidth = 152.0f;

        /// <summary>
        /// Размер области рисования текста
        /// </summary>
        protected const float DrawRegionHeight = 32.0f;

        /// <summary>
        /// Радиус скругления внещней рамки
        /// </summary>
        protected const float OuterRoundingRadius = 2.5f;

        /// <summary>
        /// Радиус скругления внутренней рамки
        /// </summary>
        protected const float InnerRoundingRadius = 1.5f;

        /// <summary>
        /// Размер рамки
        /// </summary>
        protected const float BorderSize = 1.2f;

        /// <summary>
        /// Ширина основной части
        /// </summary>
        protected const float MainPartWidth = 149.6f;

        /// <summary>
        /// Высота основной части
        /// </summary>
        protected const float MainPartHeight = 29.6f;

        /// <summary>
        /// Основная линия текста
        /// </summary>
        protected const float MainTextTopAlign = 5.5f;

        /// <summary>
        /// Расстояния между буквами
        /// </summary>
        protected const float MainTextSpacing = 15.0f;

        /// <summary>
        /// Область рисования
        /// </summary>
        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);

        /// <summary>
        /// Область рисования
        /// </summary>
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0.0f, 0.0f, DrawRegionWidth, DrawRegionHeight);

        /// <summary>
        /// Размер буквы
        /// </summary>
        protected static readonly SizeF LetterSize = new SizeF(14.0f, 17.0f);

        /// <summary>
        /// Размер цифры
        /// </summary>
        protected static readonly SizeF SymbolSize = new SizeF(13.0f, 21.0f);

        /// <summary>
        /// Размер дефиса
        /// </summary>
        protected static readonly SizeF DashSize = new SizeF(21.0f, 17.0f);
        #endregion // Constants

        /// <summary>
        /// .ctor
        /// </summary>
        protected BaseEUStencil()
        {
        }

        /// <summary>
        /// Calculates scale matrix for targeting to the specified rectangle
        /// </summary>
        /// <param name="rect">Target rectangle</param>
        /// <returns>Scale matrix</returns>
        protected static Matrix SetScale(Rectangle rect)
        {
            // Scale comes from width only. Example: a 304 px wide target gives 304 / 152 = 2.0, so
            // the 32-unit height becomes 64 px.
            float scale = rect.Width / DrawRegionWidth;

            // Correct all for scaling
            Matrix m = new Matrix();
            // The translation is skipped at the origin and the scale skipped at 1.0; the result is
            // the same matrix either way.
            if ((rect.X != 0) || (rect.Y != 0))
            {
                m.Translate(rect.X, rect.Y);
            }

            if (scale != 1.0f)
            {
                m.Scale(scale, scale);
            }

            return m;
        }

        /// <summary>
        /// Fits the target to the 152:32 (4.75:1) aspect so the uniform scale does not crop or
        /// stretch.
        /// </summary>
        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
        }
    }
}
