/*
 * Draws and validates one plate layout described by segments, with an optional colored region
 * strip and a two-band flag. The constructor copies the settings, then precomputes a glyph box per
 * segment character and a sample string. Segments has no setter, so both stay in step with it.
 * Draw installs the design-unit scale transform, paints the background, the strip and the flag
 * according to the two flags, then places the cleaned plate text into the precomputed boxes. Box
 * positions follow one of four layout modes chosen from the segment lengths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils; 

internal class UaStencilImpl : BaseUaStencil {
    private readonly RectangleF[] _charPositions;

    protected Brush BackgroundBrush 
        { get; }
    protected Brush ForegroundBrush 
        { get; }
    
    protected Brush BorderBrush 
        { get; }
    protected Brush RegionBackgroundBrush 
        { get; set; }
    protected Brush FlagUaBlueBrush 
        { get; set; }
    protected Brush FlagUaYellowBrush
        { get; set; }
    protected bool IsUaFlagPresent 
        { get; }
    protected bool IsRegionBackground 
        { get; }

    protected IReadOnlyList<PlateSegment> Segments 
        { get; }

    public override string SamplePlate
        { get; }

    /// <summary>
    /// Built once and shared by all instances; it is filled white over the strip when both the
    /// strip and the flag are on.
    /// </summary>
    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    private static readonly float indent = 0.0f;
    
    /// <summary>
    /// 32 - 0 - 2.6 = 29.4, so a strip starting at y 1.3 ends at 30.7.
    /// </summary>
    private static readonly float HeightBackground = 32.0f - (indent * 2.0f) - 2.6f;
    private static readonly float WeightBackground = 14.0f;
    
    private static readonly float FlagBluePosX = 1.5f;
    private static readonly float FlagBluePosY = 5.0f;
    private static readonly float FlagBlueWidth = 11.0f;
    private static readonly float FlagBlueHeight = 4.5f;
    
    /// <summary>
    /// The strip rectangle is 14 by 29.4 at (1.3, 1.3), along the left edge.
    /// </summary>
    private static readonly RectangleF FlagBackgroundRects = new RectangleF
        (
        1.3f + indent, 
        1.3f + indent, 
        WeightBackground, 
        HeightBackground
        );

    private static readonly float FlagYellowPosX = FlagBluePosX;
    /// <summary>
    /// 5 + 4.5 - 1 = 8.5, so the yellow band starts 1 unit above the bottom of the blue band.
    /// </summary>
    private static readonly float FlagYellowPosY = FlagBluePosY + FlagBlueHeight - 1.0f;
    private static readonly float FlagYellowWidth = FlagBlueWidth;
    private static readonly float FlagYellowHeight = FlagBlueHeight;
    
    /// <summary>
    /// The big flag, used without the strip, is 1.33 times larger and sits 3 units higher and 1
    /// unit further right. Blue lands at (3.8, 3.3) and yellow at (3.8, 8.285), each 14.63 by
    /// 5.985.
    /// </summary>
    private static readonly float FlagZoom = 1.33f;
    
    private static readonly float BigFlagBluePosY = FlagBluePosY - 3f;
    private static readonly float BigFlagBluePosX = FlagBluePosX + 1f;
    private static readonly float BigFlagBlueHeight = FlagBlueHeight * FlagZoom;
    private static readonly float BigFlagBlueWidth = FlagBlueWidth * FlagZoom;
    private static readonly float BigFlagYellowHeight = FlagYellowHeight * FlagZoom;
    private static readonly float BigFlagYellowWidth = FlagYellowWidth * FlagZoom;
    private static readonly float BigFlagYellowPosY = BigFlagBluePosY + BigFlagBlueHeight - 1f;

    /// <summary>
    /// The small bands are yellow at (2.8, 9.8) and blue at (2.8, 6.3), each 11 by 4.5, both inside
    /// the strip.
    /// </summary>
    private static readonly RectangleF FlagYellowRects = new RectangleF
        (
        1.3f + indent + FlagYellowPosX, 
        1.3f + indent + FlagYellowPosY, 
        FlagYellowWidth,
        FlagYellowHeight
        );
    
    private static readonly RectangleF FlagBlueRects = new RectangleF
        (
        1.3f + indent + FlagBluePosX, 
        1.3f + indent + FlagBluePosY, 
        FlagBlueWidth, 
        FlagBlueHeight
        );
    
    private static readonly RectangleF BigFlagYellowRects = new RectangleF
        (
        1.3f + indent + BigFlagBluePosX, 
        1.3f + indent + BigFlagYellowPosY, 
        BigFlagYellowWidth, 
        BigFlagYellowHeight
        );
    
    private static readonly RectangleF BigFlagBlueRects = new RectangleF
        (
        1.3f + indent + BigFlagBluePosX, 
        1.3f + indent + BigFlagBluePosY, 
        BigFlagBlueWidth, 
        BigFlagBlueHeight
        );

    public UaStencilImpl(UaStencilParameters parameters) {
        Verify.Argument.IsNotNull(parameters);

        // Only the shared Brushes.White instance, compared by reference, is swapped for the
        // horizontal gradient; the parameter defaults supply exactly that instance.
        BackgroundBrush = parameters.BackgroundBrush == Brushes.White 
            ? new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(0xfb, 0xfb, 0xfb), Color.FromArgb(0xe3, 0xe3, 0xe3), LinearGradientMode.Horizontal) 
            : parameters.BackgroundBrush;
        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        RegionBackgroundBrush = parameters.RegionBackgroundBrush;
        FlagUaBlueBrush = parameters.FlagUaBlueBrush;
        FlagUaYellowBrush = parameters.FlagUaYellowBrush;
        IsUaFlagPresent = parameters.IsUaFlagPresent;
        IsRegionBackground = parameters.IsRegionBackground;
        Segments = parameters.Segments;
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }
    
    /// <summary>
    /// Builds three closed figures between y 19.5 and 25.45, below the small bands, which end at y
    /// 14.3. The third figure lies wholly inside the second, so under the path's default alternate
    /// fill mode it stays unfilled as a hole.
    /// </summary>
    private static GraphicsPath GetFlagForeground() {
        var g = new GraphicsPath();

        var l1P1 = new PointF(3.1f, 19.5f);
        var l1P2 = new PointF(4.15f, 19.5f);
        var l1Center = new PointF(4.15f, 22.3f);
        var l1P4 = new PointF(6.25f, 19.5f);
        var l1P5 = new PointF(7.3f, 19.5f);
        var l1P6 = new PointF(7.3f, 23.35f);
        var arc1Start = new PointF(3.1f, 21.25f);
        var l1Arc1V1 = new SizeF(4.2f, 4.2f);

        var l2P1 = new PointF(8.95f, 25.45f);
        var l2P2 = new PointF(7.9f, 25.45f);
        var l2P3 = new PointF(9.65f, 19.5f);
        var l2P4 = new PointF(10.7f, 19.5f);
        var l2P5 = new PointF(12.45f, 25.45f);
        var l2P6 = new PointF(11.5225f, 25.45f);
        var l2P7 = new PointF(11.225f, 24.4f);
        var l2P8 = new PointF(9.125f, 24.4f);
        var l2P9 = new PointF(8.8275f, 25.45f);

        var l3P1 = new PointF(9.475f, 23.35f);
        var l3P2 = new PointF(10f, 21.425f);
        var l3P3 = new PointF(10.35f, 21.425f);
        var l3P4 = new PointF(10.875f, 23.35f);

        g.AddLines([l1P1, l1P2]);
        // Both arcs share the centre (5.2, 23.35) and curve through the bottom of their boxes.
        // This one runs from (4.15, 23.35) to (6.25, 23.35); the next runs from (7.3, 23.35) back
        // to (3.1, 23.35), giving a U-shaped band.
        g.AddArc(l1P2.X, l1Center.Y, 2.1f, 2.1f, 180, -180);
        g.AddLines([l1P4, l1P5, l1P6]);
        g.AddArc(arc1Start.X, arc1Start.Y, l1Arc1V1.Width, l1Arc1V1.Height, 0, 180);
        g.CloseFigure();
        
        g.AddLines([l2P1, l2P2, l2P3, l2P4, l2P5, l2P6, l2P7, l2P8, l2P9]);
        g.CloseFigure();

        g.AddLines([l3P1, l3P2, l3P3, l3P4]);
        g.CloseFigure();
        
        return g;
    }

    /// <summary>
    /// Returns one box per segment character in segment order, so RenderPlate can index the boxes
    /// by a running slot count. offsetX is the left edge of the main text: 22.5 beside a flag and
    /// 14.5 without one.
    /// </summary>
    private RectangleF[] GetCharPositions() {
        if (Segments == null) {
            return Preallocated<RectangleF>.EmptyArray;
        }
        
        int numberIndex = 0;
        var list = new List<RectangleF>();
        var offsetX = IsUaFlagPresent ? 22.5f : 14.5f;
        var spacingX = 3.0f;
        var offsetX2 = 8.5f;
        var spacingXDiv4020 = -0.3f;

        // Mode 1 is segment lengths 2, 4, 2; mode 2 is 2, 3, 1, 2, 2; mode 4 is 1, 4, 2; anything
        // else is mode 0. The tests run in that order and the first match wins.
        int alternativeMode = 0;
        /*АА_0000_АА*/
        if (Segments[0].Length == 2 && Segments[1].Length == 4 && Segments[2].Length == 2) {
            offsetX = 15.2f;
            spacingXDiv4020 = 2.3f;
            alternativeMode = 1;
        }
        // 00_000-00_АА
        else if(Segments[0].Length == 2 && Segments[1].Length == 3 && 
                Segments[2].Length == 1 && Segments[3].Length == 2 && 
                Segments[4].Length == 2) {
            alternativeMode = 2;
        }
        // А_0000_АА
        else if (Segments[0].Length == 1 && Segments[1].Length == 4 && Segments[2].Length == 2) {
            spacingXDiv4020 = 2.8f;
            alternativeMode = 4;
        }

        for (var i = 0; i < Segments.Count; i++) {
            var seg = Segments[i];
            // In mode 1 the first segment uses the default step of 15. In segments 1 and 2 every
            // box also shifts by spacingXDiv4020 times the number of characters before the
            // segment, because the j == 0 formula expands to offsetX + spacingXDiv + 15n. For
            // lengths 2, 4, 2 this gives 15.2 and 30.2; then 49.8, 64.8, 79.8 and 94.8; then 119.0
            // and 134.0.
            if (i is 1 or 2 && alternativeMode == 1) {
                var spacingXDiv = 0.0f;
                
                for (int j = 0; j < seg.Length; j++) {
                    if (j == 0) {
                        spacingXDiv = spacingXDiv4020 * numberIndex;
                        list.Add(new RectangleF(new PointF(offsetX + (15.0f + spacingXDiv4020) * numberIndex, MainTextTopAlign), SymbolSize));
                    }
                    else {
                        list.Add(new RectangleF(new PointF(offsetX + spacingXDiv + 15.0f * numberIndex, MainTextTopAlign), SymbolSize));
                    }
                    numberIndex++;
                }
            }
            else if (i == 0 && alternativeMode == 2) {
                for (int j = 0; j < seg.Length; j++) {
                    list.Add(new RectangleF(new PointF(spacingX + RegionNumberSpacing * numberIndex, 16.0f), RegionSize));
                    numberIndex++;
                }

                numberIndex = 0;
            }
            /*А_0000_АА*/
            else if (alternativeMode == 4) {
                if (seg == Segments[0]) {
                    for (int j = 0; j < seg.Length; j++) {
                        list.Add(new RectangleF(new PointF(offsetX2 + 15.0f * numberIndex, SmallTextTopAlign), SmallLetterSize));
                        numberIndex++;
                    }

                    numberIndex = 0;
                }
                else if (seg == Segments[1] || seg == Segments[2]) {
                    var spacingXDiv = 0.0f;
                    for (int j = 0; j < seg.Length; j++) {
                        if (j == 0) {
                            spacingXDiv = spacingXDiv4020 * numberIndex;
                            list.Add(new RectangleF(new PointF(offsetX + 15.0f + (15.0f + spacingXDiv4020) * numberIndex, MainTextTopAlign), SymbolSize));
                        }
                        else {
                            list.Add(new RectangleF(new PointF(offsetX + 15.0f + spacingXDiv + (15.0f + 1.5f) * numberIndex, MainTextTopAlign), SymbolSize));
                        }
                        numberIndex++;
                    }
                }
            }
            else {
                // Mode 0, and any segment not handled above, places boxes at offsetX + 15n at y 5,
                // dashes included; with the flag this gives 22.5, 37.5, 52.5 and so on.
                for (int j = 0; j < seg.Length; j++) {
                    list.Add(new RectangleF(new PointF(offsetX + 15.0f * numberIndex, MainTextTopAlign), SymbolSize));
                    numberIndex++;
                }
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Repeats each segment's type character Length times; for example (2,'X'), (4,'9'), (2,'X')
    /// gives "XX9999XX". Validate compares the plate length with this string both with and without
    /// its dashes.
    /// </summary>
    private string GetSamplePlate() {
        if (Segments == null) {
            return string.Empty;
        }

        var sb = new System.Text.StringBuilder();

        foreach (var segment in Segments) {
            for (int i = 0; i < segment.Length; i++) {
                sb.Append(segment.Type);
            }
        }

        return sb.ToString();
    }
    
    /// <summary>
    /// A '#' matches any type. Otherwise '-' needs a dash, '9' a character for which Char.IsNumber
    /// holds, and 'X' a letter; any other type matches nothing.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol) {
        if (plateSymbol == '#') {
            return true;
        }
		
        return type switch {
            '-' => plateSymbol == '-',
            '9' => Char.IsNumber(plateSymbol),
            'X' => Char.IsLetter(plateSymbol),
            _ => false,
        };
    }

    public override bool Validate(string plate) {
        if (Segments == null || plate == null) {
            return false;
        }

        // Only the layout's length without its dashes, or with them, is accepted. Without, dash
        // segments are skipped and only letters and digits are matched. With, every segment
        // position, dashes included, must match.
        switch (plate.Length) {
            // When SamplePlate has no dash both lengths are equal and this first case is taken.
            // For example, "AB1234CD" passes against "XX9999XX".
            case var n when n == SamplePlate.Replace("-", "").Length:
                var j = 0;
				
                foreach (var segment in Segments) {
                    if (segment.Type == '-') {
                        continue;
                    }

                    for (int i = 0; i < segment.Length; i++) {
                        if (j >= plate.Length) {
                            return false;
                        }

                        if (!MatchPosition(segment.Type, plate[j])) {
                            return false;
                        }

                        j++;
                    }
                }
                break;
            case var n when n == SamplePlate.Length:
                var k = 0;
				
                foreach (var segment in Segments) {
                    for (int i = 0; i < segment.Length; i++) {
                        if (k >= plate.Length) {
                            return false;
                        }

                        if (!MatchPosition(segment.Type, plate[k])) {
                            return false;
                        }

                        k++;
                    }
                }
                break;
            default:
                return false;
        }

        // The length matches the segments, so no character is left over.
        return true;
    	
    }

    protected static void RenderBorderBackground(Graphics gx, Brush b) => 
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);

    protected static void RenderMainPartBackground(Graphics gx, Brush b) => 
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);

    /// <summary>
    /// When GetGlyph returns null nothing is drawn. Dashes use DashSize and shift 3 units right,
    /// digits use SymbolSize, and every other character uses LetterSize.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos) {
        var glyph = GlyphFont.GetGlyph(c);

        if (glyph != null) {
            SizeF glyphSize;
			
            if (c == '-') {
                glyphSize = DashSize;
                pos.X += 3;
            } 
            else {
                glyphSize = Char.IsNumber(c) ? SymbolSize : LetterSize;
            }

            FillGlyph(g, b, glyph, glyphSize, pos);
        }
    }
	
    /// <summary>
    /// Separators are stripped first, and nothing is drawn unless 7 to 9 characters remain. Dash
    /// segments always draw '-' into their own slot, while other slots take the next plate
    /// character.
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate) {
        var index = 0;
        var pos = 0;

        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        if (plate.Length >= 7 && plate.Length <= 9) {
            foreach (var segment in Segments) {
                if (segment.Type == '-') {
                    for (int i = 0; i < segment.Length; i++) {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[pos++]);
                    }
                }
                else {
                    for (int i = 0; i < segment.Length; i++) {
                        // Slots past the end of short text are left empty, and pos still
                        // advances over them, so a later dash segment keeps its own rectangle.
                        if (index < plate.Length) {
                            RenderGlyph(gx, ForegroundBrush, plate[index++], _charPositions[pos]);
                        }
                        pos++;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Layers go frame and main part first, then the strip, then the flag on top. The small flag
    /// and the white path appear only over the strip. With the flag but no strip the big flag is
    /// drawn instead, and without the flag nothing follows the background.
    /// </summary>
    private void RenderBackground(Graphics gx) {
        if (BorderBrush != null) {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush);
        }
        else {
            RenderBorderBackground(gx, BackgroundBrush);
        }

        if (IsRegionBackground) {
            RenderFlagBackground(gx);
        }

        if (IsUaFlagPresent && IsRegionBackground) {
            RenderFlag(gx);
            gx.FillPath(Brushes.White, FlagForegroundPath);
        }
        else if (IsUaFlagPresent && !IsRegionBackground) {
            RenderBigFlag(gx);
        }
    }
    
    /// <summary>
    /// The corner flags passed to the inherited GetRoundedRectangle round two of the four corners.
    /// </summary>
    protected void RenderFlagBackground(Graphics g) {
        var graphicsPath = GetRoundedRectangle(FlagBackgroundRects, InnerRoundingRadius, 
            true, false, true, false);
        
        g.FillPath(RegionBackgroundBrush, graphicsPath);
    }
    
    protected void RenderFlag(Graphics g) {
        var flagYellow =  GetRoundedRectangle(FlagYellowRects, InnerRoundingRadius, 
            false, false, false, false);
        var flagBlue =  GetRoundedRectangle(FlagBlueRects, InnerRoundingRadius, 
            false, false, false, false);
        
        // Yellow is filled before blue, so blue covers the 1-unit overlap between the bands.
        g.FillPath(FlagUaYellowBrush, flagYellow);
        g.FillPath(FlagUaBlueBrush, flagBlue);
    }
    
    protected void RenderBigFlag(Graphics g) {
        var bigFlagYellow =  GetRoundedRectangle(BigFlagYellowRects, InnerRoundingRadius, 
            false, false, false, false);
        
        var bigFlagBlue =  GetRoundedRectangle(BigFlagBlueRects, InnerRoundingRadius, 
            false, false, false, false);
        
        g.FillPath(FlagUaYellowBrush, bigFlagYellow);
        g.FillPath(FlagUaBlueBrush, bigFlagBlue);
    }
	
    public override void Draw(Graphics gx, Rectangle targetRect, string plate) {
        FixPaintRect(ref targetRect);

        // The caller's transform is restored in finally, and plate text is drawn only when it is
        // non-empty.
        var saveMatrix = gx.Transform;
        gx.Transform = SetScale(targetRect);

        try {
            RenderBackground(gx);
			
            if (!string.IsNullOrEmpty(plate) && _charPositions != null) {
                RenderPlate(gx, plate);
            }
        }
        finally {
            gx.Transform = saveMatrix;
        }
    }
}
