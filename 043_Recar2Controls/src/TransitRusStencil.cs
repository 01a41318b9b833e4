/*
 * Draws and checks Russian transit plates: a T in its own left cell, two symbols, three digits,
 * and a two- or three-digit region code starting at string index 6. Validate enforces that layout
 * character by character, and GetRegionCode parses the tail from index 6. Draw paints a dark base,
 * two light cells and the region area, then places the glyphs at fixed positions inside a scaled
 * transform.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls;

public class TransitRusStencil:BaseRusStencil
{
    /// <summary>
    /// Смещение кода региона в строке номера
    /// </summary>
    private const int RegionOffset = 6;

    /// <summary>
    /// Смещение в пикселях первых цифр строкового номера относительно левого края
    /// </summary>
    private const float NumberGroupOffset = 61.5f;

    /// <summary>
    /// Смещение в пикселях трёх завершающих симовлов строкового номера относительно левого края
    /// </summary>
    private const float SymbolGroupOffset = NumberGroupOffset-32f;

    /// <summary>
    /// Кисть для текста
    /// </summary>
    protected static readonly Brush TextBrush = Brushes.Black;
    /// <summary>
    /// Кисть для фона
    /// </summary>
    protected static readonly Brush BackgroundBrush=new LinearGradientBrush(DefaultPaintRect,
                                                                            Color.FromArgb(251, 251, 251), 
                                                                            Color.FromArgb(227, 227, 227), 
                                                                            LinearGradientMode.ForwardDiagonal);
    /// <summary>
    /// Перо для текста
    /// </summary>
    protected static readonly Pen RusGlyphPen = new(Color.FromArgb(60,60,60), 1.0f);
    /// <summary>
    /// One rectangle per main-part character: index 0 is the wider T cell, 1 and 2 are letters at x
    /// 29.5 and 45.5, and 3 to 5 are digits at 61.5, 78.5 and 95.5. Region digits get no entry
    /// here.
    /// </summary>
    private static readonly RectangleF[] _mainPartPositions=new RectangleF[]
                                                           {
                                                            new RectangleF(new PointF(5.5f,5.5f),new SizeF(15f,21f)),
                                                            new(new PointF(SymbolGroupOffset, 9.5f), LetterSize),
                                                            new(new PointF(SymbolGroupOffset+16, 9.5f), LetterSize),
                                                            new(new PointF(NumberGroupOffset, 5.5f), MainNumberSize),
                                                            new(new PointF(NumberGroupOffset+17, 5.5f), MainNumberSize),
                                                            new(new PointF(NumberGroupOffset+17*2, 5.5f), MainNumberSize),
                                                           };
    /// <summary>
    /// Left cell for the T. It ends at x = 24 and the main cell starts at 25, leaving a one-unit
    /// strip of the dark base visible between them.
    /// </summary>
    private static readonly RectangleF TRectangle = new RectangleF(2f, 2f, 22f, 28f);
    private static readonly RectangleF MainRectangle = new RectangleF(25f, 2f, 87.200005f, 28f);

    public override int GetRegionCode(string plate)
    {
        // Length 8 means a two-digit region and 9 a three-digit one. For the sample "Tab12335",
        // Substring(6) = "35", so the result is 35.
        if ((plate.Length != 8) && (plate.Length != 9))
            return -1;
        if (!int.TryParse(plate.Substring(RegionOffset), out int result))
            return -1;
        return result;
    }
    public override string SamplePlate
    {
        get => "Tab12335";
    }
    /// <summary>
    /// Проверить, что передасся правильный номер
    /// </summary>
    /// <param name="plate">Номер для проверки</param>
    /// <returns>true или false</returns>
    public override bool Validate(string plate)
    {
        if (plate == null)
            return false;
        if ((plate.Length != 8) && (plate.Length != 9))
            return false;
        // The first character must be the T; ValidateSymbol is given the expected letter here.
        if (!ValidateSymbol(plate[0],'T'))
            return false;
        if (!ValidateSymbol(plate[1]) )
            return false;
        if (!ValidateSymbol(plate[2]) )
            return false;
        // Indexes 3 to 5 are the number group, and 6 and 7 are the first two region digits.
        if (!ValidateDigit(plate[3]) )
            return false;
        if (!ValidateDigit(plate[4]) )
            return false;
        if (!ValidateDigit(plate[5]))
            return false;
        if (!ValidateDigit(plate[6]))
            return false;
        if (!ValidateDigit(plate[7]))
            return false;
        // A ninth character is allowed only as a third region digit.
        if ((plate.Length==9)&&!ValidateDigit(plate[8]))
            return false;
        return true;
    }
    /// <summary>
    /// Нарисовать номер
    /// </summary>
    /// <param name="gx">Графический контекст</param>
    /// <param name="targetRect">Куда рисовать</param>
    /// <param name="plate">Номер</param>
    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
        FixPaintRect(ref targetRect);
        var old=gx.Transform;
        gx.Transform = SetScale(targetRect);
        // The whole plate is first filled with the text brush, and the light cells are painted
        // over it; this order is what leaves the dark frame and separator showing.
        RenderBorderBackground(gx, TextBrush);
        FillRoundedRectangle(gx, BackgroundBrush,TRectangle, InnerRoundingRadius);
        FillRoundedRectangle(gx, BackgroundBrush,MainRectangle, InnerRoundingRadius);
        RenderRegionBackground(gx, BackgroundBrush);
        // The RUS glyph is drawn at the position meant for plates without the flag.
        RenderRUSGlyph(gx, RusGlyphPen, RusGlyphPosWithoutFlag);
        if (!string.IsNullOrEmpty(plate))
            RenderPlate(gx, TextBrush, _mainPartPositions, plate);
        // Restores the caller's transform saved before scaling.
        gx.Transform = old;
    }

}
