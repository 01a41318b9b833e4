/*
 * Renders a single-line US plate and checks plate strings against a segment pattern. The
 * constructor copies brushes and segments from UsStencilParameters, then derives from those
 * segments a sample string and a table of character rectangles. Validate and the drawing code both
 * walk the same segment list in order. Draw maps the 120 by 55 drawing space onto the target and
 * paints the border, background and two emblem bitmaps. It then places each plate character into
 * the next precomputed rectangle and restores the caller's transform afterwards.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor.Framework;

using System.Text;

namespace Recar2.Controls.Stencils;

internal class BaseUsStencilImpl : BaseUsStencil
{
    /// <summary>
    /// Holds one rectangle per character slot in drawing units, indexed in segment order. It is
    /// empty when Segments is null or its shape matches none of the recognised layouts.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    public Brush BackgroundBrush { get; set; }
    public Brush ForegroundBrush { get; set; }
    public Brush BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    protected IReadOnlyList<PlateSegment>? Segments { get; }

    public override string SamplePlate { get; }

    public BaseUsStencilImpl(UsStencilParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));
        // This is a reference comparison, so only the shared Brushes.White instance is swapped for
        // a light vertical gradient over the drawing rectangle. The parameters' own default
        // background is a different SolidBrush and is kept as given.
        if (ReferenceEquals(parameters.BackgroundBrush, Brushes.White))
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
        else
            BackgroundBrush = parameters.BackgroundBrush;

        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        Segments = parameters.Segments;
        // Segments must be assigned before these two calls, since both read it.
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// A '#' in the plate matches any segment type. Otherwise '-' needs a dash, '9' any Unicode
    /// numeric character and 'X' any Unicode letter; an unknown type matches nothing.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol)
    {
        if (plateSymbol == '#')
            return true;

        return type switch
        {
            '-' => plateSymbol == '-',
            '9' => char.IsNumber(plateSymbol),
            'X' => char.IsLetter(plateSymbol),
            _ => false,
        };
    }

    /// <summary>
    /// At length 8 all segments are checked; at any other length, dash segments are skipped.
    /// Characters past the pattern are rejected.
    /// </summary>
    public override bool Validate(string plate)
    {
        // A missing pattern or a null plate never validates.
        if (Segments == null || plate == null)
            return false;

        // Worked example for the pattern three '9', two 'X', one '9': "123AB4" (length 6) takes
        // the default branch, consumes six characters and passes. "123AB45" leaves pos at 6 of 7
        // and fails.
        switch (plate.Length)
        {
            default:
            {
                int pos = 0;
                foreach (PlateSegment seg in Segments)
                {
                    // Dash segments consume no characters here, so the plate is compared as if its
                    // separators were removed.
                    if (seg.Type == '-') continue;

                    for (int i = 0; i < seg.Length; i++)
                    {
                        // A plate shorter than the pattern fails as soon as it runs out.
                        if (pos >= plate.Length)
                            return false;

                        if (!MatchPosition(seg.Type, plate[pos]))
                            return false;

                        pos++;
                    }
                }

                return pos == plate.Length;
            }
            // Here dash segments take part, so a '-' (or '#') must sit exactly where the pattern
            // places its dash.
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
        }
    }

    /// <summary>
    /// Repeats each segment's type character by its length; for example three '9', two 'X', one '9'
    /// give "999XX9". It returns an empty string when there is no pattern.
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments == null) return string.Empty;
        var result = new StringBuilder();
        foreach (var seg in Segments)
        {
            for (int i = 0; i < seg.Length; i++)
                result.Append(seg.Type);
        }
        return result.ToString();
    }

    /// <summary>
    /// Recognises a few fixed segment shapes and assigns each a layout mode; any other shape leaves
    /// mode 0 and yields no rectangles. Rectangles are emitted segment by segment. counter is a
    /// running slot index across segments, so x keeps growing while each segment adds its own left
    /// offset.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            int counter = 0;
            var result = new List<RectangleF>();
            // Base left margin in drawing units; each layout scales it per segment to open a gap
            // between character groups.
            float offset = 10;
            int position = 0;
            int mode = 0;
            switch (Segments.Count)
            {
                case 3:
                    if (Segments[0] == new PlateSegment(3, '9') &&
                        Segments[1] == new PlateSegment(2, 'X') &&
                        Segments[2] == new PlateSegment(1, '9')) { mode = 1; }
                    else if (Segments[0] == new PlateSegment(1, '9') &&
                        Segments[1] == new PlateSegment(2, 'X') &&
                        Segments[2] == new PlateSegment(3, '9')) { mode = 4; }
                    else if (Segments[0] == new PlateSegment(3, 'X') &&
                        Segments[1] == new PlateSegment(4, '9')) { mode = 6; }
                    break;
                case 2:
                    if (Segments[0] == new PlateSegment(4, '9') &&
                        Segments[1] == new PlateSegment(2, 'X')) { mode = 2; }
                    else if (Segments[0] == new PlateSegment(3, 'X') &&
                        Segments[1] == new PlateSegment(2, '9')) { mode = 5; }
                    break;
                case 4:
                    if (Segments[0] == new PlateSegment(2, '9') &&
                        Segments[1] == new PlateSegment(1, 'X') &&
                        Segments[2] == new PlateSegment(1, 'X') &&
                        Segments[3] == new PlateSegment(2, '9')) { mode = 3; }
                    break;
                default:
                    break;
            }

            foreach (var seg in Segments)
            {
                switch (mode)
                {
                    // Mode 1 is three digits, two letters, one digit, with offset 10. Digits sit
                    // at x 10, 25, 40, letters at 20 + 16·3 = 68 and 84, and the last digit at 20
                    // + 15·5 = 95. All slots are at y 20.5 and sized 13 by 21.
                    case 1:
                        switch (position)
                        {
                            case 0:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    result.Add(new RectangleF(new PointF(offset + MainTextNumberSpacing * counter, MainTextTopAlign), SymbolSize));
                                    counter++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    result.Add(new RectangleF(new PointF(offset * 2 + MainTextSymbolSpacing * counter, MainTextTopAlign), SymbolSize));
                                    counter++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    result.Add(new RectangleF(new PointF(offset * 2 + MainTextNumberSpacing * counter, MainTextTopAlign), SymbolSize));
                                    counter++;
                                }
                                break;
                        }
                        break;
                    // Mode 2 is four digits then two letters. Digits sit at x 9, 24, 39, 54 and
                    // letters at 17.5 + 16·4 = 81.5 and 97.5.
                    case 2:
                        switch (position)
                        {
                            case 0:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    result.Add(new RectangleF(new PointF(offset * 0.9f + MainTextNumberSpacing * counter, MainTextTopAlign), SymbolSize));
                                    counter++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    result.Add(new RectangleF(new PointF(offset * 1.75f + MainTextSymbolSpacing * counter, MainTextTopAlign), SymbolSize));
                                    counter++;
                                }
                                break;
                        }
                        break;
                    // Mode 3 is two digits, a letter, a letter, then two digits. The slots sit at
                    // x 10 and 25, then 10 + 16·2 = 42, then 20 + 15·3 = 65, then 80 and 95.
                    case 3:
                        switch (position)
                        {
                            case 0:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    result.Add(new RectangleF(new PointF(offset + MainTextNumberSpacing * counter, MainTextTopAlign), SymbolSize));
                                    counter++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    result.Add(new RectangleF(new PointF(offset + MainTextSymbolSpacing * counter, MainTextTopAlign), SymbolSize));
                                    counter++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    result.Add(new RectangleF(new PointF(2 * offset + MainTextNumberSpacing * counter, MainTextTopAlign), SymbolSize));
                                    counter++;
                                }
                                break;
                            case 3:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    result.Add(new RectangleF(new PointF(2 * offset + MainTextNumberSpacing * counter, MainTextTopAlign), SymbolSize));
                                    counter++;
                                }
                                break;
                        }
                        break;
                    // Mode 4 is one digit, two letters, three digits. The slots sit at x 10, then
                    // 26 and 42, then 65, 80 and 95.
                    case 4:
                        switch (position)
                        {
                            case 0:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    result.Add(new RectangleF(new PointF(offset + MainTextNumberSpacing * counter, MainTextTopAlign), SymbolSize));
                                    counter++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    result.Add(new RectangleF(new PointF(offset + MainTextSymbolSpacing * counter, MainTextTopAlign), SymbolSize));
                                    counter++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    result.Add(new RectangleF(new PointF(offset * 2 + MainTextNumberSpacing * counter, MainTextTopAlign), SymbolSize));
                                    counter++;
                                }
                                break;
                        }
                        break;
                    // Mode 5 is three letters then two digits. The slots sit at x 15, 30, 45, then
                    // 26 + 16·3 = 74 and 90.
                    case 5:
                        switch (position)
                        {
                            case 0:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    result.Add(new RectangleF(new PointF(offset * 1.5f + MainTextNumberSpacing * counter, MainTextTopAlign), SymbolSize));
                                    counter++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    result.Add(new RectangleF(new PointF(offset * 2.6f + MainTextSymbolSpacing * counter, MainTextTopAlign), SymbolSize));
                                    counter++;
                                }
                                break;
                        }
                        break;
                    default:
                        break;
                }
                // position is the segment's index within the pattern and selects the per-group
                // offset used above.
                position++;
            }

            return result.ToArray();
        }
        return Preallocated<RectangleF>.EmptyArray;
    }

    /// <summary>
    /// Fills the whole 120 by 55 rectangle with corners of radius 2.5.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b) => FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);

    /// <summary>
    /// The inner panel is inset by the border width on each side, leaving a 1.2-unit rim of the
    /// outer fill visible.
    /// </summary>
    protected static void RenderMainPartBackground(Graphics gx, Brush b) => FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);

    /// <summary>
    /// Characters without a glyph are skipped. A dash is drawn at 21 by 17 and nudged 3 units right
    /// inside its slot. Digits use 13 by 21 and every other character 14 by 17, whatever size pos
    /// carries.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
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
        // Separators are stripped first, so "123-AB4" and "123 AB4" render like "123AB4". Dash
        // glyphs come from the pattern, not from the input.
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        int p = 0;
        int counter = 0;
        // Walks the pattern in order. Dash segments draw '-' into their slot without consuming
        // input, and other segments take the next input character. Input beyond the pattern is
        // ignored, and nothing more is drawn into non-dash slots once input or slots run out.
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

        // With a border brush the order is border fill, then inset panel, then two emblem bitmaps
        // at fixed drawing-space positions. Without one, the whole plate is filled with the
        // background and no bitmaps are drawn.
        if (BorderBrush != null)
        {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush);

            Bitmap bmp = UsStencilResources.SvgMassachusetts.Value;
            // DrawImage(image, x, y) draws at the image's physical size, so the resolution set
            // here fixes how large the bitmap appears. It is set on the shared lazily loaded
            // bitmap on every draw.
            bmp.SetResolution(300, 300);
            gx.DrawImage(bmp, 36.2f, 6.7f);

            Bitmap bmp2 = UsStencilResources.SvgMassachusettsText.Value;
            bmp2.SetResolution(400, 400);
            gx.DrawImage(bmp2, 34.2f, 46.2f);
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush);
        }
    }

    /// <summary>
    /// targetRect is first adjusted by FixPaintRect using the 120:55 ratio. SetScale's matrix then
    /// replaces the current transform rather than multiplying it, and the finally block puts the
    /// saved transform back even if rendering throws. A null or empty plate draws only the
    /// background.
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
