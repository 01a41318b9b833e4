using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls;

/// <summary>
/// Transit plate variant: two letters, three digits and a letter, then the region code from string
/// index 6, with a region area in its own colour.
/// </summary>
public class TransitRusStencil2:BaseRusStencilWithRegionImpl
{
    /// <summary>
    /// Кисть для текста
    /// </summary>
    protected static readonly Brush TextBrush = Brushes.Black;
    /// <summary>
    /// Кисть для фона номерной части номера
    /// </summary>
    protected static readonly Brush MainBackgroundBrush = new LinearGradientBrush(DefaultPaintRect,
                                                                                  Color.FromArgb(251, 251, 251), 
                                                                                  Color.FromArgb(227, 227, 227), 
                                                                                  LinearGradientMode.ForwardDiagonal);
    /// <summary>
    /// Кисть для фона зоны региона
    /// </summary>
    protected static readonly Brush RegionBackgroundBrush = new LinearGradientBrush(DefaultPaintRect, 
                                                                                    Color.FromArgb(252, 222, 25), 
                                                                                    Color.FromArgb(231, 202, 4), 
                                                                                    LinearGradientMode.ForwardDiagonal);
    
    /// <summary>
    /// Перо для текста
    /// </summary>
    protected static readonly Pen RusGlyphPen = Pens.Black;
    /// <summary>
    /// Last slot is a letter, matching the 'b' at index 5 of the sample string.
    /// </summary>
    protected static readonly RectangleF[] MainPartPositions=new RectangleF[]
                                                           {
                                                            new(new PointF(9.5f, 9.5f), LetterSize),
                                                            new(new PointF(25.5f,9.5f), LetterSize),
                                                            new(new PointF(42.5f, 5.5f), MainNumberSize),
                                                            new(new PointF(59.5f, 5.5f), MainNumberSize),
                                                            new(new PointF(76.5f, 5.5f), MainNumberSize),
                                                            new(new PointF(92.5f, 9.5f), LetterSize)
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
    private const float SecondSymbolGroupOffset=NumberGroupOffset + 17*3;

    /// <summary>
    /// Uses the constructor with a separate region brush so the region area gets the second
    /// gradient.
    /// </summary>
    public TransitRusStencil2():base("ab256b35", 
                                   MainPartPositions, 
                                   true, 
                                   TextBrush,
                                   MainBackgroundBrush,
                                   RegionBackgroundBrush,
                                   RusGlyphPen)
    {
    }
}
