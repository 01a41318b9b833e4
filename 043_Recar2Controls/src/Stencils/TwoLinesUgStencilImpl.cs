/*
 * Renders a two-line plate with a flag emblem and checks plate strings against a segment pattern.
 * The constructor copies brushes and segments from the parameters and precomputes the sample
 * string and one slot rectangle per character. Draw scales the 80 by 59 drawing space onto the
 * target, paints the background and flag, then fills slots in segment order. Only the pattern of
 * three letters, three digits, one letter gets a layout; any other pattern yields no slots.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor.Framework;

using System.Text;

namespace Recar2.Controls.Stencils;

internal class TwoLinesUgStencilImpl : TwoLinesUgStencil
{
    private readonly RectangleF[] _charPositions;

    public Brush BackgroundBrush { get; set; }
    public Brush ForegroundBrush { get; set; }
    public Brush BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    public bool IsTwoLinePlate { get; set; }
    public override string SamplePlate { get; }
    public IReadOnlyList<PlateSegment>? Segments { get; set; }

    public TwoLinesUgStencilImpl(UgStencilParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));

        // Default UgStencilParameters use the Brushes.White instance itself, so the default
        // background becomes this light vertical gradient. Any other brush is kept as given.
        if (ReferenceEquals(parameters.BackgroundBrush, Brushes.White))
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
        else
            BackgroundBrush = parameters.BackgroundBrush;

        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        ForegroundColor = parameters.ForegroundColor;
        Segments = parameters.Segments;
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    private static bool MatchPosition(char type, char plateSymbol)
    {
        if (plateSymbol == '#') return true;
        return type switch
        {
            '-' => plateSymbol == '-',
            '9' => char.IsNumber(plateSymbol),
            'X' => char.IsLetter(plateSymbol),
            _ => false,
        };
    }

    /// <summary>
    /// Only 7 or 8 character plates pass. At length 7, dash segments are skipped; at length 8,
    /// every segment, dashes included, must match in order. Surplus characters past the pattern are
    /// rejected.
    /// </summary>
    public override bool Validate(string plate)
    {
        if (Segments == null || plate == null)
            return false;

        // Worked example for three letters, three digits, one letter: "ABC123D" has length 7 and
        // passes. "ABC12D3" fails at the sixth character, where a letter stands in a digit slot.
        switch (plate.Length)
        {
            case 7:
            {
                int pos = 0;
                foreach (PlateSegment seg in Segments)
                {
                    if (seg.Type == '-') continue;

                    for (int i = 0; i < seg.Length; i++)
                    {
                        if (pos >= plate.Length)
                            return false;

                        if (!MatchPosition(seg.Type, plate[pos]))
                            return false;

                        pos++;
                    }
                }

                return true;
            }
            case 8:
            {
                int pos = 0;
                foreach (PlateSegment seg in Segments)
                {
                    for (int i = 0; i < seg.Length; i++)
                    {
                        if (pos >= plate.Length)
                            return false;

                        if (!MatchPosition(seg.Type, plate[pos]))
                            return false;

                        pos++;
                    }
                }

                return pos == plate.Length;
            }
            default:
                return false;
        }
    }

    /// <summary>
    /// The registered pattern gives "XXX999X".
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments == null) return string.Empty;
        var result = new StringBuilder();
        foreach (var seg in Segments)
        {
            for (int i = 0; i < seg.Length; i++) result.Append(seg.Type);
        }

        return result.ToString();
    }

    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            int counter = 0;
            var result = new List<RectangleF>();
            float offset = 12;
            int position = 0;
            int mode = 0;

            // Mode 2 is the only recognised shape; any other pattern produces no slots.
            if (Segments.Count == 3)
            {
                if (Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(3, '9') && Segments[2] == new PlateSegment(1, 'X')) mode = 2;
            }

            foreach (var seg in Segments)
            {
                if (mode == 2)
                    switch (position)
                    {
                        // The first row holds the three letters at x 24, 40, 56 and y 3, from
                        // offset 12 doubled plus the letter spacing.
                        case 0:
                            for (int i = 0; i < seg.Length; i++)
                            {
                                result.Add(new RectangleF(new PointF(offset * 2 + MainTextSymbolSpacing * counter, MainTextTopAlign), SymbolSize));
                                counter++;
                            }

                            break;
                        case 1:
                            // Resetting counter starts the second row at the left edge, placing
                            // digits at x 12, 27, 42 and y 31.
                            counter = 0;
                            for (int i = 0; i < seg.Length; i++)
                            {
                                result.Add(new RectangleF(new PointF(offset + MainTextNumberSpacing * counter, SecondLineTopAlign), SymbolSize));
                                counter++;
                            }

                            break;
                        // The final letter continues the same row with counter at 3, so it sits at
                        // 12 + 15·3 = 57.
                        case 2:
                            for (int i = 0; i < seg.Length; i++)
                            {
                                result.Add(new RectangleF(new PointF(offset + MainTextNumberSpacing * counter, SecondLineTopAlign), SymbolSize));
                                counter++;
                            }

                            break;
                    }

                position++;
            }

            return result.ToArray();
        }

        return Preallocated<RectangleF>.EmptyArray;
    }

    protected static void RenderBorderBackground(Graphics gx, Brush b) => FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);

    protected static void RenderMainPartBackground(Graphics gx, Brush b) => FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);

    /// <summary>
    /// Sizing matches the single-line stencil. Characters without a glyph are skipped, and a dash
    /// uses 21 by 17 shifted 3 right. Digits use 13 by 21 and anything else 14 by 17.
    /// </summary>
    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        var glyph = GlyphFont.GetGlyph(c);
        if (glyph == null)
            return;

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
        // Separators are removed, so "ABC-123D" fills slots like "ABC123D".
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        int p = 0;
        int counter = 0;
        // Slots are consumed in the order GetCharPositions produced them, so characters flow along
        // the top row first, then the bottom row.
        foreach (var seg in Segments!)
        {
            if (seg.Type == '-')
                for (int i = 0; i < seg.Length; i++)
                {
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions[counter++]);
                }
            else
                for (int i = 0; i < seg.Length; i++)
                {
                    if (p < plate.Length && _charPositions.Length >= counter + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[p++], _charPositions[counter++]);
                    }
                }
        }
    }

    private void RenderBackground(Graphics gx)
    {
        // The flag is drawn after the background in both branches, at (3.2, 2.2) in drawing units.
        // Setting 400 dpi on the shared bitmap fixes the size DrawImage uses.
        if (BorderBrush != null)
        {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush);
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush);
        }

        Bitmap b = UgStencilResources.SvgUgFlag.Value;
        b.SetResolution(400, 400);
        gx.DrawImage(b, 3.2f, 2.2f);
    }

    /// <summary>
    /// Follows the same sequence as the single-line stencil: adjust the target to 80:59, replace
    /// the transform with the scale matrix, paint, then restore the saved transform in finally.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
        FixPaintRect(ref targetRect);

        var m = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);
            if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                RenderPlate(gx, plate);
        }
        finally
        {
            gx.Transform = m;
        }
    }
}
