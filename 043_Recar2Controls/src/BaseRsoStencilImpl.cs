/*
 * Turns BaseRsoStencil's static drawing steps into a complete stencil configured by its subclass:
 * a sample plate, one position per character, and the brushes and pen to use. Validate checks a
 * plate against the sample's letter and digit pattern. Draw maps the layout into the target
 * rectangle, paints it, and puts back the caller's transform.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls;

public abstract class BaseRsoStencilImpl : BaseRsoStencil
{
    #region Fields

    private readonly int         _plateLength;
    private readonly string      _samplePlate;
    private readonly RectangleF[] _mainPartPositions;
    private readonly Brush       _textBrush;
    private readonly Brush       _backgroundBrush;
    private readonly Pen         _textPen;

    #endregion

    #region Constructors

    protected BaseRsoStencilImpl(
        string      samplePlate,
        RectangleF[] mainPartPositions,
        Brush       textBrush,
        Brush       backgroundBrush,
        Pen         textPen)
    {
        _samplePlate        = samplePlate;
        _mainPartPositions  = mainPartPositions;
        _textBrush          = textBrush;
        _backgroundBrush    = backgroundBrush;
        _textPen            = textPen;
        // A valid plate must have exactly one character per position slot.
        _plateLength        = mainPartPositions.Length;
    }

    #endregion

    #region Instance methods

    #endregion

    #region Inherited Members

    #region Overrides of PlateStencil

    public override string SamplePlate => _samplePlate;

    public override bool Validate(string? plate)
    {
        // A null plate yields a null length, which also differs from _plateLength, so null is
        // rejected here.
        if (plate?.Length != _plateLength)
            return false;

        for (var i = 0; i < _mainPartPositions.Length; i++)
        {
            // The sample picks the rule for each slot; for example, "ab123c" requires letters at
            // 0, 1 and 5 and digits at 2 to 4. The sample must be at least as long as the
            // positions array.
            if (char.IsNumber(_samplePlate[i]))
            {
                if (!ValidateNumber(plate![i]))
                    return false;
            }
            else if (!ValidateSymbol(plate![i]))
                return false;
        }

        return true;
    }

    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {
        FixPaintRect(ref targetRect);

        // The existing transform is replaced rather than combined, and it is put back at the end.
        var t = gx.Transform;
        gx.Transform = SetScale(targetRect);
        // The text brush also fills the outer border.
        RenderBorderWithFlag(gx, _textBrush, _backgroundBrush);
        RenderRsoGlyph(gx, _textPen);

        // A null or empty plate draws a blank stencil.
        if (!string.IsNullOrEmpty(plate))
        {
            RenderPlate(gx, _textBrush, _mainPartPositions, plate);
        }

        gx.Transform = t;
    }

    #endregion
    #endregion
}
