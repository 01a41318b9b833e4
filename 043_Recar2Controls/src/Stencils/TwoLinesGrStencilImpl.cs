/*
 * Draws a two-row plate, with three letters on the top row and three digits below, over a rounded
 * border and an optional blue strip at the left edge bearing white shapes. The constructor copies
 * the brushes and segments from GrStencilParameters and precomputes one slot per character.
 * Validate, the sample string and RenderPlate all walk the same segment list. Draw scales the 100
 * by 61.8 layout onto the target and restores the caller's transform afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

internal class TwoLinesGrStencilImpl : TwoLinesGrStencil
{
    private readonly RectangleF[] _charPositions;

    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

    /// <summary>
    /// A single rounded strip 14 wide and 29.6 high at the inner border corner, spanning x 1.2 to
    /// 15.2 beside the top row, left of the first letter at x 30.
    /// </summary>
    private static readonly GraphicsPath[] FlagRects = new[]
    {
        GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14, 29.6f), InnerRoundingRadius, true, false, true, false)
    };

    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    /// <summary>
    /// Builds the white shapes in layout units. First come twelve dots of diameter 1, one every 30
    /// degrees on a circle of radius 4 around (7.7, 10), so i = 0 sits at (11.7, 10) and i = 3 at
    /// (7.7, 14). Three closed outlines follow between y 19 and 26.65.
    /// </summary>
    private static GraphicsPath GetFlagForeground()
    {
        var gp = new GraphicsPath();

        for (var i = 0; i < 12; i++)
        {
            float x = (float)(7.7f + Math.Cos(2 * Math.PI * i / 12) * 4);
            float y = (float)(10 + Math.Sin(2 * Math.PI * i / 12) * 4);

            gp.AddEllipse(x - 1.0f / 2, y - 1.0f / 2, 1.0f, 1.0f);
        }

        gp.AddArc(2.0f, 19.0f, 6.3f, 7.65f, -50.0f, -260);

        gp.AddLines(new[]{
            new PointF(7.4f,  21.825f),
            new PointF(5.15f,  21.825f),
            new PointF(5.15f,  23.175f),
            new PointF(6.275f, 23.175f) });

        gp.AddArc(3.125f, 20.35f, 4.05f, 4.95f, 65, 245);

        // Closing the figure begun by the first arc makes the next arc start a new figure instead
        // of joining it with a line.
        gp.CloseFigure();

        gp.AddArc(8.95f, 19.0f, 4.5f, 4.5f, 90, -180);
        gp.AddLines(new[]{
            new PointF(8.50f, 19.0f),
            new PointF(8.50f, 26.65f),
            new PointF(9.85f, 26.65f),
            new PointF(9.85f, 23.50f),
            new PointF(10.525f, 23.50f),
            new PointF(12.1f, 26.65f),
            new PointF(13.45f, 26.65f),
            new PointF(11.875f, 23.50f),
        });
        gp.CloseFigure();

        // This small figure lies inside the previous one, so under the path's default alternate
        // fill mode it stays unfilled and the blue shows through.
        gp.AddArc(10.3f, 20.35f, 1.8f, 1.8f, 90, -180);
        gp.AddLines(new[]{
            new PointF(9.85f, 20.35f),
            new PointF(9.85f, 22.15f),
        });
        gp.CloseFigure();

        return gp;
    }

    public Brush BackgroundBrush { get; set; }
    
    public Brush ForegroundBrush { get; set; }
    
    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    public bool IsEuFlagPresent { get; set; }

    protected IReadOnlyList<PlateSegment> Segments { get; }

    public override string SamplePlate { get; }

    public TwoLinesGrStencilImpl(GrStencilParameters parameters)
    {
        Argument.IsNotNull(parameters, nameof(parameters));

        // The check compares references, so only the shared Brushes.White instance becomes the
        // light-grey gradient sized to the 100 by 62 rectangle.
        if (parameters.BackgroundBrush == Brushes.White)
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect,
                Color.FromArgb(251, 251, 251),
                Color.FromArgb(227, 227, 227),
                LinearGradientMode.Vertical);
        else
            BackgroundBrush = parameters.BackgroundBrush;

        ForegroundBrush = parameters.ForegroundBrush;

        BorderBrush = parameters.BorderBrush;

        Segments = parameters.Segments;

        // Segments has no setter here, so these slots stay in step with the list that Validate and
        // RenderPlate walk.
        _charPositions = GetCharPositions();

        SamplePlate = GetSamplePlate();

        IsEuFlagPresent = parameters.IsEuFlagPresent;
    }
    
    private static bool MatchPosition(char type, char plateSymbol)
    {
        if (plateSymbol == '#')
            return true;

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
    /// Only lengths 6 and 8 are checked, and every other length is rejected. Six characters are
    /// compared against the non-dash segments and eight against all of them, so with three 'X' and
    /// three '9' "ABC123" passes while "ABC-123", at length 7, fails.
    /// </summary>
    public override bool Validate(string plate)
    {
        if (Segments == null || plate == null)
            return false;

        switch (plate.Length)
        {
            case 6:
            {
                var j = 0;
                foreach (var segment in Segments)
                {
                    if (segment.Type == '-')
                        continue;

                    for (var i = 0; i < segment.Length; i++)
                    {
                        if (j >= plate.Length)
                            return false;
                        if (!MatchPosition(segment.Type, plate[j]))
                            return false;
                        j++;
                    }
                }
                break;
            }
            case 8:
            {
                var j = 0;
                foreach (var segment in Segments)
                {
                    for (var i = 0; i < segment.Length; i++)
                    {
                        if (j >= plate.Length)
                            return false;
                        if (!MatchPosition(segment.Type, plate[j]))
                            return false;
                        j++;
                    }
                }
                // Surplus characters fail here: eight characters against a six-slot layout stop
                // with j at 6.
                if (j != plate.Length)
                    return false;
                break;
            }
            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Three 'X' then three '9' give "XXX999"; null Segments give an empty string.
    /// </summary>
    private string GetSamplePlate()
    {
        if (Segments == null)
            return string.Empty;

        var sb = new StringBuilder();
        foreach (var segment in Segments)
        {
            for (var i = 0; i < segment.Length; i++)
                sb.Append(segment.Type);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Slots exist only for three letters followed by three digits. Any other list, or null, yields
    /// an empty array, so letters and digits are not drawn.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        if (Segments == null)
            return Preallocated<RectangleF>.EmptyArray;

        var segment = 0;
        var positions = new List<RectangleF>();
        float align = 30.0f;
        
        int firstLine;

        // если это обычные пластины
        if (Segments.Count == 2 && Segments[0] == new PlateSegment((byte)3, 'X') && Segments[1] == new PlateSegment((byte)3, '9'))
        {
            firstLine = 3;
        }
        else
        {
            return Preallocated<RectangleF>.EmptyArray;
        }

        if (firstLine == 3)
        {
            int currentSegment = 0;
            foreach (var partLen in Segments)
            {

                switch (currentSegment)
                {
                    case 0:
                        for (var j = 0; j < partLen.Length; j++)
                        {
                            // Top row at y 5.5: x = 30 + 16k gives 30, 46 and 62.
                            positions.Add(new RectangleF(new PointF(align + 16f * segment, MainTextTopAlign), SymbolSize));
                            segment++;
                        }

                        break;
                    case 1:
                        // The counter restarts so the second row begins under the first letter: x
                        // = 30 + 15k gives 30, 45 and 60 at y 34.5.
                        segment = 0;
                        for (var j = 0; j < partLen.Length; j++)
                        {
                            positions.Add(new RectangleF(new PointF(align + 15f * segment, SecondLineTopAlign), SymbolSize));
                            segment++;
                        }
                        break;
                }

                currentSegment++;
            }
        }

        return positions.ToArray();
    }

    /// <summary>
    /// The outer shape fills 100 by 61.8; the inner part below is inset 1.2 on each side, leaving
    /// the border ring.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b,
            new RectangleF(BorderSize, BorderSize, MainPartWidth , MainPartHeight),
            InnerRoundingRadius);
    }

    /// <summary>
    /// This method is static, so letters use the fixed 12 by 17 LetterSize. Dashes are 24 by 17 and
    /// shifted 3 units right, digits are 13 by 21, and characters without a glyph are skipped.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        var glyph = GlyphFont.GetGlyph(c);
        if (glyph == null)
            return;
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

    protected void RenderPlate(Graphics gx, string plate)
    {
        // Separators are dropped because dash glyphs come only from '-' segments, so "ABC-123"
        // becomes "ABC123".
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        var plateCharNumber = 0;

        // номер знако-позиции
        var charNumber = 0;
        
        foreach (var segment in Segments)
        {
            if (segment.Type == '-')
            {
                for (var i = 0; i < segment.Length; i++)
                {
                    RenderGlyph(gx, this.ForegroundBrush, '-', _charPositions[charNumber++]);
                }
            }
            else
            {
                for (var i = 0; i < segment.Length; i++)
                {
                    // Drawing stops when the text or the slots run out, so short text leaves slots
                    // empty and surplus text is ignored.
                    if (plateCharNumber < plate.Length
                        && _charPositions.Length >= charNumber + 1)
                    {
                        RenderGlyph(gx, this.ForegroundBrush, plate[plateCharNumber++], _charPositions[charNumber++]);
                    }
                }
            }
        }
    }

    private void RenderBackground(Graphics gx)
    {
        if (this.BorderBrush != null)
        {
            RenderBorderBackground(gx, this.BorderBrush);
            RenderMainPartBackground(gx, this.BackgroundBrush);
        }
        else
        {
            RenderBorderBackground(gx, this.BackgroundBrush);
        }

        // The flag is painted after the background so it sits on top, and in layout units so it
        // scales with the plate.
        if (this.IsEuFlagPresent)
        {
            gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
            gx.FillPath(Brushes.White, FlagForegroundPath);
        }
    }

    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
        // The base overload adjusts targetRect using the ratio 1.618123 before it drives scaling.
        FixPaintRect(ref targetRect);

        // The caller's transform is restored in finally. While drawing, the SetScale matrix
        // replaces it rather than combining with it.
        var transform = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            this.RenderBackground(gx);

            if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                this.RenderPlate(gx, plate);
        }
        finally
        {
            gx.Transform = transform;
        }
    }
}
