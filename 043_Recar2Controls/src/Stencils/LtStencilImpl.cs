/*
 * Checks plate strings against a list of letter, digit and dash segments, and draws a plate image
 * from those segments. The constructor copies the brushes and the flag setting first, then works
 * out the layout type and one rectangle per character from the segments, then builds the sample
 * string. This order matters because the layout type depends on the flag setting. Draw installs a
 * scaling transform and renders the background: border, inner panel, hologram bitmaps and a left
 * strip, chosen by layout type and flag. It then places the plate characters into the precomputed
 * rectangles and restores the caller's transform.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor.Verify;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;

internal class LtStencilImpl : BaseLtStencil
{
    public Brush BackgroundBrush { get; set; } = null!;

    public Brush ForegroundBrush { get; set; } = null!;

    public Brush BorderBrush { get; set; } = null!;

    public Color ForegroundColor { get; set; }

    /// <summary>
    /// Affects two things: whether GetCharPositions picks layout 1 or 3 for three letters plus
    /// three digits, and whether the left strip shows the star circle or the abbreviation with the
    /// flag bitmap.
    /// </summary>
    public bool IsEuFlagPresent { get; set; }

    public LtFlagType FlagType { get; set; }

    /// <summary>
    /// Set only inside GetCharPositions. It is 1 for three letters and three digits with the flag,
    /// 3 for the same without the flag, 4 for one letter and five digits, and 5 for two letters and
    /// three digits. Any other segment list leaves it at 0, which yields no character rectangles
    /// and no border or holograms.
    /// </summary>
    public int PlateType { get; set; }

    /// <summary>
    /// May be null if the parameters never set it. Validate, GetSamplePlate and GetCharPositions
    /// treat null as having no segments.
    /// </summary>
    protected IReadOnlyList<PlateSegment> Segments { get; }

    public override string SamplePlate { get; }

    public LtStencilImpl(LtStencilParameters parameters)
    {
        Argument.IsNotNull(parameters, nameof(parameters));

        // This is a reference check, so it fires only for the shared Brushes.White instance, which
        // is the parameters' default. Any other white brush is used as given instead of being
        // replaced by the gradient.
        if (ReferenceEquals(parameters.BackgroundBrush, Brushes.White))
        {
            // default gradient brush for white background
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

        IsEuFlagPresent = parameters.IsEuFlagPresent;

        Segments = parameters.Segments;

        // Must run after Segments and IsEuFlagPresent are assigned, because it reads both of them
        // to choose PlateType.
        _charPositions = GetCharPositions();

        SamplePlate = GetSamplePlate();

        FlagType = parameters.FlagType;
    }

    /// <summary>
    /// Matches one plate character against a segment type. '-' needs a literal dash, '9' accepts
    /// any char.IsNumber character (not only ASCII 0 to 9), and 'X' accepts any letter. Any other
    /// type never matches.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol)
    {
        // '#' in the plate matches every segment type.
        if (plateSymbol == '#')
            return true; // for debug purpose

        switch (type)
        {
            case '-':
                return (plateSymbol == '-');

            case '9':
                return Char.IsNumber(plateSymbol);

            case 'X':
                return Char.IsLetter(plateSymbol);

            default:
                return false;
        }
    }

    /// <summary>
    /// Returns false when either the segments or the plate is null. It walks the segments in order,
    /// and each segment consumes Length characters of its type.
    /// </summary>
    public override bool Validate(string plate)
    {
        if (Segments == null || plate == null)
            return false;

        var length = plate.Length;

        //если номер не из 8 символов
        if (length != 8)
        {
            //проходим по сегментам
            var pos = 0;
            // Plates of other than eight characters are written without dashes, so dash segments
            // are skipped and take no position. No character may be left past the segments.
            foreach (var segment in Segments)
            {
                //не проверяем тире
                if (segment.Type == '-')
                    continue;

                //проверяем соответствие сегмента
                for (var i = 0; i < segment.Length; i++)
                {
                    // The plate ran out before all the segments were filled, so it is too short.
                    if (pos >= plate.Length)
                        return false;

                    if (!MatchPosition(segment.Type, plate[pos]))
                        return false;
                    pos++;
                }
            }

            // Example with segments 3 'X' and 3 '9': "ABC123" ends with pos 6, which equals its
            // length, so it returns true. "ABC1234" also ends with pos 6, which is not 7, so it
            // returns false.
            return pos == plate.Length;
        }

        //длина 8
        {
            //проходим по сегментам
            var pos = 0;
            // With exactly eight characters every segment, dash segments included, takes up plate
            // positions, so dashes have to appear literally in the plate.
            foreach (var segment in Segments)
            {
                //проверяем соответствие сегмента
                for (var i = 0; i < segment.Length; i++)
                {
                    if (pos >= plate.Length)
                    {
                        return false;
                    }
                    if (!MatchPosition(segment.Type, plate[pos]))
                        return false;
                    pos++;
                }
            }

            if (pos != plate.Length)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Repeats each segment's type character Length times. For example, segments 3 'X' and 3 '9'
    /// give "XXX999".
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments != null)
        {
            var sb = new StringBuilder();

            foreach (var segment in Segments)
            {
                for (var i = 0; i < segment.Length; i++)
                {
                    sb.Append(segment.Type);
                }
            }

            return sb.ToString();
        }
        return string.Empty;
    }

    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            // pos is not reset between segments, so the second segment's x values continue from
            // the first segment's count.
            var pos = 0;
            var rect = new List<RectangleF>();

            const float paddingX = 23f;

            var count = 0;
            // The four pattern checks are mutually exclusive, so at most one of them assigns
            // PlateType. Segment lists of any other shape leave the current value in place.
            if (Segments.Count == 2 && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(3, '9') && IsEuFlagPresent) PlateType = 1;
            if (Segments.Count == 2 && !IsEuFlagPresent && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(3, '9')) PlateType = 3;
            if (Segments.Count == 2 && Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(5, '9')) PlateType = 4;
            if (Segments.Count == 2 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(3, '9')) PlateType = 5;

            foreach (var segment in Segments)
            {
                // Layout 1 example: the first segment is at x = 23 + 15·pos, giving 23, 38 and 53.
                // The second segment is at x = 52.9 + 15·pos with pos 3 to 5, giving 97.9, 112.9
                // and 127.9. This leaves a wider gap between the groups.
                if (PlateType == 1)
                {
                    switch (count)
                    {
                        case 0:
                            //проходим по сегменту
                            for (var i = 0; i < segment.Length; i++)
                            {
                                rect.Add(new RectangleF(new PointF(paddingX + 15 * pos, MainTextTopAlign), SymbolSize));
                                pos++;
                            }
                            break;
                        case 1:
                            //проходим по сегменту
                            for (var i = 0; i < segment.Length; i++)
                            {
                                rect.Add(new RectangleF(new PointF(paddingX * 2.3f + 15 * pos, MainTextTopAlign), SymbolSize));
                                pos++;
                            }
                            break;

                    }
                }

                // Both segments use the same formula, so the characters are evenly spaced 18 units
                // apart. For six characters that gives 38, 56, 74, 92, 110 and 128.
                if (PlateType == 3 || PlateType == 4)
                {
                    switch (count)
                    {
                        case 0:
                            //проходим по сегменту
                            for (var i = 0; i < segment.Length; i++)
                            {
                                rect.Add(new RectangleF(new PointF(paddingX + 15 + 18 * pos, MainTextTopAlign), SymbolSize));
                                pos++;
                            }
                            break;
                        case 1:
                            //проходим по сегменту
                            for (var i = 0; i < segment.Length; i++)
                            {
                            rect.Add(new RectangleF(new PointF(paddingX + 15 + 18 * pos, MainTextTopAlign), SymbolSize));
                                pos++;
                            }
                            break;

                    }
                }

                // Layout 5 example: the letters are at 41.4 and 56.4. The digits are at 59.8 +
                // 15·pos with pos 2 to 4, giving 89.8, 104.8 and 119.8.
                if (PlateType == 5)
                {
                    switch (count)
                    {
                        case 0:
                            //проходим по сегменту
                            for (var i = 0; i < segment.Length; i++)
                            {
                                rect.Add(new RectangleF(new PointF(paddingX * 1.8f + 15 * pos, MainTextTopAlign), SymbolSize));
                                pos++;
                            }
                            break;
                        case 1:
                            //проходим по сегменту
                            for (var i = 0; i < segment.Length; i++)
                            {
                                rect.Add(new RectangleF(new PointF(paddingX * 2.6f + 15 * pos, MainTextTopAlign), SymbolSize));
                                pos++;
                            }
                            break;
                    }
                }

                // Segment index; only indexes 0 and 1 add rectangles, so a third segment would get
                // no positions.
                count++;
            }
            return rect.ToArray();
        }
        // Null segments yield an empty array rather than null, so Draw's null check always passes.
        return Preallocated<RectangleF>.EmptyArray;
    }

    #region Drawing

    // graphics paths

    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
    private static readonly Brush AbbreviationBackgroundBrush = new SolidBrush(Color.FromArgb(42, 182, 255));

    /// <summary>
    /// Outline of the left strip, inset by the 1.2 border, 14 units wide and 29.6 units tall.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects =
    {
        GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.6f), 1.5f, true, false, true, false)
    };

    private static readonly GraphicsPath[] BigFlagRects =
    {
        GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 45f), 1.5f, true, false, true, false)
    };

    /// <summary>
    /// Built once in static initialisers and shared by every instance, so no draw call rebuilds
    /// these paths.
    /// </summary>
    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();
    private static readonly GraphicsPath AbbreviationForegroundPath = GetAbbreviationForeground();

    /// <summary>
    /// Builds the white foreground of the flag strip: a ring of twelve dots, then an L-shaped and a
    /// T-shaped outline below it.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
        var path = new GraphicsPath();

        // circle of stars
        for (var i = 0; i < 12; i++)
        {
            // The dots lie on a circle of radius 4 around (7.7, 10). Dot i = 0 is at (11.7, 10)
            // and i = 3 is at (7.7, 14). Each dot is a 1 by 1 ellipse centred there.
            var x = (float)(7.7f + Math.Cos(2 * Math.PI * i / 12d) * 4d);
            var y = (float)(10d + Math.Sin(2 * Math.PI * i / 12d) * 4d);
            path.AddEllipse(x - 0.5f, y - 0.5f, 1f, 1f);
        }

        path.AddLines(new[]
        {
            new PointF(4.35f, 19f), new PointF(3f, 19f), new PointF(3f, 26.65f), new PointF(7.5f, 26.65f),
            new PointF(7.5f, 25.3f), new PointF(4.35f, 25.3f), new PointF(4.35f, 19f)
        });
        // CloseFigure ends the current figure, so the next AddLines starts a separate shape
        // instead of joining this one.
        path.CloseFigure();

        path.AddLines(new[]
        {
            new PointF(7.55f, 19f), new PointF(12.5f, 19f), new PointF(12.5f, 20.35f), new PointF(10.7f, 20.35f),
            new PointF(10.7f, 26.65f), new PointF(9.35f, 26.65f), new PointF(9.35f, 20.35f), new PointF(7.55f, 20.35f),
            new PointF(7.55f, 19f)
        });
        path.CloseFigure();

        return path;
    }

    /// <summary>
    /// Uses the same L outline as the flag version, with the T outline moved 0.3 units to the right
    /// and no ring of dots.
    /// </summary>
    private static GraphicsPath GetAbbreviationForeground()
    {
        var path = new GraphicsPath();

        path.AddLines(new[]
        {
            new PointF(4.35f, 19f), new PointF(3f, 19f), new PointF(3f, 26.65f), new PointF(7.5f, 26.65f),
            new PointF(7.5f, 25.3f), new PointF(4.35f, 25.3f), new PointF(4.35f, 19f)
        });
        path.CloseFigure();

        path.AddLines(new[]
        {
            new PointF(7.85f, 19f), new PointF(12.799999f, 19f), new PointF(12.799999f, 20.35f), new PointF(11f, 20.35f),
            new PointF(11f, 26.65f), new PointF(9.65f, 26.65f), new PointF(9.65f, 20.35f), new PointF(7.85f, 20.35f),
            new PointF(7.85f, 19f)
        });
        path.CloseFigure();

        return path;
    }


    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
        FixPaintRect(ref targetRect);

        // The caller's transform is restored in the finally block, so the Graphics keeps its
        // original mapping even if rendering throws.
        var oldTransform = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);
            // A null or empty plate still gets a full background, with no characters drawn.
            if (!String.IsNullOrEmpty(plate))
            {
                if (_charPositions != null)
                    RenderPlate(gx, plate);
            }
        }
        finally
        {
            gx.Transform = oldTransform;
        }
    }

    /// <summary>
    /// Fills the whole drawing region; the inner panel is drawn over it afterwards, inset by
    /// BorderSize, so only a rim of this brush stays visible.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx,
        b,
        new RectangleF(
            BorderSize, BorderSize,
            MainPartWidth, MainPartHeight),
            InnerRoundingRadius);
    }

    protected static void RenderBorderBackgroundForMotocycle(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, PaintRectFForMotocycle, OuterRoundingRadius);
    }

    protected static void RenderPartBackgroundForMotocycle(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx,
        b,
        new RectangleF(
            BorderSize, BorderSize,
            MorePartWidth, MorePartHeight),
            InnerRoundingRadius);
    }

    /// <summary>
    /// Draws nothing when the font has no glyph for the character. Dashes, digits and letters each
    /// use their own size.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        var path = GlyphFont.GetGlyph(c);
        if (path != null)
        {
            SizeF size;

            if (c == '-')
            {
                size = DashSize;
                // RectangleF is a struct passed by value, so this shift moves only this one dash
                // and leaves the stored position unchanged.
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
    /// Removes the separators, then pairs plate characters (t) with position slots (p) segment by
    /// segment. For example, "ABC-123" becomes "ABC123", which is drawn into slots 0 to 5.
    /// </summary>
    protected void RenderPlate(Graphics gx, String plate)
    {
        // dirty fix (some of plate nums with dash delimeter inside lt stencil)
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");
        var t = 0;
        var p = 0;

        foreach (var segment in Segments)
        {
            //для тире
            if (segment.Type == '-')
            {
                // Dash segments draw a dash into their slot without using up a plate character.
                for (var i = 0; i < segment.Length; i++)
                {
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions[p]);
                    p++;
                }
                continue;
            }

            for (var i = 0; i < segment.Length; i++)
            {
                // A short plate leaves its remaining slots blank, and any characters beyond the
                // segments' total length are ignored.
                if (t < plate.Length)
                {
                    // Skips drawing when there is no slot left, for example when PlateType 0
                    // produced an empty position array.
                    if (_charPositions.Length >= p + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[t], _charPositions[p]);
                        t++;
                        p++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// With a border brush, the border, inner panel and holograms depend on PlateType, and the left
    /// strip depends on IsEuFlagPresent. Without a border brush, only a plain rounded fill in the
    /// background brush is drawn.
    /// </summary>
    private void RenderBackground(Graphics gx)
    {
        if (BorderBrush != null)
        {
            Bitmap flag, hologram1, hologram2;

            if (PlateType == 1)
            {
                hologram1 = LtStencilResources.SvgLtHologram1.Value;
                hologram2 = LtStencilResources.SvgLtHologram2.Value;

                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);

                // SetResolution sets the DPI that DrawImage(image, x, y) uses to size the bitmap,
                // so changing 350 changes the drawn size. The bitmap is the shared Lazy instance,
                // so this setting is applied to it on every draw.
                hologram1.SetResolution(350f, 350f);
                gx.DrawImage(hologram1, 76.2f, 6.2f);
                hologram2.SetResolution(350f, 350f);
                gx.DrawImage(hologram2, 76.2f, 18.2f);
            }
            else if (PlateType == 3 || PlateType == 4 || PlateType == 5)
            {
                hologram1 = LtStencilResources.SvgLtHologram1.Value;
                hologram2 = LtStencilResources.SvgLtHologram2.Value;

                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);

                hologram1.SetResolution(350f, 350f);
                gx.DrawImage(hologram1, 19.2f, 6.2f);
                hologram2.SetResolution(350f, 350f);
                gx.DrawImage(hologram2, 19.2f, 18.2f);
            }

            // With the flag, the strip is dark blue with the star ring. Without it, the strip is
            // light blue with the abbreviation outline plus the flag bitmap near its top.
            if (IsEuFlagPresent)
            {
                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                gx.FillPath(Brushes.White, FlagForegroundPath);
            }
            else
            {
                flag = LtStencilResources.SvgLtFlag.Value;
                gx.FillPath(AbbreviationBackgroundBrush, FlagRects[0]);
                gx.FillPath(Brushes.White, AbbreviationForegroundPath);
                flag.SetResolution(700f, 450f);
                gx.DrawImage(flag, 2.7f, 4.7f);
            }
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush);
        }
    }
    #endregion


    /// <summary>
    /// Filled once in the constructor, with one rectangle per segment character in segment order;
    /// RenderPlate indexes it by slot number.
    /// </summary>
    private readonly RectangleF[] _charPositions;
}
