/*
 * Renders a single-line plate stencil: a rounded background with an optional border, a flag area
 * on the left, and the plate characters drawn as glyph paths at precomputed positions. The
 * constructor copies the brushes and the segment layout from GeStencilParameters. It then derives
 * the sample format string and the per-character rectangles from those segments. Validate checks
 * text against that format, and Draw renders it. Draw swaps in a scaling transform and paints the
 * background and flag through RenderBackground. RenderPlate then walks the segments again, drawing
 * dash glyphs from the layout and taking the remaining characters from the text in order.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;
using Dalledor;
using Dalledor.Framework;
namespace Recar2.Controls.Stencils;

static class GeStencilResources
{
    /// <summary>
    /// Loaded on the first access to Value and then shared by every stencil instance;
    /// RenderBackground changes its resolution before each draw.
    /// </summary>
    private static readonly Lazy<Bitmap> _svgBarsZigZag = Utility.LazyLoadBitmap(@"Recar2.Resources.GeFlag.png");
    public static Lazy<Bitmap> SvgGeFlag => _svgBarsZigZag;
}

class BaseGeStencilImpl : BaseGeStencil
{
    /// <summary>
    /// Blue fill for the flag strip, used only when IsEuFlagPresent is set.
    /// </summary>
    private static readonly Brush IsEuFlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    /// <summary>
    /// Both foreground paths are built once and shared. The flag variant draws the same two-figure
    /// outline smaller and shifted; its arcs are nine tenths the size, e.g. 6.3 by 7.65 against 7
    /// by 8.5.
    /// </summary>
    private static readonly GraphicsPath IsEuFlagForegroundPath = GetIsEuFlagForeground();

    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    /// <summary>
    /// One rounded rectangle, 14 by 29.6 units, inset 1.2 like BorderSize; it forms the blue strip
    /// behind the flag foreground.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects = new GraphicsPath[]
    {
        GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.6f), 1.5f, true, false, true, false)
    };

    /// <summary>
    /// One rectangle per character slot, dashes included, in segment order; RenderPlate indexes it
    /// with a running glyph counter.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    private static GraphicsPath GetIsEuFlagForeground()
    {
        GraphicsPath gp1 = new GraphicsPath();
        // An outer arc, the connecting lines and an inner arc form one closed band; CloseFigure
        // keeps it apart from the next figure, so the two fill independently.
        gp1.AddArc(2, 19, 6.3f, 7.65f, -50, -260);
        gp1.AddLines(new PointF[] { new PointF(7.4f, 21.825f), new PointF(5.15f, 21.825f), new PointF(5.15f, 23.175f), new PointF(6.275f, 23.175f) });
        gp1.AddArc(3.125f, 20.35f, 4.05f, 4.95f, 65, 245);
        gp1.CloseFigure();

        // A 13-point polygon that ends where it starts.
        gp1.AddLines(new PointF[] {
            new PointF(12.95f, 19),
            new PointF(8, 19),
            new PointF(8, 26.65f),
            new PointF(12.95f, 26.65f),
            new PointF(12.95f, 25.3f),
            new PointF(9.35f, 25.3f),
            new PointF(9.35f, 23.5f),
            new PointF(12.95f, 23.5f),
            new PointF(12.95f, 22.15f),
            new PointF(9.35f, 22.15f),
            new PointF(9.35f, 20.35f),
            new PointF(12.95f, 20.35f),
            new PointF(12.95f, 19) });
        gp1.CloseFigure();
        return gp1;
    }

    private static GraphicsPath GetFlagForeground()
    {
        GraphicsPath gp1 = new GraphicsPath();
        // Same construction as GetIsEuFlagForeground at full size and placed further right.
        gp1.AddArc(5, 19, 7, 8.5f, -50, -260);
        gp1.AddLines(new PointF[] { new PointF(11, 22.25f), new PointF(8.5f, 22.25f), new PointF(8.5f, 23.75f), new PointF(9.75f, 23.75f) });
        gp1.AddArc(6.25f, 20.5f, 4.5f, 5.5f, 65, 245);
        gp1.CloseFigure();

        gp1.AddLines(new PointF[] {
            new PointF(17.8f, 19),
            new PointF(12.3f, 19),
            new PointF(12.3f, 27.5f),
            new PointF(17.8f, 27.5f),
            new PointF(17.8f, 26),
            new PointF(13.8f, 26),
            new PointF(13.8f, 24),
            new PointF(17.8f, 24),
            new PointF(17.8f, 22.5f),
            new PointF(13.8f, 22.5f),
            new PointF(13.8f, 20.5f),
            new PointF(17.8f, 20.5f),
            new PointF(17.8f, 19) });
        gp1.CloseFigure();
        return gp1;
    }

    public Brush BackgroundBrush
    {
        get;
        set;
    }

    public Brush ForegroundBrush
    {
        get;
        set;
    }

    public Brush BorderBrush
    {
        get;
        set;
    }

    public Color ForegroundColor
    {
        get;
        set;
    }

    public bool IsEuFlagPresent
    {
        get;
        set;
    }

    /// <summary>
    /// Segment layout read by Validate, GetSamplePlate, GetCharPositions and RenderPlate; it is
    /// null when the parameters carry none.
    /// </summary>
    protected IReadOnlyList<PlateSegment> Segments
    {
        get;
    }

    /// <summary>
    /// Each segment's Type character repeated Length times, so two 'X', a '-' segment and three '9'
    /// start "XX-999"; empty when Segments is null.
    /// </summary>
    public override string SamplePlate
    {
        get;
    }

    public BaseGeStencilImpl(GeStencilParameters parameters)
    {
        Dalledor.Verify.Argument.IsNotNull(parameters, nameof(parameters));
        // Reference comparison: only the Brushes.White object itself, which GeStencilParameters
        // uses by default, is swapped for a vertical gradient from 251 grey to 227 grey across
        // DefaultPaintRect. Any other brush, white or not, is used as given.
        if (parameters.BackgroundBrush == Brushes.White)
        {
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227),
                LinearGradientMode.Vertical);
        }
        else
        {
            BackgroundBrush = parameters.BackgroundBrush;
        }

        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        IsEuFlagPresent = parameters.IsEuFlagPresent;
        // Segments must be assigned before the next two calls, since both read it.
        Segments = parameters.Segments;
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    private static bool MatchPosition(char type, char plateSymbol)
    {
        // '#' is a wildcard that matches any segment type, including a dash position.
        if (plateSymbol == '#')
            return true;
        switch (type)
        {
            case '-':
                return plateSymbol == '-';
            case '9':
                // char.IsNumber and char.IsLetter accept any Unicode numeric character or letter,
                // not only ASCII.
                return char.IsNumber(plateSymbol);
            case 'X':
                return char.IsLetter(plateSymbol);
        }
        // Any other segment type matches only '#'.
        return false;
    }

    /// <summary>
    /// A text as long as the sample plate must include the dashes in place; any other text skips
    /// dash segments entirely. E.g. for XX-999-XX, "AB-123-CD" and "AB123CD"
    /// differ only by dashes. The text must fill the format exactly.
    /// </summary>
    public override bool Validate(string plate)
    {
        // Null segments or null text are rejected outright.
        if ((Segments != null) && (plate != null))
        {
            switch (plate.Length)
            {
                // Full-length branch: every segment, dashes included, is compared position by
                // position, so "AB 123-CD" fails at the first dash slot because a space is not
                // '-'.
                case var length when length == SamplePlate.Length:
                    int position = 0;
                    foreach (PlateSegment info in Segments)
                    {
                        for (int i = 0; i < info.Length; i++)
                        {
                            if (position >= plate.Length)
                                return false;
                            if (!MatchPosition(info.Type, plate[position]))
                                return false;
                            position++;
                        }
                    }
                    // With an empty segment list SamplePlate is empty, so an empty text lands here
                    // and passes with position 0.
                    return position == plate.Length;
                // Any other length: the text must supply only the letter and digit slots. "AB123C"
                // runs out at the seventh slot and fails.
                default:
                    position = 0;
                    foreach (PlateSegment info in Segments)
                    {
                        if (info.Type != '-')
                        {
                            for (int i = 0; i < info.Length; i++)
                            {
                                if (position >= plate.Length)
                                    return false;
                                if (!MatchPosition(info.Type, plate[position]))
                                    return false;
                                position++;
                            }
                        }
                    }
                    // Leftover characters fail here: "AB123CDE" fills all 7 slots but leaves one
                    // character over.
                    return position == plate.Length;
            }
        }
        return false;
    }

    private string GetSamplePlate()
    {
        if (Segments != null)
        {
            StringBuilder sb = new StringBuilder();
            foreach (PlateSegment info in Segments)
            {
                for (int i = 0; i < info.Length; i++)
                {
                    sb.Append(info.Type);
                }
            }
            return sb.ToString();
        }
        return string.Empty;
    }

    private RectangleF[] GetCharPositions()
    {
        // Returns an empty array when Segments is null.
        if (Segments != null)
        {
            int charIndex = 0;
            List<RectangleF> charRects = new List<RectangleF>();
            // Left margin in layout units; the three-letter layout doubles it to 32.
            const float SEGMENT_SPACING = 16;
            int stage = 0;
            int classId = 0;

            // Only two layouts are recognised, XX-999-XX (classId 1) and XXX-999 (classId 3), by
            // segment equality. Any other layout keeps classId 0, adds no rectangles and yields an
            // empty array.
            switch (Segments.Count)
            {
                case 3:
                    if (Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment('-') &&
                        Segments[2] == new PlateSegment(3, '9'))
                        classId = 3;
                    break;
                case 5:
                    if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment('-') &&
                        Segments[2] == new PlateSegment(3, '9') && Segments[3] == new PlateSegment('-') &&
                        Segments[4] == new PlateSegment(2, 'X'))
                        classId = 1;
                    break;
            }

            // stage counts segments, so each stage case handles one segment of the recognised
            // layout.
            foreach (PlateSegment info in Segments)
            {
                switch (classId)
                {
                    // The letters step 16 units and later slots 15, with the first dash nudged one
                    // unit right. XX-999-XX gives x = 16, 32, 47, 61, 76, 91, 106, 121, 136, all
                    // at y = 5.
                    case 1:
                        switch (stage)
                        {
                            case 0: //XX
                                for (int i = 0; i < info.Length; i++)
                                {
                                    charRects.Add(new RectangleF(new PointF(SEGMENT_SPACING + (16 * charIndex), 5), SymbolSize));
                                    charIndex++;
                                }
                                break;
                            case 1: // -
                                for (int i = 0; i < info.Length; i++)
                                {
                                    charRects.Add(new RectangleF(new PointF((SEGMENT_SPACING + 1) + (15 * charIndex), 5), SymbolSize));
                                    charIndex++;
                                }
                                break;
                            case 2: // 000
                                for (int i = 0; i < info.Length; i++)
                                {
                                    charRects.Add(new RectangleF(new PointF(SEGMENT_SPACING + (15 * charIndex), 5), SymbolSize));
                                    charIndex++;
                                }
                                break;
                            case 3: // -
                                for (int i = 0; i < info.Length; i++)
                                {
                                    charRects.Add(new RectangleF(new PointF(SEGMENT_SPACING + (15 * charIndex), 5), SymbolSize));
                                    charIndex++;
                                }
                                break;
                            case 4: // XX
                                for (int i = 0; i < info.Length; i++)
                                {
                                    charRects.Add(new RectangleF(new PointF(SEGMENT_SPACING + (15 * charIndex), 5), SymbolSize));
                                    charIndex++;
                                }
                                break;
                        }
                        break;
                    // A uniform 16-unit pitch from a 32-unit margin: XXX-999 gives x = 32, 48, 64,
                    // 80, 96, 112, 128.
                    case 3:
                        switch (stage)
                        {
                            case 0: // XXX
                                for (int i = 0; i < info.Length; i++)
                                {
                                    charRects.Add(new RectangleF(new PointF(SEGMENT_SPACING * 2 + (16 * charIndex), 5), SymbolSize));
                                    charIndex++;
                                }
                                break;
                            case 1: // -
                                for (int i = 0; i < info.Length; i++)
                                {
                                    charRects.Add(new RectangleF(new PointF(SEGMENT_SPACING * 2 + (16 * charIndex), 5), SymbolSize));
                                    charIndex++;
                                }
                                break;
                            case 2: // 000
                                for (int i = 0; i < info.Length; i++)
                                {
                                    charRects.Add(new RectangleF(new PointF(SEGMENT_SPACING * 2 + (16 * charIndex), 5), SymbolSize));
                                    charIndex++;
                                }
                                break;
                        }
                        break;
                }
                stage++;
            }

            return charRects.ToArray();
        }

        return Preallocated<RectangleF>.EmptyArray;
    }

    /// <summary>
    /// Fills the whole stencil outline; with a border brush this becomes the border once the main
    /// part is painted over it.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        //outer
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    /// <summary>
    /// Inset by BorderSize from the top and left, so a BorderSize band of the outer fill stays
    /// visible around it.
    /// </summary>
    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        //inner
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
    }

    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        // A null path for an unsupported character leaves the slot empty.
        GraphicsPath gp = GlyphFont.GetGlyph(c);

        if (gp != null)
        {
            SizeF size;

            // Dashes use the wider DashSize and shift 3 units right inside their slot; digits use
            // SymbolSize and other characters LetterSize.
            if (c == '-')
            {
                size = DashSize;
                pos.X += 3;
            }
            else
            {
                size = char.IsNumber(c) ? SymbolSize : LetterSize;
            }
            FillGlyph(g, b, gp, size, pos);
        }
    }

    protected void RenderPlate(Graphics gx, string plate)
    {
        // Separators are stripped so the text feeds only the non-dash slots; dash glyphs come from
        // the segment layout whether or not the text had them.
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        int plateCharIndex = 0;
        int glyphIndex = 0;

        foreach (PlateSegment info in Segments)
        {
            if (info.Type == '-')
            {
                for (int i = 0; i < info.Length; i++)
                {
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions[glyphIndex++]);
                }
            }
            else
            {
                for (int i = 0; i < info.Length; i++)
                {
                    // When the text is shorter than the format, the slot stays blank but
                    // glyphIndex still advances, keeping later slots aligned. For "AB12" on
                    // XX-999-XX this draws A, B, a dash, 1 and 2, leaves one digit slot blank,
                    // draws the second dash and leaves both final letter slots blank.
                    if ((plateCharIndex < plate.Length) && (_charPositions.Length >= glyphIndex + 1))
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[plateCharIndex++], _charPositions[glyphIndex]);
                    }
                    glyphIndex++;
                }
            }
        }
    }

    void RenderBackground(Graphics gx)
    {
        Bitmap geFlagSVG = GeStencilResources.SvgGeFlag.Value;

        // With a border brush the outer shape becomes the border and the inset part the
        // background; without one, the background fills the whole outline.
        if (BorderBrush != null)
        {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush);
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush);
        }

        // The resolution set before DrawImage decides the drawn size of the shared bitmap, so 1200
        // on the blue strip draws it smaller than 750 without the strip.
        if (IsEuFlagPresent)
        {
            gx.FillPath(IsEuFlagBackgroundBrush, FlagRects[0]);
            gx.FillPath(Brushes.White, IsEuFlagForegroundPath);
            geFlagSVG.SetResolution(1200.0f, 1200.0f);
            gx.DrawImage(geFlagSVG, 2.7f, 6.2f);
        }
        else
        {
            geFlagSVG.SetResolution(750.0f, 750.0f);
            gx.DrawImage(geFlagSVG, 3.2f, 3.2f);
            gx.FillPath(Brushes.Black, FlagForegroundPath);
        }
    }

    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
        // Adjusts the target rectangle before SetScale reads its width.
        FixPaintRect(ref targetRect);
        // The caller's transform is saved and restored in finally, so the Graphics is left as it
        // was even if rendering throws.
        Matrix tmp = gx.Transform;

        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);
            // The background and flag are drawn even for a null or empty plate; only the
            // characters are skipped.
            if (!string.IsNullOrEmpty(plate) && (_charPositions != null))
            {
                RenderPlate(gx, plate);
            }
        }
        finally
        {
            gx.Transform = tmp;
        }
    }
}
