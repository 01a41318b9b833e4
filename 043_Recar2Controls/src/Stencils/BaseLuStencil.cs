using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Базовый класс шаблонов номерных знаков LU
    /// </summary>
    public abstract class BaseLuStencil : BasePlateControlStencil
    {
        /// <summary>
        /// Ширина рисования в исходном (эталонном) масштабе
        /// </summary>
        protected const float DrawRegionWidth = 152;

        /// <summary>
        /// Высота прорисовки (рисование изготовленное на основе эталонных размеров)
        /// </summary>
        protected const float DrawRegionHeight = 32;

        /// <summary>
        /// Радиус скругленного углубления (для внешней рамки номерного знака)
        /// </summary>
        protected const float OuterRoundingRadius = 2.5f;

        /// <summary>
        /// Радиус закругления внутреннего контура
        /// </summary>
        protected const float InnerRoundingRadius = 1.5f;

        /// <summary>
        /// Толщина внешней рамки номерного знака
        /// </summary>
        protected const float BorderSize = 1.2f;

        /// <summary>
        /// Ширина левой нижней части
        /// </summary>
        protected const float MainPartWidth = DrawRegionWidth - 2.0f * BorderSize;

        /// <summary>
        /// Высота левой нижней части
        /// </summary>
        protected const float MainPartHeight = DrawRegionHeight - 2.0f * BorderSize;

        /// <summary>
        /// Верхняя позиция основной семантики
        /// </summary>
        protected const float MainTextTopAlign = 5.5f;

        /// <summary>
        /// Расстояние между символами в номерном знаке (цифра-цифра)
        /// </summary>
        protected const float MainTextNumberSpacing = 15f;

        /// <summary>
        /// Расстояние между нестандартными символами
        /// </summary>
        protected const float MainTextSymbolSpacing = 16f;

        /// <summary>
        /// Прямоугольник рисования в исходном масштабе
        /// </summary>
        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);

        /// <summary>
        /// Прямоугольник рисования в исходном масштабе
        /// </summary>
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0f, 0f, DrawRegionWidth, DrawRegionHeight);

        /// <summary>
        /// Размер буквы
        /// </summary>
        protected static readonly SizeF LetterSize = new SizeF(14f, 17f);

        /// <summary>
        /// Размер цифры
        /// </summary>
        protected static readonly SizeF SymbolSize = new SizeF(13f, 21f);

        /// <summary>
        /// Размер дефиса
        /// </summary>
        protected static readonly SizeF DashSize = new SizeF(21f, 17f);

        /// <summary>
        /// Конструктор
        /// </summary>
        protected BaseLuStencil()
        {
        }

        /// <summary>
        /// Инициализировать масштаб для номера
        /// </summary>
        /// <param name="rect">Прямоугольник, описывающий пространство рисования</param>
        /// <returns></returns>
        protected static Matrix SetScale(Rectangle rect)
        {
            // The scale comes from the width only; FixPaintRect has already fixed the height to
            // the 152:32 ratio. For example, a width of 304 gives a scale of 2.
            float scale = ((float)rect.Width) / DrawRegionWidth;
            Matrix tm = new Matrix();
            //если задан прямоугольник границ, то в таком случае устанавливаем 
            //смещение в него 
            if (rect.X != 0 || rect.Y != 0)
            {
                // Translate is added before Scale in prepend order, so the offset is applied in
                // device pixels and is not scaled.
                tm.Translate(rect.X, rect.Y);
            }
            //обработчик масштаба
            if (scale != 1.0f)
            {
                // An identity scale is skipped, which leaves the matrix as a plain translation.
                tm.Scale(scale, scale);
            }
            return tm;
        }

        /// <summary>
        /// Настройка прямоугольник рисования
        /// </summary>
        /// <param name="targetRect">Прямоугольник, описывающий пространство рисования</param>
        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            // The width-to-height ratio is 152 / 32 = 4.75.
            FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
        }
    }
}
