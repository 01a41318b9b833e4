using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Geometry for the 110 by 55.5 US-size plate body; all drawing is in these units before scaling.
/// </summary>
internal abstract class USSizeKrStencil : BasePlateControlStencil
{
    //Размеры зоны рисования плашки
    protected const float DrawRegionWidth = 110;
    protected const float DrawRegionHeight = 55.5F;

    protected const float OuterRoundingRadius = 2.5F; //Радиус скругления внешних углов плашки
    protected const float InnerRoundingRadius = 1.5F; //Радиус скругления внутреннего блока в плашке
    protected const float BorderSize = 1.2F; //Бордюр

    /// <summary>
    /// The integer rect rounds the height up to 56; the float rect keeps 55.5 for the drawn
    /// outline.
    /// </summary>
    protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 110, 56);
    protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, 110, 55.5F); //Для центровки

    /// <summary>
    /// Full size less the 1.2 border on both sides: 110 - 2.4 = 107.6 and 55.5 - 2.4 = 53.1.
    /// </summary>
    protected const float MainPartWidth = 107.6F; //Размер внутреннего блока плашки
    protected const float MainPartHeight = 53.1F;

    //Координаты и размеры символов

    //Первой строкой
    protected static readonly SizeF LetterSize = new SizeF(14, 17); //Размер буквы
    protected const float MainTextTopAlign = 15; //Координата построения по y первой строки с учётом смещения сверху, включая рамку
    protected const float MainTextNumberSpacing = 14; //Интервал между цифрами начиная от верхнего левого края символа
    protected const float MainTextSymbolSpacing = 12; //Интервал между буквами начиная от верхнего левого края символа

    //Вторая строка
    protected static readonly SizeF SymbolSize = new SizeF(13, 21);

    protected static readonly SizeF SmallSymbolSize = new SizeF(9, 14); //Маленькие цифры, нужны только в строке под флагом
    protected static readonly SizeF DashSize = new SizeF(21, 17); //Тире

    protected USSizeKrStencil()
    { }

    protected static Matrix SetScale(Rectangle rect)
    {
        // Width alone sets the scale, so the target must already have the 110 : 55.5 aspect that
        // FixPaintRect enforces.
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
        FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
    }
}
