/*
 * Draws and validates single-line Lv plates that are described by a list of segments. The
 * constructor copies the brushes, the flag choice and the segments from the parameters. It then
 * precomputes slot rectangles in 152 by 32 stencil units for the four layouts it recognizes, and
 * builds a sample string of segment type characters. Validate checks typed text against the
 * segment pattern. Draw maps stencil units onto the target, paints the border, the background and
 * the optional flag, and then places the text in the precomputed slots; dashes come from the
 * stencil, not from the text.
 */
using Dalledor.Verify;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace Recar2.Controls.Stencils;

internal class LvStencilImpl : BaseLvStencil
{
    /// <summary>Gets euro flag foreground.</summary>
    /// <returns>Path, containing flag stars and bar.</returns>
    private static GraphicsPath GetFlagForeground()
    {
        var p = new GraphicsPath();

        // The twelve dots are 1 unit wide, and subtracting 0.5 centers each one on its circle
        // point. For i = 0 the center is (11.7, 10) and the ellipse origin is (11.2, 9.5); for i =
        // 3 the center is (7.7, 14).
        for (int i = 0; i < 12; i++)
            // центр спереди [x=7.7; y=10], внешний диаметр - 8 относительно этой точки.
            p.AddEllipse(
                (float) (7.7 + Math.Cos(2 * Math.PI * i / 12) * 4) - 0.5f,
                (float) (10 + Math.Sin(2 * Math.PI * i / 12) * 4) - 0.5f,
                1, 1);

        // Adds two closed outlines below the ring, spanning y 19 to 26.65.
        p.AddLines(
            new PointF[]
            {
                new(4.1499996f, 19),
                new(2.8f, 19),
                new(2.8f, 26.65f),
                new(7.3f, 26.65f),
                new(7.3f, 25.3f),
                new(4.1499996f, 25.3f),
                new(4.1499996f, 19)
            });
        // CloseFigure ends this outline, so the next AddLines starts a separate figure instead of
        // joining onto this one.
        p.CloseFigure();

        p.AddLines(
            new PointF[]
            {
                new(7.85f, 19),
                new(9.2f, 19),
                new(10.325f, 24.195454f),
                new(11.45f, 19),
                new(12.799999f, 19),
                new(11, 26.65f),
                new(9.875f, 26.65f)
            });
        p.CloseFigure();

        return p;
    }

    /*====================================================================================================*/
    #region static/const

    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    /// <summary>
    /// A single rounded rectangle 14 units wide sits just inside the border and is as tall as the
    /// main part. The field is static, so every instance shares this path.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects = new[]
    {
        /* Rect1 */ GetRoundedRectangle(new(BorderSize, BorderSize, 14, MainPartHeight), 1.5f, true, false, true, false),
    };

    /// <summary>
    /// Built once for the type and shared by every instance. RenderBackground fills it white on top
    /// of FlagRects[0].
    /// </summary>
    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    #endregion


    /*====================================================================================================*/
    public Brush? BackgroundBrush { get; set; }

    /// <summary>
    /// This brush draws every plate glyph, dashes included.
    /// </summary>
    public Brush ForegroundBrush { get; set; }

    /// <summary>
    /// When this is null, RenderBackground fills the whole plate with BackgroundBrush and draws no
    /// separate frame.
    /// </summary>
    public Brush? BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    /// <summary>
    /// The value is read on each Draw, so a change after construction shows on the next paint.
    /// </summary>
    public bool IsEuFlagPresent { get; set; }

    /// <summary>
    /// Set only in the constructor. GetCharPositions, GetSamplePlate, Validate and RenderPlate all
    /// read it, and RenderPlate dereferences it without a null check.
    /// </summary>
    protected IReadOnlyList<PlateSegment>? Segments { get; }

    /// <summary>
    /// Holds each segment's type character repeated Length times, or an empty string when there are
    /// no segments.
    /// </summary>
    public override string? SamplePlate { get; }


    /*====================================================================================================*/
    public LvStencilImpl(LvStencilParameters parameters)
    {
        Argument.IsNotNull(parameters);

        // (!) это самое правильное решение для задачи с градиентом, все остальные одинаково хуже,
        // так как при первой же смене размера создали бы новый объект:
        if (parameters.BackgroundBrush == Brushes.White)
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect,
                Color.FromArgb(251, 251, 251),
                Color.FromArgb(227, 227, 227),
                LinearGradientMode.Vertical);
        else
            BackgroundBrush = parameters.BackgroundBrush;

        // Brushes are compared by reference above. Only the Brushes.White instance itself, which
        // LvStencilParameters uses by default, is replaced by the gray gradient laid over the 152
        // by 32 region.
        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        IsEuFlagPresent = parameters.IsEuFlagPresent;
        Segments = parameters.Segments;

        // These calls must stay after the Segments assignment because both read it. The positions
        // are computed once here and reused by every Draw.
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }


    /*====================================================================================================*/
    #region Plate text processing

    private readonly RectangleF[]? _charPositions;

    /// <summary>Compares plate text character with given symbol.</summary>
    /// <param name="type">The symbol type.</param>
    /// <param name="plateSymbol">The input character to compare.</param>
    /// <returns>The result of comparison.</returns>
    private static bool MatchPosition(char type, char plateSymbol) =>
        // '#' is the "don't care" symbol in user input, so it matches any stencil character:
        plateSymbol == '#' ||
        // type is the stencil character; if it's '-', then it must get '-' on input:
        type switch
        {
            '-' => plateSymbol == '-',
            '9' => Char.IsNumber(plateSymbol),
            'X' => Char.IsLetter(plateSymbol),
            _ => false
        };

    /// <summary>
    /// Returns false when the segments or the plate are null. Take AA-9999 (two 'X', a dash, four
    /// '9'). 'AB1234' passes the branch without a dash. 'AB-1234' passes the dashed branch when the
    /// dash segment has one slot. 'A-B1234' fails, because its second slot wants a letter and gets
    /// '-'. A '#' matches any slot in either branch.
    /// </summary>
    public override bool Validate(string? plate)
    {
        if (Segments is not null && plate is not null)
        {
            // A plate typed without its dash skips the dash segment, one typed with it matches every
            // segment; either way no character may be left over.
            switch (plate.Contains("-"))
            {
                case false: // без минуса
                    {
                        int i = 0;
                        foreach (var segment in Segments)
                        {
                            // Dash slots take no input here, because this branch only runs on text
                            // that has no '-'.
                            if (segment.Type != '-')
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    // The input ran out before every slot was filled, so it is too
                                    // short.
                                    if (i >= plate.Length)
                                        return false;

                                    if (!MatchPosition(segment.Type, plate[i]))
                                        return false;

                                    i++;
                                }
                            }
                        }

                        // Characters left after the last slot mean the input is too long; for
                        // AA-9999, 'AB12345' stops here.
                        if (i != plate.Length)
                            return false;
                        break;
                    }
                case true: // с минусом
                    {
                        int i = 0;
                        foreach (var segment in Segments)
                        {
                            // Every slot, dash or not, takes one input character, so dashes must
                            // be typed exactly where the segments put them.
                            for (int j = 0; j < segment.Length; j++)
                            {
                                if (i >= plate.Length)
                                    return false;

                                if (!MatchPosition(segment.Type, plate[i]))
                                    return false;
                                
                                i++;
                            }
                        }

                        if (i != plate.Length)
                            return false;
                        break;
                    }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// For layouts built only from 'X', '9' and '-' segments, the result passes Validate for the
    /// same segments: 'X' is a letter, '9' is a number and '-' matches a dash slot.
    /// </summary>
    private string? GetSamplePlate()
    {
        if (Segments is not null)
        {
            var sb = new StringBuilder();

            foreach (var segment in Segments)
            {
                for (int i = 0; i < segment.Length; i++)
                    sb.Append(segment.Type);
            }

            return sb.ToString();
        }

        return String.Empty;
    }

    /// <summary>
    /// Picks one of four known layouts by comparing the segments. Within a layout, localPlateNumber
    /// counts slots across all segments and adds 15 units per slot, and the segment index picks the
    /// multiplier of offsetX that sets where each group starts. Any other layout, including one
    /// without a dash, yields an empty array, so RenderPlate draws no letters or digits for it.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments is not null)
        {
            List<RectangleF> positions = new();

            // 5.5 + 13.5 = 19, the x of the first slot in every layout.
            float offsetX = MainTextTopAlign + 13.5f;

            // It stays 0 when no known layout matches, and then the loop adds nothing.
            int tempPlateType = 0;

            int localPlateNumber = 0;

            if (Segments.Count == 3 && Segments[0] == new PlateSegment(2, 'X') && 
                                       Segments[1] == new PlateSegment('-') && 
                                       Segments[2] == new PlateSegment(4, '9'))
            {
                tempPlateType = 1;
            }
            else if (Segments.Count == 3 && Segments[0] == new PlateSegment(2, 'X') && 
                     Segments[1] == new PlateSegment('-') &&
                     Segments[2] == new PlateSegment(3, '9'))
            {
                tempPlateType = 2;
            }
            else if (Segments.Count == 3 && Segments[0] == new PlateSegment(1, 'X') && 
                     Segments[1] == new PlateSegment('-') &&
                     Segments[2] == new PlateSegment(4, '9'))
            {
                tempPlateType = 3;
            }
            else if (Segments.Count == 3 && Segments[0] == new PlateSegment(2, 'X') && 
                     Segments[1] == new PlateSegment('-') &&
                     Segments[2] == new PlateSegment(2, '9'))
            {
                tempPlateType = 4;
            }

            int index = 0;

            foreach (var segment in Segments)
            {
                // Layout 2, AA-999, with a one-slot dash: the letters go at x 19 and 34, the dash
                // at 22.8 + 30 = 52.8, and the digits at 57 + 45 = 102, then 117 and 132.
                if (tempPlateType == 2)
                {
                    if (index == 0)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {
                            positions.Add(
                                new RectangleF(
                                    new PointF(offsetX + 15f * localPlateNumber, MainTextTopAlign),
                                    SymbolSize));

                            localPlateNumber++;
                        }
                    }
                    else if (index == 1)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {
                            positions.Add(
                                new RectangleF(
                                    new PointF(offsetX * 1.2f + 15f * localPlateNumber, MainTextTopAlign),
                                    SymbolSize));

                            localPlateNumber++;
                        }
                    }
                    else if (index == 2)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {
                            positions.Add(
                                new RectangleF(
                                    new PointF(offsetX * 3 + 15f * localPlateNumber, MainTextTopAlign),
                                    SymbolSize));

                            localPlateNumber++;
                        }
                    }
                }
                // tempPlateType holds a single value, so only one of these layout branches adds
                // positions. Layout 1, AA-9999, with a one-slot dash: the letters go at 19 and 34,
                // the dash at 32.3 + 30 = 62.3, and the digits at 43.7 + 45 = 88.7, then 103.7,
                // 118.7 and 133.7.
                if (tempPlateType == 1)
                {
                    if (index == 0)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {
                            positions.Add(
                                new RectangleF(
                                    new PointF(offsetX + 15f * localPlateNumber, MainTextTopAlign),
                                    SymbolSize));

                            localPlateNumber++;
                        }
                    }
                    else if (index == 1)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {
                            positions.Add(
                                new RectangleF(
                                    new PointF(offsetX * 1.7f + 15f * localPlateNumber, MainTextTopAlign),
                                    SymbolSize));

                            localPlateNumber++;
                        }
                    }
                    else if (index == 2)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {                            
                            positions.Add(
                                new RectangleF(
                                    new PointF(offsetX * 2.3f + 15f * localPlateNumber, MainTextTopAlign),
                                    SymbolSize));

                            localPlateNumber++;
                        }
                    }
                }
                else if (tempPlateType == 3)
                {
                    // Layout 3, A-9999: the letter goes at 19. Segments 1 and 2 share the
                    // multiplier 3, so the dash goes at 57 + 15 = 72 and the digits at 57 + 30 =
                    // 87, then 102, 117 and 132.
                    if (index == 0)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {
                            positions.Add(
                                new RectangleF(
                                    new PointF(offsetX + 15f * localPlateNumber, MainTextTopAlign),
                                    SymbolSize));

                            localPlateNumber++;
                        }
                    }
                    else if (index == 1)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {                            
                            positions.Add(
                                new RectangleF(
                                    new PointF(offsetX * 3 + 15f * localPlateNumber, MainTextTopAlign),
                                    SymbolSize));

                            localPlateNumber++;
                        }
                    }
                    else if (index == 2)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {                            
                            positions.Add(
                                new RectangleF(
                                    new PointF(offsetX * 3 + 15f * localPlateNumber, MainTextTopAlign),
                                    SymbolSize));

                            localPlateNumber++;
                        }
                    }
                }
                else if (tempPlateType == 4)
                {
                    // Layout 4, AA-99: the letters go at 19 and 34, the dash at 28.5 + 30 = 58.5,
                    // and the digits at 57 + 45 = 102 and 117.
                    if (index == 0)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {
                            positions.Add(
                                new RectangleF(
                                    new PointF(offsetX + 15f * localPlateNumber, MainTextTopAlign),
                                    SymbolSize));

                            localPlateNumber++;
                        }
                    }
                    else if (index == 1)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {                            
                            positions.Add(
                                new RectangleF(
                                    new PointF(offsetX * 1.5f + 15f * localPlateNumber, MainTextTopAlign),
                                    SymbolSize));

                            localPlateNumber++;
                        }
                    }
                    else if (index == 2)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {                            
                            positions.Add(
                                new RectangleF(
                                    new PointF(offsetX * 3 + 15f * localPlateNumber, MainTextTopAlign),
                                    SymbolSize));

                            localPlateNumber++;
                        }
                    }
                }

                // index counts segments, not slots, so it only decides which group multiplier
                // applies.
                index++;
            }

            // Every rectangle has SymbolSize; RenderGlyph chooses the size actually drawn.
            return positions.ToArray();
        }

        return Array.Empty<RectangleF>();
    }

    #endregion


    /*====================================================================================================*/
    #region Drawing methods

    protected static void RenderBorderBackground(Graphics gx, Brush b) =>
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);

    /// <summary>
    /// The rectangle is inset by BorderSize on every side, so the outer fill shows as a 1.2 unit
    /// frame.
    /// </summary>
    protected static void RenderMainPartBackground(Graphics gx, Brush b) =>
        FillRoundedRectangle(gx, b,
            new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
            InnerRoundingRadius);

    /// <summary>
    /// Draws nothing when GlyphFont returns no path. The size depends on the character: a dash uses
    /// DashSize shifted 3 units right, a digit uses SymbolSize, and anything else uses LetterSize.
    /// pos is a struct copy, so the shift leaves the stored slot unchanged.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        var path = GlyphFont.GetGlyph(c);

        if (path is not null)
        {
            SizeF size;

            if (c == '-')
            {
                size = DashSize;
                pos.X += 3;
            }
            else
            {
                size = Char.IsNumber(c) ? SymbolSize : LetterSize;
            }

            FillGlyph(g, b, path, size, pos);
        }
    }

    /// <summary>
    /// Strips '-', ' ' and '_' so only slot characters remain, then walks the segments in order.
    /// Dash slots draw a '-' from the stencil, and other slots take the next text character. index
    /// advances for every non-dash slot even after the text runs out, so 'AB-12' on AA-9999 draws
    /// A, B, the dash, 1 and 2, and leaves the last two digit slots empty.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate)
    {
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        int plateIndex = 0;
        int index = 0;

        foreach (var segment in Segments!)
        {
            if (segment.Type == '-')
            {
                for (int j = 0; j < segment.Length; j++)
                {
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions![index++]);
                }
            }
            else
            {
                for (int j = 0; j < segment.Length; j++)
                {
                    // The length check skips any slot that has no position, which covers every
                    // slot when GetCharPositions found no layout.
                    if (plateIndex < plate.Length && _charPositions!.Length >= index + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[plateIndex++], _charPositions[index]);
                    }
                    index++;
                }
            }
        }
    }

    /// <summary>
    /// The fill order matters: the outer shape goes first, the inner background over it, and the
    /// flag last on top.
    /// </summary>
    private void RenderBackground(Graphics gx)
    {
        if (BorderBrush is not null)
        {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush!);
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush!);
        }

        // The flag is drawn whether or not a border brush is set.
        if (IsEuFlagPresent)
        {
            gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
            gx.FillPath(Brushes.White, FlagForegroundPath);
        }
    }

    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {
        // targetRect is passed by reference, so the transform below is built from the adjusted
        // rectangle.
        FixPaintRect(ref targetRect);

        var oldMatrix = gx.Transform;
        // This replaces any transform already on gx rather than combining with it. The finally
        // block puts the caller's matrix back, even if rendering throws.
        gx.Transform = SetScale(targetRect);

        try
        {
            RenderBackground(gx);

            // Null or empty text draws only the background.
            if (!String.IsNullOrEmpty(plate) && _charPositions is not null)
            {
                RenderPlate(gx, plate);
            }
        }
        finally
        {
            gx.Transform = oldMatrix;
        }
    }

    #endregion
}
