using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils {
    internal abstract class BaseSeStencil :BasePlateControlStencil {
        /// <summary>
        /// Ширина зоны отрисовки трафарета
        /// </summary>
        protected const float DrawRegionWidth = 152f;

        /// <summary>
        /// Высота зоны отрисовки трафарета
        /// </summary>
        protected const float DrawRegionHeight = 32f;

        /// <summary>
        /// Радиус округления внешнего слоя трафарета (для отрисовки "красны" рамки трафарета - подложки для области вывода номера)
        /// </summary>
        protected const float OuterRoundingRadius = 2.5f;

        /// <summary>
        /// Радиус округления внутренниего слоя трафарета (в котором согласно номеру будут отрисованы символы), рисует светлым поверх красного
        /// </summary>
        protected const float InnerRoundingRadius = 1.5f;

        /// <summary>
        /// Ширина "рамы" трафарета.
        /// </summary>
        protected const float BorderSize = 1.2f;
        /// <summary>
        /// 149.6 = 152 − 2 × BorderSize, and 29.6 = 32 − 2 × BorderSize.
        /// </summary>
        protected const float MainPartWidth = 149.6f;
        protected const float MainPartWidthRegion = 30.4f;
        protected const float MainPartHeight = 29.6f;

        /// <summary>
        /// Отступ сверху. Отсчитывается от верхнего левого угла прямоугольника трафарета.
        /// </summary>
        protected const float MainTextTopAlign = 5;

        /// <summary>
        /// Расстояние между цифрами внутри трафарета.
        /// </summary>
        protected const float MainTextNumberSpacing = 15f;

        /// <summary>
        /// Расстояние между буквой и цифрой внутри трафарета.
        /// </summary>
        protected const float MainTextSymbolSpacing = 16f;

        protected const float RegionLeftOffset = 31.8f;
        protected const float RegionWidth = 119f;

        protected BaseSeStencil() {
        }

        /// <summary>
        /// Получает матричное преобразование для перевода вывода на общий бланк
        /// </summary>
        /// <param name="rect">Целевая область отрисовки</param>
        /// <returns>Матричное преобразование</returns>
        protected static Matrix SetScale(Rectangle rect) {
            // The scale depends only on width, so height scales by the same factor. For example, a
            // width of 304 gives a scale of 2, and the height is drawn as 64.
            float scale = rect.Width / DrawRegionWidth;
            var result = new Matrix();
            // Translation is applied before scaling, so the stencil's origin lands at the rect's
            // top-left, and the stencil units are then scaled from there.
            if (rect.X != 0 || rect.Y != 0) {
                result.Translate(rect.X, rect.Y);
            }
            if (scale != 1.0f) {
                result.Scale(scale, scale);
            }
            return result;
        }

        protected static void FixPaintRect(ref Rectangle targetRect) {
            // 4.75 equals 152 / 32, the width-to-height ratio of the drawing region.
            FixPaintRect(ref targetRect, 4.75f);
        }

        /// <summary>
        /// This has the same size as DrawRegionWidth × DrawRegionHeight. Keep the two in step.
        /// </summary>
        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

        protected static readonly SizeF SymbolSize = new SizeF(13, 21);

        protected static readonly SizeF DashSize = new SizeF(21, 17);

        /// <summary>
        /// Красный фон - цвет спереди рамки трафарета.
        /// </summary>
        protected static Brush RedBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(0xE0, 0x02, 0x17));
    }
}
