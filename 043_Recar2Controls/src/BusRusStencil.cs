/*
 * Configures a black-on-yellow-gradient stencil, without the flag, for plates of two letters,
 * three digits and a region code.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls;

public class BusRusStencil : BaseRusStencilWithRegionImpl
{
    #region Constants

    protected static readonly Brush TextBrush = Brushes.Black;

    /// <summary>
    /// The gradient spans DefaultPaintRect, the 152-unit layout, so it lines up with the scaled
    /// drawing space.
    /// </summary>
    protected static readonly Brush BackgroundBrush = new LinearGradientBrush(
        DefaultPaintRect, Color.FromArgb(252, 222, 25), Color.FromArgb(231, 202, 4),
        LinearGradientMode.Horizontal);

    protected static readonly Pen RusGlyphPen = Pens.Black;

    /// <summary>
    /// Letters step 16 apart at y 9.5 and digits 17 apart at y 5.5. Five slots put the region start
    /// at index 5, so the sample "ab12335" ends in region "35".
    /// </summary>
    protected static readonly RectangleF[] MainPartPositions =
    {
        new(new PointF(11.5f, 9.5f),    LetterSize),
        new(new PointF(27.5f, 9.5f),    LetterSize),
        new(new PointF(50.5f, 5.5f),    MainNumberSize),
        new(new PointF(67.5f, 5.5f),    MainNumberSize),
        new(new PointF(84.5f, 5.5f),    MainNumberSize),
    };

    #endregion

    #region Constructors

    public BusRusStencil()
        : base("ab12335", MainPartPositions, false, TextBrush, BackgroundBrush, RusGlyphPen)
    {
    }

    #endregion

    #region Instance methods

    #endregion

    #region Inherited Members

    #region Overrides of PlateStencil

    #endregion

    #endregion

    #region Constants

    /// <summary>
    /// Equal to the x of the first letter slot and the first digit slot.
    /// </summary>
    private const float SymbolGroupOffset = 11.5f;
    private const float NumberGroupOffset = 50.5f;

    #endregion
}
