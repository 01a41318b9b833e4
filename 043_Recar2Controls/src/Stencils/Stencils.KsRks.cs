/*
 * Draws a family of plate stencils with System.Drawing and checks plate strings against their
 * layout. A parameters object fixes the colours, the decoration flags and an ordered list of
 * PlateSegment entries. From the segments the constructor builds, once, a sample string and a
 * table of character rectangles. Draw saves the Graphics transform, scales a fixed design space
 * onto the target rectangle and paints the background and the decorations that are switched on. It
 * then walks the segments again, putting each plate character into its matching rectangle. The
 * rectangle table and the segment list must stay in the same order, because layout and rendering
 * both index them with a running slot counter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Its look is fixed at construction from a KsStencilParameters object, except for the four
/// decoration flags with public setters, which are read again on every Draw.
/// </summary>
internal class BaseKsStencilImpl : BaseKsStencil
{
    public BaseKsStencilImpl(KsStencilParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));
        // Brush has no equality operator, so this is a reference comparison. Only the shared
        // Brushes.White instance, which KsStencilParameters uses by default, is swapped for a
        // vertical gradient from near-white to light grey over DefaultPaintRect. A separately
        // created white SolidBrush is kept as given.
        if (parameters.BackgroundBrush == Brushes.White)
            BackgroundBrush = new LinearGradientBrush(
                DefaultPaintRect,
                Color.FromArgb(251, 251, 251),
                Color.FromArgb(227, 227, 227),
                LinearGradientMode.Vertical);
        else
            BackgroundBrush = parameters.BackgroundBrush;
        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        IsFlagPresent = parameters.IsFlagPresent;
        IsLeftBlueMargin = parameters.IsLeftBlueMargin;
        IsVerticalRKS = parameters.IsVerticalRKS;
        IsVerticalYearRight = parameters.IsVerticalYearRight;
        IsVerticalYearLeft = parameters.IsVerticalYearLeft;
        Segments = parameters.Segments;
        IsHorizontalBlueLines = parameters.IsHorizontalBlueLines;
        // Both derived values read Segments, so they must run after it is assigned; Segments has
        // no setter, so the layout cannot change after this point.
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    protected Brush BackgroundBrush { get; }
    protected Brush ForegroundBrush { get; }
    protected Brush BorderBrush { get; }
    protected bool IsFlagPresent { get; }
    protected bool IsLeftBlueMargin { get; }
    /// <summary>
    /// Unlike the flags above, these four have public setters and are only read inside
    /// RenderBackground, so changing one after construction affects the next Draw.
    /// </summary>
    public bool IsVerticalRKS { get; set; } = false;
    public bool IsVerticalYearRight { get; set; } = false;
    public bool IsVerticalYearLeft { get; set; } = false;
    public bool IsHorizontalBlueLines { get; set; } = false;
    protected IReadOnlyList<PlateSegment> Segments { get; }
    /// <summary>
    /// Each segment's Type character repeated Length times, built once in the constructor; Validate
    /// compares a plate's length with it to decide whether the plate must include its dashes.
    /// </summary>
    public override string SamplePlate { get; }

    /// <summary>
    /// Builds one path from twelve dots of diameter 1, spaced every 30 degrees on a circle of
    /// radius 4 around (143.5, 10), plus one closed thin rectangle near the left edge.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
        GraphicsPath gfxPath = new GraphicsPath();
        for (var i = 0; i < 12; i++)
        {
            // The angle 2πi/12 steps by 30 degrees. For i = 3 the point is (143.5, 14), directly
            // below the centre, because y grows downward.
            var x = (float)(143.5f + Math.Cos(2 * Math.PI * i / 12) * 4f);
            var y = (float)(10f + Math.Sin(2 * Math.PI * i / 12) * 4f);
            // Subtracting half of the 1-unit size centres each dot on the computed point.
            gfxPath.AddEllipse(x - 0.5f, y - 0.5f, 1f, 1f);
        }

        gfxPath.AddLines(new[]
        {
            new PointF(7f, 18f),
            new PointF(8.29f, 18f),
            new PointF(8.29f, 25.31f),
            new PointF(7f, 25.31f)
        });
        // CloseFigure joins the last point back to (7, 18), giving a 1.29 by 7.31 rectangle that
        // stays a separate figure from the dots.
        gfxPath.CloseFigure();
        return gfxPath;
    }

    /// <summary>
    /// Draws R, K and S small along y = 20 inside the left strip, at x = 2, 6.3 and 9.8; the third
    /// step is 3.5 rather than 4.3.
    /// </summary>
    private static void RenderHorizontalRKS(Graphics gx)
    {
        const float startPointX = 2f;
        const float offsetX = 4.3f;
        var brush = new SolidBrush(Color.FromArgb(255, 216, 70));
        var pos1 = new RectangleF(startPointX, 20f, 3f, 3f);
        var pos2 = new RectangleF(startPointX + offsetX, 20f, 3f, 3f);
        var pos3 = new RectangleF(startPointX + offsetX + 3.5f, 20f, 3f, 3f);
        var lsize = new SizeF(3f, 3f);
        // The same 11 by 10 size is passed for both digits and letters, so all three glyphs get
        // that size; the 3 by 3 rectangle mainly supplies their position.
        var csize = new SizeF(11f, 10f);
        var dsize = new SizeF(11f, 10f);
        RenderGlyph(gx, brush, 'R', pos1, lsize, csize, dsize);
        RenderGlyph(gx, brush, 'K', pos2, lsize, csize, dsize);
        RenderGlyph(gx, brush, 'S', pos3, lsize, csize, dsize);
    }

    /// <summary>
    /// The same three letters stacked at x = 5, eight units apart: R at y = 5, K at 13 and S at 21.
    /// </summary>
    private static void RenderVerticalRKS(Graphics gx)
    {
        const float startPointX = 5f;
        const float offsetY = 8f;
        const float startPointY = 5f;
        var brush = new SolidBrush(Color.AntiqueWhite);
        var pos1 = new RectangleF(startPointX, startPointY, 3f, 3f);
        var pos2 = new RectangleF(startPointX, startPointY + offsetY, 3f, 3f);
        var pos3 = new RectangleF(startPointX, startPointY + offsetY + 8f, 3f, 3f);
        var lsize = new SizeF(3f, 3f);
        var csize = new SizeF(11f, 10f);
        var dsize = new SizeF(11f, 10f);
        RenderGlyph(gx, brush, 'R', pos1, lsize, csize, dsize);
        RenderGlyph(gx, brush, 'K', pos2, lsize, csize, dsize);
        RenderGlyph(gx, brush, 'S', pos3, lsize, csize, dsize);
    }

    /// <summary>
    /// Draws the KosovoGerb resource image with its top-left corner at (50, 10) in design units.
    /// </summary>
    private static void RenderGerb(Graphics gx)
    {
        var image = KsStencilResources.KosovoGerb.Value;
        // DrawImage(image, x, y) sizes the image from its own resolution, so setting 300 dpi first
        // fixes how large it appears. This changes the image object returned by Value itself.
        image.SetResolution(300f, 300f);
        gx.DrawImage(image, 50f, 10f);
    }

    /// <summary>
    /// Stacks the digits 2, 0, 1, 2 at x = 143, in steps of 6 from y = 4.3 (4.3, 10.3, 16.3, 22.3);
    /// the third glyph is moved 0.3 left, to 142.7.
    /// </summary>
    private static void RenderVerticalYearRight(Graphics gx)
    {
        const float startPointX = 143f;
        const float offsetY = 6f;
        const float startPointY = 4.3f;
        var brush = new SolidBrush(Color.AntiqueWhite);
        var pos1 = new RectangleF(startPointX, startPointY, 3f, 3f);
        var pos2 = new RectangleF(startPointX, startPointY + offsetY, 3f, 3f);
        var pos3 = new RectangleF(startPointX - 0.3f, startPointY + offsetY + 6f, 3f, 3f);
        var pos4 = new RectangleF(startPointX, startPointY + offsetY + 12f, 3f, 3f);
        var lsize = new SizeF(3f, 3f);
        var csize = new SizeF(16f, 15f);
        var dsize = new SizeF(16f, 15f);
        RenderGlyph(gx, brush, '2', pos1, lsize, csize, dsize);
        RenderGlyph(gx, brush, '0', pos2, lsize, csize, dsize);
        RenderGlyph(gx, brush, '1', pos3, lsize, csize, dsize);
        RenderGlyph(gx, brush, '2', pos4, lsize, csize, dsize);
    }

    /// <summary>
    /// Mirror of RenderVerticalYearRight at x = 5 in DodgerBlue with the digits 2, 0, 1, 7; the
    /// same 0.3 shift puts the third glyph at x = 4.7.
    /// </summary>
    private static void RenderVerticalYearLeft(Graphics gx)
    {
        var startPointX = 5f;
        var offsetY = 6f;
        var startPointY = 4.3f;
        var brush = new SolidBrush(Color.DodgerBlue);
        var pos1 = new RectangleF(startPointX, startPointY, 3f, 3f);
        var pos2 = new RectangleF(startPointX, startPointY + offsetY, 3f, 3f);
        var pos3 = new RectangleF(startPointX - 0.3f, startPointY + offsetY + 6f, 3f, 3f);
        var pos4 = new RectangleF(startPointX, startPointY + offsetY + 12f, 3f, 3f);
        var lsize = new SizeF(3f, 3f);
        var csize = new SizeF(16f, 15f);
        var dsize = new SizeF(16f, 15f);
        RenderGlyph(gx, brush, '2', pos1, lsize, csize, dsize);
        RenderGlyph(gx, brush, '0', pos2, lsize, csize, dsize);
        RenderGlyph(gx, brush, '1', pos3, lsize, csize, dsize);
        RenderGlyph(gx, brush, '7', pos4, lsize, csize, dsize);
    }

    /// <summary>
    /// Fills two DodgerBlue bars, 147 wide and 1.3 tall, starting at x = 2: one at y = 2 and one at
    /// y = 27.5 (2 + 25.5).
    /// </summary>
    private static void RenderHorizontalLines(Graphics gx)
    {
        var brush = new SolidBrush(Color.DodgerBlue);
        var x = 2f;
        var y = 2f;
        var w = 147f;
        var h = 1.3f;
        var offset = 25.5f;
        RenderLine(gx, brush, new RectangleF(x, y, w, h));
        RenderLine(gx, brush, new RectangleF(x, y + offset, w, h));
    }

    private static void RenderLine(Graphics gx, Brush b, RectangleF rect)
    {
        GraphicsPath gfxPath = new GraphicsPath();
        gfxPath.AddRectangle(rect);
        gx.FillPath(b, gfxPath);
    }

    /// <summary>
    /// Holds one rectangle per character slot of Segments, dash slots included, in segment order.
    /// It is empty when Segments is not one of the three shapes GetCharPositions recognises, and
    /// RenderPlate's length check then skips every letter and digit slot.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    /// <summary>
    /// Fill for the left strip, drawn only when IsLeftBlueMargin is set.
    /// </summary>
    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    /// <summary>
    /// The right-hand strip is rounded only at its top-right and bottom-right corners.
    /// </summary>
    private static readonly GraphicsPath[] AbbreviationRects =
    {
        GetRoundedRectangle(new RectangleF(137f, 1.2f, 14f, 29.6f),
            1.5f,
            false,
            true,
            false,
            true)
    };

    /// <summary>
    /// The left strip mirrors the right one, rounded only at top-left and bottom-left.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects =
    {
        GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.6f),
            1.5f,
            true,
            false,
            true,
            false)
    };

    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    /// <summary>
    /// Tests one plate character against one segment Type. '#' in the plate matches any type, '-'
    /// needs a literal dash, '9' any char.IsNumber character and 'X' any char.IsLetter character.
    /// Any other type rejects everything, so ('9','5') is true and ('X','5') is false.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol)
    {
        if (plateSymbol == '#') return true;
        switch (type)
        {
            case '-':
                return plateSymbol == '-';
            case '9':
                // char.IsNumber accepts other Unicode numerals such as '½', not only 0 to 9.
                return char.IsNumber(plateSymbol);
            case 'X':
                return char.IsLetter(plateSymbol);
        }

        return false;
    }

    /// <summary>
    /// Accepts a plate that fills the segments exactly, with or without its dashes; a null plate or
    /// null Segments gives false.
    /// </summary>
    public override bool Validate(string plate)
    {
        if (Segments != null && plate != null)
        {
            // The default section is written first, but C# tries the pattern case before falling
            // back to default, so the order of the sections has no effect.
            switch (plate.Length)
            {
                // A plate shorter or longer than the sample is read without dashes, so dash
                // segments are skipped; for the first layout, 2+3+2 digits and letters use seven.
                default:
                {
                    // Each branch reads the plate left to right with one index and stops at the
                    // first character that does not match.
                    var plateIdx = 0;
                    foreach (var segment in Segments)
                    {
                        // A dash typed into a plate of a non-sample length fails where it lands,
                        // because '-' is neither a number nor a letter.
                        if (segment.Type == '-') continue;
                        for (var j = 0; j < segment.Length; j++)
                        {
                            // Stops before reading past the plate's end when the segments need
                            // more characters than the plate has.
                            if (plateIdx >= plate.Length) return false;
                            if (!MatchPosition(segment.Type, plate[plateIdx])) return false;
                            plateIdx++;
                        }
                    }

                    // Rejects a plate that still has characters left after every segment is used.
                    if (plateIdx != plate.Length) return false;
                    break;
                }
                // A plate as long as the sample must carry its dashes, so every segment, dash ones
                // included, uses a character; for example "12-AB-345" style layouts with 2+1+2+1+3
                // need nine, while 3+1+2+1+3 needs ten.
                case var length when length == SamplePlate.Length:
                {
                    // In this branch each dash segment also uses plate characters, and
                    // MatchPosition accepts only '-' or '#' there.
                    var plateIdx = 0;
                    foreach (var segment in Segments)
                    {
                        for (var j = 0; j < segment.Length; j++)
                        {
                            if (plateIdx >= plate.Length) return false;
                            if (!MatchPosition(segment.Type, plate[plateIdx])) return false;
                            plateIdx++;
                        }
                    }

                    if (plateIdx != plate.Length) return false;
                    break;
                }
            }

            // Reached only when the chosen branch matched every character exactly.
            return true;
        }

        return false;
    }

    /// <summary>
    /// Concatenates each segment's Type, repeated Length times; for example (2,'9') followed by
    /// (2,'X') gives "99XX". Null Segments gives an empty string.
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments != null)
        {
            var str = new StringBuilder();
            foreach (var segment in Segments)
            {
                for (var j = 0; j < segment.Length; j++)
                {
                    str.Append(segment.Type);
                }
            }

            return str.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Picks one of three fixed horizontal layouts from the shape of Segments, then adds one
    /// rectangle per slot. Each slot sits at x = stepX × factor + MainTextNumberSpacing × charIdx
    /// and y = MainTextTopAlign, where charIdx counts every slot so far and the factor depends on
    /// the segment index. Any other shape yields no rectangles.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            var charIdx = 0;
            var charPositions = new List<RectangleF>();
            float stepX = 10;
            var specialMode = 0;
            var segmentIdx = 0;
            var segmentCount = Segments.Count;
            // The shape test checks only the segment count and two entries. With 4 segments,
            // (2,'9') then (3,'9') gives mode 1. With 5 segments, (2,'9') or (3,'9') first and
            // (2,'X') third gives mode 2 or mode 3. Any other count leaves specialMode at 0.
            switch (segmentCount)
            {
                case 4:
                    if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(3, '9'))
                    {
                        specialMode = 1;
                        break;
                    }

                    break;
                case 5:
                    if (Segments[0] == new PlateSegment(2, '9') && Segments[2] == new PlateSegment(2, 'X'))
                    {
                        specialMode = 2;
                        break;
                    }

                    if (Segments[0] == new PlateSegment(3, '9') && Segments[2] == new PlateSegment(2, 'X'))
                    {
                        specialMode = 3;
                        break;
                    }

                    break;
            }


            // charIdx keeps rising across segments, so each later segment uses a different factor
            // to set its group's start. In mode 1 the first two digits sit at 15.8 and 31.8, and
            // the next three at 38 + 32 = 70, 86 and 102, leaving a wider gap between the groups.
            foreach (var segment in Segments)
            {
                switch (specialMode)
                {
                    case 1:
                        switch (segmentIdx)
                        {
                            case 0:
                                for (var j = 0; j < segment.Length; j++)
                                {
                                    charPositions.Add(new RectangleF(
                                        new PointF(
                                            x: stepX * 1.58f + MainTextNumberSpacing * charIdx,
                                            y: MainTextTopAlign),
                                        SymbolSize));
                                    charIdx++;
                                }

                                break;
                            case 1:
                                for (var j = 0; j < segment.Length; j++)
                                {
                                    charPositions.Add(new RectangleF(
                                        new PointF(
                                            x: stepX * 3.80f + MainTextNumberSpacing * charIdx,
                                            y: MainTextTopAlign),
                                        SymbolSize));
                                    charIdx++;
                                }

                                break;
                            case 2:
                                for (var j = 0; j < segment.Length; j++)
                                {
                                    charPositions.Add(new RectangleF(
                                        new PointF(
                                            x: stepX * 3.50f + MainTextNumberSpacing * charIdx,
                                            y: MainTextTopAlign),
                                        SymbolSize));
                                    charIdx++;
                                }

                                break;
                            case 3:
                                for (var j = 0; j < segment.Length; j++)
                                {
                                    charPositions.Add(new RectangleF(
                                        new PointF(
                                            x: stepX * 3.20f + MainTextNumberSpacing * charIdx,
                                            y: MainTextTopAlign),
                                        SymbolSize));
                                    charIdx++;
                                }

                                break;
                        }

                        break;
                    // In mode 2 the two leading digits land at 13 and 29 and the first dash slot
                    // at 11 + 32 = 43; where later groups start depends on the dash segments'
                    // lengths.
                    case 2:
                        switch (segmentIdx)
                        {
                            case 0:
                                for (var j = 0; j < segment.Length; j++)
                                {
                                    charPositions.Add(new RectangleF(
                                        new PointF(
                                            x: stepX * 1.30f + MainTextNumberSpacing * charIdx,
                                            y: MainTextTopAlign),
                                        SymbolSize));
                                    charIdx++;
                                }

                                break;
                            case 1:
                                for (var j = 0; j < segment.Length; j++)
                                {
                                    charPositions.Add(new RectangleF(
                                        new PointF(
                                            x: stepX * 1.10f + MainTextNumberSpacing * charIdx,
                                            y: MainTextTopAlign),
                                        SymbolSize));
                                    charIdx++;
                                }

                                break;
                            case 2:
                                for (var j = 0; j < segment.Length; j++)
                                {
                                    charPositions.Add(new RectangleF(
                                        new PointF(
                                            x: stepX * 0.90f + MainTextNumberSpacing * charIdx,
                                            y: MainTextTopAlign),
                                        SymbolSize));
                                    charIdx++;
                                }

                                break;
                            case 3:
                                for (var j = 0; j < segment.Length; j++)
                                {
                                    charPositions.Add(new RectangleF(
                                        new PointF(
                                            x: stepX * 0.70f + MainTextNumberSpacing * charIdx,
                                            y: MainTextTopAlign),
                                        SymbolSize));
                                    charIdx++;
                                }

                                break;
                            case 4:
                                for (var j = 0; j < segment.Length; j++)
                                {
                                    charPositions.Add(new RectangleF(
                                        new PointF(
                                            x: stepX * 0.70f + MainTextNumberSpacing * charIdx,
                                            y: MainTextTopAlign),
                                        SymbolSize));
                                    charIdx++;
                                }

                                break;
                        }

                        break;
                    // Mode 3 uses SymbolSizeNarrow for every slot, digits and letters alike; its
                    // three leading digits land at 15, 31 and 47.
                    case 3:
                        switch (segmentIdx)
                        {
                            case 0:
                                for (var j = 0; j < segment.Length; j++)
                                {
                                    charPositions.Add(new RectangleF(
                                        new PointF(
                                            x: stepX * 1.5f + MainTextNumberSpacing * charIdx,
                                            y: MainTextTopAlign),
                                        SymbolSizeNarrow));
                                    charIdx++;
                                }

                                break;
                            case 1:
                                for (var j = 0; j < segment.Length; j++)
                                {
                                    charPositions.Add(new RectangleF(
                                        new PointF(
                                            x: stepX * 1.2f + MainTextNumberSpacing * charIdx,
                                            y: MainTextTopAlign),
                                        SymbolSizeNarrow));
                                    charIdx++;
                                }

                                break;
                            case 2:
                                for (var j = 0; j < segment.Length; j++)
                                {
                                    charPositions.Add(new RectangleF(
                                        new PointF(
                                            x: stepX * 0.90f + MainTextNumberSpacing * charIdx,
                                            y: MainTextTopAlign),
                                        SymbolSizeNarrow));
                                    charIdx++;
                                }

                                break;
                            case 3:
                                for (var j = 0; j < segment.Length; j++)
                                {
                                    charPositions.Add(new RectangleF(
                                        new PointF(
                                            x: stepX * 0.40f + MainTextNumberSpacing * charIdx,
                                            y: MainTextTopAlign),
                                        SymbolSizeNarrow));
                                    charIdx++;
                                }

                                break;
                            case 4:
                                for (var j = 0; j < segment.Length; j++)
                                {
                                    // The last group drops the stepX term and shifts 1 unit left
                                    // instead, so its position comes from charIdx alone.
                                    charPositions.Add(new RectangleF(
                                        new PointF(
                                            x: MainTextNumberSpacing * charIdx - 1f,
                                            y: MainTextTopAlign),
                                        SymbolSizeNarrow));
                                    charIdx++;
                                }

                                break;
                        }

                        break;
                    // An unrecognised shape adds nothing, so the returned array is empty.
                    default:
                        break;
                }

                segmentIdx++;
            }

            return charPositions.ToArray();
        }

        return Preallocated<RectangleF>.EmptyArray;
    }

    /// <summary>
    /// Fills the whole design rectangle with the outer radius. This is the border colour when a
    /// border brush exists, and otherwise the only background fill.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        BasePlateControlStencil.FillRoundedRectangle(gx,
            b,
            DefaultPaintRectF,
            OuterRoundingRadius);
    }

    /// <summary>
    /// Fills a rectangle inset by BorderSize at the left and top, sized MainPartWidth by
    /// MainPartHeight, with the smaller inner radius.
    /// </summary>
    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        BasePlateControlStencil.FillRoundedRectangle(gx,
            b,
            new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
            InnerRoundingRadius);
    }

    /// <summary>
    /// Uses the default DashSize, SymbolSize and LetterSize; RenderPlate draws every plate glyph
    /// through this overload.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        RenderGlyph(g, b, c, pos, DashSize, SymbolSize, LetterSize);
    }

    /// <summary>
    /// Looks the character up in GlyphFont and draws nothing when it has no path. Dashes use
    /// dashSize and move 3 units right, digits (char.IsNumber) use symbolSize, and every other
    /// character uses letterSize.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos, SizeF dashSize, SizeF symbolSize, SizeF letterSize)
    {
        var gpath = GlyphFont.GetGlyph(c);
        if (gpath != null)
        {
            SizeF size;
            if (c == '-')
            {
                size = dashSize;
                // pos is a by-value copy of the RectangleF struct, so this shift changes neither
                // the caller's rectangle nor the stored position table.
                pos.X += 3;
            }
            else
            {
                size = char.IsNumber(c) ? symbolSize : letterSize;
            }

            BasePlateControlStencil.FillGlyph(g, b, gpath, size, pos);
        }
    }

    /// <summary>
    /// Strips '-', ' ' and '_' from the plate so the remaining characters are read in order by
    /// pIdx. A second index, sIdx, walks _charPositions slot by slot alongside Segments.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate)
    {
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");
        int pIdx = 0, sIdx = 0;
        foreach (var segment in Segments)
        {
            if (segment.Type == '-')
            {
                for (var j = 0; j < segment.Length; j++)
                {
                    // Dash slots always draw a '-' glyph, whatever the input holds, and use up one
                    // rectangle each without consuming a plate character.
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions[sIdx++]);
                }
            }
            else
            {
                for (var j = 0; j < segment.Length; j++)
                {
                    // A plate shorter than the layout leaves its trailing slots blank, while sIdx
                    // still advances so later dash slots keep their places. Extra plate characters
                    // are ignored, and no type check is made, so a letter in a digit slot is drawn
                    // as given.
                    if (pIdx < plate.Length && _charPositions.Length >= sIdx + 1)
                        RenderGlyph(gx, ForegroundBrush, plate[pIdx++], _charPositions[sIdx]);
                    sIdx++;
                }
            }
        }
    }

    /// <summary>
    /// Each step paints over the previous ones, in this order: background, left strip with its
    /// letters, image, then vertical letters, digit columns and horizontal bars on top.
    /// </summary>
    private void RenderBackground(Graphics gx)
    {
        // With a border brush, the outer shape takes that brush and the inset main part takes the
        // background, which shows a frame BorderSize wide; a null BorderBrush fills the whole
        // shape with the background.
        if (BorderBrush != null)
        {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush);
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush);
        }

        // The strip and its small letters share one flag, so the letters never appear without the
        // strip.
        if (IsLeftBlueMargin)
        {
            gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
            RenderHorizontalRKS(gx);
        }

        if (IsFlagPresent)
        {
            RenderGerb(gx);
        }

        if (IsVerticalRKS)
            RenderVerticalRKS(gx);
        if (IsVerticalYearRight)
            RenderVerticalYearRight(gx);
        if (IsVerticalYearLeft)
            RenderVerticalYearLeft(gx);
        if (IsHorizontalBlueLines)
            RenderHorizontalLines(gx);
    }

    /// <summary>
    /// Maps design coordinates onto targetRect by replacing the Graphics transform for the duration
    /// of the call. The caller's transform is restored in finally, even if rendering throws.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
        FixPaintRect(ref targetRect);
        var transform = gx.Transform;
        // The scale matrix replaces the existing transform rather than multiplying it, so any
        // caller transform is ignored while drawing.
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);

            // Only the plate text depends on the plate; background and decorations are drawn even
            // for a null or empty string.
            if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                RenderPlate(gx, plate);
        }
        finally
        {
            gx.Transform = transform;
        }
    }
}
