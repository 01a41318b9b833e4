/*
 * Draws a single-line Md plate from a list of segments and checks plate strings against that list.
 * The constructor copies the parameters and uses Segments to build a sample pattern string and the
 * rectangles for segment positions. Building those rectangles also sets PlateType, which later
 * picks the emblem layout. Draw installs the scaling matrix and paints the border, the inner
 * background and the left-hand emblems. It then walks Segments in the same order as before,
 * placing each plate character in its precomputed rectangle. Validate walks the segments the same
 * way but uses no drawing state.
 */
using Dalledor;
using Dalledor.Framework;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace Recar2.Controls.Stencils;

internal class MdStencilImpl : BaseMdStencil
{
    public Brush? BackgroundBrush { get; set; }
    public Brush? ForegroundBrush { get; set; }
    public Brush? BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    public SizeF LetterSize { get; set; }
    public MdFlagType FlagType { get; set; }
    public int PlateType { get; set; }

    public override string SamplePlate { get; }
    public IReadOnlyList<PlateSegment> Segments { get; set; }
    /// <summary>
    /// Solid fill for the 16-wide strip at the left of the inner part, shared by every instance.
    /// </summary>
    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(3, 53, 154));

    /// <summary>
    /// Built once and shared by every instance. RenderBackground fills it after the strip or emblem
    /// image, and in some branches fills it twice with different brushes.
    /// </summary>
    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    /// <summary>
    /// One rounded rectangle starting at the border inset (1.2, 1.2). It is 16 wide and as tall as
    /// the inner part (29.6), so its left edge lines up with the inner part's left edge.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects = new[]
    {
        GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 16f, 29.6f), 1.5f, true, false, true, false)
    };

    /// <summary>
    /// Builds three closed figures inside the left strip, all between y 20 and 27.35: a polygon,
    /// then two arc-and-line outlines, the second lying inside the first. Each CloseFigure ends a
    /// figure, so the next AddArc or AddLines starts a new figure instead of joining to the
    /// previous point.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
        var path1 = new GraphicsPath();
        path1.AddLines(new PointF[]
        {
            new PointF(4.1499996f, 27.35f),
            new PointF(3.1f, 27.35f),
            new PointF(3.1f, 20f),
            new PointF(4.1499996f, 20f),
            new PointF(5.55f, 24.025f),
            new PointF(6.95f, 20f),
            new PointF(8f, 20f),
            new PointF(8f, 27.35f),
            new PointF(6.95f, 27.35f),
            new PointF(6.95f, 22.8f),
            new PointF(5.8999996f, 25.953499f),
            new PointF(5.2f, 25.953499f),
            new PointF(4.1499996f, 22.8f)
        });
        path1.CloseFigure();
        path1.AddArc(9.1f, 20f, 4.2f, 7.35f, 90f, -180f);
        path1.AddLines(new PointF[]
        {
            new PointF(10.675f, 20f),
            new PointF(9.1f, 20f),
            new PointF(9.1f, 27.35f),
            new PointF(10.675f, 27.35f)
        });
        path1.CloseFigure();
        // Under the path's default alternate fill mode, this smaller figure nested in the previous
        // one is left unfilled where they overlap.
        path1.AddArc(10.150001f, 21.05f, 2.1f, 5.25f, 90f, -180f);
        path1.AddLines(new PointF[]
        {
            new PointF(9.625f, 21.05f),
            new PointF(10.150001f, 21.05f),
            new PointF(10.150001f, 26.3f),
            new PointF(9.625f, 26.3f)
        });
        path1.CloseFigure();
        return path1;
    }

    /// <summary>
    /// A background that is the stock Brushes.White instance (the MdStencilParameters default) is
    /// replaced with a light diagonal gradient over the 152×32 area. The test is by reference, so
    /// any other white brush is used as given.
    /// </summary>
    public MdStencilImpl(MdStencilParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));
        if (parameters.BackgroundBrush == Brushes.White)
        {
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.ForwardDiagonal);
        }
        else
        {
            BackgroundBrush = parameters.BackgroundBrush;
        }
        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        LetterSize = parameters.LetterSize;
        Segments = parameters.Segments;
        // This must run after Segments is assigned, because GetCharPositions reads it. As a side
        // effect it also sets PlateType, which RenderBackground uses to choose the emblem layout.
        _charPositions = GetCharPositions();
        FlagType = parameters.FlagType;
        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// Rectangles for segment positions in segment order, built once in the constructor.
    /// RenderPlate walks Segments the same way and indexes into this array with a running counter.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    /// <summary>
    /// A '#' in the plate matches any segment type, so it acts as a wildcard. A segment type other
    /// than '-', '9' or 'X' accepts only '#'.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol)
    {
        if (plateSymbol == '#')
        {
            return true;
        }
        return type switch
        {
            '-' => plateSymbol == '-',
            '9' => char.IsNumber(plateSymbol),
            'X' => char.IsLetter(plateSymbol),
            _ => false,
        };
    }

    /// <summary>
    /// Only 4- to 8-character input is accepted. Below 8, dash segments are skipped, so the input is
    /// the plate without separators; with 8, every position including dashes must match.
    /// </summary>
    public override bool Validate(string plate)
    {
        // A null plate or null Segments returns false. Example with segments 2×'X', 2×'X', 3×'9':
        // "ABCD123" takes the 4–7 branch and passes. "ABCD1234" takes the 8 branch, ends with j =
        // 7 after all segments and fails the final length check.
        if (Segments != null && plate != null)
        {
            switch (plate.Length)
            {
                case 4:
                case 5:
                case 6:
                case 7:
                    {
                        int j = 0;
                        foreach (PlateSegment seg in Segments)
                        {
                            if (seg.Type != '-')
                            {
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    if (j >= plate.Length)
                                    {
                                        return false;
                                    }
                                    if (!MatchPosition(seg.Type, plate[j]))
                                    {
                                        return false;
                                    }
                                    j++;
                                }
                            }
                        }
                        if (j != plate.Length)
                        {
                            return false;
                        }
                        break;
                    }
                case 8:
                    {
                        int j = 0;
                        foreach (PlateSegment seg in Segments)
                        {
                            for (int i = 0; i < seg.Length; i++)
                            {
                                if (j >= plate.Length)
                                {
                                    return false;
                                }
                                if (!MatchPosition(seg.Type, plate[j]))
                                {
                                    return false;
                                }
                                j++;
                            }
                        }
                        if (j != plate.Length)
                        {
                            return false;
                        }
                        break;
                    }
                default:
                    return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Repeats each segment's type character Length times: segments 3×'X', 3×'9' give "XXX999".
    /// Null Segments gives an empty string.
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments != null)
        {
            StringBuilder sb = new StringBuilder();
            foreach (PlateSegment seg in Segments)
            {
                for (int i = 0; i < seg.Length; i++)
                {
                    sb.Append(seg.Type);
                }
            }
            return sb.ToString();
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Works in two passes. The first matches the whole segment list against fixed shapes and sets
    /// PlateType to 1–7. The second gives each position an x of a per-segment offset (a multiple of
    /// g) plus 15 × a running index. charIdx is never reset, so the per-segment offset adds a gap
    /// between groups on top of the regular spacing.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            int charIdx = 0;
            List<RectangleF> poss = new List<RectangleF>();
            float g = 20f;
            int lines = 0;
            int xsize = Segments.Count;
            // A list that matches none of the shapes, or has a different segment count, leaves
            // PlateType unchanged (0 on a new instance). The second pass then adds no rectangles,
            // and RenderPlate's length check skips every non-dash glyph.
            switch (xsize)
            {
                case 2:
                    if ((Segments[0] == new PlateSegment(3, 'X')) && (Segments[1] == new PlateSegment(3, '9')))
                    {
                        PlateType = 5;
                    }
                    else if ((Segments[0] == new PlateSegment(3, 'X')) && (Segments[1] == new PlateSegment(2, '9')))
                    {
                        PlateType = 6;
                    }
                    else if ((Segments[0] == new PlateSegment(3, 'X')) && (Segments[1] == new PlateSegment(1, '9')))
                    {
                        PlateType = 7;
                    }
                    break;
                case 3:
                    if ((Segments[0] == new PlateSegment(2, 'X')) && (Segments[1] == new PlateSegment(2, 'X')) && (Segments[2] == new PlateSegment(3, '9')))
                    {
                        PlateType = 1;
                    }
                    else if ((Segments[0] == new PlateSegment(1, 'X')) && (Segments[1] == new PlateSegment(3, '9')) && (Segments[2] == new PlateSegment(2, 'X')))
                    {
                        PlateType = 2;
                    }
                    else if ((Segments[0] == new PlateSegment(1, 'X')) && (Segments[1] == new PlateSegment(2, 'X')) && (Segments[2] == new PlateSegment(3, '9')))
                    {
                        PlateType = 3;
                    }
                    else if ((Segments[0] == new PlateSegment(1, 'X')) && (Segments[1] == new PlateSegment(2, 'X')) && (Segments[2] == new PlateSegment(2, '9')))
                    {
                        PlateType = 4;
                    }
                    break;

            };


            foreach (PlateSegment seg in Segments)
            {
                // lines counts the segments already processed, so it selects the offset for the
                // current segment. Segments past the handled indices add no rectangle.
                xsize = PlateType;
                switch (xsize)
                {
                    // Example for 2×'X', 2×'X', 3×'9': x = 20 and 35, then 26 + 15 × 2 = 56 and
                    // 71, then 40 + 15 × 4 = 100, 115 and 130.
                    case 1:
                        switch (lines)
                        {
                            case 0:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g + 15f * charIdx, MainTextTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 1.3f + 15f * charIdx, MainTextTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 2f + 15f * charIdx,
                                        MainTextTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                        }
                        break;
                    case 2:
                    case 3:
                        switch (lines)
                        {
                            case 0:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g + 15f * charIdx, MainTextTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 1.8f + 15f * charIdx,
                                    MainTextTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 2.7f + 15f * charIdx,
                                        MainTextTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                        }
                        break;
                    case 4:
                        switch (lines)
                        {
                            case 0:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g + 15f * charIdx, MainTextTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    // Only this layout steps the middle group by 17 instead of 15.
                                    // For 1×'X', 2×'X', 2×'9' the x values are 20, then 57 and 74,
                                    // then 70 + 15 × 3 = 115 and 130.
                                    poss.Add(new RectangleF(new PointF(g * 2f + 17f * charIdx,
                                        MainTextTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 3.5f + 15f * charIdx,
                                        MainTextTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                        }
                        break;
                    // Two-segment layouts use only two offsets. For 3×'X', 3×'9' the x values are
                    // 20, 35, 50, then 54 + 45 = 99, 114 and 129.
                    case 5:
                    case 6:
                    case 7:
                        switch (lines)
                        {
                            case 0:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g + 15f * charIdx, MainTextTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < seg.Length; i++)
                                {
                                    poss.Add(new RectangleF(new PointF(g * 2.7f + 15f * charIdx, MainTextTopAlign), SymbolSize));
                                    charIdx++;
                                }
                                break;
                        }
                        break;
                }
                lines++;
            }
            return poss.ToArray();
        }
        else
        {
            return Preallocated<RectangleF>.EmptyArray;
        }
    }

    /// <summary>
    /// Fills the whole 152×32 area using the outer radius. With a border brush, the inner part
    /// painted over it leaves a 1.2-wide rim.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize,
            BorderSize,
            MainPartWidth,
            MainPartHeight), InnerRoundingRadius);
    }

    /// <summary>
    /// Draws nothing for a character that GlyphFont returns no path for. A dash is sized by
    /// DashSize and moved 3 to the right. Digits use SymbolSize, and any other character uses the
    /// LetterSize taken from the parameters.
    /// </summary>
    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        GraphicsPath? p = GlyphFont.GetGlyph(c);
        if (p != null)
        {
            SizeF size;
            if ('-' == c)
            {
                size = DashSize;
                pos.X += 3f;
            }
            else
            {
                size = char.IsNumber(c) ? SymbolSize : LetterSize;
            }
            FillGlyph(g, b, p, size, pos);
        }
    }

    /// <summary>
    /// Pairs input characters with rectangles in segment order, the same order in which
    /// GetCharPositions produced them.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate)
    {
        // Separators are removed so the input feeds only non-dash segments, while dash segments
        // draw their own '-' glyph whatever the input holds. Example: "AB-CD-123" becomes
        // "ABCD123".
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");
        int curIdx = 0;
        int posIdx = 0;
        foreach (PlateSegment seg in Segments)
        {
            if (seg.Type == '-')
            {
                for (int i = 0; i < seg.Length; i++)
                {
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions[posIdx++]);
                }
            }
            else
            {
                for (int i = 0; i < seg.Length; i++)
                {
                    // If the plate is short, the remaining positions stay empty, and characters
                    // beyond the last position are ignored. The test also stops at the end of
                    // _charPositions.
                    if (curIdx < plate.Length && _charPositions.Length >= posIdx + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[curIdx++], _charPositions[posIdx++]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Without a border brush the plate is a single background fill, with no strip, emblem or
    /// hologram. With a border brush, the border colour shows as a rim around the inner part.
    /// </summary>
    private void RenderBackground(Graphics gx)
    {
        if (BorderBrush != null)
        {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush);
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush);
            return;
        }
        // FlagType chooses between the coat of arms and the flag image with its two hologram
        // images.
        if (FlagType == MdFlagType.IsMdCoatOfArms)
        {
            var img = MdStencilResources.SvgMdCoatOfArms.Value;
            // For PlateType 1 and 4 the coat of arms is drawn without the blue strip. A 1-wide
            // black bar at x 15 separates it from the plate text.
            if(PlateType == 1 || PlateType == 4)
            {
                // The resolution is set on the shared bitmap just before drawing because the
                // DrawImage point overload sizes the image from it; a higher resolution draws the
                // bitmap smaller.
                img.SetResolution(1200f, 1200f);
                gx.DrawImage(img, 2.2f, 3.2f);
                gx.FillPath(ForegroundBrush!, FlagForegroundPath);
                gx.FillRectangle(Brushes.Black, 15f, 4f, 1f, 24f);
            }
            else
            {
                // The strip and a foreground fill of the path are drawn first and the image on
                // top. The final white fill repaints the same path, so that path ends up above the
                // image.
                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                gx.FillPath(ForegroundBrush!, FlagForegroundPath);
                img.SetResolution(1200f, 1200f);
                gx.DrawImage(img, 2.7f, 3.2f);
                gx.FillPath(Brushes.White, FlagForegroundPath);
            }
        }
        else
        {
            gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
            gx.FillPath(ForegroundBrush!, FlagForegroundPath);
            var img = MdStencilResources.SvgMdFlag.Value;
            // The unequal horizontal and vertical resolutions shrink the flag image by different
            // amounts along each axis.
            img.SetResolution(1120f, 1000f);
            gx.DrawImage(img, 2.2f, 4.2f);
            var IL1 = MdStencilResources.SvgMdHologram1.Value;
            IL1.SetResolution(1000f, 1000f);
            // The two hologram images sit near the middle of the plate, one above the other, at y
            // 4.2 and 14.2.
            gx.DrawImage(IL1, 76.2f, 4.2f);
            var IL2 = MdStencilResources.SvgMdHologram2.Value;
            IL2.SetResolution(1000f, 1000f);
            gx.DrawImage(IL2, 72.899994f, 14.2f);
            gx.FillPath(Brushes.White, FlagForegroundPath);
        }
    }

    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {
        // FixPaintRect adjusts the target first, and SetScale then maps the 152×32 drawing space
        // onto it. Assigning gx.Transform replaces any transform the caller had set, for the
        // duration of the drawing.
        FixPaintRect(ref targetRect);
        Matrix? oldMatrix = gx.Transform;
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
            // Restored in finally so that an exception during rendering does not leave the
            // caller's Graphics scaled and shifted.
            gx.Transform = oldMatrix;
        }
    }
}
