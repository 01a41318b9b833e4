/*
 * Draws a two-line plate for the two-digit, one-letter, four-digit layout and checks typed plates
 * against it. The constructor copies brushes and segments from KrStencilParameters, then computes
 * the glyph rectangles and sample string once; that computation also sets PlateType. The first two
 * digits go small on the top line, and the letter and four digits go on the second line. Draw
 * replaces the Graphics transform with one from SetScale, draws the background and plate, then
 * restores the transform.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

internal class TwoLinesKrStencilImpl : TwoLinesKrStencil
{
    /// <summary>
    /// Glyph rectangles in segment order, computed once; changing Segments or PlateType afterwards
    /// does not rebuild them.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    public Brush? BackgroundBrush { get; set; }
    public Brush? ForegroundBrush { get; set; }
    public Brush? BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    public bool IsTwoLinePlate { get; set; }
    public int PlateType { get; set; }


    public override string SamplePlate { get; }
    public IReadOnlyList<PlateSegment>? Segments { get; set; }

    public TwoLinesKrStencilImpl(KrStencilParameters parameters)
    {
        Argument.IsNotNull(parameters, nameof(parameters));
        // Only the exact Brushes.White instance becomes a vertical grey gradient; the yellow brush
        // is kept as given so RenderBackground can recognise it by reference.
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
        ForegroundColor = parameters.ForegroundColor;

        Segments = parameters.Segments;

        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// Uses the same matching rules as the single-line stencil, where '#' fits any segment type.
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

    public override bool Validate(string? plate)
    {
        if (Segments != null && plate != null)
        {
            switch (plate.Length)
            {
                // Without separators, dash segments are skipped. The method returns true as soon
                // as every segment position has matched, so "12A3456" passes and "12A345" fails
                // inside the last segment.
                case 6:
                case 7:
                    {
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
                        return true;
                    }
                // With eight characters, dash segments consume input too and the total must equal
                // the length. The 2+1+4 layout consumes seven positions, so any eight-character
                // plate fails.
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
    /// Repeats each segment type Length times, which gives "99X9999" for the registered layout.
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
    /// PlateType becomes 4 only for the recognised layout; for any other layout no rectangles are
    /// produced and only the background is drawn.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            int i = 0;
            List<RectangleF> result = new List<RectangleF>();
            float across = 5.5F; //Первая и вторая строка

            if (Segments.Count == 3 && Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(1, 'X') && Segments[2] == new PlateSegment(4, '9'))
            {
                PlateType = 4; //Плашка для автобусов
            }

            int charPosition = 0;
            foreach (PlateSegment segment in Segments)
            {
                if (PlateType == 4) //Позиции для автобусов рассчитаны линейно по x-координате по центру
                {
                    // With across = 5.5, the two top digits go at x = 60.5 and 71.5, y = 3. Then i
                    // resets, so the letter sits at x = 5.5, y = 29, and the last four, with i at
                    // 1 to 4, go at x = 48, 63, 78 and 93, y = 31.
                    switch (charPosition)
                    {
                        case 0: //Позиция цифр, находящихся под флагом 
                            for (int n = 0; n < segment.Length; n++)
                            {
                                result.Add(new RectangleF(new PointF(across * 11 + 11 * i, TwoLinesKrStencil.MainTextTopAlign), SmallSymbolSize));
                                i++;
                            }
                            break;

                        case 1: //Позиция символов по левому краю
                            i = 0;
                            for (int n = 0; n < segment.Length; n++)
                            {
                                result.Add(new RectangleF(new PointF(across + 16 * i, TwoLinesKrStencil.SecondLineTopAlign), SymbolSize));
                                i++;
                            }
                            break;

                        case 2: //Позиция остальных символов
                            for (int n = 0; n < segment.Length; n++)
                            {
                                result.Add(new RectangleF(new PointF(across * 6 + 15 * i, TwoLinesKrStencil.SecondLineTopAlign + 2), SymbolSize));
                                i++;
                            }
                            break;
                    }
                }
            charPosition++;
            }
            return result.ToArray();
        }
        return Preallocated<RectangleF>.EmptyArray;
    }

    /// <summary>
    /// Fills the outer rounded rectangle over the full 120 by 59 region.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    /// <summary>
    /// Fills the inner block from (1.2, 1.2), 117.6 by 56.6, over the outer fill, leaving a
    /// 1.2-unit border rim on every side.
    /// </summary>
    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
    }

    /// <summary>
    /// The size comes from the character, not from the rectangle. A dash gets DashSize shifted 3
    /// right, numeric chars get SymbolSize, and others get the inherited LetterSize (14 by 17), so
    /// the top-line digits receive SymbolSize alongside their SmallSymbolSize rectangle.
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
    /// Separators are removed from the input first; the remaining characters fill rectangles in
    /// order, and surplus characters are not drawn.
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
                    if (plateIndex < plate.Length && _charPositions.Length >= (charPosition + 1))
                        RenderGlyph(gx, ForegroundBrush!, plate[plateIndex++], _charPositions[charPosition++]);
                }
            }
        }
    }

    private void RenderBackground(Graphics gx)
    {
        if (BorderBrush != null) //Заполнение плашки, если есть бордюр
        { 
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush!);
            if (BackgroundBrush == KrStencilParameters.YellowBackgroundBrush) //Если плашка для автобуса, отображается изображение с флагом и буквами
            {
                var bitmap = KrStencilResources.SvgKrJamosForBus.Value;
                // Setting the resolution fixes the physical size that DrawImage uses when drawing
                // at a point, which sizes the bus bitmap placed at (30, 3) in plate units. This
                // alters the shared bitmap.
                bitmap.SetResolution(500, 435);
                gx.DrawImage(bitmap, 30, 3);
            }
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush!);
        }
        return;
    }

    /// <summary>
    /// SetScale replaces the current transform rather than combining with it: it translates to the
    /// fitted rectangle's origin and scales by its width over 120, so a 240-wide rectangle doubles
    /// every coordinate. The caller's transform is restored in finally.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {
        FixPaintRect(ref targetRect);
        Matrix m = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);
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
