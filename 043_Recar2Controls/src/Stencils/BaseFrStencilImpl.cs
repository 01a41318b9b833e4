/*
 * Draws a single-line French plate and checks plate strings against a segment template. The
 * constructor copies the brushes and the flag switch from FrStencilParameters. It then derives the
 * glyph rectangles in _charPositions by matching the segments against four known sequences and
 * recording the match in PlateType, and it builds SamplePlate. Draw installs a scaling transform
 * and paints the border, background and EU flag; RenderPlate then puts each plate character into
 * the next rectangle. Validate reads the same segments and does not depend on any drawing state.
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
internal class BaseFrStencilImpl : BaseFrStencil
{
    public Brush BackgroundBrush { get; set; } = null!;

    public Brush ForegroundBrush { get; set; } = null!;

    /// <summary>
    /// When null, RenderBackground paints the whole shape with the background brush and no separate
    /// border ring is drawn; the flag is still drawn.
    /// </summary>
    public Brush? BorderBrush { get; set; } = null!;

    public Color ForegroundColor { get; set; }

    /// <summary>
    /// When true, RenderBackground adds the blue flag strip and its white stars and outline on top
    /// of the backgrounds.
    /// </summary>
    public bool IsEuFlagPresent { get; set; }

    /// <summary>
    /// Set once by GetCharPositions during construction: 1, 2, 3 or 5 for a recognised template, 0
    /// otherwise, and 0 leaves no glyph rectangles. RenderBackground reads it on every draw to
    /// decide whether the right-hand strip appears, so changing it later affects only that strip.
    /// </summary>
    public int PlateType { get; set; }

    /// <summary>
    /// The template, taken from the parameters as given; Validate, GetSamplePlate, GetCharPositions
    /// and RenderPlate all walk it in the same order.
    /// </summary>
    protected IReadOnlyList<PlateSegment> Segments { get; }

    /// <summary>
    /// One type character per template position; for example segments 4×'9', 2×'X', 2×'9' give
    /// "9999XX99".
    /// </summary>
    public override string SamplePlate { get; }

    public BaseFrStencilImpl(FrStencilParameters parameters)
    {
        Argument.IsNotNull(parameters, nameof(parameters));

        // This is a reference comparison, so only the shared Brushes.White instance, which is the
        // FrStencilParameters default, is replaced by a light-grey diagonal gradient over
        // DefaultPaintRect. Any other brush, including a separately created white one, is used as
        // it is.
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

        // Segments must be assigned before the two calls below, because both read it;
        // GetCharPositions also sets PlateType, which RenderBackground needs later.
        Segments = parameters.Segments!;
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// A '#' in the plate matches any position type. '9' uses Char.IsNumber, which accepts any
    /// Unicode numeric character and not only 0–9. A type other than '-', '9' or 'X' matches
    /// nothing.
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
    /// Nine characters are checked against every position, dashes included; any other length
    /// against the template with dash segments skipped. Either way the plate must fill the
    /// template exactly. A null plate fails.
    /// </summary>
    public override bool Validate(string plate)
    {
        // A null plate or a null template returns false.
        if (Segments != null && plate != null)
        {
            switch (plate.Length)
            {
                // For "AB123CD" style templates the letters and digits are compared in order,
                // ignoring the two dash segments.
                default:
                    {
                        // Trace with the FR_N01 template and "AB1234CD": A and B match the letters
                        // and 1, 2, 3 match the digits, but '4' is then checked against the final
                        // 'X' pair and fails, so the result is false.
                        var index = 0;
                        foreach (var seg in Segments)
                        {
                            if (seg.Type == '-')
                            {
                                continue;
                            }

                            for (var n = 0; n < seg.Length; ++n)
                            {
                                // Running out of characters before the template ends means the
                                // plate is too short.
                                if (index >= plate.Length) return false;
                                if (!MatchPosition(seg.Type, plate[index])) return false;

                                index++;
                            }
                        }

                        // Characters left over after the last template position mean the plate is
                        // too long.
                        if (index != plate.Length) return false;

                        break;
                    }
                // Every character must match a template position, and no characters may be left
                // over beyond the template length.
                case 9:
                    {
                        // For this length, dash segments count as positions, so each one needs a
                        // literal '-' or a '#' at that place in the string.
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
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Repeats each segment's type character Length times. Returns an empty string when there is no
    /// template.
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

    /// <summary>
    /// Builds one rectangle per template position in segment order, each at MainTextTopAlign with
    /// SymbolSize. The segment sequence is first matched against four known templates to set
    /// PlateType. Each segment then gets its own left offset (a multiple of charsInWord) and
    /// spacing. letterIdx is never reset between segments, so x = left + spacing × letterIdx uses
    /// the running position count, and later segments therefore start from smaller multipliers.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            var letterIdx = 0;
            var charPositions = new List<RectangleF>();

            var charsInWord = 15f;

            void AddChars(int count, float left, float spacing)
            {
                for (var n = 0; n < count; ++n)
                {
                    charPositions.Add(new RectangleF(new PointF(left + spacing * letterIdx, MainTextTopAlign), SymbolSize));
                    letterIdx++;
                }
            }

            // Only the exact sequences below are recognised. Any other template leaves PlateType
            // at 0, no case in the switch below matches, and the result is an empty array.
            if (Segments.Count == 3)
            {
                if (Segments[0] == new PlateSegment(4, '9') &&
                    Segments[1] == new PlateSegment(2, 'X') &&
                    Segments[2] == new PlateSegment(2, '9'))
                {
                    PlateType = 2;
                }
                else if (Segments[0] == new PlateSegment(3, '9') &&
                         Segments[1] == new PlateSegment(2, 'X') &&
                         Segments[2] == new PlateSegment(2, '9'))
                {
                    PlateType = 3;
                }
                else if (Segments[0] == new PlateSegment(3, '9') &&
                         Segments[1] == new PlateSegment(3, 'X') &&
                         Segments[2] == new PlateSegment(2, '9'))
                {
                    PlateType = 5;
                }
            }
            else if (Segments.Count == 5 &&
                     Segments[0] == new PlateSegment(2, 'X') &&
                     Segments[1] == new PlateSegment('-') &&
                     Segments[2] == new PlateSegment(3, '9') &&
                     Segments[3] == new PlateSegment('-') &&
                     Segments[4] == new PlateSegment(2, 'X'))
            {
                PlateType = 1;
            }

            // Example for PlateType 2 (4×'9', 2×'X', 2×'9'): the digits sit at x = 15, 30, 45, 60;
            // the letters at 24 + 16×4 = 88 and 104; the last digits at 28.5 + 15×6 = 118.5 and
            // 133.5.
            var segmentIndex = 0;
            foreach (var pseg in Segments)
            {
                switch (PlateType)
                {
                    case 1:
                        switch (segmentIndex)
                        {
                            case 0:
                                AddChars(pseg.Length, charsInWord, 16f);
                                break;
                            case 1:
                                AddChars(pseg.Length, charsInWord * 0.95f, 15f);
                                break;
                            case 2:
                                AddChars(pseg.Length, charsInWord * 0.65f, 15f);
                                break;
                            case 3:
                                AddChars(pseg.Length, charsInWord * 0.4f, 15f);
                                break;
                            case 4:
                                // The last letter pair starts from 15 − 18.5 = −3.5 before the
                                // running index is added.
                                AddChars(pseg.Length, charsInWord - 18.5f, 16f);
                                break;
                        }

                        break;
                    case 2:
                        switch (segmentIndex)
                        {
                            case 0:
                                AddChars(pseg.Length, charsInWord, 15f);
                                break;
                            case 1:
                                AddChars(pseg.Length, charsInWord * 1.6f, 16f);
                                break;
                            case 2:
                                AddChars(pseg.Length, charsInWord * 1.9f, 15f);
                                break;
                        }

                        break;
                    case 3:
                        switch (segmentIndex)
                        {
                            case 0:
                                AddChars(pseg.Length, charsInWord, 15f);
                                break;
                            case 1:
                                // Example for PlateType 3: the digits sit at 15, 30, 45; the
                                // letters at 30 + 16×3 = 78 and 94; the last digits at 40.5 + 15×5
                                // = 115.5 and 130.5.
                                AddChars(pseg.Length, charsInWord * 2f, 16f);
                                break;
                            case 2:
                                AddChars(pseg.Length, charsInWord * 2.7f, 15f);
                                break;
                        }

                        break;
                    // Example for PlateType 5: the digits sit at 15, 30, 45; the letters at 19.5 +
                    // 16×3 = 67.5, 83.5, 99.5; the last digits at 30 + 15×6 = 120 and 135.
                    case 5:
                        switch (segmentIndex)
                        {
                            case 0:
                                AddChars(pseg.Length, charsInWord, 15f);
                                break;
                            case 1:
                                AddChars(pseg.Length, charsInWord * 1.3f, 16f);
                                break;
                            case 2:
                                AddChars(pseg.Length, charsInWord * 2f, 15f);
                                break;
                        }

                        break;
                }

                segmentIndex++;
            }

            return charPositions.ToArray();
        }

        return Preallocated<RectangleF>.EmptyArray;
    }

    #region RenderMethods

    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        // Fills the whole paint area with the outer radius. It is drawn first so the main part and
        // the flag paint over it.
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        // The area is inset by BorderSize on each side, which leaves a visible ring of the border
        // brush around it.
        var bounds = new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight);
        FillRoundedRectangle(gx, b, bounds, InnerRoundingRadius);
    }

    /// <summary>
    /// A character with no path in GlyphFont is skipped without drawing. Dashes use the wider
    /// DashSize shifted 3 units right, digits (Char.IsNumber) use SymbolSize, and everything else
    /// uses LetterSize.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, Char c, RectangleF pos)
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
        // Separators are stripped so the plate characters map one-to-one onto the non-dash
        // positions. The template's own dashes are drawn whatever the input contains.
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        // plIdx walks the cleaned plate and termIdx walks the rectangles. termIdx advances for
        // every template position, drawn or not, so each character lands in the rectangle of its
        // own segment.
        var plIdx = 0;
        var termIdx = 0;

        foreach (var seg in Segments)
        {
            if (seg.Type == '-')
            {
                for (var n = 0; n < seg.Length; ++n)
                {
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions![termIdx++]);
                }
            }
            else
            {
                for (var n = 0; n < seg.Length; ++n)
                {
                    // A plate shorter than the template leaves the trailing positions empty, and
                    // extra characters are ignored. The length check skips any position that has
                    // no rectangle.
                    if (plIdx < plate.Length && _charPositions!.Length >= termIdx + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[plIdx++], _charPositions![termIdx]);
                    }

                    termIdx++;
                }
            }
        }
    }

    private void RenderBackground(Graphics gx)
    {
        // With a border brush, the border fills the whole shape and the background fills the inset
        // part. Without one, the background fills the whole shape.
        if (BorderBrush != null!)
        {
            RenderBorderBackground(gx, BorderBrush!);
            RenderMainPartBackground(gx, BackgroundBrush!);
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush!);
        }

        if (IsEuFlagPresent)
        {
            // Only PlateType 1 gets the second blue strip at the right edge (RegionInfoRects,
            // starting at x 137).
            if (PlateType == 1)
            {
                gx.FillPath(FlagBackgroundBrush, RegionInfoRects[0]);
            }

            gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
            // The white stars and outline are painted last so they sit on top of the blue strip.
            gx.FillPath(Brushes.White, FlagForegroundPath);
        }
    }

    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {
        FixPaintRect(ref targetRect);

        // The caller's transform is saved and then restored in finally, so the Graphics keeps it
        // even if rendering throws.
        var originalMatrix = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);
            // A null or empty plate draws only the background.
            if (!String.IsNullOrEmpty(plate) && _charPositions != null)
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

    private readonly RectangleF[] _charPositions;

    /// <summary>
    /// The brush and paths are static, so every instance shares them; they are built once when the
    /// class is first used.
    /// </summary>
    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    /// <summary>
    /// Left blue strip, 14 × 29.6 units, starting just inside the 1.2 border.
    /// </summary>
    private static readonly GraphicsPath[]
        FlagRects = new[] { GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14, 29.6f), 1.5f, true, false, true, false) };

    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    /// <summary>
    /// Right strip of the same size at x 137; it is drawn only for PlateType 1.
    /// </summary>
    private static readonly GraphicsPath[] RegionInfoRects = new[]
    {
        GetRoundedRectangle(new RectangleF(137, 1.2f, 14, 29.6f), 1.5f, false, true, false, true)
    };

    #region FlagFGGenerator

    /// <summary>
    /// Adds twelve dots of diameter 1, one every 30° on a circle of radius 4 around (7.7, 10), then
    /// a closed outline through the listed points.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
        var res = new GraphicsPath();

        for (var n = 0; n < 12; ++n)
        {
            // For example, n = 3 gives angle π/2, so that dot is centred at (7.7, 14).
            var angle = 2.0 * Math.PI * n / 12;
            var x = (float)(7.7f + Math.Cos(angle) * 4);
            var y = (float)(10 + Math.Sin(angle) * 4);

            res.AddEllipse(x - 0.5f, y - 0.5f, 1.0f, 1.0f);
        }

        // The points trace an F-shaped outline: a stem from x 5.2 to 6.4 between y 19 and 25.8,
        // with two bars reaching x 9.6.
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
        // Closing the figure makes the outline fill as one shape instead of staying an open line.
        res.CloseFigure();

        return res;
    }

    #endregion
}
