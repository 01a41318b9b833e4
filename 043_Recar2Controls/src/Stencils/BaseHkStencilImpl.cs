/*
 * Draws a one-row plate from a list of typed segments. The constructor copies the brushes and
 * segments from HkStencilParameters, then precomputes one glyph rectangle per character slot and a
 * sample string. Validate checks text against the same segments. Draw maps the 152 by 32 layout
 * onto the target, paints the background, then places the stripped text into the precomputed
 * slots. Slot tables exist only for three fixed two-segment layouts; any other layout gets an
 * empty slot array, so its letters and digits are not drawn.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

internal class BaseHkStencilImpl : BaseHkStencil
{
    private readonly RectangleF[] _charPositions;

    public Brush BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }
    
    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    public SizeF LetterSize { get; set; }

    public bool IsTwoLinePlate { get; set; }

    public override string SamplePlate { get; }

    public IReadOnlyList<PlateSegment> Segments { get; set; }

    public BaseHkStencilImpl(HkStencilParameters parameters)
    {
        Argument.IsNotNull(parameters, nameof(parameters));

        // The test compares references, so only the shared Brushes.White instance is swapped for a
        // light-grey vertical gradient sized to the 152 by 32 rectangle; any other brush, even
        // another white one, is used as given.
        if (parameters.BackgroundBrush == Brushes.White)
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect,
                Color.FromArgb(251, 251, 251),
                Color.FromArgb(227, 227, 227),
                LinearGradientMode.Vertical);
        else
            BackgroundBrush = parameters.BackgroundBrush;

        ForegroundBrush = parameters.ForegroundBrush;

        BorderBrush = parameters.BorderBrush;

        LetterSize = parameters.LetterSize;

        Segments = parameters.Segments;

        // Requires Segments to be assigned first. Slots are computed only once, so a later
        // assignment to Segments changes validation but not the slot rectangles.
        _charPositions = GetCharPositions();

        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// A '#' in the plate matches any segment type. Otherwise '-' needs a literal dash, '9' needs a
    /// char.IsNumber character and 'X' a char.IsLetter character, and any other type matches
    /// nothing. For example, type '9' accepts '7' and '#' but rejects 'A'.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol)
    {
        if (plateSymbol == '#')
            return true;

        switch (type)
        {
            case '-':
                return plateSymbol == '-';
            case '9':
                return char.IsNumber(plateSymbol);
            case 'X':
                return char.IsLetter(plateSymbol);
        }

        return false;
    }

    /// <summary>
    /// Eight characters are checked against every segment, other lengths against the non-dash
    /// segments; leftover characters are rejected.
    /// </summary>
    public override bool Validate(string plate)
    {
        if (Segments == null || plate == null)
            return false;
        
        switch (plate.Length)
        {
            // This branch covers every length except 8, and it skips dash segments. With two 'X'
            // and four '9', "AB1234" is checked slot by slot and ends with j at 6, so it passes;
            // "AB12" runs out inside the digits.
            default:
            {
                var j = 0;
                foreach (var segment in Segments)
                {
                    if (segment.Type == '-')
                        continue;

                    for (var i = 0; i < segment.Length; i++)
                    {
                        if (j >= plate.Length)
                            return false;
                        if (!MatchPosition(segment.Type, plate[j]))
                            return false;
                        j++;
                    }
                }
                // Trailing characters fail: "AB12345" stops with j at 6 against a length of 7.
                if (j != plate.Length)
                    return false;
                break;
            }
            // Eight characters must fill every segment, dashes included, so the segment lengths
            // must sum to 8; against the six-slot layout above, any eight-character text ends with
            // j at 6 and is rejected.
            case 8:
            {
                var j = 0;
                foreach (var segment in Segments)
                {
                    for (var i = 0; i < segment.Length; i++)
                    {
                        if (j >= plate.Length)
                            return false;
                        if (!MatchPosition(segment.Type, plate[j]))
                            return false;
                        j++;
                    }
                }
                if (j != plate.Length)
                    return false;
                break;
            }
        }

        return true;
    }

    /// <summary>
    /// Repeats each segment's type character Length times, so two 'X' then four '9' give "XX9999";
    /// null Segments give an empty string.
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments == null)
            return string.Empty;

        var sb = new StringBuilder();
        foreach (var segment in Segments)
        {
            for (var i = 0; i < segment.Length; i++)
                sb.Append(segment.Type);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Each recognised layout has its own x formulas for the letter group and the digit group, all
    /// at y = MainTextTopAlign with SymbolSize boxes. The slot counter is never reset between the
    /// groups, so the digit positions already include the letter count.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments == null)
            return Preallocated<RectangleF>.EmptyArray;

        var segment = 0;
        var positions = new List<RectangleF>();
        float align = 10.0f;
        
        int firstLine;

        // если это обычные пластины
        if (Segments.Count == 2 && Segments[0] == new PlateSegment((byte)2, 'X') && Segments[1] == new PlateSegment((byte)4, '9'))
        {
            // Two letters and four digits: the letters sit at x = 10 + 15k (10 and 25), and the
            // digits at 31 + 16 × slot for slots 2 to 5 (63, 79, 95 and 111).
            firstLine = 1;
        }

        // если это шорты
        else if(Segments.Count == 2 && Segments[0] == new PlateSegment((byte)2, 'X') && Segments[1] == new PlateSegment((byte)3, '9'))
        {
            // Two letters and three digits: the letters sit at 20 and 35, and the digits at 50 +
            // 16 × slot for slots 2 to 4 (82, 98 and 114).
            firstLine = 5;
        }

        // если это шорты
        else if(Segments.Count == 2 && Segments[0] == new PlateSegment((byte)1, 'X') && Segments[1] == new PlateSegment((byte)3, '9'))
        {
            // One letter and three digits: the letter sits at 30, and the digits at 50 + 16 × slot
            // for slots 1 to 3 (66, 82 and 98).
            firstLine = 6;
        }

        else
        {
            return Preallocated<RectangleF>.EmptyArray;
        }

        if (firstLine == 1)
        {
            int currentSegment = 0;
            foreach (var partLen in Segments)
            {

                switch (currentSegment)
                {
                    case 0:
                        for (var j = 0; j < partLen.Length; j++)
                        {
                            positions.Add(new RectangleF(new PointF(align + 15f * segment, MainTextTopAlign), SymbolSize));
                            segment++;
                        }
                        break;
                        
        
                    case 1:
                        for (var j = 0; j < partLen.Length; j++)
                        {
                            positions.Add(new RectangleF(new PointF(align * 3.1f + 16f * segment, MainTextTopAlign), SymbolSize));
                            segment++;
                        }
                        break;
                }

                currentSegment++;
            }
        }
        
        else if (firstLine == 5)
        {
            int currentSegment = 0;
            foreach (var partLen in Segments)
            {

                switch (currentSegment)
                {
                    case 0:
                        for (var j = 0; j < partLen.Length; j++)
                        {
                            positions.Add(new RectangleF(new PointF(align * 2.0f + 15f * segment, MainTextTopAlign), SymbolSize));
                            segment++;
                        }
                        break;
                        
                    case 1:
                        for (var j = 0; j < partLen.Length; j++)
                        {
                            positions.Add(new RectangleF(new PointF(align * 5f + 16f * segment, MainTextTopAlign), SymbolSize));
                            segment++;
                        }
                        break;
                }
            
                currentSegment++;
            }
        }
        
        else if (firstLine == 6)
        {
            int currentSegment = 0;
            foreach (var partLen in Segments)
            {
                switch (currentSegment)
                {
                    case 0:
                        for (var j = 0; j < partLen.Length; j++)
                        {
                            positions.Add(new RectangleF(new PointF(align * 3f + 15f * segment, MainTextTopAlign), SymbolSize));
                            segment++;
                        }
                        break;
                        
                    case 1:
                        for (var j = 0; j < partLen.Length; j++)
                        {
                            positions.Add(new RectangleF(new PointF(align * 5f + 16f * segment, MainTextTopAlign), SymbolSize));
                            segment++;
                        }
                        break;
                }

                currentSegment++;
            }
        }

        return positions.ToArray();
    }

    /// <summary>
    /// The outer shape covers the whole layout. The inner fill below leaves a 1.2-unit ring, since
    /// 1.2 + 149.6 + 1.2 = 152 and 1.2 + 29.6 + 1.2 = 32.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b,
            new RectangleF(BorderSize, BorderSize, MainPartWidth , MainPartHeight),
            InnerRoundingRadius);
    }

    /// <summary>
    /// Characters without a glyph are skipped. A dash is drawn 21 by 17 and shifted 3 units right,
    /// and digits use 13 by 21. Everything else uses the LetterSize property, which is read on each
    /// call.
    /// </summary>
    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        var glyph = GlyphFont.GetGlyph(c);
        if (glyph == null)
            return;
        SizeF glyphSize;
        if (c == '-')
        {
            glyphSize = DashSize;
            pos.X += 3f;
        }
        else
        {
            glyphSize = char.IsNumber(c) ? SymbolSize : LetterSize;
        }
        FillGlyph(g, b, glyph, glyphSize, pos);
    }

    protected void RenderPlate(Graphics gx, string plate)
    {
        // Separators are stripped because dash glyphs come only from '-' segments, so "AB-1234"
        // and "AB 1234" both become "AB1234".
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        var plateCharNumber = 0;

        // номер знако-позиции
        var charNumber = 0;
        
        foreach (var segment in Segments)
        {
            if (segment.Type == '-')
            {
                for (var i = 0; i < segment.Length; i++)
                {
                    RenderGlyph(gx, this.ForegroundBrush, '-', _charPositions[charNumber++]);
                }
            }
            else
            {
                for (var i = 0; i < segment.Length; i++)
                {
                    // Drawing stops once the text or the slots run out. Short text leaves the
                    // trailing slots empty, surplus text is ignored, and an empty slot array draws
                    // nothing here.
                    if (plateCharNumber < plate.Length
                        && _charPositions.Length >= charNumber + 1)
                    {
                        RenderGlyph(gx, this.ForegroundBrush, plate[plateCharNumber++], _charPositions[charNumber++]);
                    }
                }
            }
        }
    }

    private void RenderBackground(Graphics gx)
    {
        // With a border brush, that brush fills the whole shape and the background fills only the
        // inner part; without one, the background covers everything.
        if (this.BorderBrush != null)
        {
            RenderBorderBackground(gx, this.BorderBrush);
            RenderMainPartBackground(gx, this.BackgroundBrush);
        }
        else
        {
            RenderBorderBackground(gx, this.BackgroundBrush);
        }
    }

    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
        // The two-argument base overload adjusts targetRect using the ratio 4.75, and its width
        // and origin then drive SetScale.
        FixPaintRect(ref targetRect);

        // The caller's transform is put back in finally even if drawing throws. While drawing, the
        // SetScale matrix replaces it rather than combining with it, so any transform already set
        // on gx is ignored.
        var transform = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            this.RenderBackground(gx);

            if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                this.RenderPlate(gx, plate);
        }
        finally
        {
            gx.Transform = transform;
        }
    }
}
