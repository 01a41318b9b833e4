using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Geometry for the 120 by 59 two-line plate; all drawing is in these units before scaling.
/// </summary>
internal abstract class TwoLinesKrStencil : BasePlateControlStencil
{
    //Размеры зоны рисования плашки
        protected const float DrawRegionWidth = 120;
        protected const float DrawRegionHeight = 59;

        protected const float OuterRoundingRadius = 2.5F; //Радиус скругления внешних углов плашки
        protected const float InnerRoundingRadius = 1.5F; //Радиус скругления внутреннего блока в плашке
        protected const float BorderSize = 1.2F; //Бордюр

        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 120, 59);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, 120, 59);

        /// <summary>
        /// Inner block is the full size less the 1.2 border on both sides: 120 - 2.4 = 117.6 and 59
        /// - 2.4 = 56.6.
        /// </summary>
        protected const float MainPartWidth = 117.6F; //Размер внутреннего блока плашки 
        protected const float MainPartHeight = 56.6F;

    //Координаты и размеры символов

    //Для плашки, рассчитанной на PlateSegment (2, '9'), (1, 'X'), (4, '9')

    //Первой строкой
        protected static readonly SizeF LetterSize = new SizeF(14,17); //Размер буквы
        protected const float MainTextTopAlign = 3; //Координата построения по y первой строки с учётом смещения сверху, включая рамку
        protected const float MainTextNumberSpacing = 15; //Интервал между цифрами начиная от верхнего левого края символа
        protected const float MainTextSymbolSpacing = 16; //Интервал между буквами начиная от верхнего левого края символа

    //Вторая строка
        protected static readonly SizeF SymbolSize = new SizeF(13, 21);

        protected static readonly SizeF SmallSymbolSize = new SizeF(9, 14); //Маленькие цифры, нужны только в строке под флагом
        protected static readonly SizeF DashSize = new SizeF(21, 17); //Тире

        protected const float SecondLineTopAlign = 29; //Координата построения по y второй строки

        protected TwoLinesKrStencil()
            { }

        /// <summary>
        /// Scale comes from width only; FixPaintRect has already forced the aspect ratio, so height
        /// follows. A 240 wide target gives scale 2.
        /// </summary>
        protected static Matrix SetScale(Rectangle rect)
        {
            float scale = rect.Width / DrawRegionWidth;

            Matrix matrix = new Matrix();
            if (rect.X != 0 || rect.Y != 0)
                matrix.Translate(rect.X, rect.Y);
            if (scale != 1)
                matrix.Scale(scale, scale);

            return matrix;
        }

        protected static void FixPaintRect(
            ref Rectangle targetRect)
        {
            // 120 / 59 keeps the target rectangle in the template's aspect ratio.
            FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
        }
}
