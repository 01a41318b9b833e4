/*
 * Paints a two-line plate described by a list of typed segments and checks plate strings against
 * that list. The constructor copies the brushes and segments from the parameters, then derives the
 * glyph rectangles and a sample string from the segments. Draw adjusts the target rectangle,
 * installs the design-to-device transform and paints the background, optional flag strip and
 * glyphs. It then restores the caller's transform. Glyph positions exist only for the two segment
 * layouts that GetCharPositions recognizes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

/// <summary>
///     Stencil implementation for two-lined EST-standard license plate painting.
/// </summary>
internal class TwoLinesEstStencilImpl : TwoLinesEstStencil
{
    #region Glyph drawing properties

    /// <summary>
    /// Glyph boxes in design units, one per non-dash segment position, filled once by
    /// GetCharPositions; never null, possibly empty.
    /// </summary>
    private readonly RectangleF[] _charPositions;
    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
    /// <summary>
    /// The flag strip along the left edge, inside the 1.2 border, spanning almost the full inner
    /// height.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects =
    {
        GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14, 46.66f), InnerRoundingRadius, true, false, true, false)
    };

    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    #endregion

    #region Private methods

    /// <summary>
    /// Builds the white flag overlay. It makes a ring of twelve 1 by 1 dots centred on (7.5, 20)
    /// with radius 4; for i = 0 the dot sits at (11.5, 20). Below the ring it adds three closed
    /// outlines between y 31 and 36.1. Each CloseFigure ends one outline so the next starts a new
    /// figure instead of joining it.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
        var gp = new GraphicsPath();
        for (var i = 0; i < 12; i++)
        {
            var cx = (float)(7.5 + Math.Cos(2 * Math.PI * i / 12) * 4);
            var cy = (float)(20 + Math.Sin(2 * Math.PI * i / 12) * 4);
            gp.AddEllipse(cx - 0.5f, cy - 0.5f, 1, 1);
        }

        gp.AddLines(
            new[]
            {
                    new PointF(5.3f, 31.0f),
                    new PointF(2.0f, 31.0f),
                    new PointF(2.0f, 36.1f),
                    new PointF(5.3f, 36.1f),
                    new PointF(5.3f, 35.2f),
                    new PointF(2.9f, 35.2f),
                    new PointF(2.9f, 34.0f),
                    new PointF(5.3f, 34.0f),
                    new PointF(5.3f, 33.1f),
                    new PointF(2.9f, 33.1f),
                    new PointF(2.9f, 31.9f),
                    new PointF(5.3f, 31.9f),
                    new PointF(5.3f, 31.0f),
            });
        gp.CloseFigure();
        gp.AddArc(6f, 31f, 3.3000002f, 3f, 0, -240);
        gp.AddArc(6.9f, 34f, 1.5f, 1.2f, -45, 225);
        gp.AddArc(6f, 33.1f, 3.3000002f, 3f, 180, -240);
        gp.AddArc(6.9f, 31.9f, 1.5f, 1.2f, 135, 225);
        gp.CloseFigure();

        gp.AddLines(new[] {
                new PointF(10f, 31.0f),
                new PointF(13.3f, 31.0f),
                new PointF(13.3f, 31.9f),
                new PointF(12.1f, 31.9f),
                new PointF(12.1f, 36.1f),
                new PointF(11.2f, 36.1f),
                new PointF(11.2f, 31.9f),
                new PointF(10f, 31.9f),
                new PointF(10f, 31.0f),
                });
        gp.CloseFigure();
        return gp;
    }

    public Brush BackgroundBrush
    {
        get;
        set;
    }

    public Brush ForegroundBrush
    {
        get;
        set;
    }

    public Brush BorderBrush
    {
        get;
        set;
    }

    public System.Drawing.Color ForegroundColor
    {
        get;
        set;
    }

    public bool IsEuFlagPresent
    {
        get;
        set;
    }

    /// <summary>
    /// Layout code set by GetCharPositions: 2 for two digits plus three letters, 4 for two digits
    /// plus two letters; otherwise it stays 0.
    /// </summary>
    public int PlateType
    {
        get;
        set;
    }

    protected IReadOnlyList<PlateSegment> Segments
    {
        get;
    }

    #endregion

    /// <summary>
    /// Each segment's type character repeated by its length, computed once in the constructor.
    /// </summary>
    public override string SamplePlate
    {
        get;
    }

    /// <summary>
    /// Order matters here: Segments must be assigned before GetCharPositions and GetSamplePlate,
    /// which both read it.
    /// </summary>
    public TwoLinesEstStencilImpl(EstStencilParameters parameters)
    {
        Argument.IsNotNull(parameters, nameof(parameters));
        // This is a reference comparison, so only the shared Brushes.White instance is replaced by
        // a vertical near-white-to-light-grey gradient over the default rect. Any other white
        // brush is used as given.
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
    /// Compares one plate character with a segment type. A '#' in the plate matches any type. '9'
    /// accepts any Unicode numeric character and 'X' any letter. A '-' type accepts only '-', and
    /// an unknown type rejects everything.
    /// </summary>
    private static bool MatchPosition (char type, char plateSymbol)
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

    #region BasePlateControlStencil Members

    /// <summary>
    ///     Validates plate string for this particular plate format.
    /// </summary>
    /// <param name="plate">Plate string</param>
    /// <returns>true if the plate matches the format</returns>
    public override bool Validate (string plate)
    {
        // A null segment list or null plate is rejected. Length 7 and lengths outside 4–6 and 8
        // fall to the default case and are rejected.
        if (Segments != null && plate != null)
        {
            var l = plate.Length;

            var plateIndex = 0;
            switch (l)
            {
                // A four- to six-character plate is checked as having dashes left out, so dash segments
                // are skipped. Example: segments 2x'9', '-', 3x'X' accept "12ABC".
                case 4:
                case 5:
                case 6:
                    // need to skip dashes
                    plateIndex = 0;
                    foreach (var s in Segments)
                    {
                        if (s.Type == '-')
                        {
                            continue;
                        }
                        for (var j = 0; j < s.Length; j++)
                        {
                            if (plateIndex >= plate.Length)
                            {
                                return false;
                            }

                            if (!MatchPosition(s.Type, plate[plateIndex]))
                            {
                                return false;
                            }

                            ++plateIndex;
                        }
                    }
                    if (plateIndex != plate.Length)
                    {
                        return false;
                    }
                    break;
                // Eight characters are compared against every segment, dashes included, with none
                // left over.
                case 8:
                    plateIndex = 0;
                    foreach (var s in Segments)
                    {
                        for (var j = 0; j < s.Length; j++)
                        {
                            if (plateIndex >= plate.Length)
                            {
                                return false;
                            }

                            if (!MatchPosition(s.Type, plate[plateIndex]))
                            {
                                return false;
                            }

                            ++plateIndex;
                        }
                    }
                    if (plateIndex != plate.Length)
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }

        return false;
    }
    #endregion

    #region Private methods

    /// <summary>
    /// For example, segments (2,'9') and (3,'X') give "99XXX"; with no segments the result is
    /// empty.
    /// </summary>
    private string GetSamplePlate ()
    {
        if (Segments != null)
        {
            var sb = new StringBuilder();
            foreach (var s in Segments)
            {
                for (var j = 0; j < s.Length; j++)
                {
                    sb.Append(s.Type);
                }
            }

            return sb.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    ///     Records symbol positions where they would be painted by the Draw method corresponding to segments description.
    /// </summary>
    /// <returns>array of positions of plate's symbols</returns>
    private RectangleF[] GetCharPositions ()
    {
        // All glyphs share top 12. The first segment starts at x = 17, and the second starts
        // further right while the offset keeps counting across segments. For type 2 this gives
        // digits at 17 and 32 and letters at 23.8 + 15·offset: 53.8, 68.8 and 83.8. For type 4 it
        // gives 17 and 35.75, then 21.25 + 18.75·offset: 58.75 and 77.5.
        if (Segments != null)
        {
            var offset = 0;
            var l = new List<RectangleF>();
            float startX = 17;
            var counter = 0;
            // Layout detection compares segments by value. At construction PlateType starts at 0,
            // so any other segment list produces no rectangles and an empty array.
            if (Segments.Count == 2)
            {
                if (Segments[0] == new PlateSegment(2, '9') &&
                    Segments[1] == new PlateSegment(3, 'X'))
                {
                    PlateType = 2;
                }
                else if (Segments[0] == new PlateSegment(2, '9') &&
                    Segments[1] == new PlateSegment(2, 'X'))
                {
                    PlateType = 4;
                }
            }

            foreach (var pps in Segments)
            {
                if (PlateType == 2)
                {
                    if (counter == 0)
                    {
                        for (var j = 0; j < pps.Length; j++)
                        {
                            l.Add(
                                new RectangleF(
                                    new PointF(startX + MainTextNumberSpacing * offset, MainTextTopAlign),
                                    SymbolSize));
                            ++offset;
                        }
                    }
                    else if (counter == 1)
                    {
                        for (var j = 0; j < pps.Length; j++)
                        {
                            l.Add(
                                new RectangleF(
                                    new PointF(startX * 1.4f + MainTextNumberSpacing * offset, MainTextTopAlign),
                                    SymbolSize));
                            ++offset;
                        }
                    }
                }
                else if (PlateType == 4)
                {
                    if (counter == 0)
                    {
                        for (var j = 0; j < pps.Length; j++)
                        {
                            l.Add(
                                new RectangleF(
                                    new PointF(startX + 18.75f * offset, MainTextTopAlign),
                                    BigSymbolSize));
                            ++offset;
                        }
                    }
                    else if (counter == 1)
                    {
                        for (var j = 0; j < pps.Length; j++)
                        {
                            l.Add(
                                new RectangleF(
                                    new PointF(startX * 1.25f + 18.75f * offset, MainTextTopAlign),
                                    BigSymbolSize));
                            ++offset;
                        }
                    }
                }

                counter++;
            }

            return l.ToArray();
        }

        // An empty array rather than null when there are no segments, so Draw still reaches
        // RenderPlate. RenderPlate's foreach over the null Segments list is only skipped because
        // empty plates never get that far.
        return Preallocated<RectangleF>.EmptyArray;
    }

    /// <summary>
    /// Fills the whole design region with rounded corners; the border colour shows where the main
    /// part is not painted over it.
    /// </summary>
    protected static void RenderBorderBackground (Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    /// <summary>
    /// Inset by BorderSize on every side with a smaller corner radius, leaving a 1.2 frame of the
    /// border fill visible.
    /// </summary>
    protected static void RenderMainPartBackground (Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
    }

    /// <summary>
    ///     Renders one glyph according to Stencil rules.
    /// </summary>
    /// <param name="g">Graphics instance to paint on</param>
    /// <param name="b">Brush that defines color and texture of this glyph</param>
    /// <param name="c">Glyph character</param>
    /// <param name="pos">Position of this glyph inside area of parent's Draw call</param>
    protected void RenderGlyph (Graphics g, Brush b, char c, RectangleF pos)
    {
        // Characters with no glyph path are skipped silently, leaving their slot empty.
        var gp = GlyphFont.GetGlyph(c);
        if (gp != null)
        {
            SizeF size;
            // Dashes use the wider dash box and move 3 units right. Digits use the taller symbol
            // box and everything else the letter box. The size comes from the character, not from
            // the slot's rectangle.
            if (c == '-')
            {
                size = DashSize;
                pos.X += 3;
            }
            else
            {
                size = char.IsNumber(c) ? SymbolSize : LetterSize;
            }

            FillGlyph(g, b, gp, size, pos);
        }
    }

    /// <summary>
    ///     Renders sequence of symbols according to Stencil rules.
    /// </summary>
    /// <param name="gx">Graphics instance to draw on</param>
    /// <param name="plate">The plate string to render</param>
    protected void RenderPlate (Graphics gx, string plate)
    {
        // Separators are stripped so the input lines up with non-dash slots one to one. For
        // example, "12 ABC" and "12-ABC" both become "12ABC".
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        var platePos = 0;
        var charPos = 0;
        foreach (var s in Segments)
        {
            // Dash segments draw a '-' glyph at the next slot regardless of the input text, since
            // dashes were removed from the plate above.
            if (s.Type == '-')
            {
                for (var j = 0; j < s.Length; j++)
                {
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions[charPos++]);
                }
            }
            else
            {
                for (var j = 0; j < s.Length; j++)
                {
                    // Stops placing glyphs when the input runs out or no slot is left. A short
                    // plate leaves trailing slots blank, and extra characters are ignored.
                    if (platePos < plate.Length && _charPositions.Length >= charPos + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[platePos], _charPositions[charPos]);
                        ++platePos;
                        ++charPos;
                    }
                }
            }
        }
    }

    /// <summary>
    /// With a border brush, the border, the inset main part and, if enabled, the flag strip with
    /// its white overlay are painted in that order, each over the last. Without one, the whole
    /// region is filled with the background brush and no flag is drawn.
    /// </summary>
    private void RenderBackground (Graphics gx)
    {
        if (BorderBrush != null)
        {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush);
            if (IsEuFlagPresent)
            {
                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                gx.FillPath(Brushes.White, FlagForegroundPath);
            }
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush);
        }
    }

    /// <summary>
    /// The target rect is adjusted first because SetScale derives its scale from the width alone.
    /// The caller's transform is saved and restored in finally, so an exception while painting does
    /// not leave the Graphics scaled. A null or empty plate draws only the background.
    /// </summary>
    public override void Draw (Graphics gx, Rectangle targetRect, string plate)
    {
        FixPaintRect(ref targetRect);
        var originalTransform = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);

            if (!string.IsNullOrEmpty(plate))
            {
                if (_charPositions != null)
                {
                    RenderPlate(gx, plate);
                }
            }
        }
        finally
        {
            gx.Transform = originalTransform;
        }
    }

    #endregion
}
