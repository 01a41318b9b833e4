/*
 * Draws and checks single-line plates on a fixed 152×32 design grid that is scaled into the
 * caller's rectangle. The abstract base holds the grid constants, the symbol sizes and the scaling
 * helpers. The implementation takes a parameters object and keeps its segment layout. Its
 * constructor derives a numeric plate type, the glyph rectangles and a sample string from that
 * layout. Validate compares input text with the sample, while Draw fits the rectangle, swaps in a
 * scale transform, paints the border, background blocks and optional flag, then places glyphs, and
 * finally restores the caller's transform.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;

using Segment = PlateSegment;
using Position = Char;

/// <summary>
/// Every value here is in design units of the 152×32 grid; drawing code never works in device
/// pixels, because SetScale maps this grid onto the target rectangle.
/// </summary>
internal abstract class BaseUzStencil : BasePlateControlStencil
{
    #region Constants
    /// <summary>
    /// The design grid size; its ratio 152/32 = 4.75 is the aspect ratio that FixPaintRect passes
    /// on, and the width alone sets the scale factor.
    /// </summary>
    protected const float DrawRegionWidth = 152f;
    protected const float DrawRegionHeight = 32f;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;

    /// <summary>
    /// The border inset is applied on both sides, so the main part is 152 − 2×1.2 = 149.6 wide and
    /// 32 − 2×1.2 = 29.6 high.
    /// </summary>
    protected const float BorderSize = 1.2f;
    protected const float MainPartWidth = 149.6f;
    /// <summary>
    /// The narrower main block used when the plate has a region line: it spans x 1.2 to 31.6,
    /// leaving room for the region block on its right.
    /// </summary>
    protected const float MainPartWidthRegion = 30.4f;
    protected const float MainPartHeight = 29.6f;

    protected const float MainTextTopAlign = 5f;
    /// <summary>
    /// Small glyphs sit 4 units lower than the main ones (5 + 4 = 9), so that the shorter small
    /// symbols stay roughly centred against the taller main symbols.
    /// </summary>
    protected const float SmallTextTopAlign = MainTextTopAlign + 4;

    /// <summary>
    /// Horizontal step per glyph: 15 for digit runs, 16 for letter runs and 11 for small glyphs;
    /// GetCharPositions multiplies these by a running glyph index.
    /// </summary>
    protected const float MainTextNumberSpacing = 15f;
    protected const float MainTextSymbolSpacing = 16f;
    protected const float TextSmallSpacing = 11f;

    /// <summary>
    /// The region block starts at 31.8 while the left block ends at 1.2 + 30.4 = 31.6. The 0.2 gap
    /// lets the border brush show through as a separator line. The region then ends at 31.8 + 119 =
    /// 150.8, which is the same inner edge as the border inset.
    /// </summary>
    protected const float RegionLeftOffset = 31.8f;
    protected const float RegionWidth = 119f;
    #endregion

    #region Graphics Helpers
    /// <summary>
    /// Builds the design-to-device matrix. Matrix operations prepend by default, so a point is
    /// scaled first and then translated. For example, with a rect at (10, 20) of width 304, the
    /// scale is 2 and the design corner (152, 32) lands at (314, 84). Height uses the same factor,
    /// so the rectangle must already have the grid's aspect ratio.
    /// </summary>
    protected static Matrix SetScale(Rectangle rect)
    {
        float scale = rect.Width / DrawRegionWidth;
        Matrix scaleMatrix = new Matrix();
        // The translation and scale are added only when they change something; with a rect at the
        // origin and width 152 the identity matrix is returned.
        if (rect.X != 0 || rect.Y != 0)
            scaleMatrix.Translate(rect.X, rect.Y);

        if (scale != 1f)
            scaleMatrix.Scale(scale, scale);

        return scaleMatrix;
    }

    /// <summary>
    /// Passes the grid ratio 152/32 to the base-class overload before any scaling is computed.
    /// </summary>
    protected static void FixPaintRect(ref Rectangle targetRect)
    {
        FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
    }
    #endregion

    #region Shape
    /// <summary>
    /// Integer copy of the grid, used as the bounds of the default gradient background brush.
    /// </summary>
    protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
    protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

    /// <summary>
    /// Sizes in design units: 13×21 for full-height digits, 10×14 for the small glyphs on the left
    /// block, and 21×17 for dash glyphs.
    /// </summary>
    protected static readonly SizeF SymbolSize = new SizeF(13f, 21f);
    protected static readonly SizeF SymbolSmallRegionSize = new SizeF(8f, 12f);
    protected static readonly SizeF SymbolSmallSize = new SizeF(10f, 14f);
    protected static readonly SizeF DashSize = new SizeF(21f, 17f);
    #endregion
}

/// <summary>
/// Each instance renders one fixed segment layout. The glyph rectangles and plate type are computed
/// once in the constructor, so changing Segments later does not update them.
/// </summary>
internal class UzStencilImpl : BaseUzStencil
{
    // Brushes
    private static readonly Brush AbbreviationForegroundBrush = new SolidBrush(Color.FromArgb(0, 158, 229));

    private static readonly GraphicsPath[] FlagRects = new[]
    {
        GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.5f), InnerRoundingRadius, true, false, true, false),
    };

    // Symbol positions
    private readonly RectangleF[] _charPositions;

    #region Flag
    /// <summary>
    /// Builds two closed figures in grid coordinates within x 132–147.25 and y 17–25.8, which
    /// places them under the flag bitmap that RenderBackground draws at (132, 4.2).
    /// </summary>
    private static GraphicsPath GetFlag()
    {
        GraphicsPath path = new GraphicsPath();

        path.AddLines(new[]
        {
            new PointF( 132.0f, 17.0f),
            new PointF( 132.99f, 17.0f),
        });

        // The arc runs from 180° back to 0° (sweep −180), which carries the outline across to the
        // right-hand side before the next lines continue from there.
        path.AddArc( 133.1f,  21.95f,  5.0599995f,  3.3000002f, 180, -180 );

        path.AddLines(new[]
        {
            new PointF( 138.16f, 17.0f),
            new PointF( 139.14999f, 17.0f),
            new PointF( 139.14999f, 24.15f),
        });
        // This wider arc sweeps the other way and returns the outline toward the start point;
        // CloseFigure then joins the two ends so FillPath treats the outline as one area.
        path.AddArc( 132f,  19.75f,  7.15f,  6.6000004f, 0, 180 );
        path.CloseFigure();

        // The second figure is a single closed polygon with ten vertices that is independent of
        // the first one.
        path.AddLines(new[]
        {
            new PointF( 141.2f, 17.0f),
            new PointF( 147.25f, 17.0f),
            new PointF( 147.25f, 18.10f),
            new PointF( 142.3f, 24.7f),
            new PointF( 147.25f, 24.7f),
            new PointF( 147.25f, 25.8f),
            new PointF( 141.2f, 25.8f),
            new PointF( 141.2f, 24.7f),
            new PointF( 146.15f, 18.10f),
            new PointF( 141.2f, 18.10f),
        });

        path.CloseFigure();
        return path;

    }
    /// <summary>
    /// Built once by the static initializer and shared by every instance; it is filled with the
    /// abbreviation brush whenever the flag is drawn.
    /// </summary>
    private static readonly GraphicsPath FlagPath = GetFlag();
    #endregion

    public Brush BackgroundBrush { get; set; }
    /// <summary>
    /// This property is not fixed after construction: RenderPlate reassigns it for plate types 8
    /// and 9, so after a draw it holds the last brush used for a glyph.
    /// </summary>
    public Brush ForegroundBrush { get; set; }
    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }
    public UzFlagType FlagType { get; set; }
    public bool IsRegionLine { get; set; }
    /// <summary>
    /// Used as the draw size of every glyph that is not a digit or a dash.
    /// </summary>
    public SizeF LetterSize { get; set; }
    /// <summary>
    /// Set only by GetCharPositions. It stays 0 when the layout matches none of the known patterns,
    /// and in that case no glyph rectangles are produced.
    /// </summary>
    public int PlateType { get; set; }

    /// <summary>
    /// The layout written out as one type character per slot, such as "99X999XX" for 2 digits, 1
    /// letter, 3 digits and 2 letters.
    /// </summary>
    public override string SamplePlate { get; }
    public IReadOnlyList<Segment> Segments { get; set; }

    /// <summary>
    /// The order of assignments matters here. BackgroundBrush must be set before GetCharPositions,
    /// because types 3 and 6 are told apart by that brush. Segments must be set before both
    /// GetCharPositions and GetSamplePlate.
    /// </summary>
    public UzStencilImpl(UzStencilParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));

        // This is a reference check against the shared Brushes.White, which is the parameters'
        // default. Only that exact instance is replaced with a light-grey vertical gradient over
        // the 152×32 grid; other white brushes are used as given.
        if (parameters.BackgroundBrush == Brushes.White)
        {
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect,
                Color.FromArgb(251, 251, 251),
                Color.FromArgb(227, 227, 227),
                LinearGradientMode.Vertical);
        }
        else BackgroundBrush = parameters.BackgroundBrush;

        ForegroundBrush = parameters.ForegroundBrush;

        BorderBrush = parameters.BorderBrush;

        LetterSize = parameters.LetterSize;

        Segments = parameters.Segments;
        _charPositions = GetCharPositions();

        FlagType = parameters.FlagType;

        SamplePlate = GetSamplePlate();

        // Writes the derived type back into the caller's parameters object, replacing any
        // PlateType the caller set there.
        parameters.PlateType = PlateType;

        IsRegionLine = parameters.IsRegionLine;
    }

    /// <summary>
    /// Checks one plate character against one layout type character. Any type other than '-', '9'
    /// or 'X' matches nothing except the wildcard.
    /// </summary>
    private static bool MatchPosition(Position type, Char plateSymbol)
    {
        // A '#' in the plate text matches any slot, including a dash slot.
        if (plateSymbol == '#')
            return true;

        switch (type)
        {
            case '-': return plateSymbol == '-';
            // Char.IsNumber also accepts non-ASCII numeric characters, not just 0–9.
            case '9': return Char.IsNumber(plateSymbol);
            case 'X': return Char.IsLetter(plateSymbol);
            default: return false;
        }
    }
    /// <summary>
    /// Only plates as long as the layout without its dashes, or with them, can pass; any other
    /// length is rejected before segments are checked.
    /// </summary>
    public override bool Validate(string plate)
    {
        if (Segments == null || plate == null)
            return false;

        // The case guards are tried in order. When the layout has no dash, both lengths are equal
        // and the first case always handles the plate.
        switch (plate.Length)
        {
            // Without dashes, dash segments are skipped, so the dashed formats are checked
            // without their dash.
            case var n when n == SamplePlate.Replace("-", "").Length:
                // Example: with the sample "99X999XX", the plate "01A123BC" passes all eight
                // checks, while "01AB23BC" fails at position 3 because a letter is found in a
                // digit slot.
                int i = 0;
                foreach (Segment s in Segments)
                {
                    if (s.Type != '-')
                    {
                        for (int j = 0; j < s.Length; j++)
                        {
                            // Guards plates shorter than the segment total.
                            if (i >= plate.Length)
                                return false;

                            if (!MatchPosition(s.Type, plate[i]))
                                return false;
                            i++;
                        }
                    }
                }
                break;

            // With dashes, every segment, dash included, must line up with the plate.
            case var n when n == SamplePlate.Length: // 11-111 111
                // Here the plate index advances through dash slots too, so a dash in the text must
                // sit exactly where the layout puts its dash segment.
                int k = 0;
                foreach (Segment s in Segments)
                {
                    for (int j = 0; j < s.Length; j++)
                    {
                        if (k >= plate.Length)
                            return false;

                        if (!MatchPosition(s.Type, plate[k]))
                            return false;
                        k++;
                    }
                }
                break;

            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Repeats each segment's type character Length times; a null layout gives an empty sample, and
    /// Validate then rejects every plate.
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments != null)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var s in Segments)
            {
                for (int i = 0; i < s.Length; i++)
                    sb.Append(s.Type);
            }
            return sb.ToString();
        }
        return String.Empty;
    }

    /// <summary>
    /// Works out the plate type and the top-left corner of every glyph slot. Positions follow the
    /// form offset × k + spacing × index, where k is a per-type, per-segment constant and index
    /// counts the glyphs placed so far across all segments. Segment indexes that a type does not
    /// list get no rectangles.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            int index = 0;
            var list = new List<RectangleF>();

            // Both values stay 2.5 throughout; they act only as a base unit for the per-segment
            // multipliers.
            float offset = OuterRoundingRadius;
            float offsetSmall = OuterRoundingRadius;
            for (int counter = 0; counter < Segments.Count; counter++)
            {
                // The pattern match is repeated on every pass, but it gives the same result each
                // time because it reads only Segments and BackgroundBrush. When no pattern
                // matches, PlateType keeps its previous value.
                switch (Segments.Count)
                {
                    case 4:
                        if (Segments[0] == new Segment(2, '9') &&
                            Segments[1] == new Segment(1, 'X') &&
                            Segments[2] == new Segment(3, '9') &&
                            Segments[3] == new Segment(2, 'X'))
                        {
                            PlateType = 1;
                        }
                        else if (Segments[0] == new Segment(3, 'X') &&
                            Segments[1] == new Segment(2, '9') &&
                            Segments[2] == new Segment('-') &&
                            Segments[3] == new Segment(2, '9'))
                        {
                            PlateType = 7;
                        }
                        else if (Segments[0] == new Segment(1, 'X') &&
                            Segments[1] == new Segment(2, '9') &&
                            Segments[2] == new Segment('-') &&
                            Segments[3] == new Segment(2, '9'))
                        {
                            PlateType = 10;
                        }
                        break;
                    case 3:
                        if (Segments[0] == new Segment(2, '9') &&
                            Segments[1] == new Segment(3, '9') &&
                            Segments[2] == new Segment(3, 'X'))
                        {
                            PlateType = 2;
                        }
                        else if (Segments[0] == new Segment(2, '9') &&
                            Segments[1] == new Segment(1, 'X') &&
                            Segments[2] == new Segment(6, '9') &&
                            BackgroundBrush == UzStencilParameters.GreenBackgroundBrush)
                        {
                            // The same 2-digit, 1-letter, 6-digit layout becomes type 3 or type 6
                            // depending only on whether BackgroundBrush is the shared green or the
                            // shared yellow instance; any other brush leaves the layout unmatched.
                            PlateType = 3;
                        }
                        else if (Segments[0] == new Segment(2, '9') &&
                            Segments[1] == new Segment(1, 'X') &&
                            Segments[2] == new Segment(6, '9') &&
                            BackgroundBrush == UzStencilParameters.YellowBackgroundBrush)
                        {
                            PlateType = 6;
                        }
                        else if (Segments[0] == new Segment(2, '9') &&
                            Segments[1] == new Segment(2, 'X') &&
                            Segments[2] == new Segment(3, '9'))
                        {
                            PlateType = 8;
                        }
                        else if (Segments[0] == new Segment(2, '9') &&
                            Segments[1] == new Segment(1, 'X') &&
                            Segments[2] == new Segment(4, '9'))
                        {
                            PlateType = 9;
                        }
                        break;
                    case 2:
                        if (Segments[0] == new Segment(2, 'X') &&
                            Segments[1] == new Segment(4, '9'))
                        {
                            PlateType = 4;
                        }
                        else if (Segments[0] == new Segment(1, 'X') &&
                            Segments[1] == new Segment(6, '9'))
                        {
                            PlateType = 11;
                        }
                        break;
                }
                // Each type places its segments with its own base multiplier and spacing, and
                // segments beyond the listed cases add nothing.
                switch (PlateType)
                {
                    case 7:
                        switch (counter)
                        {
                            case 0:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 7 + MainTextSymbolSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 10 + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 10 + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 3:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 9 + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                        }
                        break;
                    case 8:
                        switch (counter)
                        {
                            case 0:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 3 + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 9 + MainTextSymbolSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 16 + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                        }
                        break;
                    case 9:
                        switch (counter)
                        {
                            case 0:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 0.95f + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 4 + MainTextSymbolSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 15 + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                        }
                        break;
                    case 10:
                        switch (counter)
                        {
                            case 0:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 10 + MainTextSymbolSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 17 + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 17 + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 3:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 17 + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                        }
                        break;
                    // Type 1 trace: the two small digits go at x = 5 + 11×index, which gives 5 and
                    // 16 on the left block at y 9. The letter at index 2 goes at 2.5 + 32 = 34.5.
                    // The digits at indexes 3–5 go at 5.5 + 15×index, giving 50.5, 65.5 and 80.5.
                    // The letters at indexes 6–7 go at 98.5 and 114.5.
                    case 1:
                        switch (counter)
                        {
                            case 0:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offsetSmall * 2 + TextSmallSpacing * index, SmallTextTopAlign), SymbolSmallSize));
                                    index++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset + MainTextSymbolSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 2.2f + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 3:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset + MainTextSymbolSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                        }
                        break;
                    case 2:
                        switch (counter)
                        {
                            case 0:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offsetSmall * 2 + TextSmallSpacing * index, SmallTextTopAlign), SymbolSmallSize));
                                    index++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 1.8f + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset + MainTextSymbolSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                        }
                        break;
                    case 3:
                    case 6:
                        switch (counter)
                        {
                            case 0:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offsetSmall * 2 + TextSmallSpacing * index, SmallTextTopAlign), SymbolSmallSize));
                                    index++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 1.8f + MainTextSymbolSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 2:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 5 + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                        }
                        break;
                    // Type 4 trace: the letters at indexes 0–1 go at 25 + 16×index, which gives 25
                    // and 41. The digits at indexes 2–5 go at 37.5 + 15×index, which gives 67.5,
                    // 82.5, 97.5 and 112.5.
                    case 4:
                        switch (counter)
                        {
                            case 0:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 10 + MainTextSymbolSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 15 + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                        }
                        break;
                    case 11:
                        switch (counter)
                        {
                            case 0:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 8 + MainTextSymbolSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                            case 1:
                                for (int i = 0; i < Segments[counter].Length; i++)
                                {
                                    list.Add(new RectangleF(new PointF(offset * 13 + MainTextNumberSpacing * index, MainTextTopAlign), SymbolSize));
                                    index++;
                                }
                                break;
                        }
                        break;
                }

            }
            // The array order follows the layout slots, which is the order RenderPlate walks with
            // its character counter.
            return list.ToArray();
        }
        // A null layout yields an empty array rather than null.
        return Preallocated<RectangleF>.EmptyArray;
    }

    /// <summary>
    /// Fills the whole grid with a 2.5 radius, so the inner blocks painted over it leave a 1.2
    /// border of this brush.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(
            gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    /// <summary>
    /// A single inner block inset 1.2 on all sides with a smaller 1.5 radius, used when there is no
    /// region line.
    /// </summary>
    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b,
            new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
    }

    /// <summary>
    /// The left block of a region-line plate, 30.4 wide, ending at x 31.6.
    /// </summary>
    protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b,
            new RectangleF(BorderSize, BorderSize, MainPartWidthRegion, MainPartHeight),
            InnerRoundingRadius);
    }

    /// <summary>
    /// The right block from x 31.8, 119 wide; together with the left block it leaves the 0.2
    /// separator strip.
    /// </summary>
    protected static void RenderRegionBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b,
            new RectangleF(RegionLeftOffset, BorderSize, RegionWidth, MainPartHeight),
            InnerRoundingRadius);
    }

    protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush backgroundBrush)
    {
        RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);
    }

    /// <summary>
    /// Paints in back-to-front order: first the border, then the left block, then the region block.
    /// Drawing a block first would let the border fill cover it.
    /// </summary>
    protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush mainBackgroundBrush, Brush regionBackgroundBrush)
    {
        RenderBorderBackground(gx, borderBrush);
        RenderMainPartWithRegionBackground(gx, mainBackgroundBrush);
        RenderRegionBackground(gx, regionBackgroundBrush);
    }

    /// <summary>
    /// Looks up the glyph outline for the character and fills it at pos with a size chosen by
    /// character kind.
    /// </summary>
    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        var gp = GlyphFont.GetGlyph(c);
        // Characters without a glyph are skipped silently, but they still use up their slot.
        if (gp != null)
        {
            SizeF size;
            // A dash is drawn with the wider dash size and nudged 3 units right of its slot.
            if (c == '-')
            {
                size = DashSize;
                pos.X += 3;
            }
            else size = char.IsNumber(c) ? SymbolSize : LetterSize;
            FillGlyph(g, b, gp, size, pos);
        }
    }

    /// <summary>
    /// Walks the layout and the stripped text in parallel. The index variable counts text
    /// characters and the characters variable counts slots. Dash slots draw a '-' glyph without
    /// consuming any text.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate)
    {
        // Dashes, spaces and underscores are removed from the text, so separators in the input
        // never reach a slot. Dashes come only from the layout's dash segments.
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");
        int index = 0, characters = 0;
        foreach (var s in Segments)
        {
            if (s.Type == '-')
            {
                for (int i = 0; i < s.Length; i++)
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions[characters++]);
            }
            else if (PlateType == 8 || PlateType == 9)
            {
                // For types 8 and 9, the first two text characters are drawn with the blue brush
                // and the rest with black, whatever ForegroundBrush was before.
                for (int i = 0; i < s.Length; i++)
                {
                    if (index == 0 || index == 1)
                    {
                        if (index < plate.Length && _charPositions.Length >= characters + 1)
                        {
                            ForegroundBrush = UzStencilParameters.BlueForegroundBrush;
                            RenderGlyph(gx, ForegroundBrush, plate[index++], _charPositions[characters]);
                        }
                    }
                    else
                    {
                        if (index < plate.Length && _charPositions.Length >= characters + 1)
                        {
                            ForegroundBrush = UzStencilParameters.BlackForegroundBrush;
                            RenderGlyph(gx, ForegroundBrush, plate[index++], _charPositions[characters]);
                        }
                    }
                    // The slot counter advances even when there is no text or no rectangle left
                    // for the slot, so later glyphs keep their own positions and a short plate
                    // simply leaves trailing slots empty.
                    characters++;
                }
            }
            else
            {
                for (int i = 0; i < s.Length; i++)
                {
                    if (index < plate.Length && _charPositions.Length >= characters + 1)
                        RenderGlyph(gx, ForegroundBrush, plate[index++], _charPositions[characters]);
                    characters++;
                }
            }
        }
    }

    /// <summary>
    /// With a border brush, the border is painted first, then either the split blocks or the single
    /// main block, then the optional flag. With no border brush, the whole rounded grid is filled
    /// with the background alone.
    /// </summary>
    private void RenderBackground(Graphics gx)
    {
        if (BorderBrush != null)
        {
            RenderBorderBackground(gx, BorderBrush);
            if (IsRegionLine) RenderBorderWithRegionSeparator(gx, BorderBrush, BackgroundBrush);
            else RenderMainPartBackground(gx, BackgroundBrush);

            // The filled path and the bitmap are drawn after the backgrounds, so they appear on
            // top of them.
            if (FlagType == UzFlagType.IsUzFlag)
            {
                gx.FillPath(AbbreviationForegroundBrush, FlagPath);
                var s_image = UzStencilResources.SvgUzFlag.Value;
                // The bitmap is shared through the lazy resource, so this call changes the
                // resolution on that shared instance. Because DrawImage at a point sizes an image
                // from its resolution, 950×700 dpi fixes how large the flag is drawn in grid
                // units.
                s_image.SetResolution(950f, 700f);
                gx.DrawImage(s_image, 132, 4.2f);
            }
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush);
        }
    }

    #region Implementation of IPlateControlStencil
    /// <summary>
    /// The caller's rectangle is fitted first, then the whole plate is drawn in grid units through
    /// the scale transform.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
        FixPaintRect(ref targetRect);

        // Graphics.Transform returns a copy, so keeping it here is enough to put the caller's
        // transform back later.
        var save = gx.Transform;
        // The transform is assigned rather than multiplied, so any existing transform on gx has no
        // effect while the plate is drawn.
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);
            // An empty or null plate still gets its background, border and flag; only the glyphs
            // are omitted.
            if (!String.IsNullOrEmpty(plate) && _charPositions != null)
                RenderPlate(gx, plate);
        }
        finally
        {
            gx.Transform = save;
        }
    }
    #endregion
}
