/*
 * Draws and checks one-line plates described by a list of segments. The constructor copies brushes
 * and segments from BgStencilParameters, then precomputes one glyph rectangle per slot and a
 * sample pattern. Validate matches text against segment types without drawing. Draw sets a scaling
 * transform, paints the rounded background, optional border and flag, then places plate characters
 * into the precomputed slots in segment order. The flag paths are static and shared by all
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

internal class BaseBgStencilImpl : BaseBgStencil
{
    /// <summary>
    /// One slot per glyph in segment order, indexed sequentially by RenderPlate.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    /// <summary>
    /// A 14 by 29.6 rounded area at (1.2, 1.2) that holds the flag markings.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects = new[]
    {
        GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.6f), 1.5f, true, false, true, false)
    };

    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    /// <summary>
    /// All markings form one path of closed figures, filled together in white.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
        var path = new GraphicsPath();

        var center = new PointF(7.7f, 10.0f);
        const int numEllipses = 12;
        const float radius = 4.0f;

        for (var i = 0; i < numEllipses; i++)
        {
            // Twelve dots of diameter 1, 30 degrees apart on radius 4 around (7.7, 10): i = 0
            // centres a dot at (11.7, 10), and i = 3 centres one at (7.7, 14).
            var angle = 2 * Math.PI * i / numEllipses;
            var x = (float)(center.X + Math.Cos(angle) * radius);
            var y = (float)(center.Y + Math.Sin(angle) * radius);
            path.AddEllipse(x - 0.5f, y - 0.5f, 1, 1);
        }

        // The remaining figures lie between y = 20 and about y = 26.3; each ends with CloseFigure
        // so the next set of lines does not join it.
        path.AddArc(3.91f, 20.111f, 3.33f, 3.515f, 53, -148);
        path.AddLines(new[]
        {
            new PointF(5.575f, 20.111f), new PointF(2.8f, 20.111f), new PointF(2.8f, 26.29f), new PointF(5.575f, 26.29f)
        });
        path.AddArc(3.91f, 22.775f, 3.33f, 3.515f, 97, -148);
        path.CloseFigure();
        path.AddLines(new[]
        {
            new PointF(5.02f, 21.11f), new PointF(3.725f, 21.11f), new PointF(3.725f, 22.775f),
            new PointF(5.02f, 22.775f)
        });
        path.AddArc(4.835f, 21.11f, 1.48f, 1.665f, 90, -180);
        path.CloseFigure();
        path.AddLines(new[]
        {
            new PointF(5.02f, 23.7f), new PointF(3.725f, 23.7f), new PointF(3.725f, 25.365f), new PointF(5.02f, 25.365f)
        });
        path.AddArc(4.835f, 23.7f, 1.48f, 1.665f, 90, -180);
        path.CloseFigure();

        path.AddArc(8, 20, 5.18f, 6.29f, -50, -260);
        path.AddLines(new[]
        {
            new PointF(12.44f, 22.145f), new PointF(10.59f, 22.145f), new PointF(10.59f, 23.255f),
            new PointF(11.515f, 23.255f)
        });
        path.AddArc(8.925f, 21.11f, 3.33f, 4.07f, 65, 245);
        path.CloseFigure();

        return path;
    }

    public Brush BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }

    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    public bool IsEuFlagPresent { get; set; }

    protected IReadOnlyList<PlateSegment> Segments { get; }

    public override string SamplePlate { get; }

    /// <summary>
    /// Segments is assigned before GetCharPositions and GetSamplePlate run, since both read it.
    /// </summary>
    public BaseBgStencilImpl(BgStencilParameters parameters)
    {
        Argument.IsNotNull(parameters, nameof(parameters));

        // Only the very Brushes.White object, which is the parameters' default, is swapped for a
        // vertical gradient from (251, 251, 251) to (227, 227, 227) over DefaultPaintRect; any
        // other brush is used as given.
        if (parameters.BackgroundBrush == Brushes.White)
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251),
                Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
        else
            BackgroundBrush = parameters.BackgroundBrush;

        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        IsEuFlagPresent = parameters.IsEuFlagPresent;
        Segments = parameters.Segments;
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// A '#' in the text matches any slot. Otherwise '-' needs a dash, '9' needs a char.IsNumber
    /// character and 'X' needs a char.IsLetter one; any other type never matches.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol)
    {
        if (plateSymbol == '#') return true;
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
    /// The plate must fill the segments exactly; a null plate or null Segments returns false.
    /// </summary>
    public override bool Validate(string plate)
    {
        if (Segments != null && plate != null)
        {
            var numPlateChars = plate.Length;
            // With segments 2X, 4 digits, 2X, "AB1234CD" takes the eight-character branch and
            // passes, while "AB1234C" takes the default branch and fails at the eighth slot.
            switch (numPlateChars)
            {
                // For a plate of any length but eight dash segments are skipped, so only letter
                // and digit positions are checked against the text.
                default:
                {
                    var plateIndex = 0;
                    foreach (var segment in Segments)
                    {
                        if (segment.Type == '-') continue;
                        for (var k = 0; k < segment.Length; k++)
                        {
                            // Returns false when the segments need more characters than the plate
                            // has; extra trailing characters are rejected after the loop.
                            if (plateIndex >= plate.Length) return false;
                            if (!MatchPosition(segment.Type, plate[plateIndex])) return false;
                            plateIndex++;
                        }
                    }
                    if (plateIndex != plate.Length) return false;
                }
                    break;
                // Here dash segments are not skipped, so each dash slot must hold '-' or '#'.
                case 8:
                {
                    var plateIndex = 0;
                    foreach (var segment in Segments)
                    for (var k = 0; k < segment.Length; k++)
                    {
                        if (plateIndex >= plate.Length) return false;
                        if (!MatchPosition(segment.Type, plate[plateIndex])) return false;
                        plateIndex++;
                    }
                    if (plateIndex != plate.Length) return false;
                }
                    break;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Segments 1X, 4 digits, 2X give "X9999XX"; null Segments give an empty string.
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments != null)
        {
            var sb = new StringBuilder();
            foreach (var segment in Segments)
            for (var j = 0; j < segment.Length; j++)
                sb.Append(segment.Type);

            return sb.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Slots exist only for two exact three-segment lists, compared with PlateSegment equality:
    /// 2X-4-2X is type 1 and 1X-4-2X is type 2. Any other list keeps type 0, adds no slots and
    /// returns an empty array, so RenderPlate then draws no plate characters.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments != null)
        {
            var pos = 0;
            var positions = new List<RectangleF>();

            const float easyFirstPart = 19f;

            var type = 0;

            if (Segments.Count == 3 &&
                Segments[0] == new PlateSegment(2, 'X') &&
                Segments[1] == new PlateSegment(4, '9') &&
                Segments[2] == new PlateSegment(2, 'X'))
                type = 1;
            else if (Segments.Count == 3 &&
                     Segments[0] == new PlateSegment(1, 'X') &&
                     Segments[1] == new PlateSegment(4, '9') &&
                     Segments[2] == new PlateSegment(2, 'X'))
                type = 2;

            // ss is the segment index and pos the slot count across segments; each segment adds
            // its own left offset to a 15-unit step.
            var ss = 0;
            foreach (var segment in Segments)
            {
                // Type 1 puts the letters at 19 and 34 and the digits at 23.75 + 15 * pos, which
                // gives 53.75 to 98.75.
                if (type == 1)
                {
                    if (ss == 0)
                        for (var j = 0; j < segment.Length; j++)
                        {
                            positions.Add(new RectangleF(new PointF(easyFirstPart + 15f * pos, MainTextTopAlign),
                                SymbolSize));
                            pos++;
                        }
                    else if (ss == 1)
                        for (var j = 0; j < segment.Length; j++)
                        {
                            positions.Add(new RectangleF(
                                new PointF(easyFirstPart * 1.25f + 15f * pos, MainTextTopAlign), SymbolSize));
                            pos++;
                        }
                    else if (ss == 2)
                        for (var j = 0; j < segment.Length; j++)
                        {
                            positions.Add(new RectangleF(
                                new PointF(easyFirstPart * InnerRoundingRadius + 15f * pos, MainTextTopAlign),
                                SymbolSize));
                            pos++;
                        }
                }
                else if (type == 2)
                {
                    // Type 2 puts the letter at 19, the digits at 38 + 15 * pos (53 to 98) and the
                    // last letters at 116.8 and 131.8.
                    if (ss == 0)
                        for (var j = 0; j < segment.Length; j++)
                        {
                            positions.Add(new RectangleF(new PointF(easyFirstPart + 15f * pos, MainTextTopAlign),
                                SymbolSize));
                            pos++;
                        }
                    else if (ss == 1)
                        for (var j = 0; j < segment.Length; j++)
                        {
                            positions.Add(new RectangleF(
                                new PointF(easyFirstPart * 2f + 15f * pos, MainTextTopAlign), SymbolSize));
                            pos++;
                        }
                    else if (ss == 2)
                        for (var j = 0; j < segment.Length; j++)
                        {
                            positions.Add(new RectangleF(
                                new PointF(easyFirstPart * 2.2f + 15f * pos, MainTextTopAlign), SymbolSize));
                            pos++;
                        }
                }

                ss++;
            }

            return positions.ToArray();
        }

        return Preallocated<RectangleF>.EmptyArray;
    }

    /// <summary>
    /// Covers the whole region; when a border brush is set, the main part, inset by BorderSize, is
    /// painted over it afterwards.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b,
            new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
            InnerRoundingRadius);
    }

    /// <summary>
    /// Characters with no glyph in GlyphFont draw nothing. A dash uses DashSize shifted 3 units
    /// right in its slot, digits use SymbolSize and all other characters LetterSize.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        var glyph = GlyphFont.GetGlyph(c);
        if (glyph != null)
        {
            SizeF glyphSize;
            if (c == '-')
            {
                glyphSize = DashSize;
                pos.X += 3f;
            }
            else
            {
                glyphSize = char.IsNumber(c) ? SymbolSize : LetterSize;
            }

            FillGlyph(g, b, glyph, glyphSize, pos);
        }
    }

    /// <summary>
    /// Separators are stripped first, so "AB-1234 CD" becomes "AB1234CD". Dash segments draw '-' in
    /// their own slots without using text. Other slots take text characters in order and are left
    /// blank once text or slots run out, so extra text is ignored.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate)
    {
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        var plateIndex = 0;
        var index = 0;
        foreach (var segment in Segments)
            if (segment.Type == '-')
                for (var i = 0; i < segment.Length; i++)
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions[index++]);
            else

                for (var i = 0; i < segment.Length; i++)
                    if (plateIndex < plate.Length && _charPositions.Length >= index + 1)
                        RenderGlyph(gx, ForegroundBrush, plate[plateIndex++], _charPositions[index++]);
    }

    /// <summary>
    /// The border goes first, the main part over it and the flag last so it lies on top; without a
    /// border brush the background fills the whole region.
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
    /// The caller's transform is restored in finally even if rendering throws, so the Graphics is
    /// not left scaled; empty or null text draws only the background.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
        FixPaintRect(ref targetRect);

        var originalTransform = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);

            if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                RenderPlate(gx, plate);
        }
        finally
        {
            gx.Transform = originalTransform;
        }
    }
}
