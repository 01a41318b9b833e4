/*
 * Configures the RSO stencil for six-character plates (letter, letter, three digits, letter) drawn
 * in black on a light gray gradient, and narrows which first two letters are accepted.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls;

public class DefaultRsoStencil : BaseRsoStencilImpl
{
    #region Constants

    protected static readonly Brush TextBrush = Brushes.Black;

    protected static readonly Brush BackgroundBrush = new LinearGradientBrush(
        DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227),
        LinearGradientMode.Horizontal);

    protected static readonly Pen RsoGlyphPen = Pens.Black;
    
    /// <summary>
    /// The last letter at 129.5 ends at 141.5, inside the main panel that ends at 150.
    /// </summary>
    protected static readonly RectangleF[] MainPartPositions =
    {
        new(new PointF(45.5f, 9.5f), LetterSize),
        new(new PointF(61.5f, 9.5f), LetterSize),
        new(new PointF(79.5f, 5.5f), NumberSize),
        new(new PointF(96.5f, 5.5f), NumberSize),
        new(new PointF(113.5f, 5.5f), NumberSize),
        new(new PointF(129.5f, 9.5f), LetterSize),
    };

    #endregion

    #region Constructors

    public DefaultRsoStencil()
        : base("ab123c", MainPartPositions, TextBrush, BackgroundBrush, RsoGlyphPen)
    {
    }

    #endregion

    #region Instance methods

    #endregion

    #region Inherited Members

    #region Overrides of PlateStencil

    #region Overrides of BaseRsoStencil

    /// <summary>
    /// Runs the base length and pattern check first, which also rejects null so the later indexing
    /// holds. The first character must then sanitize to 'A' and the second to 'A' or 'B'; for
    /// example, Cyrillic "ав123к" passes because 'а' maps to 'A' and 'в' to 'B'.
    /// </summary>
    public override bool Validate(string? plate)
    {
        if(!base.Validate(plate))
            return false;

        if (!ValidateSymbol(plate![0], 'A'))
            return false;
        if (!ValidateSymbol(plate[1], 'A', 'B'))
            return false;
        return true;
    }

    #endregion

    #endregion

    #endregion
    
    #region Constants

    /// <summary>
    /// Equal to the x of the first letter, first digit and last letter slots.
    /// </summary>
    private const float FirstSymbolGroupOffset = 45.5f;
    private const float NumberGroupOffset = 79.5f;
    private const float SecondSymbolGroupOffset = 129.5f;

    #endregion
}
