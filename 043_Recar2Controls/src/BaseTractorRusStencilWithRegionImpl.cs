/*
 * Serves as the shared base for plate stencils whose string is a main part followed by a two- or
 * three-digit region code. The length of the main part is the number of glyph positions the
 * derived class supplies. Validate checks each main-part character against the kind of character
 * at the same index of the sample plate, then checks the trailing region digits. GetRegionCode
 * parses those same trailing digits. Draw scales to the target rectangle, paints the frame, then
 * the glyphs, and restores the caller's transform.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls;

public abstract class BaseTractorRusStencilWithRegionImpl:BaseTractorRusStencil
{
    /// <summary>
    /// Index where the region digits begin. It equals the number of main-part glyph positions, so
    /// with six positions a plate must be 8 or 9 characters long.
    /// </summary>
    private readonly int _regionOffset;
    private readonly bool _renderFlag;
    private readonly string _samplePlate;
    private readonly RectangleF[] _mainPartPositions;
    private readonly Brush _textBrush;
    private readonly Brush _backgroundBrush;
    private readonly Brush _regionBackgroundBrush;
    private readonly Pen _textPen;

    /// <summary>
    /// Конструктор Базового регионального усройства
    /// </summary>
    /// <param name="samplePlate">Образец правильной строки номера</param>
    /// <param name="mainPartPositions">Положение основной части номера</param>
    /// <param name="renderFlag">Рендерить ли вставку с флагом РФ</param>
    /// <param name="textBrush">Кисть для текста</param>
    /// <param name="backgroundBrush">Кисть для заднего фона основной части номера</param>
    /// <param name="textPen">Перо для текста</param>
    protected BaseTractorRusStencilWithRegionImpl(string samplePlate,
                                             RectangleF[] mainPartPositions,
                                             bool renderFlag,
                                             Brush textBrush,
                                             Brush backgroundBrush,
                                             Pen textPen)
    {
        _samplePlate = samplePlate;
        _renderFlag = renderFlag;
        _mainPartPositions=mainPartPositions;
        _textBrush = textBrush;
        _backgroundBrush = backgroundBrush;
        // With this overload the region area is painted with the same brush as the main part.
        _regionBackgroundBrush = backgroundBrush;
        _textPen = textPen;
        _regionOffset = mainPartPositions.Length;
    }

    protected BaseTractorRusStencilWithRegionImpl(string samplePlate,
                                                  RectangleF[] mainPartPositions,
                                                  bool renderFlag,
                                                  Brush textBrush,
                                                  Brush backgroundBrush,
                                                  Brush regionBackgroundBrush,
                                                  Pen textPen)
    {
        _samplePlate = samplePlate;
        _renderFlag = renderFlag;
        _mainPartPositions=mainPartPositions;
        _textBrush = textBrush;
        _backgroundBrush = backgroundBrush;
        _regionBackgroundBrush = regionBackgroundBrush;
        _textPen = textPen;
        _regionOffset = mainPartPositions.Length;
    }

    public override string SamplePlate
    {
        get => _samplePlate;
    }
    public override int GetRegionCode(string plate)
    {
        // Accepts only a two- or three-digit region tail. For example, with an offset of 6 the
        // plate "aн733147" gives Substring(6) = "47", so 47 is returned. Any other length, or a
        // tail that does not parse, yields -1.
        if ((plate.Length != _regionOffset+2) && (plate.Length != _regionOffset+3))
            return -1;
        if (!int.TryParse(plate.Substring(_regionOffset), out int result))
            return -1;
        return result;
    }

    /// <summary>
    /// Проверить, что передасся правильный номер
    /// </summary>
    /// <param name="plate">Номер для проверки</param>
    /// <returns>true или false</returns>
    public override bool Validate(string plate)
    {
        if (string.IsNullOrWhiteSpace(plate))
            return false;
        if ((plate.Length != _regionOffset + 2) && (plate.Length != _regionOffset + 3))
            return false;
        // The sample plate must be at least as long as the position array. A digit in the sample
        // at index i demands a digit in the plate there, and any other sample character demands a
        // symbol.
        for (var i = 0; i < _mainPartPositions.Length; i++)
        {
            if (char.IsDigit(_samplePlate[i]))
            {
                if (!ValidateDigit(plate[i]))
                    return false;
            }
            else if (!ValidateSymbol(plate[i]))
                return false;
        }

        if (!ValidateDigit(plate[_regionOffset]))
            return false;
        if (!ValidateDigit(plate[_regionOffset + 1]))
            return false;
        // The third region digit is checked only when the plate has the longer, three-digit region
        // form.
        if ((plate.Length == _regionOffset + 3) && !ValidateDigit(plate[_regionOffset + 2]))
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
        // The caller's transform is saved so the scaling set here does not leak out of Draw; it is
        // put back at the end.
        var old=gx.Transform;
        gx.Transform = SetScale(targetRect);
        // The frame and backgrounds go first so that the glyphs drawn afterwards sit on top of
        // them.
        RenderBorderWithRegionSeparator(gx, _textBrush, _backgroundBrush,_regionBackgroundBrush);
        if (!string.IsNullOrEmpty(plate))
            RenderPlate(gx, _textBrush, _mainPartPositions, plate);
        gx.Transform = old;
    }
}
