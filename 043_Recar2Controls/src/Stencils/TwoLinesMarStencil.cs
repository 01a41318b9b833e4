/*
 * Draws a two-line Mar plate and validates plate strings against a segment list. The constructor
 * copies the brushes and Segments, then precomputes a rectangle per position and a sample pattern.
 * GetCharPositions uses the segment index as the role: the first segment sits at
 * SecondLineTopAlign, the second at y 0.5 and the third at MainTextTopAlign. Draw paints the
 * border, the inner background and a fixed horizontal rule. RenderPlate then places each character
 * in segment order and adds a vertical bar after each letter of an 'X' segment.
 */
using Dalledor;
using Dalledor.Framework;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace Recar2.Controls.Stencils;

internal class TwoLinesMarStencil : BaseTwoLinesMarStencil
{
    /// <summary>
    /// One rectangle per placed position, in segment order. RenderPlate indexes into it with a
    /// counter that walks Segments the same way.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    public Brush? BackgroundBrush { get; set; }
    public Brush? ForegroundBrush { get; set; }
    public Brush? BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    protected IReadOnlyList<PlateSegment> Segments { get; }

    public override string SamplePlate { get; }

    public TwoLinesMarStencil(MarStencilParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));
        // As in the Md stencil, only the stock Brushes.White instance is swapped for the diagonal
        // gradient; the test is by reference.
        if (parameters.BackgroundBrush == Brushes.White)
        {
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.ForwardDiagonal);
        }
        else
        {
            BackgroundBrush = parameters.BackgroundBrush;
        }
        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        Segments = parameters.Segments;
        // GetCharPositions and GetSamplePlate both read Segments, so Segments is assigned first.
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// A '#' in the plate matches any position, and an unknown segment type accepts only '#'.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol)
    {
        if (plateSymbol == '#')
        {
            return true;
        }
        return type switch
        {
            '-' => plateSymbol == '-',
            '9' => char.IsNumber(plateSymbol),
            'X' => char.IsLetter(plateSymbol),
            _ => false,
        };
    }

    /// <summary>
    /// Returns true when every segment position has matched and no character is left over, so
    /// "123AB45" fails for segments 3×'9', 2×'X'.
    /// </summary>
    public override bool Validate(string plate)
    {
        // There is no length range here: every position, dashes included, must match. Segments
        // 3×'9', 1×'-', 2×'X' accept both "123-AB" and "###-##". A null plate or null Segments
        // gives false.
        if (Segments != null && plate != null)
        {
            int j = 0;
            foreach (PlateSegment seg in Segments)
            {
                for (int i = 0; i < seg.Length; i++)
                {
                    if (j >= plate.Length)
                    {
                        return false;
                    }
                    if (!MatchPosition(seg.Type, plate[j]))
                    {
                        return false;
                    }
                    j++;
                }
            }
            return j == plate.Length;
        }
        return false;
    }

    /// <summary>
    /// Repeats each segment's type Length times, so 3×'9', 2×'X' give "999XX".
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments != null)
        {
            StringBuilder sb = new StringBuilder();
            foreach (PlateSegment seg in Segments)
            {
                for (int i = 0; i < seg.Length; i++)
                {
                    sb.Append(seg.Type);
                }
            }
            return sb.ToString();
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Draws a black bar 1 wide, starting 3 below the rectangle's top and 3 taller than the
    /// rectangle. Its x is the right edge plus 1 + 15, so a rectangle at x 12 that is 10 wide puts
    /// the bar at 38.
    /// </summary>
    private static void RenderVerticalLine(Graphics gx, RectangleF symbolPos)
    {
        var brush = new SolidBrush(Color.Black);
        float y = symbolPos.Y + 3f;
        var width = 1f;
        var height = symbolPos.Height + 3f;
        float x = symbolPos.X + symbolPos.Width + width + 15f;
        RenderLine(gx, brush, new RectangleF(x, y, width, height));
    }

    /// <summary>
    /// A fixed 95×1 black rule at (2, 30) in drawing-space coordinates, drawn on every plate
    /// whatever its text.
    /// </summary>
    private static void RenderHorizontalLine(Graphics gx)
    {
        var brush = new SolidBrush(Color.Black);
        var x = 2f;
        var y = 30f;
        var width = 95f;
        var height = 1f;

        RenderLine(gx, brush, new RectangleF(x, y, width, height));
    }


    private static void RenderLine(Graphics gx, Brush b, RectangleF rect)
    {
        var path1 = new GraphicsPath();
        path1.AddRectangle(rect);
        gx.FillPath(b, path1);
    }

    /// <summary>
    /// Picks a layout from the first segment alone: 5, 4 or 3 digits give lineType 1, 2 or 3, and
    /// anything else gives 0, which shares layout 1. The layouts differ only in where the first
    /// segment starts (10.5, 22.5 or 18). The second and third segments are placed the same way in
    /// all of them.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            int charIdx = 0;
            List<RectangleF> poss = new List<RectangleF>();
            var g = 3f;
            int lines = 0; // line count
            int lineType = 0; // line processing type
            var firstSegment = Segments[0];
            if (firstSegment != null)
            {
                if (3 == firstSegment.Length && '9' == firstSegment.Type)
                {
                    lineType = 3;
                }
                else if (4 == firstSegment.Length && '9' == firstSegment.Type)
                {
                    lineType = 2;
                }
                else if (5 == firstSegment.Length && '9' == firstSegment.Type)
                {
                    lineType = 1;
                }
            }
            // lines is the segment index, so any segment after the third adds no rectangle.
            foreach (PlateSegment seg in Segments)
            {
                switch (lineType)
                {
                    case 0:
                    case 1:
                        switch (lines)
                        {
                            // The first segment uses a spacing of 16, so 5 digits sit at 10.5,
                            // 26.5, 42.5, 58.5 and 74.5.
                            case 0:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 3.5f + 16f * charIdx, SecondLineTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                            case 1:
                                // charIdx restarts so the second segment begins at x 12 on the top
                                // line at y 0.5. Afterwards it holds the second segment's length,
                                // and the third segment continues counting from there.
                                charIdx = 0;
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 4f + 16f * charIdx,
                                        0.5f), ArabicSymbolSize));
                                    charIdx++;
                                }
                                break;
                            // Third segment: x = 42 + 15 × charIdx, so after a 1-character second
                            // segment the first character is at 57.
                            case 2:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 14f + 15f * charIdx,
                                        MainTextTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                        }
                        break;
                    case 2:
                        switch (lines)
                        {
                            case 0:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 7.5f + 16f * charIdx, SecondLineTopAlign),
                                        SymbolSize));
                                    charIdx++;
                                }
                                break;
                            case 1:
                                charIdx = 0;
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 4f + 16f * charIdx,
                                        0.5f), ArabicSymbolSize));
                                    charIdx++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 14f + 15f * charIdx,
                                        MainTextTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                        }
                        break;
                    case 3:
                        switch (lines)
                        {
                            case 0:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 6f + 16f * charIdx, SecondLineTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                            case 1:
                                charIdx = 0;
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 4f + 16f * charIdx,
                                        0.5f), ArabicSymbolSize));
                                    charIdx++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 14f + 15f * charIdx,
                                        MainTextTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                        }
                        break;
                }
                lines++;
            }
            return poss.ToArray();
        }
        else
        {
            return Preallocated<RectangleF>.EmptyArray;
        }
    }

    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize,
            BorderSize,
            MainPartWidth,
            MainPartHeight), InnerRoundingRadius);
    }

    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        GraphicsPath? p = GlyphFont.GetGlyph(c);
        if (p != null)
        {
            SizeF size;
            if ('-' == c)
            {
                size = DashSize;
                pos.X += 3f;
            }
            else
            {
                size = char.IsNumber(c) ? SymbolSize : LetterSize;
            }
            FillGlyph(g, b, p, size, pos);
        }
    }
    /// <summary>
    /// Separators are stripped so input characters feed only non-dash segments; dash segments draw
    /// their own '-' glyph.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate)
    {
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");
        int curIdx = 0;
        int posIdx = 0;
        foreach (PlateSegment seg in Segments)
        {
            char type = seg.Type;
            switch (type)
            {
                case '-':
                    for (int i = 0; i < seg.Length; i++)
                    {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[posIdx++]);
                    }
                    break;
                // In a letter segment, a non-letter input character still uses up its character
                // and its position but draws nothing, not even the bar.
                case 'X':
                    for (int i = 0; i < seg.Length; i++)
                    {
                        if (curIdx < plate.Length && _charPositions.Length >= posIdx + 1)
                        {
                            char curChar = plate[curIdx++];
                            var characterPosition = _charPositions[posIdx++];
                            if (char.IsLetter(curChar))
                            {
                                RenderGlyph(gx, ForegroundBrush, curChar, characterPosition);
                                //Vertical line
                                RenderVerticalLine(gx, characterPosition);

                            }
                        }
                    }
                    break;
                // Digit segments and any other type draw the input character as it is, with no
                // type check; Validate is where mismatches are caught.
                default:
                    for (int i = 0; i < seg.Length; i++)
                    {
                        if (curIdx < plate.Length && _charPositions.Length >= posIdx + 1)
                        {
                            RenderGlyph(gx, ForegroundBrush, plate[curIdx++], _charPositions[posIdx++]);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The horizontal rule is drawn in both branches and after the backgrounds, so it stays on top.
    /// </summary>
    private void RenderBackground(Graphics gx)
    {
        if (BorderBrush != null)
        {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush);
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush);

        }
        RenderHorizontalLine(gx);
    }

    /// <summary>
    /// Follows the same sequence as the Md stencil. It adjusts the target, replaces the transform
    /// with the scaling matrix and draws. It then restores the caller's transform in finally, even
    /// if rendering throws.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {
        FixPaintRect(ref targetRect);
        Matrix? oldMatrix = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);
            if (!string.IsNullOrEmpty(plate) && _charPositions != null)
            {
                RenderPlate(gx, plate);
            }
        }
        finally
        {
            gx.Transform = oldMatrix;
        }
    }
}
