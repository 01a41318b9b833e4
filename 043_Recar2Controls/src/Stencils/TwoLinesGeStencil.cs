/*
 * Draws a two-line Ge plate and validates plate strings against its segment list. It follows the
 * same construct, precompute and draw sequence as the one-line Gr stencil. The constructor stores
 * brushes and segments and precomputes one slot per segment character plus a sample string. Draw
 * scales, paints the background, then places dashes and stripped plate characters into those
 * slots. Slots lie on two rows, MainTextTopAlign and SecondLineTopAlign, for the two recognised
 * layouts. The image from GeStencilResources.SvgGeFlag is always drawn: smaller inside a blue band
 * when IsEuFlagPresent is set, otherwise larger near the top left beside a black shape.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;

internal class TwoLinesGeStencil : BaseTwoLinesGeStencil
{
    /// <summary>
    /// White shapes for the blue band, within y 19 to 26.65 and x up to 12.95, so they fit in the
    /// band that ends at 15.2.
    /// </summary>
    private static GraphicsPath GetIsEuFlagForeground()
    {
        var path = new GraphicsPath();

        path.AddArc(2, 19, 6.30f, 7.65f, -50.0f, -260.0f);
        path.AddLines(new[]
        {
            new PointF(7.40f, 21.825f),
            new PointF(5.15f, 21.825f),
            new PointF(5.15f, 23.175f),
            new PointF(6.275f, 23.175f)
        });

        path.AddArc(3.125f, 20.350f, 4.05f, 4.95f, 65f, 245f);
        path.CloseFigure();

        // A single outline of straight lines only, traced around and back to its start point
        // (12.95, 19).
        path.AddLines(new[]
        {
            new PointF(12.95f, 19f),
            new PointF(8f, 19f),
            new PointF(8f, 26.65f),
            new PointF(12.95f, 26.65f),
            new PointF(12.95f, 25.3f),
            new PointF(9.35f, 25.3f),
            new PointF(9.35f, 23.5f),
            new PointF(12.95f, 23.5f),
            new PointF(12.95f, 22.15f),
            new PointF(9.35f, 22.15f),
            new PointF(9.35f, 20.35f),
            new PointF(12.95f, 20.35f),
            new PointF(12.95f, 19f),
        });
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// A slightly larger version of the band shapes, moved right to about x 5 to 17.8, and filled
    /// black straight onto the plate when no band is drawn.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
        var path = new GraphicsPath();

        path.AddArc(5, 19, 7.0f, 8.5f, -50.0f, -260.0f);
        path.AddLines(new[]
        {
            new PointF(11f, 22.25f),
            new PointF(8.5f, 22.25f),
            new PointF(8.5f, 23.75f),
            new PointF(9.75f, 23.75f)
        });

        path.AddArc(6.25f, 20.5f, 4.5f, MainTextTopAlign, 65f, 245f);
        path.CloseFigure();

        path.AddLines(new[]
        {
            new PointF(17.8f, 19f),
            new PointF(12.3f, 19f),
            new PointF(12.3f, 27.5f),
            new PointF(17.8f, 27.5f),
            new PointF(17.8f, 26f),
            new PointF(13.8f, 26f),
            new PointF(13.8f, 24f),
            new PointF(17.8f, 24f),
            new PointF(17.8f, 22.5f),
            new PointF(13.8f, 22.5f),
            new PointF(13.8f, 20.5f),
            new PointF(17.8f, 20.5f),
            new PointF(17.8f, 19f),
        });
        path.CloseFigure();
        return path;
    }

    private static readonly Brush IsEuFlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    /// <summary>
    /// Same band geometry as the Gr stencil, but with a different set of corner flags passed to
    /// GetRoundedRectangle.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects =
    {
        GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14, 29.6f), 1.5f, true, false, false, false)
    };

    /// <summary>
    /// One slot per segment character, in segment order; empty for unrecognised layouts.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    private static readonly GraphicsPath IsEuFlagForegroundPath = GetIsEuFlagForeground();
    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    public Brush BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }

    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    /// <summary>
    /// Fixed by the constructor, unlike the settable property on the Gr stencil.
    /// </summary>
    protected bool IsEuFlagPresent { get; }

    protected IReadOnlyList<PlateSegment>? Segments { get; }

    public override string? SamplePlate { get; }

    public int PlateType { get; set; }

    public TwoLinesGeStencil(GeStencilParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters);

        // Reference comparison, as in the Gr stencil; the gradient spans DefaultPaintRect.
        if (parameters.BackgroundBrush == Brushes.White)
        {
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect,
                Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227),
                LinearGradientMode.Vertical);
        }
        else
        {
            BackgroundBrush = parameters.BackgroundBrush;
        }

        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        IsEuFlagPresent = parameters.IsEuFlagPresent;
        // Assigned before the two precompute calls below, which both read it.
        Segments = parameters.Segments;
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// Type '-' accepts only '-', so a dash segment can pass only when the input carries dashes;
    /// '#' in the plate passes for any type.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol)
    {
        switch (plateSymbol)
        {
            case '#': return true;
        }
        switch (type)
        {
            case '-': return plateSymbol == '-';
            case '9': return char.IsNumber(plateSymbol);
            case 'X': return char.IsLetter(plateSymbol);
            default: return false;
        }
    }

    /// <summary>
    /// Only lengths 6 to 9 are accepted, and anything else returns false. A length of 6 or 7 is
    /// checked as the plate without its dashes, skipping dash segments. A length of 8 or 9 is
    /// checked as the plate with its dashes, so every segment takes part, dashes included. No
    /// characters may be left over after the last segment.
    /// </summary>
    public override bool Validate(string? plate)
    {
        if (Segments != null && plate != null)
        {
            switch (plate.Length)
            {
                // For 3X then 3 9, which has no dash segments, "ABC123" passes here. For 2X, dash,
                // 3 9, dash, 2X, the dash-free form is 7 characters, such as "AB123CD".
                case 6:
                case 7:
                    var i = 0;
                    foreach (var s in Segments)
                    {
                        if (s.Type == '-')
                        {
                            continue;
                        }
                        for (var j = 0; j < s.Length; j++)
                        {
                            if (i >= plate.Length)
                            {
                                return false;
                            }
                            if (!MatchPosition(s.Type, plate[i]))
                            {
                                return false;
                            }
                            i++;
                        }
                    }
                    return i == plate.Length;

                // With one-character dashes, "AB-123-CD" is 9 long and is checked dash by dash.
                // For the six-character 3X, 3 9 layout, an 8 or 9 character input always fails,
                // because the loop stops at 6 and 6 never equals the length.
                case 8:
                case 9:
                    var ii = 0;
                    foreach (var s in Segments)
                    {
                        for (var j = 0; j < s.Length; j++)
                        {
                            if (ii >= plate.Length)
                            {
                                return false;
                            }
                            if (!MatchPosition(s.Type, plate[ii]))
                            {
                                return false;
                            }
                            ii++;
                        }
                    }
                    return ii == plate.Length;
            }
        }
        return false;
    }

    /// <summary>
    /// For 3X then 3 9 this gives "XXX999".
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments != null)
        {
            var sb = new StringBuilder();
            foreach (var segment in Segments)
            {
                for (var i = 0; i < segment.Length; i++)
                {
                    sb.Append(segment.Type);
                }
            }
            return sb.ToString();
        }

        return string.Empty;
    }

    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            var symbolsPosition = 0;
            var charPositions = new List<RectangleF>();
            // Base x for both rows; the recognised layouts scale it or add to it.
            var left = 5.0f;

            var userType = 0;
            // userType 4 is 3X over 3 9; userType 2 is 2X, dash, 3 9, dash, 2X. Any other list
            // leaves userType 0 and adds no slots.
            switch (Segments.Count)
            {
                case 2:
                    if (Segments[0] == new PlateSegment(3, 'X') &&
                        Segments[1] == new PlateSegment(3, '9'))
                    {
                        userType = 4;
                    }
                    break;

                case 5:
                    if (Segments[0] == new PlateSegment(2, 'X') &&
                        Segments[1] == new PlateSegment('-') &&
                        Segments[2] == new PlateSegment(3, '9') &&
                        Segments[3] == new PlateSegment('-') &&
                        Segments[4] == new PlateSegment(2, 'X'))
                    {
                        userType = 2;
                    }
                    break;
            }

            var segmentIndex = 0;
            foreach (var segment in Segments)
            {
                switch (userType)
                {
                    case 2:
                        switch (segmentIndex)
                        {
                            case 0:
                                {
                                    for (var symbol = 0; symbol < segment.Length; ++symbol)
                                    {
                                        // Two letters on the first row at 5 × 7 + 16n, that is 35
                                        // and 51.
                                        charPositions.Add(new RectangleF(new PointF(left * 7f + 16 * symbolsPosition, MainTextTopAlign), SymbolSize));
                                        ++symbolsPosition;
                                    }
                                }
                                break;
                            case 1:
                                {
                                    for (var symbol = 0; symbol < segment.Length; ++symbol)
                                    {
                                        // The first dash follows on the first row at 35 + 15 × 2 =
                                        // 65.
                                        charPositions.Add(new RectangleF(new PointF(left * 7f + 15 * symbolsPosition, MainTextTopAlign), SymbolSize));
                                        ++symbolsPosition;
                                    }
                                }
                                break;
                            case 2:
                                // Resetting the counter starts the second row at x = 5, giving
                                // digits at 5, 20 and 35.
                                symbolsPosition = 0;
                                for (var symbol = 0; symbol < segment.Length; ++symbol)
                                {
                                    charPositions.Add(new RectangleF(new PointF(left + 15 * symbolsPosition, SecondLineTopAlign), SymbolSize));
                                    ++symbolsPosition;
                                }
                                break;
                            case 3:
                                {
                                    for (var symbol = 0; symbol < segment.Length; ++symbol)
                                    {
                                        // The count continues from 3 after the digits, so the
                                        // second-row dash starts at 5 + 15 × 3 = 50.
                                        charPositions.Add(new RectangleF(new PointF(left + 15 * symbolsPosition, SecondLineTopAlign), SymbolSize));
                                        ++symbolsPosition;
                                    }
                                }
                                break;
                            case 4:
                                {
                                    for (var symbol = 0; symbol < segment.Length; ++symbol)
                                    {
                                        // With one-character dashes the final letters land at 5 +
                                        // 15 × 4 = 65 and 80.
                                        charPositions.Add(new RectangleF(new PointF(left + 15 * symbolsPosition, SecondLineTopAlign), SymbolSize));
                                        ++symbolsPosition;
                                    }
                                }
                                break;
                        }
                        break;

                    case 4:
                        switch (segmentIndex)
                        {
                            case 0:
                                {
                                    for (var symbol = 0; symbol < segment.Length; ++symbol)
                                    {
                                        // Three letters on the first row at 5 × 6 + 22n, that is
                                        // 30, 52 and 74; the wider 22 step spreads them across the
                                        // row.
                                        charPositions.Add(new RectangleF(new PointF(left * 6 + 22 * symbolsPosition, MainTextTopAlign), SymbolSize));
                                        ++symbolsPosition;
                                    }
                                }
                                break;
                            case 1:
                                {
                                    // Reset so that the digits sit directly below the letters, at
                                    // the same x of 30, 52 and 74.
                                    symbolsPosition = 0;
                                    for (var symbol = 0; symbol < segment.Length; ++symbol)
                                    {
                                        charPositions.Add(new RectangleF(new PointF(left * 6 + 22 * symbolsPosition, SecondLineTopAlign), SymbolSize));
                                        ++symbolsPosition;
                                    }
                                }
                                break;
                        }
                        break;
                }
                ++segmentIndex;
            }
            // Empty when no layout was recognised, so RenderPlate then skips every letter and
            // digit.
            return charPositions.ToArray();
        }

        return Preallocated<RectangleF>.EmptyArray;
    }

    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
            InnerRoundingRadius);
    }

    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        // A character with no glyph is skipped. The drawn size depends on the character, not on
        // the slot's SymbolSize, and a dash is widened and moved 3 units right.
        var glyph = GlyphFont.GetGlyph(c);
        if (glyph == null)
        {
            return;
        }
        SizeF size;
        if (c == '-')
        {
            size = DashSize;
            pos.X += 3;
        }
        else
        {
            size = char.IsNumber(c) ? SymbolSize : LetterSize;
        }
        FillGlyph(g, b, glyph, size, pos);
    }

    protected void RenderPlate(Graphics gx, string plate)
    {
        // After stripping, a plate given with or without separators renders identically; the '-'
        // glyphs come from the dash segments instead.
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        var plateSymbolIndex = 0;
        var resultCountSymbols = 0;
        foreach (var segment in Segments!)
        {
            if (segment.Type == '-')
            {
                for (var i = 0; i < segment.Length; i++)
                {
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions[resultCountSymbols++]);
                }
            }
            else
            {
                for (var i = 0; i < segment.Length; i++)
                {
                    // A short plate or a missing slot draws nothing here, but the slot counter
                    // still advances so later segments stay in place.
                    if (plateSymbolIndex < plate.Length && _charPositions.Length >= resultCountSymbols + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[plateSymbolIndex++], _charPositions[resultCountSymbols]);
                    }
                    resultCountSymbols++;
                }
            }
        }
    }

    private void RenderBackground(Graphics gx)
    {
        // Fetched on every draw and before the branch, since both branches draw it.
        var euFlag = GeStencilResources.SvgGeFlag.Value;

        // With a border brush, a 1.2 unit frame surrounds the background; without one, the
        // background fills the whole region.
        if (BorderBrush != null)
        {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush);
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush);
        }

        if (IsEuFlagPresent)
        {
            gx.FillPath(IsEuFlagBackgroundBrush, FlagRects[0]);
            gx.FillPath(Brushes.White, IsEuFlagForegroundPath);
            // SetResolution changes the image's DPI, which DrawImage at a point uses for the drawn
            // size: at 1200 DPI the image comes out 750/1200 = 0.625 times its size at 750 DPI. It
            // changes the shared image, so each branch sets its DPI right before drawing.
            euFlag.SetResolution(1200, 1200);
            gx.DrawImage(euFlag, 2.7f, 6.2f);
        }
        else
        {
            // Without the band, the larger shape is filled black directly on the plate.
            gx.FillPath(Brushes.Black, FlagForegroundPath);
            euFlag.SetResolution(750, 750);
            gx.DrawImage(euFlag, 3.2f, 3.2f);
        }
    }

    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {
        // Adjusted to the plate's ratio before SetScale takes its scale from the width.
        FixPaintRect(ref targetRect);

        // The caller's transform is restored in finally even when rendering throws.
        var matrix = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);

            // A null or empty plate draws only the background and the flag image.
            if (!string.IsNullOrEmpty(plate) && _charPositions != null)
            {
                RenderPlate(gx, plate);
            }
        }
        finally
        {
            gx.Transform = matrix;
        }
    }
}
