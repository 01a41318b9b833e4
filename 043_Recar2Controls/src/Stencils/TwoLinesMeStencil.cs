/*
 * Two-row stencil: the constructor picks a PlateType from the shape of Segments, precomputes one
 * slot rectangle per pattern position for that type, and builds SamplePlate. Validate checks text
 * against the same pattern. Draw paints a frame, an inner panel, an embedded image, an optional
 * flag block on the left, and then the glyphs. PlateType 3 uses the base class's narrower moto
 * geometry for the background. Constants such as SymbolSize, SecondLineTopAlign and MotoPaintRectF
 * come from BaseTwoLinesMeStencil.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;

class TwoLinesMeStencil : BaseTwoLinesMeStencil
{
    /// <summary>
    /// Static brush shared by all instances for the fill of the flag block.
    /// </summary>
    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(0x26, 0x62, 0xa1));
    /// <summary>
    /// Rectangle 14 by 29.6, inset 1.2 from the top-left, with only the first of its four corner
    /// flags set; it covers the left end of the plate.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects =
    [
        BasePlateControlStencil.GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.6f), 1.5f, true, false, false, false),
    ];
    /// <summary>
    /// Built once when the type is initialized and reused by every Draw.
    /// </summary>
    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    /// <summary>
    /// Slot rectangles in drawing units, in segment order; empty unless PlateType came out as 2 or
    /// 3.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    /// <summary>
    /// Twelve dots of diameter 1 are spaced 30 degrees apart on a circle of radius 4 around (7.7,
    /// 10); for i = 0 the dot centre is (11.7, 10). Below them, three closed outlines lie between y
    /// = 20 and 26.8 and span x = 1.9 to 13.2. Each AddEllipse adds its own figure, and CloseFigure
    /// after each outline keeps the next AddLines from joining onto it.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
        GraphicsPath flagForegroundPath = new();
        for (int i = 0; i < 12; ++i)
        {
            float x = (float)(7.7f + (Math.Cos(((2 * Math.PI) * i) / 12.0) * 4.0));
            float y = (float)(10.0 + (Math.Sin(((2 * Math.PI) * i) / 12.0) * 4.0));
            flagForegroundPath.AddEllipse(x - 0.5f, y - 0.5f, 1f, 1f);
        }
        flagForegroundPath.AddLines(
        [
            new(2.7f, 26.8f), new PointF(1.9f, 26.8f), new PointF(1.9f, 20f), new PointF(2.7f, 20f), new PointF(3.5f, 24.6f),
            new(4.3f, 20f), new PointF(5.1f, 20f), new PointF(5.1f, 26.8f), new PointF(4.3f, 26.8f), new PointF(4.3f, 23.2f),
            new(3.7f, 26f), new PointF(3.3f, 26f), new PointF(2.7f, 23.2f)
        ]);
        flagForegroundPath.CloseFigure();
        flagForegroundPath.AddLines(
        [
            new PointF(6f, 20f), new PointF(6.8f, 20f), new PointF(8.4f, 24.4f), new PointF(8.4f, 20f), new PointF(9.2f, 20f),
            new(9.2f, 26.8f), new(8.4f, 26.8f), new(6.8f, 22.4f), new(6.8f, 26.8f), new(6f, 26.8f)
        ]);
        flagForegroundPath.CloseFigure();
        flagForegroundPath.AddLines(
        [
            new PointF(13.2f, 20f), new(10f, 20f), new PointF(10f, 26.8f), new PointF(13.2f, 26.8f), new PointF(13.2f, 26f),
            new(10.8f, 26f), new PointF(10.8f, 23.92f), new PointF(12f, 23.92f), new PointF(12f, 22.92f),
            new(10.8f, 22.92f), new PointF(10.8f, 20.8f), new PointF(13.2f, 20.8f), new PointF(13.2f, 20f)
        ]);
        flagForegroundPath.CloseFigure();

        return flagForegroundPath;
    }

    public Brush BackgroundBrush { get; set; }
    public Brush? ForegroundBrush { get; set; }
    public Brush? BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    protected bool IsEuFlagPresent { get; }
    protected IReadOnlyList<PlateSegment>? Segments { get; }
    public override string SamplePlate { get; }
    /// <summary>
    /// GetCharPositions sets this during construction, to 2 or 3 for the two recognised patterns;
    /// otherwise it keeps its default of 0. Changing it later only switches the branch in
    /// RenderBackground, because the slot layout is already fixed.
    /// </summary>
    public int PlateType { get; set; }

    public TwoLinesMeStencil(MeStencilParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));

        // This is a reference comparison: only the shared Brushes.White instance gets replaced by
        // a vertical gray gradient from 251 to 227. Any other brush is used as given, including a
        // separately created white one.
        if (parameters.BackgroundBrush == Brushes.White)
        {
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
        }
        else
        {
            BackgroundBrush = parameters.BackgroundBrush!;
        }
        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        IsEuFlagPresent = parameters.IsEuFlagPresent;
        Segments = parameters.Segments;
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate(Segments);
    }

    /// <summary>
    /// Проверка формата номерного знака на валидность
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol) => plateSymbol == '#' ? true : type switch
    {
        '-' => plateSymbol == '-',
        '9' => char.IsNumber(plateSymbol),
        'X' => char.IsLetter(plateSymbol),
        _ => false
    };

    /// <summary>
    /// Accepts only lengths 8, 7 and 6. Lengths 8 and 7 are matched against every segment, dashes
    /// included; length 6 skips dash segments. A '#' in the plate matches any slot. No character may
    /// be left over past the pattern.
    /// </summary>
    public override bool Validate(string? plate)
    {
        if (Segments is not null && plate is not null)
        {
            // For the pattern 2 'X', 2 'X', 3 '9', "ABCD123" passes as length 7. For the six-slot
            // pattern 2 'X', 2 'X', 2 '9', a 7-character plate ends with segmIdx 6 and fails the
            // count check. A 6-character plate goes through case 6, which checks the same slots
            // here because the pattern has no dash segment.
            switch (plate.Length)
            {
                case 7:
                case 8:
                    int segmIdx = 0;
                    foreach (PlateSegment segm in Segments)
                    {
                        for (int pos = 0; pos < segm.Length; ++pos)
                        {
                            if (segmIdx >= plate.Length)
                                return false;
                            if (!MatchPosition(segm.Type, plate[segmIdx]))
                                return false;
                            ++segmIdx;
                        }
                    }
                    if (segmIdx != plate.Length)
                        return false;
                    break;

                case 6:
                    int jdx = 0;
                    foreach (PlateSegment segm in Segments)
                    {
                        if (segm.Type == '-') continue;
                        for (int pos = 0; pos < segm.Length; ++pos)
                        {
                            if (jdx >= plate.Length)
                                return false;
                            if (!MatchPosition(segm.Type, plate[jdx]))
                                return false;
                            ++jdx;
                        }
                    }
                    if (jdx != plate.Length)
                        return false;
                    break;

                default:
                    return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Repeats each segment's type once per slot, so 2 'X', 2 'X', 3 '9' becomes "XXXX999"; null
    /// gives an empty string.
    /// </summary>
    private static string GetSamplePlate(IReadOnlyList<PlateSegment>? segments)
    {
        if (segments is not null)
        {
            StringBuilder sb = new();
            foreach (PlateSegment segm in segments)
                for (int pos = 0; pos < segm.Length; ++pos)
                    sb.Append(segm.Type);
            return sb.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// lineCount is the segment index rather than a row number, and idx is the column within a row.
    /// For any pattern other than the two matched here, PlateType stays 0, neither case of the
    /// outer switch runs, and the list stays empty.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments is not null)
        {
            int idx = 0;
            List<RectangleF> list = [];
            const float startX = 19;
            int lineCount = 0;
            if (Segments.Count == 3)
            {
                if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(2, 'X') && Segments[2] == new PlateSegment(3, '9'))
                {
                    PlateType = 2;
                }
                else if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(2, 'X') && Segments[2] == new PlateSegment(2, '9'))
                {
                    PlateType = 3;
                }
            }
            foreach (PlateSegment segment in Segments)
            {
                switch (PlateType)
                {
                    // Type 2: the first segment forms the top row at y = 6.5, starting at x = 38
                    // (startX * 2), so its two slots land at 38 and 53, 15 units apart.
                    case 2:
                        switch (lineCount)
                        {
                            case 0:
                                for (int pos = 0; pos < segment.Length; ++pos)
                                {
                                    list.Add(new RectangleF(new PointF(startX * 2f + (15 * idx), 6.5f), SymbolSize));
                                    ++idx;
                                }
                                break;

                            case 1:
                                // idx resets for the bottom row, which starts at 9.5 (startX *
                                // 0.5), giving 9.5 and 24.5 at SecondLineTopAlign.
                                idx = 0;
                                for (int pos = 0; pos < segment.Length; ++pos)
                                {
                                    list.Add(new RectangleF(new PointF((startX * 0.5f) + (15 * idx), SecondLineTopAlign), SymbolSize));
                                    ++idx;
                                }
                                break;

                            // The third segment continues the same row without a reset: idx 2 to 4
                            // gives 39.5, 54.5 and 69.5.
                            case 2:
                                for (int pos = 0; pos < segment.Length; ++pos)
                                {
                                    list.Add(new RectangleF(new PointF((startX * 0.5f) + (15 * idx), SecondLineTopAlign), SymbolSize));
                                    ++idx;
                                }
                                break;
                        }
                        break;

                    // Type 3 starts the top row at x = 19 (slots at 19 and 34) and the bottom row
                    // at 3.8 (startX * 0.2), so the four bottom slots sit at 3.8, 18.8, 33.8 and
                    // 48.8.
                    case 3:
                        switch (lineCount)
                        {
                            case 0:
                                for (int pos = 0; pos < segment.Length; ++pos)
                                {
                                    list.Add(new RectangleF(new PointF(startX + (15 * idx), 6.5f), SymbolSize));
                                    ++idx;
                                }
                                break;

                            case 1:
                                idx = 0;
                                for (int pos = 0; pos < segment.Length; ++pos)
                                {
                                    list.Add(new RectangleF(new PointF((startX * 0.2f) + (15 * idx), SecondLineTopAlign), SymbolSize));
                                    ++idx;
                                }
                                break;

                            case 2:
                                for (int pos = 0; pos < segment.Length; ++pos)
                                {
                                    list.Add(new RectangleF(new PointF((startX * 0.2f) + (15 * idx), SecondLineTopAlign), SymbolSize));
                                    ++idx;
                                }
                                break;
                        }
                        break;
                }
                ++lineCount;
            }
            return [.. list];
        }
        // Null Segments gives an empty array.
        return [];
    }
    protected static void RenderBorderBackground(Graphics gx, Brush b) =>
        BasePlateControlStencil.FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);

    protected static void RenderMainPartBackground(Graphics gx, Brush b) =>
        BasePlateControlStencil.FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);

    /// <summary>
    /// Moto variants fill MotoPaintRectF and a main part that is MotoPartWidth wide instead of the
    /// full region.
    /// </summary>
    protected static void RenderMotoBorderBackground(Graphics gx, Brush b) =>
        BasePlateControlStencil.FillRoundedRectangle(gx, b, MotoPaintRectF, OuterRoundingRadius);

    protected static void RenderMotoPartBackground(Graphics gx, Brush b) =>
        BasePlateControlStencil.FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MotoPartWidth, MainPartHeight), InnerRoundingRadius);

    /// <summary>
    /// A dash gets DashSize and a 3-unit shift to the right, digits get SymbolSize, and every other
    /// character gets LetterSize; a character without a glyph is skipped.
    /// </summary>
    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        GraphicsPath? glyph = GlyphFont.GetGlyph(c);
        if (glyph is not null)
        {
            SizeF letterSize;
            if (c == '-')
            {
                letterSize = DashSize;
                pos.X += 3;
            }
            else
            {
                letterSize = char.IsNumber(c) ? SymbolSize : LetterSize;
            }
            FillGlyph(g, b, glyph, letterSize, pos);
        }
    }
    /// <summary>
    /// The text is stripped of '-', ' ' and '_', and only non-dash slots consume it, in segment
    /// order; dash segments draw a fixed '-' glyph. Text beyond the slots is ignored, and missing
    /// text leaves the trailing slots blank.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate)
    {
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");
        int charPlatePos = 0;
        int charPos = 0;
        foreach (PlateSegment segm in Segments!)
        {
            if (segm.Type == '-')
            {
                for (int pos = 0; pos < segm.Length; ++pos)
                {
                    RenderGlyph(gx, ForegroundBrush!, '-', _charPositions[charPos++]);
                }
            }
            else
            {
                for (int pos = 0; pos < segm.Length; ++pos)
                {
                    if (charPlatePos < plate.Length && _charPositions.Length >= charPos + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush!, plate[charPlatePos++], _charPositions[charPos++]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// PlateType 3 draws the narrower moto frame and puts the symbol at x = 51.2; other types use
    /// the full frame with the symbol at x = 76.2, both at 700 DPI on the shared bitmap. Without a
    /// BorderBrush, the region is filled with BackgroundBrush only.
    /// </summary>
    private void RenderBackground(Graphics gx)
    {
        if (BorderBrush is not null)
        {
            Bitmap svgMngSymbol = MeStencilResources.SvgMeSymbol.Value;
            if (PlateType == 3)
            {
                RenderMotoBorderBackground(gx, BorderBrush);
                RenderMotoPartBackground(gx, BackgroundBrush);
                svgMngSymbol.SetResolution(700, 700);
                gx.DrawImage(svgMngSymbol, 51.2f, 10.2f);
            }
            else
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);
                svgMngSymbol.SetResolution(700, 700);
                gx.DrawImage(svgMngSymbol, 76.2f, 10.2f);
            }

        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush);
        }
        // The flag block is painted last, so it lies over the left end of whatever background was
        // drawn, with or without a border.
        if (IsEuFlagPresent)
        {
            gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
            gx.FillPath(Brushes.White, FlagForegroundPath);
        }
    }

    /// <summary>
    /// The previous transform is put back in finally even when drawing throws; a null or empty
    /// plate draws the background only.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {
        FixPaintRect(ref targetRect);
        Matrix oldMatrix = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);
            if (!string.IsNullOrEmpty(plate) && _charPositions is not null) RenderPlate(gx, plate);
        }
        finally
        {
            gx.Transform = oldMatrix;
        }
    }
}
