/*
 * Draws plate stencils with GDI+ in a fixed plate coordinate space and checks plate text against a
 * segment pattern. The constructor copies brushes and flags from TjStencilParameters. It then
 * derives a PlateType code, the glyph rectangles for the segment characters, and a sample string,
 * all from the segment list. Draw scales the Graphics to the target rectangle and paints layered
 * backgrounds, overlays and a flag image through RenderBackground. RenderPlate then places glyphs
 * into the precomputed rectangles, and Draw restores the transform afterwards. Static GraphicsPath
 * outlines are built once and shared by all instances, while Validate uses only Segments.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;
#pragma warning disable CA1416

/// <summary>
/// PlateType and the glyph rectangles are set only during construction, so changing the brushes or
/// IsRegionLine through their public setters later does not recompute either of them.
/// </summary>
internal class BaseTjStencilImpl : BaseTjStencil
{
    /// <summary>
    /// Built once at type initialization and shared by every instance. These outlines are filled
    /// directly in plate coordinates, so they line up with the rest only after Draw has applied the
    /// scale transform.
    /// </summary>
    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();
    private static readonly GraphicsPath RussianAbbreviationForegroundPath = GetRussianAbbreviationForeground();
    private static readonly GraphicsPath TransitForegroundPath = GetTransitForeground();
    /// <summary>
    /// Holds one rectangle per glyph slot, in the same order that RenderPlate walks the segments.
    /// RenderPlate indexes it with a running counter across all segments, never per segment.
    /// </summary>
    private readonly RectangleF[] _charPositions;
    /// <summary>
    /// Single-element array holding a rounded rectangle that spans x 1.2 to 47.2 and y 1.2 to 30.8.
    /// RenderBackground fills element 0 in yellow beneath the transit lettering.
    /// </summary>
    private static readonly GraphicsPath[] YellowRects = new[] { GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 46f, 29.6f), 1.5f, true, false, true, false) };
    /// <summary>
    /// Narrow strip from x 46 to 48 that overlaps the last 1.2 units of the yellow area. It is
    /// filled black after the yellow, so it covers that overlap.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects = new[] { GetRoundedRectangle(new RectangleF(46f, 1.2f, 2.0f, 29.6f), 1.5f, false, false, false, false) };

    /// <summary>
    /// Builds two closed figures in one path: a polyline outline, and a second figure that mixes
    /// arcs with straight segments. CloseFigure between them keeps each as its own subpath, so the
    /// fill draws both without a joining line.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
        GraphicsPath path = new GraphicsPath();
        path.AddLines(new PointF[]
        {
                new PointF(3.8f, 17f),
                new PointF(10.400001f, 17f),
                new PointF(10.400001f, 18.5f),
                new PointF(7.7f, 18.5f),
                new PointF(7.7f, 27.2f),
                new PointF(6.5f, 27.2f),
                new PointF(6.5f, 18.5f),
                new PointF(3.8f, 18.5f),
                new PointF(3.8f, 17f)
        });
        path.CloseFigure();
        // A negative sweep runs counterclockwise, here from 100° back to 0°. It ends at the
        // ellipse's right midpoint (11.1 + 3.6, 21.8 + 2.4) = (14.7, 24.2), straight below the
        // next point (14.7, 17), so the joining segment is vertical.
        path.AddArc(11.1f, 21.8f, 3.6000001f, 4.8f, 100f, -100f);
        path.AddLines(new PointF[]
        {
                new PointF(14.700001f, 17f),
                new PointF(15.900001f, 17f),
                new PointF(15.900001f, 23.6f)
        });
        // Starts at 0°, the right midpoint (15.9, 23.9), just below the previous point (15.9,
        // 23.6), and sweeps 90° clockwise to the bottom (12.6, 27.8). CloseFigure then draws the
        // line back to the first arc's start.
        path.AddArc(9.3f, 20f, 6.6000004f, 7.8f, 0f, 90f);
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// Collects several separate outlines into a single path: two in a top row (y 6 to 13.65) and
    /// the rest in a lower row (y 20 to 27.65), each closed before the next starts. A figure nested
    /// inside an earlier one becomes a hole under the path's default Alternate fill mode.
    /// </summary>
    private static GraphicsPath GetTransitForeground()
    {
        GraphicsPath path = new GraphicsPath();
        path.AddLines(new PointF[]
        {
            new PointF(34f, 6f),
            new PointF(38.95f, 6f),
            new PointF(38.95f, 7.125f),
            new PointF(36.925f, 7.125f),
            new PointF(36.925f, 13.65f),
            new PointF(36.025f, 13.65f),
            new PointF(36.025f, 7.125f),
            new PointF(34f, 7.125f),
            new PointF(34f, 6f),
        });
        path.CloseFigure();
        // Counterclockwise from 100° to 0°, ending at the right midpoint (42.05, 11.4). AddLines
        // then joins straight up to (42.05, 6).
        path.AddArc(39.35f, 9.6f, 2.6999998f, 3.6f, 100f, -100f);
        path.AddLines(new PointF[]
        {
            new PointF(42.05f, 6),
            new PointF(42.95f, 6),
            new PointF(42.95f, 10.95f),
        });
        path.AddArc(38f, 8.25f, 4.95f, 5.85f, 0f, 90f);
        path.CloseFigure();

        path.AddLines(new PointF[]
        {
            new PointF(3.8f, 20f),
            new PointF(8.75f, 20f),
            new PointF(8.75f, 21.35f),
            new PointF(6.95f, 21.35f),
            new PointF(6.95f, 27.65f),
            new PointF(5.6f, 27.65f),
            new PointF(5.6f, 21.35f),
            new PointF(3.8f, 21.35f),
            new PointF(3.8f, 20f),
        });
        path.CloseFigure();
        // Runs from the bottom of the 4.5-unit circle (12.7, 24.5) counterclockwise through its
        // right side to the top (12.7, 20). The following lines go along the left edge, and
        // CloseFigure returns to the arc's start.
        path.AddArc(10.45f, 20f, 4.5f, 4.5f, 90f, -180f);
        path.AddLines(new PointF[]
        {
            new PointF(10f, 20f),
            new PointF(10f, 27.65f),
            new PointF(11.35f, 27.65f),
            new PointF(11.35f, 24.5f),
            new PointF(12.025001f, 24.5f),
            new PointF(13.6f, 27.65f),
            new PointF(14.95f, 27.65f),
            new PointF(13.375f, 24.5f),
        });
        path.CloseFigure();
        // Smaller arc from bottom (12.7, 23.15) to top (12.7, 21.35), closed against the vertical
        // at x 11.35. The enclosed region lies inside the previous figure, so Alternate fill
        // leaves it empty.
        path.AddArc(11.799999f, 21.35f, 1.8000002f, 1.8000002f, 90f, -180f);
        path.AddLines(new PointF[]
        {
            new PointF(11.35f, 21.35f),
            new PointF(11.35f, 23.15f)
        });
        path.CloseFigure();

        path.AddLines(new PointF[]
        {
                new PointF(17.35f, 27.65f),
                new PointF(16f, 27.65f),
                new PointF(18.25f, 20f),
                new PointF(19.6f, 20f),
                new PointF(21.85f, 27.65f),
                new PointF(20.657501f, 27.65f),
                new PointF(20.275f, 26.3f),
                new PointF(17.575f, 26.3f),
                new PointF(17.1925f, 27.65f)
        });
        path.CloseFigure();
        // Lies entirely inside the preceding outline (x 16 to 21.85), so the fill leaves it as a
        // hole.
        path.AddLines(new PointF[]
        {
                new PointF(18.025f, 24.95f),
                new PointF(18.7f, 22.475f),
                new PointF(19.15f, 22.475f),
                new PointF(19.825f, 24.95f)
        });
        path.CloseFigure();

        path.AddLines(new PointF[]
        {
                new PointF(23f, 20f),
                new PointF(24.35f, 20f),
                new PointF(27.05f, 24.95f),
                new PointF(27.05f, 20f),
                new PointF(28.4f, 20f),
                new PointF(28.4f, 27.65f),
                new PointF(27.05f, 27.65f),
                new PointF(24.35f, 22.7f),
                new PointF(24.35f, 27.65f),
                new PointF(23f, 27.65f)
        });
        path.CloseFigure();

        path.AddLines(new PointF[]
        {
                new PointF(30f, 20f),
                new PointF(34.95f, 20f),
                new PointF(34.95f, 21.35f),
                new PointF(31.35f, 26.3f),
                new PointF(34.95f, 26.3f),
                new PointF(34.95f, 27.65f),
                new PointF(30f, 27.65f),
                new PointF(30f, 26.3f),
                new PointF(33.6f, 21.35f),
                new PointF(30f, 21.35f)
        });
        path.CloseFigure();

        // Plain rectangle from x 36 to 37.35 and y 20 to 27.65.
        path.AddLines(new PointF[]
        {
                new PointF(36f, 20f),
                new PointF(37.35f, 20f),
                new PointF(37.35f, 27.65f),
                new PointF(36f, 27.65f)
        });
        path.CloseFigure();

        path.AddLines(new PointF[]
        {
            new PointF(39f, 20f),
            new PointF(43.95f, 20f),
            new PointF(43.95f, 21.35f),
            new PointF(42.15f, 21.35f),
            new PointF(42.15f, 27.65f),
            new PointF(40.8f, 27.65f),
            new PointF(40.8f, 21.35f),
            new PointF(39f, 21.35f),
            new PointF(39f, 20f)
        });
        path.CloseFigure();

        return path;
    }

    /// <summary>
    /// Two closed figures at x 126 to 136.4, near the right end of the plate. RenderBackground
    /// fills them over the region part only when IsRegionLine is set, in white for PlateType 13 and
    /// black otherwise.
    /// </summary>
    private static GraphicsPath GetRussianAbbreviationForeground()
    {
        GraphicsPath path = new GraphicsPath();
        // Arc from the circle's bottom (128.8, 25) counterclockwise to its top (128.8, 21). The
        // lines then run left to x 126, down to 27.8 and back up to 25, and CloseFigure joins them
        // to the arc start.
        path.AddArc(126.8f, 21, 4, 4, 90, -180f);
        path.AddLines(new PointF[]
        {
            new PointF(126f, 21),
            new PointF(126f, 27.8f),
            new PointF(127.2f, 27.8f),
            new PointF(127.2f, 25),
        });

        path.CloseFigure();
        // Inner arc between y 22.2 and 23.8, closed against x 127.2. It lies inside the first
        // figure, so Alternate fill leaves it open.
        path.AddArc(128f, 22.2f, 1.6f, 1.6f, 90f, -180f);
        path.AddLines(new PointF[]
        {
            new PointF(127.2f, 22.2f),
            new PointF(127.2f, 23.8f)
        });
        path.CloseFigure();

        path.AddLines(new PointF[]
{
                new PointF(132, 21),
                new PointF(136.4f, 21),
                new PointF(136.4f, 22.2f),
                new PointF(134.8f, 22.2f),
                new PointF(134.8f, 27.8f),
                new PointF(133.6f, 27.8f),
                new PointF(133.6f, 22.2f),
                new PointF(132, 22.2f),
                new PointF(132, 21)
});
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// GetCharPositions compares this by reference with the TjStencilParameters background brushes
    /// to pick PlateType. The gradient the constructor creates in place of Brushes.White is a new
    /// object, so it matches none of them.
    /// </summary>
    public Brush BackgroundBrush { get; set; }

    /// <summary>
    /// Compared by reference with TjStencilParameters.LigthForegroundBrush when choosing between
    /// PlateType 1 and 2. It is also the brush for every glyph and dash.
    /// </summary>
    public Brush ForegroundBrush { get; set; }

    /// <summary>
    /// When null, RenderBackground skips the border, region, transit and flag layers and fills the
    /// whole plate with BackgroundBrush.
    /// </summary>
    public Brush BorderBrush { get; set; }

    /// <summary>
    /// Selects the region-split background and the abbreviation in RenderBackground. For the
    /// three-digit pattern it also separates PlateType 3 (false) from 13 (true).
    /// </summary>
    public bool IsRegionLine { get; set; }

    public Color ForegroundColor { get; set; }

    public bool IsFlag { get; set; }

    public bool IsEuFlagPresent { get; set; }

    public bool IsTransit { get; set; }

    /// <summary>
    /// Set by GetCharPositions and read by RenderBackground. It stays 0 when no pattern matches,
    /// and then no glyph rectangles are produced.
    /// </summary>
    public int PlateType { get; set; }

    /// <summary>
    /// Ordered list of (Length, Type) pieces that drives validation, the sample string, PlateType
    /// and the glyph layout.
    /// </summary>
    protected IReadOnlyList<PlateSegment> Segments { get; }

    /// <summary>
    /// Computed once in the constructor from Segments.
    /// </summary>
    public override string SamplePlate { get; }

    /// <summary>
    /// Assignment order matters here. Segments, ForegroundBrush, BackgroundBrush and IsRegionLine
    /// must be set before GetCharPositions, because it reads them to choose PlateType. IsTransit
    /// and ForegroundColor are not read there and are assigned afterwards.
    /// </summary>
    public BaseTjStencilImpl(TjStencilParameters parameters)
    {
        Dalledor.Verify.Argument.IsNotNull(parameters, nameof(parameters));

        // Reference comparison, so only the Brushes.White object itself is replaced, by a vertical
        // gradient from (251,251,251) to (227,227,227) across DefaultPaintRect. Any other white
        // brush is used as given.
        if (parameters.BackgroundBrush == Brushes.White)
        {
            BackgroundBrush =
                new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227),
                    LinearGradientMode.Vertical);
        }
        else
        {
            BackgroundBrush = parameters.BackgroundBrush;
        }

        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        IsRegionLine = parameters.IsRegionLine;
        IsFlag = parameters.IsFlag;
        Segments = parameters.Segments;
        _charPositions = GetCharPositions();
        IsTransit = parameters.IsTransit;
        SamplePlate = GetSamplePlate();
        ForegroundColor = parameters.ForegroundColor;
    }

    /// <summary>
    /// Checks one text character against a segment type. A '#' in the text matches any type. Type
    /// '9' accepts whatever char.IsNumber reports, which is wider than ASCII 0-9, 'X' accepts any
    /// char.IsLetter, '-' accepts only a dash, and any other type rejects everything. For example,
    /// type '9' with '7' gives true and with 'A' gives false.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol)
    {
        if (plateSymbol == '#')
        {
            return true;
        }

        switch (type)
        {
            case '-':
                return plateSymbol == '-';

            case '9':
                return char.IsNumber(plateSymbol);

            case 'X':
                return char.IsLetter(plateSymbol);

            default:
                return false;
        }
    }

    /// <summary>
    /// A null plate or null Segments gives false. At any length but 8 the '-' segments are skipped,
    /// so the text is compared without separators. At length 8 every segment, dashes included,
    /// consumes characters. The text must be exactly as long as the segments need.
    /// </summary>
    public override bool Validate(string? plate)
    {
        // Worked example with segments (4,'9'),(2,'X'),(2,'9'). "1234AB56" has length 8, takes the
        // case 8 branch, consumes 4+2+2 characters and returns true. "1234AB5" has length 7, takes
        // the default branch, runs out after the first trailing digit and returns false.
        if (Segments != null && plate != null)
        {
            switch (plate.Length)
            {
                default:
                    {
                        var plateIndex = 0;
                        foreach (var plateSegment in Segments)
                        {
                            if (plateSegment.Type != '-')
                            {
                                for (var k = 0; k < plateSegment.Length; k++)
                                {
                                    // Guards the index, so a text that is too short returns false
                                    // instead of throwing.
                                    if (plateIndex >= plate.Length)
                                    {
                                        return false;
                                    }

                                    if (!MatchPosition(plateSegment.Type, plate[plateIndex]))
                                    {
                                        return false;
                                    }

                                    plateIndex++;
                                }
                            }
                        }

                        // A text longer than the segments need leaves characters unread and fails
                        // here.
                        return plateIndex == plate.Length;
                    }
                case 8:
                    {
                        var plateIndex = 0;
                        foreach (var plateSegment in Segments)
                        {
                            // Unlike the default branch, dash segments are not skipped here, so
                            // the text must carry a '-' or '#' at their positions.
                            for (var k = 0; k < plateSegment.Length; k++)
                            {
                                if (plateIndex >= plate.Length)
                                {
                                    return false;
                                }

                                if (!MatchPosition(plateSegment.Type, plate[plateIndex]))
                                {
                                    return false;
                                }

                                plateIndex++;
                            }
                        }

                        return plateIndex == plate.Length;
                    }
            }
        }

        return false;
    }

    /// <summary>
    /// Repeats each segment's type character Length times, dash segments included. For example,
    /// (4,'9'),(2,'X'),(2,'9') yields "9999XX99". Null Segments gives an empty string.
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments != null)
        {
            StringBuilder result = new StringBuilder();
            foreach (var plateSegment in Segments)
            {
                for (int i = 0; i < plateSegment.Length; i++)
                {
                    result.Append(plateSegment.Type);
                }
            }

            return result.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Works in two passes. A switch first maps the segment pattern, plus brush and region-line
    /// checks, to a PlateType code. A walk over the segments then adds one rectangle per character,
    /// for the segment indices that code handles. Each slot's x is 23 times a per-segment factor
    /// plus a step times symbolIndex, which counts across all segments and is never reset.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            int symbolIndex = 0;
            List<RectangleF> positions = new List<RectangleF>();
            int pos = 23;
            var segmentsIndex = 0;
            // Case guards are tried top to bottom and the first match wins. For example,
            // (4,'9'),(1,'X'),(2,'9') with PurpleBackgroundBrush becomes 4, and with any other
            // background it falls through to 11. Without any match PlateType keeps 0.
            switch (Segments.Count)
            {
                // Brushes are compared by reference, so only the exact static instances on
                // TjStencilParameters select these types.
                case 3
                    when Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(2, 'X') &&
                         Segments[2] == new PlateSegment(2, '9') && ForegroundBrush != TjStencilParameters.LigthForegroundBrush:
                    // новый ТС
                    PlateType = 1;
                    break;
                case 3
                    when Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(2, 'X') &&
                         Segments[2] == new PlateSegment(2, '9') && ForegroundBrush == TjStencilParameters.LigthForegroundBrush:
                    // дипломатический
                    PlateType = 2;
                    break;
                // The same three-digit pattern maps to 3 without a region line. It maps to 13
                // further down only with a region line and BlackBackgroundBrush.
                case 3
                    when Segments[0] == new PlateSegment(3, '9') && Segments[1] == new PlateSegment(2, 'X') &&
                         Segments[2] == new PlateSegment(2, '9') && !IsRegionLine:
                    // военный
                    PlateType = 3;
                    break;
                case 3
                    when Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(1, 'X') &&
                         Segments[2] == new PlateSegment(2, '9') && BackgroundBrush == TjStencilParameters.PurpleBackgroundBrush:
                    // такси
                    PlateType = 4;
                    break;
                case 3
                    when Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(1, 'X') &&
                         Segments[2] == new PlateSegment(3, '9') && BackgroundBrush == TjStencilParameters.GreenBackgroundBrush:
                    PlateType = 5;
                    break;
                case 3
                    when Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(1, 'X') &&
                         Segments[2] == new PlateSegment(3, '9') && BackgroundBrush == TjStencilParameters.YellowBackgroundBrush:
                    PlateType = 6;
                    break;
                case 3
                    when Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(1, 'X') &&
                         Segments[2] == new PlateSegment(3, '9') && BackgroundBrush == TjStencilParameters.RedBackgroundBrush:
                    // дилерский красный
                    PlateType = 7;
                    break;
                case 3
                    when Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(1, 'X') &&
                         Segments[2] == new PlateSegment(3, '9') && BackgroundBrush == TjStencilParameters.RedBackgroundBrush:
                    // прицеп к авто
                    PlateType = 8;
                    break;
                // There is no brush condition here, so any background with this pattern gives 9.
                case 3
                    when Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(4, '9') &&
                         Segments[2] == new PlateSegment(2, '9'):
                    PlateType = 9;
                    break;
                case 3
                    when Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(4, '9') &&
                         Segments[2] == new PlateSegment(2, '9'):
                    PlateType = 10;
                    break;
                case 3
                    when Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(1, 'X') &&
                         Segments[2] == new PlateSegment(2, '9'):
                    PlateType = 11;
                    break;
                // Only the two Count 4 cases can match four-segment lists.
                case 4
                    when Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(4, '9') &&
                         Segments[2] == new PlateSegment(1, 'X') && Segments[3] == new PlateSegment(2, '9'):
                    // дилерский синий
                    PlateType = 12;
                    break;
                case 3
                    when Segments[0] == new PlateSegment(3, '9') && Segments[1] == new PlateSegment(2, 'X') &&
                         Segments[2] == new PlateSegment(2, '9') && BackgroundBrush == TjStencilParameters.BlackBackgroundBrush &&
                         IsRegionLine:
                    // военный черный
                    PlateType = 13;
                    break;
                case 4
                    when Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(1, 'X') &&
                         Segments[2] == new PlateSegment(4, '9') && Segments[3] == new PlateSegment(1, 'X'):
                    PlateType = 14;
                    break;
            }

            // segmentsIndex selects the formula for each segment. A segment whose index the
            // PlateType case does not list adds nothing, and neither does any segment when
            // PlateType is 0.
            foreach (var plateSegment in Segments)
            {
                switch (PlateType)
                {
                    case 1:
                        // новый ТС               
                        switch (segmentsIndex)
                        {
                            case 0:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    // Type 1 example: the four digits land at x = 23, 38, 53 and
                                    // 68. symbolIndex is then 4, so the two letters of segment 1
                                    // sit at 23 + 16*4 = 87 and 103.
                                    positions.Add(new RectangleF(new PointF(pos + 15 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 1:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos + 16 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 2:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    // Here the 23 is scaled by BorderSize, while the step stays 15
                                    // starting from symbolIndex 6.
                                    positions.Add(new RectangleF(new PointF(pos * BorderSize + 15 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;
                        }

                        break;

                    case 2:
                        // дипломатический
                        switch (segmentsIndex)
                        {
                            case 0:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos + 15 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 1:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    // Type 2 example: the letters use the smaller size and top, at
                                    // 23*1.4 + 16*4 = 96.2 and 112.2. Segment 2 then starts at
                                    // 23*1.9 + 15*6 = 133.7.
                                    positions.Add(new RectangleF(new PointF(pos * 1.4f + 16 * symbolIndex, SmallTextTopAlign),
                                        SmallSymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 2:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 1.9f + 15 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;
                        }

                        break;

                    case 3:
                        // военный
                        switch (segmentsIndex)
                        {
                            case 0:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos + 15 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 1:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 1.4f + 16 * symbolIndex, SmallTextTopAlign),
                                        SmallSymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 2:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 1.9f + 15 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;
                        }

                        break;

                    case 4:
                        // такси
                        switch (segmentsIndex)
                        {
                            case 0:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos + 15 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 1:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 1.4f + 16 * symbolIndex, SmallTextTopAlign),
                                        SmallSymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 2:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 1.9f + 15 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;
                        }

                        break;

                    case 5:
                        switch (segmentsIndex)
                        {
                            case 0:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    // Type 5 example: the three letters of segment 0 sit at 9.2,
                                    // 24.2 and 39.2 (23*0.4 = 9.2). The single letter of segment 1
                                    // follows at 23 + 16*3 = 71, and the digits at 41.4 + 15*4 =
                                    // 101.4, then 116.4 and 131.4.
                                    positions.Add(new RectangleF(new PointF(pos * 0.4f + 15 * symbolIndex, MainTextTopAlign),
                                        SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 1:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos + 16 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 2:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 1.8f + 15 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;
                        }

                        break;

                    case 6:
                        switch (segmentsIndex)
                        {
                            case 0:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 0.4f + 15 * symbolIndex, MainTextTopAlign),
                                        SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 1:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos + 16 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 2:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 1.8f + 15 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;
                        }

                        break;

                    case 7:
                        switch (segmentsIndex)
                        {
                            case 0:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 0.4f + 15 * symbolIndex, MainTextTopAlign),
                                        SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 1:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos + 16 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 2:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 1.8f + 15 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;
                        }

                        break;

                    case 8:
                        switch (segmentsIndex)
                        {
                            case 0:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 0.4f + 15 * symbolIndex, MainTextTopAlign),
                                        SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 1:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos + 16 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 2:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 1.8f + 15 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;
                        }

                        break;

                    case 9:
                        switch (segmentsIndex)
                        {
                            case 0:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 0.4f + 16 * symbolIndex, MainTextTopAlign),
                                        SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 1:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    // InnerRoundingRadius is used as the multiplier of 23 for this
                                    // segment.
                                    positions.Add(new RectangleF(new PointF(pos * InnerRoundingRadius + 15 * symbolIndex, MainTextTopAlign),
                                        SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 2:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    // The trailing two digits use a fixed top of 3,
                                    // SmallSymbolSize and an 11-unit step. For type 9, symbolIndex
                                    // is 5 and 6, giving 66.7 + 55 = 121.7 and 132.7.
                                    positions.Add(new RectangleF(new PointF(pos * 2.9f + 11 * symbolIndex, 3), SmallSymbolSize));
                                    symbolIndex++;
                                }

                                break;
                        }

                        break;

                    case 10:
                        switch (segmentsIndex)
                        {
                            case 0:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 0.3f + 15 * symbolIndex, MainTextTopAlign),
                                        SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 1:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 0.85f + 15 * symbolIndex, MainTextTopAlign),
                                        SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 2:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 2.35f + 11 * symbolIndex, 3), SmallSymbolSize));
                                    symbolIndex++;
                                }

                                break;
                        }

                        break;

                    case 11:
                        switch (segmentsIndex)
                        {
                            case 0:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 0.2f + 16 * symbolIndex, MainTextTopAlign),
                                        SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 1:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * InnerRoundingRadius + 15 * symbolIndex, MainTextTopAlign),
                                        SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 2:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 2.9f + 11 * symbolIndex, 3), SmallSymbolSize));
                                    symbolIndex++;
                                }

                                break;
                        }

                        break;

                    case 12:
                        switch (segmentsIndex)
                        {
                            case 0:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    // Type 12 has four segments. The small first letter sits at
                                    // 6.9, and the four digits start at 11.5 + 15*1 = 26.5. A
                                    // small letter follows at 18.4 + 16*5 = 98.4, then the last
                                    // two digits at 54.05 + 11*6 = 120.05 and 131.05 with top 3.
                                    positions.Add(new RectangleF(new PointF(pos * 0.3f + 16 * symbolIndex, SmallTextTopAlign),
                                        SmallSymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 1:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 0.5f + 15 * symbolIndex, MainTextTopAlign),
                                        SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 2:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 0.8f + 16 * symbolIndex, SmallTextTopAlign),
                                        SmallSymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 3:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 2.35f + 11 * symbolIndex, 3), SmallSymbolSize));
                                    symbolIndex++;
                                }

                                break;
                        }

                        break;

                    case 13:
                        switch (segmentsIndex)
                        {
                            case 0:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 0.3f + 15 * symbolIndex, MainTextTopAlign),
                                        SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 1:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos + 16 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 2:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 2.9f + 11 * symbolIndex, 3), SmallSymbolSize));
                                    symbolIndex++;
                                }

                                break;
                        }

                        break;

                    case 14:
                        switch (segmentsIndex)
                        {
                            case 0:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    // Type 14 starts with two small digits at the top, at 6.9 and
                                    // 17.9. Next comes a full-size letter at 18.4 + 16*2 = 50.4,
                                    // then four digits at 23 + 15*3 = 68 up to 113, and finally a
                                    // small letter at 23 + 16*7 = 135.
                                    positions.Add(new RectangleF(new PointF(pos * 0.3f + 11 * symbolIndex, 3), SmallSymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 1:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos * 0.8f + 16 * symbolIndex, MainTextTopAlign),
                                        SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 2:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos + 15 * symbolIndex, MainTextTopAlign), SymbolSize));
                                    symbolIndex++;
                                }

                                break;

                            case 3:
                                for (int i = 0; i < plateSegment.Length; i++)
                                {
                                    positions.Add(new RectangleF(new PointF(pos + 16 * symbolIndex, SmallTextTopAlign), SmallSymbolSize));
                                    symbolIndex++;
                                }

                                break;
                        }

                        break;
                }

                // Advanced for every segment, including those that added no rectangle, so the
                // segment position always matches the case labels.
                segmentsIndex++;
            }

            return positions.ToArray();
        }

        // Empty result when Segments is null.
        return Preallocated<RectangleF>.EmptyArray;
    }

    /// <summary>
    /// Fills the whole plate rectangle with the outer rounding. It is painted first so that later
    /// layers cover it.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        // Main part inset by BorderSize at the left and top, used when no region line is drawn.
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
            InnerRoundingRadius);
    }

    /// <summary>
    /// Narrower main part, using MainPartWidthRegion, for plates that have a region area.
    /// </summary>
    protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidthRegion, MainPartHeight),
            InnerRoundingRadius);
    }

    protected static void RenderRegionBackground(Graphics gx, Brush b)
    {
        // Region area starting at RegionLeftOffset, with the same height and inner rounding as the
        // main part.
        FillRoundedRectangle(gx, b, new RectangleF(RegionLeftOffset, BorderSize, RegionWidth, MainPartHeight),
            InnerRoundingRadius);
    }

    protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush backgroundBrush)
    {
        // Both inner parts get the same brush.
        RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);
    }

    /// <summary>
    /// Layers the border, the main part and the region in that order. Any plate area the two inner
    /// rectangles leave uncovered keeps the border brush.
    /// </summary>
    protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush mainBackgroundBrush,
        Brush regionBackgroundBrush)
    {
        RenderBorderBackground(gx, borderBrush);
        RenderMainPartWithRegionBackground(gx, mainBackgroundBrush);
        RenderRegionBackground(gx, regionBackgroundBrush);
    }

    /// <summary>
    /// Looks up the outline for c and skips the character when GlyphFont returns null. Dashes get
    /// DashSize and a 3-unit right shift. Anything char.IsNumber accepts gets SymbolSize, and every
    /// other character, including letters and '#', gets LetterSize.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        GraphicsPath? gPath = GlyphFont.GetGlyph(c);
        if (gPath != null)
        {
            SizeF gSize;
            if (c == '-')
            {
                gSize = DashSize;
                // pos is a RectangleF struct passed by value, so this shift does not alter the
                // slot stored in _charPositions.
                pos.X += 3f;
            }
            else if (char.IsNumber(c))
            {
                gSize = SymbolSize;
            }
            else
            {
                gSize = LetterSize;
            }

            FillGlyph(g, b, gPath, gSize, pos);
        }
    }

    /// <summary>
    /// Pairs text characters with slots in segment order. Dash segments draw a '-' from the segment
    /// itself, and other segments take the next text character. Separators are stripped first, so
    /// "1234 AB-56" becomes "1234AB56". Characters past the last slot are never drawn.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate)
    {
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        var symbolIndex = 0;
        var charPositionIndex = 0;
        foreach (var plateSegment in Segments)
        {
            if (plateSegment.Type == '-')
            {
                for (var i = 0; i < plateSegment.Length; i++)
                {
                    // Each dash takes a slot but no text character.
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions[charPositionIndex++]);
                }
            }
            else
            {
                for (var i = 0; i < plateSegment.Length; i++)
                {
                    // Stops drawing once the text or the slot list runs out, so short text leaves
                    // the remaining letter and digit slots blank.
                    if (symbolIndex < plate.Length && _charPositions!.Length >= charPositionIndex + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[symbolIndex++], _charPositions[charPositionIndex++]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Paints back to front: border, inner parts, abbreviation, transit overlay, then flag. Each
    /// later layer covers the earlier ones where they overlap.
    /// </summary>
    private void RenderBackground(Graphics gx)
    {
        if (BorderBrush != null)
        {
            RenderBorderBackground(gx, BorderBrush);

            if (IsRegionLine)
            {
                // PlateType 13 is the only case that draws the abbreviation in white. All other
                // region-line plates use black.
                if (PlateType == 13)
                {
                    RenderBorderWithRegionSeparator(gx, BorderBrush, BackgroundBrush);
                    gx.FillPath(Brushes.White, RussianAbbreviationForegroundPath);
                }
                else
                {
                    RenderBorderWithRegionSeparator(gx, BorderBrush, BackgroundBrush);
                    gx.FillPath(Brushes.Black, RussianAbbreviationForegroundPath);
                }
            }
            else
            {
                RenderMainPartBackground(gx, BackgroundBrush);
            }

            // The yellow block, the black strip and the transit lettering are drawn in that order,
            // so the lettering stays on top.
            if (IsTransit)
            {
                gx.FillPath(Brushes.Yellow, YellowRects[0]);
                gx.FillPath(Brushes.Black, FlagRects[0]);
                gx.FillPath(Brushes.Black, TransitForegroundPath);
            }

            if (IsFlag)
            {
                var image = TjStencilResources.SvgTjFlag.Value;

                // SetResolution changes the image's DPI, which sets the size DrawImage(image, x,
                // y) draws it at. Different horizontal and vertical values scale the two axes
                // differently. PlateType 4 uses the same size and position as the default branch
                // but fills the flag outline in white.
                if (PlateType == 4)
                {
                    image.SetResolution(900, 700);
                    gx.DrawImage(image, 3.2f, 3.2f);
                    gx.FillPath(Brushes.White, FlagForegroundPath);
                }
                else if (PlateType == 14)
                {
                    // PlateType 14 places the image at x 133.2 with a higher resolution, so it is
                    // drawn smaller, and it adds no flag outline.
                    image.SetResolution(1100, 1000);
                    gx.DrawImage(image, 133.2f, 3.2f);
                }
                else
                {
                    image.SetResolution(900, 700);
                    gx.DrawImage(image, 3.2f, 3.2f);
                    gx.FillPath(Brushes.Black, FlagForegroundPath);
                }
            }
        }
        else
        {
            // Without a border brush, the whole rounded plate takes BackgroundBrush and no other
            // layer is drawn.
            RenderBorderBackground(gx, BackgroundBrush);
        }
    }

    /// <summary>
    /// Saves the caller's transform and maps plate units onto targetRect with SetScale. It then
    /// draws the background and the glyphs, and restores the transform in finally even if drawing
    /// throws. Null or empty plate text draws only the background.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
        // targetRect is passed by ref, so SetScale receives it as FixPaintRect leaves it.
        FixPaintRect(ref targetRect);
        var matrix = gx.Transform;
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
            gx.Transform = matrix;
        }
    }
}
