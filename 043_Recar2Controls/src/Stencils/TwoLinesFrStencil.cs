/*
 * Draws a two-line French plate and validates plate strings against its template. The constructor
 * copies the brushes and the flag switch from FrStencilParameters and then builds the glyph
 * rectangles. Rectangles exist only for the 2 letters, 3 digits, 2 letters template (PlateType 4):
 * the first letter pair goes on the top line, and the digits and the last pair go on the line
 * below. Draw scales the 100 × 61.8 space onto the target, paints the border, background and flag,
 * and RenderPlate fills the rectangles in order. Validate and MatchPosition read only Segments.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

/// <summary>
/// A default common plate stencil generator.
/// </summary>
internal class TwoLinesFrStencil : BaseTwoLinesFrStencil
{
    public Brush BackgroundBrush { get; set; } = null!;

    public Brush ForegroundBrush { get; set; } = null!;

    /// <summary>
    /// Null means no border ring and also no flag, because RenderBackground draws the flag only on
    /// the bordered path.
    /// </summary>
    public Brush? BorderBrush { get; set; } = null!;

    public Color ForegroundColor { get; set; }

    /// <summary>
    /// Set once from the parameters; it affects drawing only when a border brush is present.
    /// </summary>
    protected bool IsEuFlagPresent { get; }

    protected IReadOnlyList<PlateSegment> Segments { get; }

    public override string SamplePlate { get; }

    /// <summary>
    /// Set to 4 by GetCharPositions when the template is recognised. Otherwise it stays 0, which
    /// leaves no glyph rectangles.
    /// </summary>
    public int PlateType { get; set; }

    public TwoLinesFrStencil(FrStencilParameters parameters)
    {
        Argument.IsNotNull(parameters, nameof(parameters));

        // This is a reference check against Brushes.White; a separately created white brush stays
        // a flat fill.
        BackgroundBrush = parameters.BackgroundBrush == Brushes.White
            ? new LinearGradientBrush(
                DefaultPaintRect,
                Color.FromArgb(251, 251, 251),
                Color.FromArgb(227, 227, 227),
                LinearGradientMode.ForwardDiagonal)
            : parameters.BackgroundBrush;
        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;

        IsEuFlagPresent = parameters.IsEuFlagPresent;

        // Segments must be assigned before both calls below, because they read it.
        Segments = parameters.Segments!;
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    #region RenderMethods

    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        var bounds = new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight);
        FillRoundedRectangle(gx, b, bounds, InnerRoundingRadius);
    }

    /// <summary>
    /// Characters with no path in GlyphFont are skipped. Dashes get DashSize moved 3 units right,
    /// digits get SymbolSize, and all other characters get LetterSize.
    /// </summary>
    protected void RenderGlyph(Graphics g, Brush b, Char c, RectangleF pos)
    {
        var path = GlyphFont.GetGlyph(c);
        if (path != null)
        {
            SizeF size;
            if (c == '-')
            {
                size = DashSize;
                pos.X += 3;
            }
            else
            {
                size = Char.IsNumber(c)
                    ? SymbolSize
                    : LetterSize;
            }

            FillGlyph(g, b, path, size, pos);
        }
    }

    protected void RenderPlate(Graphics gx, string plate)
    {
        // Separators are removed, so input such as "AB 123 CD" maps onto the seven letter and
        // digit positions.
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        var plIdx = 0;
        var termIdx = 0;

        foreach (var seg in Segments)
        {
            if (seg.Type == '-')
            {
                for (var n = 0; n < seg.Length; ++n)
                {
                    // A dash segment takes rectangles without consuming any plate characters.
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions![termIdx++]);
                }
            }
            else
            {
                for (var n = 0; n < seg.Length; ++n)
                {
                    // termIdx advances only together with a drawn glyph. Once the plate runs out
                    // nothing more is drawn. The length check stops drawing when _charPositions is
                    // shorter than the template, for example when it is empty for an unrecognised
                    // template.
                    if (plIdx < plate.Length && _charPositions!.Length >= termIdx + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[plIdx++], _charPositions![termIdx++]);
                    }
                }
            }
        }
    }

    private void RenderBackground(Graphics gx)
    {
        // Only the bordered path draws the flag: two blue strips, with the white dots and outline
        // painted on top. Without a border brush, the background fills the whole shape and
        // IsEuFlagPresent has no effect.
        if (BorderBrush != null!)
        {
            RenderBorderBackground(gx, BorderBrush!);
            RenderMainPartBackground(gx, BackgroundBrush!);
            if (IsEuFlagPresent)
            {
                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                gx.FillPath(FlagBackgroundBrush, RegionInfoRects[0]);
                gx.FillPath(Brushes.White, FlagForegroundPath);

            }
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush!);
        }

    }

    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {
        // The target rectangle goes through FixPaintRect with the 100 / 61.8 ratio before the
        // scale is computed from it.
        FixPaintRect(ref targetRect);

        // The caller's transform is restored in finally, so the Graphics keeps it even if drawing
        // throws.
        var originalMatrix = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);
            if (!string.IsNullOrEmpty(plate) && _charPositions != null)
            {
                RenderPlate(gx, plate!);
            }
        }
        finally
        {
            gx.Transform = originalMatrix;
        }
    }

    #endregion

    /// <summary>
    /// A '#' matches any position. '9' needs Char.IsNumber, 'X' needs Char.IsLetter, and '-' needs
    /// a literal dash. Unknown types never match.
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
            '9' => Char.IsNumber(plateSymbol),
            'X' => Char.IsLetter(plateSymbol),
            _ => false,
        };
    }

    /// <summary>
    /// Six characters are checked against non-dash segments, seven or eight against every position;
    /// the plate must then hold exactly as many characters as the template has positions.
    /// </summary>
    public override bool Validate(string plate)
    {
        if (Segments != null && plate != null)
        {
            switch (plate.Length)
            {
                // The walk returns false as soon as the plate runs out before the letter and digit
                // positions do.
                case 6:
                    {
                        var index = 0;
                        foreach (var seg in Segments)
                        {
                            if (seg.Type == '-')
                            {
                                continue;
                            }

                            for (var n = 0; n < seg.Length; ++n)
                            {
                                if (index >= plate.Length) return false;
                                if (!MatchPosition(seg.Type, plate[index])) return false;

                                index++;
                            }
                        }

                        break;
                    }
                // Trace with the 2-3-2 template: "AB123CD" matches every position and index ends
                // at 7, so the result is true. "AB123CDE" matches the same seven positions but
                // then fails the final length check.
                case 7:
                case 8:
                    {
                        var index = 0;
                        foreach (var seg in Segments)
                        {
                            for (var n = 0; n < seg.Length; ++n)
                            {
                                if (index >= plate.Length) return false;
                                if (!MatchPosition(seg.Type, plate[index])) return false;

                                index++;
                            }
                        }

                        if (index != plate.Length) return false;

                        break;
                    }
                // Any other length, including an empty string, is rejected immediately.
                default:
                    return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Built once in the constructor; RenderPlate reads it in template order.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    /// <summary>
    /// The brush and paths are static, created once and shared by every instance.
    /// </summary>
    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    private static readonly GraphicsPath[]
        FlagRects = new[] { GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14, 29.6f), 1.5f, true, false, false, false) };

    /// <summary>
    /// Right strip at x 85, so it ends at x 99, just inside the 100-unit width.
    /// </summary>
    private static readonly GraphicsPath[] RegionInfoRects = new[]
    {
        GetRoundedRectangle(new RectangleF(85, 1.2f, 14, 29.6f), 1.5f, false, true, false, false)
    };

    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    /// <summary>
    /// Adds twelve dots of diameter 1, one every 30° on a circle of radius 4 around (7.7, 10); for
    /// example, n = 0 is centred at (11.7, 10). A closed F-shaped outline between y 19 and 25.8
    /// follows.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
        var res = new GraphicsPath();

        for (var n = 0; n < 12; ++n)
        {
            var angle = 2.0 * Math.PI * n / 12;
            var x = (float)(7.7f + Math.Cos(angle) * 4);
            var y = (float)(10 + Math.Sin(angle) * 4);

            res.AddEllipse(x - 0.5f, y - 0.5f, 1.0f, 1.0f);
        }

        res.AddLines(new[]
        {
            new PointF(9.6f, 19.0f),
            new PointF(5.2f, 19.0f),
            new PointF(5.2f, 25.8f),
            new PointF(6.4f, 25.8f),
            new PointF(6.4f, 23f),
            new PointF(9.6f, 23f),
            new PointF(9.6f, 21.8f),
            new PointF(6.4f, 21.8f),
            new PointF(6.4f, 20.2f),
            new PointF(9.6f, 20.2f),
            new PointF(9.6f, 19.0f),
        });
        res.CloseFigure();

        return res;
    }

    /// <summary>
    /// Appends one type character per position; the 2-3-2 template gives "XX999XX". Returns an
    /// empty string when there is no template.
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments != null)
        {
            var builder = new StringBuilder();
            foreach (var seg in Segments)
            {
                for (var n = 0; n < seg.Length; ++n)
                {
                    builder.Append(seg.Type);
                }
            }

            return builder.ToString();
        }

        return string.Empty;
    }

    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            var letterIdx = 0;
            var charPositions = new List<RectangleF>();


            // charsInWord is the unit for the left offsets: 38 for the top letters, 9.5 for the
            // digits and 19 for the last letters.
            var charsInWord = 19f;
            var segmentIndex = 0;

            // Each of the three segments is compared with the expected one. A mismatch, or any
            // other segment count, leaves PlateType at 0, and the loop below then adds nothing.
            if (Segments.Count == 3)
            {
                var segments0 = false;
                var segments1 = false;
                var segments2 = false;

                foreach (var segment in Segments)
                {
                    switch (segmentIndex)
                    {
                        case 0:
                            segments0 = segment == new PlateSegment(2, 'X');
                            break;
                        case 1:
                            segments1 = segment == new PlateSegment(3, '9');
                            break;
                        case 2:
                            segments2 = segment == new PlateSegment(2, 'X');
                            break;
                    }
                    segmentIndex++;
                }
                if (segments0 && segments1 && segments2)
                {
                    PlateType = 4;
                }
            }

            // The second pass walks the segments with an explicit enumerator and counts
            // segmentIndex from 0 again.
            using var stIter = Segments.GetEnumerator();
            for (segmentIndex = 0; stIter.MoveNext(); ++segmentIndex)
            {
                var pseg = stIter.Current;

                if (PlateType == 4)
                {
                    switch (segmentIndex)
                    {
                        case 0:
                            for (var n = 0; n < pseg.Length; ++n)
                            {
                                // Top line at y 6.5: the two letters sit at x 38 and 54 (spacing
                                // 16).
                                charPositions.Add(new RectangleF(new PointF(charsInWord * 2 + MainTextSymbolSpacing * letterIdx,
                                                                            6.5f),
                                                                 SymbolSize));
                                letterIdx++;
                            }

                            break;
                        case 1:
                            // letterIdx restarts for the second line, so the digits sit at x 9.5,
                            // 24.5 and 39.5 on SecondLineTopAlign (34.5).
                            letterIdx = 0;
                            for (var n = 0; n < pseg.Length; ++n)
                            {
                                charPositions.Add(new RectangleF(new PointF(charsInWord * 0.5f + MainTextNumberSpacing * letterIdx,
                                                                            SecondLineTopAlign),
                                                                 SymbolSize));
                                letterIdx++;
                            }

                            break;
                        case 2:
                            for (var n = 0; n < pseg.Length; ++n)
                            {
                                // letterIdx is not reset here and continues at 3 and 4, so the
                                // last letters sit at 19 + 16×3 = 67 and 83. All rectangles use
                                // SymbolSize, and RenderGlyph chooses the drawn size for each
                                // character.
                                charPositions.Add(new RectangleF(new PointF(charsInWord + MainTextSymbolSpacing * letterIdx,
                                                                            SecondLineTopAlign),
                                                                 SymbolSize));
                                letterIdx++;
                            }

                            break;
                    }
                }
            }
            return charPositions.ToArray();
        }

        return Preallocated<RectangleF>.EmptyArray;
    }
}
