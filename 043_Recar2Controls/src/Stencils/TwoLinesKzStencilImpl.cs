/*
 * Draws a two-line plate stencil onto a Graphics surface and checks plate strings against
 * Segments, a list of PlateSegment entries that each hold a Length and a Type character ('9' for a
 * digit, 'X' for a letter, '-' for a dash). The constructor copies the KzStencilParameters and
 * then derives two things from Segments once: a glyph rectangle for every character slot, found by
 * matching the whole segment list against a fixed set of layouts, and a sample string. Draw
 * installs a scaling transform and paints the background, the optional region separator and the
 * flag. RenderPlate then walks the segments in the same order as the rectangles and draws one
 * glyph per slot. Validate works from the same Segments but is independent of drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor.Verify;
using static Dalledor.Framework.Preallocated<System.Drawing.RectangleF>;

namespace Recar2.Controls.Stencils;

internal class TwoLinesKzStencilImpl : TwoLinesKzStencil
{
    /// <summary>
    /// Holds one rectangle per character slot, in segment order. RenderPlate reads it with a
    /// running counter, so its order must follow Segments. It is built once in the constructor, is
    /// EmptyArray when Segments is null, and is empty when no layout matches.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    /// <summary>
    /// Shared by all instances and built once. Its points are in plate coordinates, so it scales
    /// with the transform that Draw installs.
    /// </summary>
    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    /// <summary>
    /// Builds two polygons from fixed points. Each AddLines run is closed with CloseFigure, so the
    /// second run starts a new figure and is not joined to the first.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
        var graphicsPath = new GraphicsPath();
        graphicsPath.AddLines(new PointF[]
        {
            new(FlagLeftOffset, 16.8f),
            new(9.85f, 16.8f),
            new(9.85f, 20.099998f),
            new(10.125f, 20.099998f),
            new(13.15f, 16.8f),
            new(14.8f, 16.8f),
            new(14.8f, 17.074999f),
            new(11.61f, 20.759998f),
            new(14.8f, 25.875f),
            new(14.8f, 26.15f),
            new(13.15f, 26.15f),
            new(10.455f, 21.859999f),
            new(9.85f, 22.574999f),
            new(9.85f, 26.15f),
            new(FlagLeftOffset, 26.15f),
            new(FlagLeftOffset, 16.8f)
        });
        graphicsPath.CloseFigure();
        graphicsPath.AddLines(new PointF[]
        {
            new(15.9f, 16.8f),
            new(21.95f, 16.8f),
            new(21.95f, 18.449999f),
            new(17.55f, 24.5f),
            new(21.95f, 24.5f),
            new(21.95f, 26.15f),
            new(15.9f, 26.15f),
            new(15.9f, 24.5f),
            new(20.300001f, 18.449999f),
            new(15.9f, 18.449999f)
        });
        graphicsPath.CloseFigure();

        return graphicsPath;
    }

    public Brush BackgroundBrush { get; set; }
    public Brush ForegroundBrush { get; set; }
    public Brush BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    public KzFlagType FlagType { get; set; }
    public bool IsTwoLinePlate { get; set; }
    public bool IsRegionLine { get; set; }
    /// <summary>
    /// Inside this class the name LetterSize refers to this instance property, so RenderGlyph sizes
    /// letters with the value taken from the parameters.
    /// </summary>
    public SizeF LetterSize { get; set; }

    /// <summary>
    /// Set once in the constructor from Segments; for example, segments (4,'9'),(2,'X') give
    /// "9999XX".
    /// </summary>
    public override string SamplePlate { get; }
    public IReadOnlyList<PlateSegment>? Segments { get; set; }

    public TwoLinesKzStencilImpl(KzStencilParameters parameters)
    {
        Argument.IsNotNull(parameters, nameof(parameters));

        // This is a reference comparison with the shared white brush. Only that exact instance is
        // replaced by a vertical gradient from RGB 251 to RGB 227 over DefaultPaintRect; any other
        // white brush is used as given.
        if (parameters.BackgroundBrush == Brushes.White)
        {
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251),
                Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
        }
        else
        {
            BackgroundBrush = parameters.BackgroundBrush;
        }

        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        ForegroundColor = parameters.ForegroundColor;
        FlagType = parameters.FlagType;
        IsRegionLine = parameters.IsRegionLine;
        LetterSize = parameters.LetterSize;
        Segments = parameters.Segments;
        // FlagType, IsRegionLine and Segments must be assigned before this call, because
        // GetCharPositions reads all three. Positions and SamplePlate are computed only here, so
        // later changes made through the setters do not update them.
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// A '#' in the plate matches any slot type. Otherwise a '-' slot needs a literal dash, a '9'
    /// slot any char.IsNumber character and an 'X' slot any char.IsLetter character, and any other
    /// type character rejects. For example, MatchPosition('9','7') is true and
    /// MatchPosition('X','7') is false.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol)
        => plateSymbol == '#' || type switch
        {
            '-' => plateSymbol == '-',
            '9' => char.IsNumber(plateSymbol),
            'X' => char.IsLetter(plateSymbol),
            _ => false
        };

    /// <summary>
    /// A null plate or null Segments is invalid. Only lengths 6, 7 and 8 are accepted, and any
    /// other length is rejected.
    /// </summary>
    public override bool Validate(string plate)
    {
        if (Segments != null && plate != null)
        {
            switch (plate.Length)
            {
                //6 символьный номер                
                case 6:
                    // A 6-character plate is matched only against non-dash segments, so dash slots
                    // take no plate characters. With segments (3,'X'),(1,'-'),(3,'9'), the plate
                    // "ABC123" passes.
                    var nexposition = 0;
                    foreach (var segment in Segments)
                    {
                        if (segment.Type != '-')
                        {
                            for (var i = 0; i < segment.Length; i++)
                            {
                                // The bounds check returns false when the segments need more
                                // characters than the plate holds, instead of indexing past its
                                // end.
                                if (nexposition >= plate.Length || !MatchPosition(segment.Type, plate[nexposition]))
                                    return false;
                                nexposition++;
                            }
                        }
                    }
                    // Rejects a plate that still has characters left after every segment has been
                    // consumed.
                    if (nexposition != plate.Length)
                        return false;
                    break;

                //8 символьный номер
                case 7:
                case 8:
                    // A 7- or 8-character plate is checked against every segment, including '-' ones.
                    // The dash positions must hold '-' or '#'.
                    var position = 0;
                    foreach (var segment in Segments)
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            // With segments (2,'9'),(3,'9'),(3,'X'), "01123ABC" passes and
                            // "01123AB1" fails at the last slot. "0112#ABC" also passes, because
                            // '#' matches a digit slot.
                            if (position >= plate.Length || !MatchPosition(segment.Type, plate[position]))
                                return false;
                            position++;
                        }
                    }
                    if (position != plate.Length)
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
    /// Repeats each segment's type character Length times, dash segments included. Every character
    /// of the result matches its own slot, so when its length is 7 or 8, Validate accepts it.
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments != null)
        {
            var builder = new StringBuilder();

            foreach (var segment in Segments)
            {
                for (var i = 0; i < segment.Length; i++)
                {
                    builder.Append(segment.Type);
                }
            }

            return builder.ToString();
        }

        return string.Empty;
    }

    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            var counter = 0;
            var sectionPositions = new List<RectangleF>();
            // This is the left edge of the text on the y 5 row. It is 5.5 normally and moves 27
            // units right, to 32.5, when the flag is drawn. Several layouts scale it, e.g. layout
            // 20 starts at 5.5*2 = 11, or 65 with the flag.
            var sectionStartX = 5.5f;
            if (FlagType == KzFlagType.IsKzFlag)
            {
                sectionStartX = 32.5f;
            }

            // Layout id chosen from the exact segment list. It stays 0 when nothing matches, and
            // 0, like 3, 4 and 5, adds no rectangles, which leaves the array empty.
            var fistNumberStart = 0;
            // Index of the segment being placed, advanced once per segment at the end of the loop.
            // Each layout uses it to choose the row and starting x for that segment.
            var secondSectionNum = 0;
            var countSections = Segments.Count;

            // Layouts are chosen by comparing every entry with ==. IsRegionLine is required for
            // layout 8 and must be off for layouts 6 and 7. So (2,'9'),(3,'9'),(2,'X') without a
            // region line matches no layout.
            switch (countSections)
            {
                case 3:
                    if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(3, '9') &&
                        Segments[2] == new PlateSegment(3, 'X'))
                        fistNumberStart = 2;
                    else if (Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(3, '9') &&
                             Segments[2] == new PlateSegment(2, 'X') && !IsRegionLine)
                        fistNumberStart = 6;
                    else if (Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(3, '9') &&
                             Segments[2] == new PlateSegment(3, 'X') && !IsRegionLine)
                        fistNumberStart = 7;
                    else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(3, '9') &&
                             Segments[2] == new PlateSegment(2, 'X') && IsRegionLine)
                        fistNumberStart = 8;
                    else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(3, 'X') &&
                             Segments[2] == new PlateSegment(2, '9'))
                        fistNumberStart = 22;
                    break;

                case 2:
                    if (Segments[0] == new PlateSegment(4, '9') &&
                        Segments[1] == new PlateSegment(2, 'X'))
                        fistNumberStart = 20;
                    break;

                case 4:
                    if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(1, 'X') &&
                        Segments[2] == new PlateSegment(2, '9') && Segments[3] == new PlateSegment(2, '9'))
                        fistNumberStart = 21;
                    break;
            }

            // Inside a layout, characters step 15 units apart (16.5 in the third segment of layout
            // 7). y 5 is the upper row and y 32 or 34 the lower row. counter is reset where a
            // segment starts a new run and kept where it continues the previous segment.
            foreach (var segment in Segments)
            {
                switch (fistNumberStart)
                {
                    case 3:
                    case 4:
                    case 5:
                        break;

                    // Layout 2, segments (2,'9'),(3,'9'),(3,'X'): the first two digits go to y 32
                    // from x 2.2, the next three to y 5 from sectionStartX, and the letters to y
                    // 34 two units right of sectionStartX. Without the flag, the y 5 digits land
                    // at 5.5, 20.5 and 35.5.
                    case 2:
                        switch (secondSectionNum)
                        {
                            case 0:
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(2.2f + 15f * counter, 32f), SymbolSize));
                                    counter++;
                                }

                                break;

                            case 1:
                                counter = 0;
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX + 15f * counter, 5f), SymbolSize));
                                    counter++;
                                }

                                break;

                            case 2:
                                counter = 0;
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX + 2f + 15f * counter, 34f), SymbolSize));
                                    counter++;
                                }

                                break;
                        }

                        break;

                    // 1 4 5
                    case 6:
                        switch (secondSectionNum)
                        {
                            case 0:
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX + 15f * counter, 5f), SymbolSize));
                                    counter++;
                                }

                                break;

                            case 1:
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX + 10f + 15f * counter, 5f), SymbolSize));
                                    counter++;
                                }

                                break;

                            case 2:
                                counter = 0;
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX + 20f + 15f * counter, 34f), SymbolSize));
                                    counter++;
                                }

                                break;
                        }

                        break;

                    // 1 4 5R
                    case 7:
                        switch (secondSectionNum)
                        {
                            case 0:
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX + 15f * counter, 5f), SymbolSize));
                                    counter++;
                                }

                                break;

                            case 1:
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX + 10f + 15f * counter, 5f), SymbolSize));
                                    counter++;
                                }

                                break;

                            case 2:
                                counter = 0;
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX + 10f + 16.5f * counter, 34f), SymbolSize));
                                    counter++;
                                }

                                break;
                        }

                        break;

                    // 4 1R 5R
                    case 8:
                        switch (secondSectionNum)
                        {
                            case 0:
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(2.2f + 15f * counter, 32f), SymbolSize));
                                    counter++;
                                }

                                break;

                            case 1:
                                counter = 0;
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX + 15f * counter, 5f), SymbolSize));
                                    counter++;
                                }

                                break;

                            case 2:
                                counter = 0;
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX + 8f + 15f * counter, 34f), SymbolSize));
                                    counter++;
                                }

                                break;
                        }

                        break;

                    //RU - мото
                    case 20:
                        switch (secondSectionNum)
                        {
                            case 0:
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX * 2f + 15f * counter, 5f), SymbolSize));
                                    counter++;
                                }

                                break;

                            case 1:
                                counter = 0;
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX * 5f + 15f * counter, 32f), SymbolSize));
                                    counter++;
                                }

                                break;
                        }

                        break;

                    //RUS - мото
                    case 21:
                        switch (secondSectionNum)
                        {
                            case 0:
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(2.4f + 15f * counter, 32f), SymbolSize));
                                    counter++;
                                }

                                break;

                            case 1:
                                counter = 0;
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX + 15f * counter, SmallTextTopAlign),
                                        SmallSymbolSize));
                                    counter++;
                                }

                                break;

                            case 2:
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX + 15f * counter, 5f), SymbolSize));
                                    counter++;
                                }

                                break;

                            case 3:
                                counter = 0;
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX * 1.4f + 15f * counter, 32f), SymbolSize));
                                    counter++;
                                }

                                break;
                        }

                        break;

                    // Layout 22, (2,'9'),(3,'X'),(2,'9'): the first digits go on y 32 from
                    // sectionStartX * 1.3 (7.15 without the flag), the letters on y 5 from
                    // sectionStartX, and the last digits on y 32 from 1.7.
                    case 22:
                        switch (secondSectionNum)
                        {
                            case 0:
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX * 1.3f + 15f * counter, 32f)
                                        , SymbolSize));
                                    counter++;
                                }

                                break;

                            case 1:
                                counter = 0;
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(sectionStartX + 15f * counter, 5f), SymbolSize));
                                    counter++;
                                }

                                break;

                            case 2:
                                counter = 0;
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    sectionPositions.Add(new RectangleF(
                                        new PointF(1.7f + 15f * counter, 32f),
                                        SymbolSize));
                                    counter++;
                                }

                                break;
                        }

                        break;
                }

                // Incremented even for layouts that add nothing, so it equals the index of the
                // next segment.
                secondSectionNum++;
            }

            return sectionPositions.ToArray();
        }

        return EmptyArray;
    }

    /// <summary>
    /// Drawn first, this fill shows as the border wherever the inner fills do not cover it.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
        => FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);

    /// <summary>
    /// Inset 1.2 from the top-left corner, so a 1.2-unit strip of the border fill stays visible on
    /// those edges.
    /// </summary>
    protected static void RenderMainPartBackground(Graphics gx, Brush b)
        => FillRoundedRectangle(gx, b, new RectangleF( 1.2f, 1.2f, MainPartWidth, MainPartHeight), InnerRoundingRadius);

    protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b)
        => FillRoundedRectangle(gx, b, new RectangleF( 1.2f, 1.2f, MainPartWidthWithRegion, MainPartHeight), InnerRoundingRadius);

    /// <summary>
    /// Covers only the strip left of x 31.64, where the vertical separator line is drawn.
    /// </summary>
    protected static void RenderRegionBackground(Graphics gx, Brush b)
        => FillRoundedRectangle(gx, b, new RectangleF( 1.2f, 1.2f, 31.64f, MainPartHeight), InnerRoundingRadius);

    protected void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush backgroundBrush)
    {
        // Uses the same brush for both the main area and the region area.
        RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);
    }

    /// <summary>
    /// Paints the border and the main part, then strokes three shapes with ForegroundColor at width
    /// 1.2: a horizontal line at y 28.866 starting at x 1.2, a vertical separator at x 31.64, and a
    /// 7-by-7 arc with a 90-degree sweep whose bounding box starts at y 28.866.
    /// </summary>
    protected void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush mainBackgroundBrush, Brush regionBackgroundBrush)
    {
        RenderBorderBackground(gx, borderBrush);
        RenderMainPartBackground(gx, mainBackgroundBrush);
        var gp = new GraphicsPath();
        var plateSeparator = new GraphicsPath();
        var gp3 = new Pen(ForegroundColor, 1.2f);
        plateSeparator.AddLine(new PointF(31.64f, SeparatorLineYstartY), new PointF(31.64f, SeparatorLineYendY));
        gp.AddLine(new PointF(1.2f, 28.866f), new PointF(SeparatorLineXendX, 28.866f));
        gx.DrawPath(gp3, gp);
        gx.DrawPath(gp3, plateSeparator);
        gx.DrawArc(gp3, XCoordinateArc, 28.866f, 7f, 7f,
            StartAngleAcr, 90f);
    }

    /// <summary>
    /// Draws nothing when the font has no path for the character. Dashes use DashSize and shift 3
    /// units right. pos is a RectangleF passed by value, so the shift does not change
    /// _charPositions.
    /// </summary>
    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        var path = GlyphFont.GetGlyph(c);

        if (path != null)
        {
            SizeF gs;
            if (c == '-')
            {
                gs = DashSize;
                pos.X += 3f;
            }
            else if (char.IsNumber(c))
            {
                gs = SymbolSize;
            }
            else
            {
                gs = LetterSize;
            }

            FillGlyph(g, b, path, gs, pos);
        }
    }

    protected void RenderPlate(Graphics gx, string plate)
    {
        // Strips '-', ' ' and '_' so that separators do not use up slots; for example, "01-123
        // ABC" becomes "01123ABC".
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");
        var plateCharPosition = 0;
        var charCounter = 0;

        // Walks the segments in the same order GetCharPositions used and advances charCounter once
        // per drawn glyph. Dash segments draw a '-' in every slot whatever the input holds. Other
        // slots take the next stripped character, and a short plate leaves the remaining slots
        // blank.
        foreach (var segment in Segments!)
        {
            if (segment.Type == '-')
            {
                for (int i = 0; i < segment.Length; i++)
                {
                    RenderGlyph(gx, ForegroundBrush, '-',
                        _charPositions[charCounter++]);
                }
            }
            else
            {
                for (int i = 0; i < segment.Length; i++)
                {
                    if (plateCharPosition < plate.Length)
                    {
                        // Skips the character instead of throwing when there are fewer rectangles
                        // than slots, as happens when no layout matched and the array is empty.
                        if (_charPositions.Length >= charCounter + 1)
                        {
                            RenderGlyph(gx, ForegroundBrush, plate[plateCharPosition++],
                                _charPositions[charCounter++]);
                        }
                    }
                }
            }
        }
    }

    private void RenderBackground(Graphics gx)
    {
        // With a border brush, the border is filled first and the inner area is painted over it,
        // using the separator variant when IsRegionLine is set. Without a border brush, the
        // background brush fills the whole rounded rectangle and no border shows.
        if (BorderBrush != null)
        {
            RenderBorderBackground(gx, BorderBrush);

            if (IsRegionLine)
            {
                RenderBorderWithRegionSeparator(gx, BorderBrush, BackgroundBrush);
            }
            else
            {
                RenderMainPartBackground(gx, BackgroundBrush);
            }
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush);
        }

        // The shared flag path is filled with ForegroundBrush, then the flag image is drawn at
        // FlagLeftOffset, 3.2. SetResolution sets the image's DPI, and DrawImage at a point draws
        // at physical size, so this value decides the image's size in plate units. It changes the
        // image object that the resource returns.
        if (FlagType == KzFlagType.IsKzFlag)
        {
            var flagKzImage = KzStencilResources.SvgKzFlag.Value;
            gx.FillPath(ForegroundBrush, FlagForegroundPath);
            flagKzImage.SetResolution(1300, 1300);
            gx.DrawImage(flagKzImage, FlagLeftOffset, 3.2f);
        }
    }

    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {
        // Adjusts targetRect in place before the scale is derived from it.
        FixPaintRect(ref targetRect);

        // The previous transform is saved and restored in finally, so the caller's Graphics keeps
        // its transform even if rendering throws. The new matrix replaces the old transform rather
        // than combining with it.
        var oldTransform = gx.Transform;
        gx.Transform = SetScale(targetRect);

        try
        {
            RenderBackground(gx);
            // A null or empty plate draws only the background and the flag.
            if (!string.IsNullOrEmpty(plate) && _charPositions != null)
            {
                RenderPlate(gx, plate);
            }
        }
        finally
        {
            gx.Transform = oldTransform;
        }
    }
}
