/*
 * Draws a single-line plate with a fixed segment layout and checks typed plate strings against
 * that layout. The constructor copies brushes and segments from KrStencilParameters, then computes
 * one glyph rectangle per position and a sample string; both need BackgroundBrush and Segments to
 * be set first. Draw saves the Graphics transform, fills the background, and calls RenderPlate,
 * which walks Segments in step with the precomputed rectangles. Validate walks the same Segments
 * over the raw input. Layouts other than two digits, one letter and four digits get no rectangles,
 * so only the background is drawn.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

internal class BaseKrStencilImpl : BaseKrStencil
{
    /// <summary>
    /// One rectangle per drawable position, in segment order; GetCharPositions fills it once and
    /// RenderPlate indexes it.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    public Brush? BackgroundBrush { get; set; }
    public Brush? ForegroundBrush { get; set; }
    public Brush? BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    public SizeF LetterSize { get; set; }

    public bool IsTwoLinePlate { get; set; }
    public bool IsJamosFlagPresent { get; set; }


    public override string SamplePlate { get; }

    public IReadOnlyList<PlateSegment>? Segments { get; set; }

    public BaseKrStencilImpl(KrStencilParameters parameters)
    {
        Argument.IsNotNull(parameters, nameof(parameters));

        // This is a reference comparison. Only the exact Brushes.White instance, which
        // KrStencilParameters uses by default, is swapped for a vertical light-grey gradient over
        // DefaultPaintRect. Any other brush, including the shared yellow one, is kept as given, so
        // later reference checks against it still match.
        if (parameters.BackgroundBrush == Brushes.White)
        {
            BackgroundBrush = new LinearGradientBrush(
                DefaultPaintRect,
                Color.FromArgb(251, 251, 251),
                Color.FromArgb(227, 227, 227),
                LinearGradientMode.Vertical);
        }
        else
        {
            BackgroundBrush = parameters.BackgroundBrush;
        }
        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        LetterSize = parameters.LetterSize;
        Segments = parameters.Segments;
        IsJamosFlagPresent = parameters.IsJamosFlagPresent;

        // Must run after BackgroundBrush and Segments are assigned, because the layout is chosen
        // from both.
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// Returns whether one input character fits a segment type: '#' fits any type, '9' needs a
    /// numeric char, 'X' needs a letter and '-' needs a dash. An unknown type rejects everything.
    /// </summary>
    private static bool MatchPosition(
        char type,
        char plateSymbol)
    {
        if (plateSymbol == '#')
            return true;
        switch (type)
        {
            case '-': return plateSymbol == '-';
            case '9': return char.IsNumber(plateSymbol);
            case 'X': return char.IsLetter(plateSymbol);
            default: return false;
        }
    }

    /// <summary>
    /// Only lengths 6, 7 and 8 are accepted; every other length, a null plate or missing segments
    /// returns false.
    /// </summary>
    public override bool Validate(string? plate)
    {
        if (Segments != null && plate != null)
        {
            switch (plate.Length)
            {
                // Six or seven characters means the plate is typed without separators, so '-'
                // segments are skipped and take no input character.
                case 6:
                case 7:
                    {
                        // For segments (2,'9'),(1,'X'),(4,'9'), "12A3456" passes; "12A345" runs
                        // out of input inside the last segment and fails.
                        int plateIndex = 0;
                        foreach (PlateSegment segment in Segments)
                        {
                            if (segment.Type == '-')
                                continue;
                            for (int i = 0; i < segment.Length; ++i)
                            {
                                if (plateIndex >= plate.Length)
                                    return false;
                                if (!MatchPosition(segment.Type, plate[plateIndex]))
                                    return false;
                                ++plateIndex;
                            }
                        }
                        // Extra characters beyond the segments make the plate fail.
                        return plateIndex == plate.Length;
                    }
                // Eight characters means separators are typed, so every segment, dashes included,
                // consumes input. The registered 2+1+4 layout has no dash segment, so it consumes
                // seven positions and any eight-character plate fails the final length check.
                case 8:
                    {
                        int plateIndex = 0;
                        foreach (PlateSegment segment in Segments)
                        {
                            for (int i = 0; i < segment.Length; ++i)
                            {
                                if (plateIndex >= plate.Length)
                                    return false;
                                if (!MatchPosition(segment.Type, plate[plateIndex]))
                                    return false;
                                ++plateIndex;
                            }
                        }
                        return plateIndex == plate.Length;
                    }
            }
        }
        return false;
    }

    /// <summary>
    /// Builds the placeholder by repeating each segment's type Length times, so
    /// (2,'9'),(1,'X'),(4,'9') gives "99X9999"; the result is empty when there are no segments.
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments != null)
        {
            StringBuilder sb = new();
            foreach (PlateSegment segment in Segments)
                for (int i = 0; i < segment.Length; ++i)
                    sb.Append(segment.Type);
            return sb.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Lays out glyph rectangles at y = 5 for the one recognised layout. The counter i runs across
    /// all segments and is never reset, so later segments continue from the earlier offset. Any
    /// other layout leaves plateType at 0 and returns an empty array.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            int i = 0;
            List<RectangleF> result = new List<RectangleF>();
            float across = 10F;
            int plateType = 0;
            int charPosition = 0;

            // plateType 1 is the ordinary plate and 3 is the taxi plate; they differ only in
            // whether BackgroundBrush is the shared yellow instance.
            if (Segments.Count == 3)
            {
                if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(1, 'X') && Segments[2] == new PlateSegment(4, '9') &&
                    BackgroundBrush != KrStencilParameters.YellowBackgroundBrush)
                {
                    plateType = 1; //Плашка для обычных легковых и грузовых машин
                }
                if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(1, 'X') && Segments[2] == new PlateSegment(4, '9') &&
                    BackgroundBrush == KrStencilParameters.YellowBackgroundBrush)
                {
                    plateType = 3; //Плашка для такси
                }
            }

            foreach (PlateSegment segment in Segments)
            {
                switch (plateType)
                {
                    case 1: //Позиции для обычных легковых и грузовых машин
                        // charPosition is the segment index. For type 1 the first digits land at x
                        // = 10 and 25, and the last four, with i at 3 to 6, land at 85, 100, 115
                        // and 130.
                        switch (charPosition)
                        {
                            case 0: //Позиция первого сегмента блока из цифр
                                for (int n = 0; n < segment.Length; n++)
                                {
                                    result.Add(new RectangleF(new PointF(across + 15F * i, 5), SymbolSize));
                                    i++;
                                }
                                break;

                            case 1: //Позиция второго сегмента блока из букв
                                for (int n = 0; n < segment.Length; n++)
                                {
                                    result.Add(new RectangleF(new PointF(across * InnerRoundingRadius + 16F * i, 5), SymbolSize));
                                    i++;
                                }
                                break;

                            case 2: //Позиция третьего сегмента несколько смещена по x
                                for (int n = 0; n < segment.Length; n++)
                                {
                                    result.Add(new RectangleF(new PointF(across * 4 + 15F * i, 5), SymbolSize));
                                    i++;
                                }
                                break;
                        }
                        break;

                    case 3: //Позиции для плашки такси(жёлтой)
                        // For type 3 the first digits sit at x = 30 and 45, the letter at 31 +
                        // 16*2 = 63, and the last four at 89, 104, 119 and 134, because i
                        // continues from 3.
                        switch (charPosition)
                        {
                            case 0: //Позиция первого сегмента блока из цифр
                                for (int n = 0; n < segment.Length; n++)
                                {
                                    result.Add(new RectangleF(new PointF(across * 3 + 15F * i, 5), SymbolSize));
                                    i++;
                                }
                                break;

                            case 1: //Позиция второго сегмента блока из букв
                                for (int n = 0; n < segment.Length; n++)
                                {
                                    result.Add(new RectangleF(new PointF(across * 3.1F + 16F * i, 5), SymbolSize));
                                    i++;
                                }
                                break;

                            case 2: //Позиция третьего сегмента несколько смещена по x
                                for (int n = 0; n < segment.Length; n++)
                                {
                                    result.Add(new RectangleF(new PointF(across * 4.4F + 15F * i, 5), SymbolSize));
                                    i++;
                                }
                                break;
                        }
                        break;
                }
                // Advances once per segment, so a segment index beyond 2 adds no rectangles.
                ++charPosition;
            }
            return result.ToArray();
        }
        return Preallocated<RectangleF>.EmptyArray;
    }

    /// <summary>
    /// Fills the whole plate area with rounded outer corners. It serves as the border when a border
    /// brush exists, otherwise as the entire background.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    /// <summary>
    /// Fills the inner block, inset by BorderSize, over the border fill so that only a rim of the
    /// border stays visible.
    /// </summary>
    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
    }

    /// <summary>
    /// Looks up the glyph path and skips characters the glyph font has no path for. A dash uses
    /// DashSize shifted 3 units right, a numeric char uses SymbolSize, and anything else uses this
    /// stencil's LetterSize.
    /// </summary>
    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        GraphicsPath? glyph = GlyphFont.GetGlyph(c);
        if (glyph != null)
        {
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
    }

    /// <summary>
    /// Strips '-', spaces and '_' from the input, so separators typed by the user never take a
    /// position; dash segments draw their own '-' instead.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate)
    {
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");
        int plateIndex = 0;
        int charPosition = 0;
        foreach (PlateSegment segment in Segments!)
        {
            if (segment.Type == '-')
            {
                for (int i = 0; i < segment.Length; i++)
                    RenderGlyph(gx, ForegroundBrush!, '-', _charPositions[charPosition++]);
            }
            else
            {
                for (int i = 0; i < segment.Length; i++)
                {
                    // Input characters fill positions in order. A short plate leaves the remaining
                    // positions blank, and characters past the last rectangle are not drawn.
                    if (plateIndex < plate.Length && _charPositions.Length >= (charPosition + 1))
                        RenderGlyph(gx, ForegroundBrush!, plate[plateIndex++], _charPositions[charPosition++]);
                }
            }
        }
    }

    /// <summary>
    /// With a border brush, the border and inner block are drawn separately, and the yellow brush
    /// also adds the taxi bitmap. Without a border brush, the background brush fills the whole
    /// rounded rectangle.
    /// </summary>
    private void RenderBackground(Graphics gx)
    {
        if (BorderBrush != null) //Заполнение плашки, если есть бордюр
        {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush!);
            if (BackgroundBrush == KrStencilParameters.YellowBackgroundBrush) //Если плашка для такси, отображается изображение с флагом и буквами
            {
                var bitmap = KrStencilResources.SvgKrJamosForTaxi.Value;
                // The resolution sets the bitmap's physical size, which DrawImage at a point uses
                // to decide how large to draw it; this modifies the shared lazily loaded bitmap on
                // every call.
                bitmap.SetResolution(500, 550);
                gx.DrawImage(bitmap, 4, 4.8F);
            }
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush!);
        }
    }

    /// <summary>
    /// Fits the target rectangle and swaps in a scaling transform so the layout coordinates above
    /// are in plate units. The caller's transform is restored in finally even if rendering throws.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {
        FixPaintRect(ref targetRect);
        Matrix m = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);
            // A null or empty plate draws only the background.
            if (!string.IsNullOrEmpty(plate) && _charPositions != null)
            {
                RenderPlate(gx, plate);
            }
        }
        finally
        {
            gx.Transform = m;
        }
    }
}
