/*
 * Draws and validates a two-line Lu plate from a segment list, in the same flow as the single-line
 * stencil. The constructor copies the parameters and precomputes slot rectangles and a sample
 * string. Validate checks typed text by its length. Draw maps stencil units onto the target,
 * paints the background and the optional flag, then places the characters. Slots exist only for
 * two letters followed by four digits, with the letters on the first line and the digits on the
 * second.
 */
using Dalledor.Verify;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace Recar2.Controls.Stencils;

internal class TwoLinesLuStencil : BaseTwoLinesLuStencil
{
    /// <summary>Gets euro flag foreground.</summary>
    /// <returns>Path, containing flag stars and bar.</returns>
    private static GraphicsPath GetFlagForeground()
    {
        // Uses the same twelve-dot ring as the single-line flag.
        var p = new GraphicsPath();

        for (int i = 0; i < 12; i++)
            // центр спереди [x=7.7; y=10], внешний диаметр - 8 относительно этой точки.
            p.AddEllipse(
                (float) (7.7 + Math.Cos(2 * Math.PI * i / 12) * 4) - 0.5f,
                (float) (10 + Math.Sin(2 * Math.PI * i / 12) * 4) - 0.5f,
                1, 1);

        // Adds one closed outline below the ring, spanning y 19 to 25.8, whose left edge reuses
        // MainTextTopAlign as an x coordinate.
        p.AddLines(
            new PointF[]
            {
                new(9.9f, 19),
                new(MainTextTopAlign, 19),
                new(MainTextTopAlign, 25.8f),
                new(9.9f, 25.8f),
                new(9.9f, 24.6f),
                new(6.7f, 24.6f),
                new(6.7f, 23),
                new(9.9f, 23),
                new(9.9f, 21.8f),
                new(6.7f, 21.8f),
                new(6.7f, 20.2f),
                new(9.9f, 20.2f),
                new(9.9f, 19)
            });
        p.CloseFigure();

        return p;
    }

    /*====================================================================================================*/
    #region static/const

    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    /// <summary>
    /// The flag field is given in absolute units, 14 by 29.6 from (1.2, 1.2), rather than derived
    /// from the base constants.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects =
    {
        /* Rect1 */   GetRoundedRectangle(new RectangleF(1.2f, +1.2f, 14f, 29.6f), 1.5f, true, false, false, false),
    };

    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    #endregion


    /*====================================================================================================*/
    public Brush? BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }

    public Brush? BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    /// <summary>
    /// Get-only, so the flag choice is fixed once the stencil is built.
    /// </summary>
    protected bool IsEuFlagPresent { get; }

    protected IReadOnlyList<PlateSegment>? Segments { get; }

    public override string? SamplePlate { get; }

    /// <summary>
    /// GetCharPositions sets this during construction, and 4 is the only value it assigns. Any
    /// other value leaves the position list empty, and changing it later does not recompute the
    /// positions.
    /// </summary>
    public int PlateType { get; set; }


    /*====================================================================================================*/
    public TwoLinesLuStencil(LuStencilParameters parameters)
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

        // Brushes are compared by reference above, so only the Brushes.White instance gets the
        // gradient, laid over the base class's DefaultPaintRect.
        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        IsEuFlagPresent = parameters.IsEuFlagPresent;
        Segments = parameters.Segments;

        // This must follow the Segments assignment; the call also sets PlateType.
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
    /// A 6-character input is checked against the non-dash slots only. An 8-character input is
    /// checked slot by slot with the dashes included. Any other length, a character left over, or
    /// null text or segments, fails.
    /// </summary>
    public override bool Validate(string? plate)
    {
        // For two letters and four digits, 'AB1234' and '##1234' pass the 6 case, because '#'
        // matches any slot.
        if (Segments is not null && plate is not null)
        {
            switch (plate.Length)
            {
                // Dash segments are skipped here, so the input must give exactly the letters and
                // digits in order, with no character left over.
                case 6:
                {
                    int i = 0;
                    foreach (var segment in Segments)
                    {
                        if (segment.Type != '-')
                        {
                            for (int j = 0; j < segment.Length; j++)
                            {
                                if (i >= plate.Length)
                                    return false;

                                if (!MatchPosition(segment.Type, plate[i]))
                                    return false;

                                i++;
                            }
                        }
                    }

                    // If there were fewer than six non-dash slots, characters would be left over
                    // and the check would fail here.
                    if (i != plate.Length)
                        return false;
                    break;
                }
                case 8:
                {
                    int i = 0;
                    foreach (var segment in Segments)
                    {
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
                default:
                    return false;
            }

            return true;
        }

        return false;
    }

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
    /// With offsetX 20, the letters go at 20 * 1.75 = 35 and at 50 on MainTextTopAlign. The digits
    /// go at 20, 35, 50 and 65 on SecondLineTopAlign. Every rectangle has SymbolSize, and
    /// RenderGlyph chooses the drawn size.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments is not null)
        {
            int localPlateNumber = 0;

            List<RectangleF> positions = new();

            float offsetX = 20;

            int index = 0;

            // Only this exact layout sets PlateType; otherwise the loop adds nothing and an empty
            // array is returned.
            if (Segments.Count == 2 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(4, '9'))
            {
                PlateType = 4;
            }

            foreach (var segment in Segments)
            {
                if (PlateType == 4)
                {
                    if (index == 0)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {
                            positions.Add(
                                new RectangleF(
                                    new PointF(offsetX * 1.75f + 15f * localPlateNumber, MainTextTopAlign),
                                    SymbolSize));

                            localPlateNumber++;
                        }
                    }
                    else if (index == 1)
                    {
                        // Counting restarts here, so the second line begins at offsetX rather than
                        // after the letters.
                        localPlateNumber = 0;

                        for (int i = 0; i < segment.Length; i++)
                        {
                            positions.Add(
                                new RectangleF(
                                    new PointF(offsetX + 15f * localPlateNumber, SecondLineTopAlign),
                                    SymbolSize));

                            localPlateNumber++;
                        }
                    }
                }

                index++;
            }

            return positions.ToArray();
        }

        return Array.Empty<RectangleF>();
    }

    #endregion


    /*====================================================================================================*/
    #region Drawing methods

    protected static void RenderBorderBackground(Graphics gx, Brush b) =>
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);

    protected static void RenderMainPartBackground(Graphics gx, Brush b) =>
        FillRoundedRectangle(gx, b,
            new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
            InnerRoundingRadius);

    /// <summary>
    /// Draws nothing when GlyphFont has no path. A dash uses DashSize moved 3 units right, a digit
    /// uses SymbolSize, and any other character uses LetterSize; the shift changes only the local
    /// copy of pos.
    /// </summary>
    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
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
    /// Strips '-', ' ' and '_', then fills the non-dash slots with the remaining text in order.
    /// Here index advances only when a character is drawn, so with the recognized layout 'AB12'
    /// puts A and B on line one and 1 and 2 in the first two digit slots.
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
                    // Drawing stops once the text is used up or the positions run out, as with the
                    // empty array left when PlateType did not match.
                    if (plateIndex < plate.Length && _charPositions!.Length >= index + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[plateIndex++], _charPositions[index++]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The flag is drawn inside the border branch, so a stencil without a border brush shows no
    /// flag even when IsEuFlagPresent is true.
    /// </summary>
    private void RenderBackground(Graphics gx)
    {
        if (BorderBrush is not null)
        {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush!);

            if (IsEuFlagPresent)
            {
                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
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
        FixPaintRect(ref targetRect);

        var oldMatrix = gx.Transform;
        // This replaces any existing transform on gx for the duration of the draw. The finally
        // block restores the caller's matrix even if rendering throws.
        gx.Transform = SetScale(targetRect);

        try
        {
            RenderBackground(gx);

            // Null or empty text leaves only the background.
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
