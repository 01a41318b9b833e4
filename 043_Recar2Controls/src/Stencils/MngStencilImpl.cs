/*
 * Single-row stencil built from MngStencilParameters: the segment pattern decides the character
 * slots, the sample text and the validation rule. Draw paints the background, adding two embedded
 * images when a border brush is set, and then the plate glyphs into those slots. The constructor
 * copies the brushes, letter size and segments, then computes the slot rectangles and SamplePlate
 * once. Validate and RenderPlate read Segments live. Drawing happens in the 152 by 32 units of
 * BaseMngStencil under a temporary transform.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;

class MngStencilImpl : BaseMngStencil
{
    private static readonly GraphicsPath[] FlagRects =
    [
        BasePlateControlStencil.GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.5f), 1.5f, true, false, true, false)
    ];
    /// <summary>
    /// One rectangle in drawing units per pattern position, in segment order; RenderPlate walks
    /// this array with its own index.
    /// </summary>
    private readonly RectangleF[] _charPositions;

    public Brush BackgroundBrush { get; set; }
    public Brush? ForegroundBrush { get; set; }
    public Brush? BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    public SizeF LetterSize { get; set; }
    public KzFlagType FlagType { get; set; }
    public override string SamplePlate { get; }

    public IReadOnlyList<PlateSegment>? Segments { get; set; }

    public MngStencilImpl(MngStencilParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));

        BackgroundBrush = parameters.BackgroundBrush!;
        ForegroundBrush = parameters.ForegroundBrush!;
        BorderBrush = parameters.BorderBrush;
        LetterSize = parameters.LetterSize;
        Segments = parameters.Segments;
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate(Segments);
    }

    #region розмiщення на панелi
    /// <summary>
    /// Only the exact pattern of four '9' slots followed by three 'X' slots gets a layout; any
    /// other Segments list produces an empty array.
    /// </summary>
    private RectangleF[] GetCharPositions()
    {
        RectangleF[]? charPositions = null;
        if (Segments is not null)
        {
            var n = 0;
            var charLayout = new List<RectangleF>();
            var lefarea = 0;
            // lefarea set to 1 marks that pattern; the switch below runs only in that case.
            if (Segments.Count == 2 && Segments[0].Equals(new PlateSegment(4, '9')) && Segments[1].Equals(new PlateSegment(3, 'X')))
                lefarea = 1;

            var i = 0;
            foreach (var item in Segments)
            {
                if (lefarea == 1)
                {
                    switch (i)
                    {
                        // n keeps counting across both segments, so the digits sit at x = 20 + 15n
                        // for n = 0..3, which gives 20, 35, 50 and 65, all at y = 5 and size 13 by
                        // 21.
                        case 0:
                            for (var m = 0; m < item.Length; m++)
                            {
                                var pt = new PointF(20.0f + (MainTextNumberSpacing * n), MainTextTopAlign);
                                charLayout.Add(new RectangleF(pt, SymbolSize));
                                n++;
                            }
                            break;

                        // The base of 40 instead of 20 opens a gap after the digits: n = 4..6
                        // gives x = 100, 115 and 130.
                        case 1:
                            for (var m = 0; m < item.Length; m++)
                            {
                                var pt = new PointF(40.0f + (MainTextNumberSpacing * n),
                                    MainTextTopAlign);
                                charLayout.Add(new RectangleF(pt, SymbolSize));
                                n++;
                            }
                            break;

                    }
                }
                i++;
            }

            charPositions = [.. charLayout];
        }

        // Null Segments falls back to an empty array instead of null.
        return charPositions ?? Preallocated<RectangleF>.EmptyArray;

    }
    #endregion

    /// <summary>
    /// Проверка формата номерного знака на валидность
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol) => plateSymbol == '#' ? true : type switch
    {
        '-' => plateSymbol == '-',
        '9' => char.IsNumber(plateSymbol),
        'X' => char.IsLetter(plateSymbol),
        _ => false
    };

    /// <summary>
    /// Accepts only lengths 7, 8 and 6; the 7 and 8 cases also check dash slots, the 6 case skips
    /// them; '#' matches any slot.
    /// </summary>
    public override bool Validate(string? plate)
    {
        if (Segments is not null && plate is not null)
        {
            // With the registered seven-slot pattern, "1234ABC" passes. An 8-character plate
            // leaves segmIdx at 7 and fails the count check. A 6-character plate reaches the
            // seventh slot with jdx = 6 and fails.
            switch (plate.Length)
            {
                case 7:
                case 8:
                    int segmIdx = 0;
                    foreach (PlateSegment segm in Segments)
                    {
                        for (int pos = 0; pos < segm.Length; ++pos)
                        {
                            if (segmIdx >= plate.Length)
                                return false;
                            if (!MatchPosition(segm.Type, plate[segmIdx]))
                                return false;
                            ++segmIdx;
                        }
                    }
                    if (segmIdx != plate.Length)
                        return false;
                    break;

                case 6:
                    int jdx = 0;
                    foreach (PlateSegment segm in Segments)
                    {
                        if (segm.Type == '-') continue;
                        for (int pos = 0; pos < segm.Length; ++pos)
                        {
                            if (jdx >= plate.Length)
                                return false;
                            if (!MatchPosition(segm.Type, plate[jdx]))
                                return false;
                            ++jdx;
                        }
                    }
                    break;

                default:
                    return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Repeats each segment's type character once per slot, so four '9' slots and three 'X' slots
    /// become "9999XXX"; null segments give an empty string.
    /// </summary>
    private static string GetSamplePlate(IReadOnlyList<PlateSegment>? segments)
    {
        if (segments is not null)
        {
            StringBuilder sb = new();
            foreach (PlateSegment segm in segments)
                for (int pos = 0; pos < segm.Length; ++pos)
                    sb.Append(segm.Type);
            return sb.ToString();
        }
        return string.Empty;
    }

    protected static void RenderBorderBackground(Graphics gx, Brush b) =>
        BasePlateControlStencil.FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);

    protected static void RenderMainPartBackground(Graphics gx, Brush b) =>
        BasePlateControlStencil.FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth,
            MainPartHeight), InnerRoundingRadius);

    protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b) =>
        BasePlateControlStencil.FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWithRegion,
            MainPartHeight), InnerRoundingRadius);

    protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush backgroundBrush) =>
        RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);

    protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush,
        Brush mainBackgroundBrush, Brush regionBackgroundBrush)
    {
        RenderBorderBackground(gx, borderBrush);
        RenderMainPartWithRegionBackground(gx, mainBackgroundBrush);
    }

    /// <summary>
    /// When GlyphFont returns no path for c, nothing is drawn. A dash uses DashSize and moves 3
    /// units right inside its slot. Digits use the fixed SymbolSize, and every other character uses
    /// the configurable LetterSize.
    /// </summary>
    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        GraphicsPath? glyph = GlyphFont.GetGlyph(c);
        if (glyph is not null)
        {
            SizeF letterSize;
            if (c == '-')
            {
                letterSize = DashSize;
                pos.X += 3;
            }
            else
            {
                letterSize = char.IsNumber(c) ? SymbolSize : LetterSize;
            }
            FillGlyph(g, b, glyph, letterSize, pos);
        }
    }

    /// <summary>
    /// The separators '-', ' ' and '_' are stripped first, so the remaining text pairs one-to-one
    /// with the non-dash slots. Dash segments draw a '-' glyph at their slot without consuming
    /// text. Text beyond the slots is ignored, and when text runs out the bounds check skips the
    /// remaining slots.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate)
    {
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");
        var charPlatePos = 0;
        var charPos = 0;

        foreach (var segm in Segments!)
            if (segm.Type == '-')
            {
                for (var pos = 0; pos < segm.Length; ++pos) RenderGlyph(gx, ForegroundBrush!, '-', _charPositions![charPos++]);
            }
            else
            {
                for (var pos = 0; pos < segm.Length; ++pos)
                    if (charPlatePos < plate.Length && _charPositions!.Length >= charPos + 1)
                        RenderGlyph(gx, ForegroundBrush!, plate[charPlatePos++], _charPositions[charPos++]);
            }
    }

    /// <summary>
    /// With a BorderBrush, the whole region is filled with it and the inner part with
    /// BackgroundBrush, which leaves a 1.2-unit frame; the two cached bitmaps are then drawn on
    /// top. Without one, the whole region takes BackgroundBrush and no images are drawn.
    /// </summary>
    private void RenderBackground(Graphics gx)
    {
        if (BorderBrush is not null)
        {
            RenderBorderBackground(gx, BorderBrush);
            var bmSymbol = MngStencilResources.SvgMngSymbol.Value;
            RenderMainPartBackground(gx, BackgroundBrush);
            // DrawImage at a point sizes the image from its resolution, so the DPI set here
            // controls how large the bitmap appears; the setting stays on the shared cached
            // Bitmap.
            bmSymbol.SetResolution(600, 600);
            gx.DrawImage(bmSymbol, 83.2f, 11.2f);

            var bmAbbreviation = MngStencilResources.SvgMngAbbreviation.Value;
            bmAbbreviation.SetResolution(500, 500);
            gx.DrawImage(bmAbbreviation, 3.2f, 3.2f);
        }
        else
        {
            RenderBorderBackground(gx, BackgroundBrush);
        }
    }

    /// <summary>
    /// The caller's transform is saved and restored in finally, so it is back in place even when a
    /// render step throws. A null or empty plate draws only the background.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string? plate)
    {

        FixPaintRect(ref targetRect);
        var oldMatrix = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);

            if (!string.IsNullOrEmpty(plate) && _charPositions is not null) RenderPlate(gx, plate);
        }
        finally
        {
            gx.Transform = oldMatrix;
        }
    }
}
