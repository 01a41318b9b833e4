using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Казахстанский двустрочный трафарет.
    /// </summary>
    internal abstract class TwoLinesKzStencil : BasePlateControlStencil
    {
        /// <summary>
        /// Высота и ширина области рисования.
        /// </summary>
        protected const float DrawRegionWidth = 81.5f;
        /// <summary>
        /// The width is fractional; DefaultPaintRect rounds it up to 82 by adding one after
        /// truncation, since (int)81.5 gives 81.
        /// </summary>
        protected const float DrawRegionHeight = 59;

        /// <summary>
        /// Область рисования по умолчанию.
        /// </summary>
        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth + 1, (int)DrawRegionHeight);

        /// <summary>
        /// Область рисования по умолчанию в нецелочисленном варианте.
        /// </summary>
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

        /// <summary>
        /// Радиус закругления для внешней границы.
        /// </summary>
        protected const float OuterRoundingRadius = 2.5f;

        /// <summary>
        /// Радиуса закругления для внутренней границы.
        /// </summary>
        protected const float InnerRoundingRadius = 1.5f;

        /// <summary>
        /// Размер границы.
        /// </summary>
        protected const float BorderSize = 1.2f;

        /// <summary>
        /// Ширина основной части.
        /// </summary>
        protected const float MainPartWidth = 79.1f;

        /// <summary>
        /// Ширина верхней строки, если нужно рисовать регион.
        /// </summary>
        protected const float MainPartWidthWithRegion = 59.0875f;

        /// <summary>
        /// Высоты основной части.
        /// </summary>
        protected const float MainPartHeight = 56.6f;

        /// <summary>
        /// Координата верхнего конца текста на основной части.
        /// </summary>
        protected const float MainTextTopAlign = 5;

        /// <summary>
        /// Координата верхнего конца текста на основной части, если он маленький.
        /// </summary>
        protected const float SmallTextTopAlign = 11.5f;

        /// <summary>
        /// Растояние между буква и числами в верхнем тексте.
        /// </summary>
        protected const float MainTextNumberSpacing = 15;

        /// <summary>
        /// Растояние между символом и буквами на флаге.
        /// </summary>
        protected const float MainTextSymbolSpacing = 16;

        /// <summary>
        /// Координат вертикальной линии разделяющей номера.
        /// </summary>
        protected const float SecondLineTopAlign = 32;

        /// <summary>
        /// Смещение от основной части для рисования флага.
        /// </summary>
        protected const float FlagLeftOffset = 8.2f;

        /// <summary>
        /// Размер области рисования региона.
        /// </summary>
        protected const float RegionHeight = 28.866f;

        /// <summary>
        /// With RegionTopOffset equal to RegionHeight (28.866), the region box starts right at the
        /// horizontal separator, and its width equals the X of the vertical separator (31.64).
        /// </summary>
        protected const float RegionWidth = 31.64f;

        /// <summary>
        /// The same value as RegionHeight and SeparatorLineXstartY; changing one means changing the
        /// others to keep the region aligned with its separator.
        /// </summary>
        protected const float RegionTopOffset = 28.866f;

        //для рисования зоны внутри Кода региона
        protected const float zoneAcr = 3.5f;

        //для рисования линии разделения между регионом и верхним блоком
        protected const float SeparatorLineYstartX = 31.64f;

        /// <summary>
        /// The vertical separator runs from near the bottom (57.8) up to 32.166, which is the
        /// horizontal separator at 28.866 plus 3.3.
        /// </summary>
        protected const float SeparatorLineYstartY = 57.8f;

        protected const float SeparatorLineYendX = 31.64f;

        protected const float SeparatorLineYendY = 32.165997f;

        /// <summary>
        /// The horizontal separator starts at BorderSize (1.2) so it begins inside the border, and
        /// ends at 28.34, short of the vertical line at 31.64; the arc below fills that gap.
        /// </summary>
        protected const float SeparatorLineXstartX = 1.2f;

        protected const float SeparatorLineXstartY = 28.866f;

        protected const float SeparatorLineXendX = 28.34f;

        protected const float SeparatorLineXendY = 28.866f;

        /// <summary>
        /// The 7x7 arc bounding box starts at 24.64 = 31.64 - 7, so a 90-degree sweep from 270
        /// rounds the corner where the two separators meet.
        /// </summary>
        protected const float XCoordinateArc = 24.64f;

        protected const float YCoordinateArc = 28.866f;

        protected const float WidthAcr = 7f;

        protected const float HeightAcr = 7f;

        protected const float StartAngleAcr = 270f;

        protected const float SweepAngleAcr = 90f;


        /// <summary>
        /// Sizes in the same 81.5 by 59 coordinate space; SetScale maps them to pixels.
        /// </summary>
        protected static readonly SizeF SymbolSize = new SizeF(13, 21);

        protected static readonly SizeF SmallSymbolSize = new SizeF(10, 15);

        protected static readonly SizeF DashSize = new SizeF(21, 17);


        protected TwoLinesKzStencil()
        {
        }

        /// <summary>
        /// Масштабирует матрицу для отображения номера в масштабе в указанной области.
        /// </summary>
        protected static Matrix SetScale(Rectangle rect)
        {
            // The scale comes from width alone, so the rectangle should already have the 81.5:59
            // ratio (see FixPaintRect), otherwise the height will be clipped or leave a gap.
            // Example: width 163 gives scale 2, so the height maps to 118.
            float scale = rect.Width / DrawRegionWidth;
            var matrix = new Matrix();
            // Translate is applied before Scale, so the offset stays in pixels and is not
            // multiplied by the scale.
            if (rect.X != 0 || rect.Y != 0)
            {
                matrix.Translate(rect.X, rect.Y);
            }
            if (scale != 1)
            {
                matrix.Scale(scale, scale);
            }
            return matrix;
        }


        /// <summary>
        /// Подправляет Rectangl, чтоб он содержал значения 82х59 для высоты и ширины соответственно
        /// </summary>
        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            // Fits the rectangle to the 81.5/59 ≈ 1.381 aspect ratio of the drawing area before
            // scaling.
            FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
        }
    }
}
