using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls;

/// <summary>
/// Trailer plate: two letters followed by four digits, then the region code at string offset 6.
/// </summary>
public class TrailerRusStencil:BaseRusStencilWithRegionImpl
{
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
    protected static readonly Pen RusGlyphPen = Pens.Black;
    /// <summary>
    /// Six slots, so the region code starts at string index 6; the digit/letter choice per slot
    /// comes from the sample string, not from these sizes.
    /// </summary>
    protected static readonly RectangleF[] MainPartPositions=new RectangleF[]
                                                           {
                                                            new(new PointF(9.5f, 9.5f), LetterSize),
                                                            new(new PointF(26.5f, 9.5f), LetterSize),
                                                            new(new PointF(42.5f, 5.5f), MainNumberSize),
                                                            new(new PointF(59.5f, 5.5f), MainNumberSize), 
                                                            new(new PointF(73.5f, 5.5f), MainNumberSize), 
                                                            new(new PointF(89.5f, 5.5f), MainNumberSize),
                                                           };

    /// <summary>
    /// Смещение в пикселях первых двух символов номера относительно левого края
    /// </summary>
    private const float FirstSymbolGroupOffset=9.5f;
    /// <summary>
    /// Смещение в пикселях первых цифр строкового номера относительно левого края
    /// </summary>
    private const float NumberGroupOffset=FirstSymbolGroupOffset + 16f ;
    /// <summary>
    /// Смещение в пикселях трёх завершающих симовлов строкового номера относительно левого края
    /// </summary>
    private const float SecondSymbolGroupOffset=NumberGroupOffset +17*3;

    /// <summary>
    /// The sample has two letters and four digits, matching the order of the six positions above.
    /// </summary>
    public TrailerRusStencil():base("aн733147",MainPartPositions,true,TextBrush,BackgroundBrush,RusGlyphPen)
    {
    }
}
