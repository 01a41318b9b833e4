/*
 * Completes BaseRusStencil as a configurable stencil for plates made of a fixed main part followed
 * by a two- or three-digit region code. The constructor arguments set the sample pattern, main
 * positions, colors, and whether the flag is drawn. The count of main positions becomes the region
 * offset that GetRegionCode, Validate and drawing all use. Draw paints the layout into the target
 * rectangle and then puts back the caller's transform.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls;

public abstract class BaseRusStencilWithRegionImpl : BaseRusStencil
{
    #region Fields

    private readonly int _regionOffset;
    private readonly bool _renderFlag;
    private readonly string _samplePlate;
    private readonly RectangleF[] _mainPartPositions;
    private readonly Brush _textBrush;
    private readonly Brush _backgroundBrush;
    private readonly Brush _regionBackgroundBrush;
    private readonly Pen _textPen;

    #endregion

    #region Constructors

    protected BaseRusStencilWithRegionImpl(
        string samplePlate,
        RectangleF[] mainPartPositions,
        bool renderFlag,
        Brush textBrush,
        Brush backgroundBrush,
        Pen textPen)
    {
        _samplePlate           = samplePlate;
        _renderFlag            = renderFlag;
        _mainPartPositions     = mainPartPositions;
        _textBrush             = textBrush;
        _backgroundBrush       = backgroundBrush;
        // This form reuses the main background for the region panel.
        _regionBackgroundBrush = backgroundBrush;
        _textPen               = textPen;
        _regionOffset          = mainPartPositions.Length;
    }

    protected BaseRusStencilWithRegionImpl(
        string      samplePlate,
        RectangleF[] mainPartPositions,
        bool        renderFlag,
        Brush       textBrush,
        Brush       backgroundBrush,
        Brush       regionBackgroundBrush,
        Pen         textPen)
    {
        _samplePlate            = samplePlate;
        _renderFlag             = renderFlag;
        _mainPartPositions      = mainPartPositions;
        _textBrush              = textBrush;
        _backgroundBrush        = backgroundBrush;
        _regionBackgroundBrush  = regionBackgroundBrush;
        _textPen                = textPen;
        _regionOffset           = mainPartPositions.Length;
    }

    #endregion

    #region Instance methods

    #endregion

    #region Inherited Members

    #region Overrides of PlateStencil

    public override string SamplePlate => _samplePlate;

    /// <summary>
    /// Expects a non-null plate, since Length is read directly, and only lengths of offset + 2 or +
    /// 3 are parsed. For example, with offset 5, "ab12335" parses "35" to 35, while a '#' in the
    /// region makes the parse fail and gives -1.
    /// </summary>
    public override int GetRegionCode(string plate)
    {
        if (plate.Length != _regionOffset + 2 && plate.Length != _regionOffset + 3)
            return -1;
        return int.TryParse(plate.Substring(_regionOffset), out var regionCode)
            ? regionCode
            : -1;
    }

    public override bool Validate(string? plate)
    {
        // Null, empty and whitespace-only plates are rejected before Length is read.
        if (string.IsNullOrWhiteSpace(plate))
            return false;

        if (plate.Length != _regionOffset + 2 && plate.Length != _regionOffset + 3)
            return false;
        for (var i = 0; i < _mainPartPositions.Length; i++)
        {
            // The sample picks digit or letter for each main slot, so it must be at least as long
            // as the main positions array.
            if (char.IsDigit(_samplePlate[i]))
            {
                if (!ValidateDigit(plate[i]))
                    return false;
            }
            else
            {
                if (!ValidateSymbol(plate[i]))
                    return false;
            }
        }

        // Two region digits are always required; the third is checked only when the plate has that
        // length.
        if (!ValidateDigit(plate[_regionOffset]))
            return false;

        if (!ValidateDigit(plate[_regionOffset + 1]))
            return false;

        if (plate.Length == _regionOffset + 3 && !ValidateDigit(plate[_regionOffset + 2]))
            return false;

        return true;
    }

    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {
        FixPaintRect(ref targetRect);

        var t = gx.Transform;
        gx.Transform = SetScale(targetRect);

        // The text brush doubles as the border and separator color.
        RenderBorderWithRegionSeparator(gx, _textBrush, _backgroundBrush, _regionBackgroundBrush);

        // The flag and the glyph position go together: when the flag is drawn, the glyph moves
        // left to make room.
        if (_renderFlag)
        {
            RenderFlag(gx);
            RenderRUSGlyph(gx, _textPen, RusGlyphPosWithFlag);
        }
        else
            RenderRUSGlyph(gx, _textPen, RusGlyphPosWithoutFlag);

        // A null or empty plate leaves only the blank stencil; otherwise the main characters and
        // region digits are drawn.
        if (!string.IsNullOrEmpty(plate))
        {
            RenderPlate(gx, _textBrush, _mainPartPositions, plate);
        }

        gx.Transform = t;
    }

    #endregion
    #endregion
}
