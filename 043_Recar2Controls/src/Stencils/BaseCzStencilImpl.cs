/*
 * Renders a plate stencil onto a Graphics target and checks plate text against a list of typed
 * segments. The constructor copies the brushes, the flag switch and the segments from a parameter
 * object. It then precomputes one glyph rectangle per segment position and a sample string, both
 * from the segments alone. Draw swaps in a scaling transform and paints the rounded border and
 * background, then the optional flag shapes, then the characters at the precomputed rectangles,
 * and restores the caller's transform afterwards. Validate walks the same segments but only
 * compares characters.
 */
using Dalledor;
using Dalledor.Framework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace Recar2.Controls.Stencils;

internal class BaseCzStencilImpl : BaseCzStencil
{
    
    // Shared background brush used for EU flag.
    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    /// <summary>
    /// One rounded rectangle spanning x 1.2 to 15.2 and y 1.2 to 30.8 in drawing units, filled
    /// beneath the flag foreground.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects = new[] 
    {
        GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14.0f, 29.6f), 1.5f, true, false, true, false)
    };

    /// <summary>
    /// Builds the white flag artwork as one path: a ring of twelve dots, an arc band made of two
    /// pies, and a closed ten-point outline, in the same units as FlagRects.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
        GraphicsPath path = new GraphicsPath();

        // 12 stars.
        const int stars = 12;

        for (int i = 0; i < stars; i++)
        {
            // Dot centres lie on a circle of radius 4 around (7.7, 10); i = 0 gives (11.7, 10),
            // and i = 3 is a quarter turn, giving (7.7, 14). The half-unit offset below centres
            // each 1.0-wide dot on that point.
            float x = (float)(7.7f + Math.Cos(2.0 * Math.PI * i / stars) * 4.0);
            float y = (float)(10.0 + Math.Sin(2.0 * Math.PI * i / stars) * 4.0);

            path.AddEllipse(x - 0.5f, y - 0.5f, 1.0f, 1.0f);
        }

        // Both pies are concentric around (5.3, 21.825), start at 55 degrees and sweep 250,
        // leaving a gap on the right. The inner pie lies inside the outer one, so under the path's
        // default alternate fill mode their overlap stays unfilled and only the band between the
        // arcs is painted.
        path.AddPie(2.15f, 18f, 6.2999997f, 7.6499996f, 55, 250);
        path.AddPie(3.5f, 19.35f, 3.6f, 4.95f, 55, 250);

        path.CloseFigure();

        // The CloseFigure after this joins the last point (8.15, 19.35) back to the first (8.15,
        // 18), closing the outline.
        path.AddLines(new PointF[]
        {
            new PointF(8.15f, 18.0f),
            new PointF(13.099999f, 18.0f),
            new PointF(13.099999f, 19.35f),
            new PointF(9.5f, 24.3f),
            new PointF(13.099999f, 24.3f),
            new PointF(13.099999f, 25.65f),
            new PointF(8.15f, 25.65f),
            new PointF(8.15f, 24.3f),
            new PointF(11.75f, 19.35f),
            new PointF(8.15f, 19.35f)
        });

        path.CloseFigure();

        return path;
    }

    // Shared flag foreground path.
    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();


    /// <summary>
    /// One rectangle per segment position, dash positions included, computed once in the
    /// constructor. It is empty when Segments is null or matches none of the layouts
    /// GetCharPositions recognizes.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    protected Brush BackgroundBrush { get; }
    protected Brush ForegroundBrush { get; }
    protected Brush BorderBrush { get; }
    protected bool IsEuFlagPresent { get; }

    protected IReadOnlyList<PlateSegment> Segments { get; }

    public override string SamplePlate { get; }

    /// <summary>
    /// Segments must be assigned before GetCharPositions and GetSamplePlate run, because both read
    /// it.
    /// </summary>
    public BaseCzStencilImpl(CzStencilParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));

        // This is a reference comparison. Only the exact Brushes.White instance, which is also the
        // parameters default, is replaced by a vertical near-white to light-grey gradient over
        // DefaultPaintRect. Any other brush, even another solid white one, is used as given.
        if (parameters.BackgroundBrush == Brushes.White)
        {
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
        }
        else
        {
            BackgroundBrush = parameters.BackgroundBrush;
        }

        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        IsEuFlagPresent = parameters.IsEuFlagPresent;
        Segments = parameters.Segments;
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// A '#' in the plate matches any segment type. Type '-' needs a literal dash, '9' any
    /// char.IsNumber character and 'X' any letter; any other type rejects.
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
        }

        return false;
    }

    /// <summary>
    /// Accepts 8 characters with every segment including dashes, or any other length with dash
    /// segments skipped; the plate must fill the segments exactly. Null plate or segments give
    /// false.
    /// </summary>
    public override bool Validate(string? plate)
    {
        // Example with segments 1×'9', 1×'X', 1×'9', 4×'9'. "1A23456" has 7 characters, takes the
        // default branch and fills all 7 positions exactly, so it is valid. "1A234567" takes the
        // length-8 branch, walks only 7 positions and fails the final index check. "1A2345" runs
        // out of characters and fails inside the loop.
        if (Segments != null && plate != null)
        {
            switch (plate.Length)
            {
                case 8:
                {
                    int index = 0;

                    foreach (PlateSegment segment in Segments)
                    {
                        for (int j = 0; j < segment.Length; j++)
                        {
                            // Stops when the plate is shorter than the segments require, before
                            // indexing past its end.
                            if (index >= plate.Length)
                                return false;

                            if (!MatchPosition(segment.Type, plate[index]))
                                return false;

                            index++;
                        }
                    }
                    // Catches plates longer than the segments, which the loop never reaches.
                    if (index != plate.Length)
                        return false;
                    break;
                }
                default:
                {
                    int index = 0;

                    foreach (PlateSegment segment in Segments)
                    {
                        if (segment.Type != '-')
                        {
                            for (int j = 0; j < segment.Length; j++)
                            {
                                if (index >= plate.Length)
                                    return false;

                                if (!MatchPosition(segment.Type, plate[index]))
                                    return false;

                                index++;
                            }
                        }
                    }
                    if (index != plate.Length)
                        return false;
                    break;
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Repeats each segment's type character Length times, so the sample shows the pattern itself;
    /// for example, 1×'9', 2×'X', 4×'9' gives "9XX9999". Null segments give an empty string.
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments != null)
        {
            StringBuilder sb = new StringBuilder();

            foreach (PlateSegment segment in Segments)
            {
                for (int j = 0; j < segment.Length; j++)
                {
                    sb.Append(segment.Type);
                }
            }

            return sb.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Works in two passes. First, the whole segment list is matched against six known layouts to
    /// pick a shaper code. Then every position is placed on the MainTextTopAlign row with
    /// SymbolSize. position counts across all segments, so each layout's cases add their own offset
    /// and pitch to it. An unknown list leaves shaper at 0, no case below matches, and the result
    /// is empty.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            int position = 0;

            var result = new List<RectangleF>();
            float baseXpos = 18f;
            int shaper = 0;
            int segmentIndex = 0;

            #region Shape detection

            switch (Segments.Count)
            {
                // Segments are compared with == against freshly built values, so both the length
                // and the type of each segment must match, in order.
                case 4:
                {
                    if (Segments[0] == new PlateSegment(1, '9') &&
                        Segments[1] == new PlateSegment(1, 'X') &&
                        Segments[2] == new PlateSegment(1, '9') &&
                        Segments[3] == new PlateSegment(4, '9'))
                    {
                        shaper = 1;
                    }
                    else if (Segments[0] == new PlateSegment(3, 'X') &&
                        Segments[1] == new PlateSegment(2, '9') &&
                        Segments[2] == new PlateSegment('-') &&
                        Segments[3] == new PlateSegment(2, '9'))
                    {
                        shaper = 4;
                    }
                }
                break;

                case 3:
                {
                    if (Segments[0] == new PlateSegment(1, '9') &&
                        Segments[1] == new PlateSegment(2, 'X') &&
                        Segments[2] == new PlateSegment(4, '9'))
                    {
                        shaper = 2;
                    }
                    else if (Segments[0] == new PlateSegment(2, '9') &&
                        Segments[1] == new PlateSegment(1, 'X') &&
                        Segments[2] == new PlateSegment(4, '9'))
                    {
                        shaper = 3;
                    }
                    else if (Segments[0] == new PlateSegment(1, 'X') &&
                        Segments[1] == new PlateSegment(1, '9') &&
                        Segments[2] == new PlateSegment(4, '9'))
                    {
                        shaper = 5;
                    }
                }
                break;

                case 2:
                    {
                        if (Segments[0] == new PlateSegment(1, 'X') &&
                            Segments[1] == new PlateSegment(4, '9'))
                        {
                            shaper = 8;
                        }
                    }
                    break;
            }

            #endregion

            foreach (PlateSegment segment in Segments)
            {
                switch (shaper)
                {
                    // Layout 1 (1×'9', 1×'X', 1×'9', 4×'9'): positions 0 to 6 land at x 18, 36,
                    // 48, then 81, 96, 111, 126 after a 33-unit jump before the four-digit block.
                    case 1:
                    {
                        switch (segmentIndex)
                        {
                            case 0:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos + 15 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                            case 1:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos + 18 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                            case 2:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos + 15 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                            case 3:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos * 2 + 15 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                        }
                    }
                    break;

                    // For 1×'9', 2×'X', 4×'9' the x values are 18, 36, 54, 81, 96, 111, 126. For
                    // 2×'9', 1×'X', 4×'9' they are 18, 33, 54, 81, 96, 111, 126.
                    case 2:
                    case 3:
                    {
                        switch (segmentIndex)
                        {
                            case 0:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos + 15 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                            case 1:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos + 18 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                            case 2:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos * 2 + 15 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                        }
                    }
                    break;

                   // Layout 4 (3×'X', 2×'9', dash, 2×'9'): the letters sit at x 11, 29, 47 and the
                   // first digits at 81 and 96. The dash and last digits use offsets 18×1.95 =
                   // 35.1 and 18×1.7 = 30.6 plus 15 per position. With a one-position dash, that
                   // places the dash at 110.1 and the digits at 120.6 and 135.6.
                   case 4:
                    {
                        switch (segmentIndex)
                        {
                            case 0:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos - 7 + 18 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                            case 1:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos * 2 + 15 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                            case 2:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos * (1.95f) + 15 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                            case 3:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos * 1.7f + 15 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                        }
                    }
                    break;

                    // Layout 5 (1×'X', 1×'9', 4×'9'): x 18 and 33, then 84, 99, 114, 129 for the
                    // four-digit block.
                    case 5:
                    {
                        switch (segmentIndex)
                        {
                            case 0:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos + 18 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                            case 1:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos + 15 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                            case 2:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos * 3 + 15 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                        }
                    }
                    break;

                     // Layout 8 (1×'X', 4×'9'): the letter at x 18 and the digits at 87, 102, 117,
                     // 132.
                     case 8:
                    {
                        switch (segmentIndex)
                        {
                            case 0:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos + 18 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                            case 1:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    result.Add(new RectangleF(new PointF(baseXpos * 4 + 15 * position, MainTextTopAlign), SymbolSize));
                                    position++;
                                }
                            }
                            break;
                        }
                    }
                    break;
                }

                // Counts segments, not positions, so it picks the case for the whole segment
                // whatever its length.
                segmentIndex++;
            }

            return result.ToArray();
        }

        return Preallocated<RectangleF>.EmptyArray;
    }

    

    /// <summary>
    /// Fills the whole paint rectangle with the outer radius. When RenderMainPartBackground paints
    /// over it, this brush shows only as the border band.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
    }

    /// <summary>
    /// Characters without a glyph in GlyphFont draw nothing. A dash uses DashSize and shifts 3
    /// units right, digits use SymbolSize, and every other character, '#' included, uses
    /// LetterSize. pos is a struct copy, so the shift leaves the stored rectangle unchanged.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        GraphicsPath? glyphPath = GlyphFont.GetGlyph(c);

        if (glyphPath != null)
        {
            SizeF size;

            if (c == '-')
            {
                size = DashSize;
                pos.X = pos.X + 3;
            }
            else
            {
                size = char.IsNumber(c) ? SymbolSize : LetterSize;
            }

            FillGlyph(g, b, glyphPath, size, pos);
        }
    }

    /// <summary>
    /// Uses two cursors. numberIndex walks the text after '-', ' ' and '_' are removed, while
    /// positionIndex walks every layout slot. Non-dash slots take the next text character, and dash
    /// slots always draw the segment's own '-', so typed dashes are never needed. For example, "1A2
    /// 3456" becomes "1A23456". Shorter text leaves the trailing slots blank, and extra characters
    /// are ignored.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate)
    {
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        int numberIndex = 0;
        int positionIndex = 0;

        foreach (PlateSegment segment in Segments)
        {
            if (segment.Type != '-')
            {
                for (int s = 0; s < segment.Length; s++)
                {
                    // Skips drawing when the text has run out or the layout has fewer rectangles
                    // than positions. positionIndex still advances, keeping later slots aligned.
                    if (numberIndex < plate.Length && _charPositions.Length >= positionIndex + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[numberIndex++], _charPositions[positionIndex]);
                    }
                    positionIndex++;
                }
            }
            else
            {
                for (int s = 0; s < segment.Length; s++)
                {
                    RenderGlyph(gx, ForegroundBrush, segment.Type, _charPositions[positionIndex++]);
                }
            }
        }
    }

    /// <summary>
    /// With a border brush, the border colour fills the whole rounded shape and the background
    /// covers its inset. Without one, the background fills everything. The flag is painted last, on
    /// top of both.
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
        }

        if (IsEuFlagPresent)
        {
            gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
            gx.FillPath(Brushes.White, FlagForegroundPath);
        }
    }

    /// <summary>
    /// The caller's transform is saved and put back in finally, so the Graphics object is left as
    /// it was even if rendering throws. Null or empty text draws only the background and the flag.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {
        FixPaintRect(ref targetRect);

        Matrix originalMatrix = gx.Transform;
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
            gx.Transform = originalMatrix;
        }
    }


}
