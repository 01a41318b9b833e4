/*
 * Draws a one-line Gr plate from a list of plate segments and checks plate strings against the
 * same list. The constructor copies brushes and segments from GrStencilParameters. It then
 * precomputes one slot rectangle per segment character and a sample string made of the segment
 * type characters. Draw sets a scaling transform and paints the border, the background and an
 * optional flag band. RenderPlate then walks the segments, putting dash glyphs in dash slots and
 * the plate's other characters in the remaining slots. Validate uses the segment list and the
 * sample length to decide whether dashes must appear in the input.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;

internal class BaseGrStencilImpl : BaseGrStencil
{
    /// <summary>
    /// Shared by every instance; fills the band before the white foreground shape is drawn over it.
    /// </summary>
    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    /// <summary>
    /// One path: a band 14 units wide placed just inside the 1.2 unit border and as tall as the
    /// main part, rounded with the 1.5 inner radius on the corners its flags select.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects =
    {
        GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14, 29.6f), 1.5f, true, false, true, false)
    };

    /// <summary>
    /// One slot per segment character, in segment order, indexed by RenderPlate; empty when the
    /// layout is not one of the two recognised ones.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    private static GraphicsPath GetFlagForeground()
    {
        var path = new GraphicsPath();
        // Twelve dots of diameter 1, spaced 30 degrees apart on a circle of radius 4 centred at
        // (7.7, 10); for example, i = 3 gives a dot centred at (7.7, 14).
        for (var i = 0; i < 12; i++)
        {
            var x = (float)(7.7 + Math.Cos(2 * Math.PI * i / 12) * 4);
            var y = (float)(10 + Math.Sin(2 * Math.PI * i / 12) * 4);
            path.AddEllipse(x - 0.5f, y - 0.5f, 1, 1);
        }
        // Below the ring, closed figures span about y 19 to 26.65; each CloseFigure ends one
        // outline so that the next one starts separately.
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

        path.AddArc(8.95f, 19, 4.5f, 4.5f, 90, -180);
        path.AddLines(new[]
        {
            new PointF(8.5f, 19f),
            new PointF(8.5f, 26.65f),
            new PointF(9.85f, 26.65f),
            new PointF(9.85f, 23.5f),
            new PointF(10.525f, 23.5f),
            new PointF(12.10f, 26.65f),
            new PointF(13.45f, 26.65f),
            new PointF(11.875f, 23.5f)
        });
        path.CloseFigure();

        // This small figure lies inside the one just closed, so under the path's default alternate
        // fill mode it stays unfilled and shows the band colour through as a hole.
        path.AddArc(10.3f, 20.35f, 1.8f, 1.8f, 90, -180);
        path.AddLines(new[]
        {
            new PointF(9.85f, 20.35f),
            new PointF(9.85f, 22.15f)
        });
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// Built once at type initialisation and shared by every instance.
    /// </summary>
    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    public Brush BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }

    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    /// <summary>
    /// Read on every draw, so a change after construction shows on the next Draw.
    /// </summary>
    public bool IsEuFlagPresent { get; set; }

    protected IReadOnlyList<PlateSegment>? Segments { get; }

    /// <summary>
    /// Each segment's type character repeated Length times, so segments 3X and 4 9 around a dash
    /// give "XXX", the dash characters, then "9999".
    /// </summary>
    public override string? SamplePlate { get; }

    public BaseGrStencilImpl(GrStencilParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters);

        // This is a reference comparison. Only the Brushes.White instance itself, which is the
        // GrStencilParameters default, is swapped for a vertical gradient from near-white to light
        // grey over the 152 by 32 region. Any other white brush is used as given.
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
        // Must be assigned before GetCharPositions and GetSamplePlate run, since both read it.
        Segments = parameters.Segments;
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// A '#' in the plate matches any segment type. Otherwise '9' needs a digit, 'X' a letter and
    /// '-' a dash, and any other type character matches nothing. char.IsNumber and char.IsLetter
    /// accept Unicode digits and letters, not only ASCII ones.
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
    /// A plate as long as the sample plate is matched against every segment, dashes included, in
    /// order; any other plate skips the dash segments. Either way it must fill the segments
    /// exactly, so 3X-4×9 passes as "ABC-1234" or "ABC1234".
    /// </summary>
    public override bool Validate(string? plate)
    {
        if (Segments != null && plate != null)
        {
            switch (plate.Length)
            {
                // Written before the length case but still taken last, because C# evaluates
                // default only when no other case matches.
                default:
                    var i = 0;
                    foreach (var s in Segments)
                    {
                        // The input is treated as dash-free, so dash segments consume nothing:
                        // "ABC1234" for 3X-4 9 checks A, B and C as letters, then 1 to 4 as
                        // digits.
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

                // The sample length counts dash segments too, so input of that length must carry
                // its dashes at the same positions as the sample.
                case var length when length == SamplePlate!.Length:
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
        // A missing segment list or a null plate is never valid.
        return false;
    }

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

        // Without segments the sample is empty; Validate already returns false in that case.
        return string.Empty;
    }

    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            var symbolsPosition = 0;
            var charPositions = new List<RectangleF>();
            // Slots start 19 units in, right of the flag band that ends at 1.2 + 14 = 15.2.
            var left = 19.0f;

            // Only two exact layouts, compared with ==, get positions: 1 for 3X, dash, 4 9 and 2
            // for 1X, dash, 5 9. Any other list leaves userType 0 and adds no slots.
            var userType = 0;
            if (Segments.Count == 3)
            {
                if (Segments[0] == new PlateSegment(3, 'X') &&
                    Segments[1] == new PlateSegment('-') &&
                    Segments[2] == new PlateSegment(4, '9'))
                {
                    userType = 1;
                }
                else if (Segments[0] == new PlateSegment(1, 'X') &&
                         Segments[1] == new PlateSegment('-') &&
                         Segments[2] == new PlateSegment(5, '9'))
                {
                    userType = 2;
                }
            }

            var segmentIndex = 0;
            foreach (var segment in Segments)
            {
                switch (userType)
                {
                    case 1:
                        switch (segmentIndex)
                        {
                            case 0:
                                {
                                    for (var symbol = 0; symbol < segment.Length; ++symbol)
                                    {
                                        // Letters sit at x = 19 + 16n, that is 19, 35 and 51.
                                        // Every slot uses SymbolSize as its rectangle; RenderGlyph
                                        // picks the drawn size itself.
                                        charPositions.Add(new RectangleF(new PointF(left + 16 * symbolsPosition, MainTextTopAlign), SymbolSize));
                                        ++symbolsPosition;
                                    }
                                }
                                break;
                            case 1:
                                {
                                    for (var symbol = 0; symbol < segment.Length; ++symbol)
                                    {
                                        // symbolsPosition keeps counting across segments, so a
                                        // one-character dash segment gets its slot at 19 × 1.3 +
                                        // 15 × 3 = 69.7.
                                        charPositions.Add(new RectangleF(new PointF(left * 1.3f + 15 * symbolsPosition, MainTextTopAlign), SymbolSize));
                                        ++symbolsPosition;
                                    }
                                }
                                break;
                            case 2:
                                {
                                    for (var symbol = 0; symbol < segment.Length; ++symbol)
                                    {
                                        // Digits continue from 19 × 1.45 = 27.55. With a
                                        // one-character dash they fall at 27.55 + 15 × 4 = 87.55,
                                        // then 102.55, 117.55 and 132.55.
                                        charPositions.Add(new RectangleF(new PointF(left * 1.45f + 15 * symbolsPosition, MainTextTopAlign), SymbolSize));
                                        ++symbolsPosition;
                                    }
                                }
                                break;
                        }
                        break;
                    case 2:
                        switch (segmentIndex)
                        {
                            case 0:
                                {
                                    for (var symbol = 0; symbol < segment.Length; ++symbol)
                                    {
                                        // The single letter sits at 19 × 1.2 = 22.8.
                                        charPositions.Add(new RectangleF(new PointF(left * 1.2f + 16 * symbolsPosition, MainTextTopAlign), SymbolSize));
                                        ++symbolsPosition;
                                    }
                                }
                                break;
                            case 1:
                                {
                                    for (var symbol = 0; symbol < segment.Length; ++symbol)
                                    {
                                        // A one-character dash goes at 27.55 + 15 × 1 = 42.55.
                                        charPositions.Add(new RectangleF(new PointF(left * 1.45f + 15 * symbolsPosition, MainTextTopAlign), SymbolSize));
                                        ++symbolsPosition;
                                    }
                                }
                                break;
                            case 2:
                                {
                                    for (var symbol = 0; symbol < segment.Length; ++symbol)
                                    {
                                        // Digits start at 19 × 1.8 + 15 × 2 = 64.2 and step by 15
                                        // to 124.2, given a one-character dash.
                                        charPositions.Add(new RectangleF(new PointF(left * 1.8f + 15 * symbolsPosition, MainTextTopAlign), SymbolSize));
                                        ++symbolsPosition;
                                    }
                                }
                                break;
                        }
                        break;
                }
                ++segmentIndex;
            }
            return charPositions.ToArray();
        }

        return Preallocated<RectangleF>.EmptyArray;
    }

    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        // Covers the whole 152 by 32 design region with the outer 2.5 radius.
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        // Inset by the border on each side: 1.2 + 149.6 + 1.2 = 152 and 1.2 + 29.6 + 1.2 = 32.
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
            InnerRoundingRadius);
    }

    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        // Characters GlyphFont has no glyph for are skipped silently.
        var glyph = GlyphFont.GetGlyph(c);
        if (glyph == null)
        {
            return;
        }
        SizeF size;
        // A dash is drawn wider, 21 by 17, and moved 3 units right inside its slot. Digits use 13
        // by 21 and every other character 14 by 17.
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
        // Separators are removed so that the input index only advances over characters for letter
        // and digit segments. Dash segments draw their own '-' glyph, so "ABC-1234" and "ABC 1234"
        // render the same.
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
                    // When the plate runs short or no slot exists for this index, nothing is
                    // drawn, but the slot counter still advances so later segments keep their
                    // slots. Plate characters beyond the segments are never drawn.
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
        // With a border brush, the whole rounded region is filled with it and the inset main part
        // is painted over with the background, leaving a 1.2 unit frame. Without one, the
        // background fills everything.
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
            // The band is filled first and the white shape on top; reversing the order would hide
            // the shape.
            gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
            gx.FillPath(Brushes.White, FlagForegroundPath);
        }
    }

    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {
        // Adjusted to the plate's ratio before SetScale derives its scale from the width.
        FixPaintRect(ref targetRect);

        // The caller's transform is saved and restored in finally even if rendering throws.
        // SetScale replaces it rather than combining with it.
        var matrix = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);

            // A null or empty plate draws only the background and the flag.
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
