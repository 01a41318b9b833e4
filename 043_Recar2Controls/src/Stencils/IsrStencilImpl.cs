/*
 * Renders and checks digit plates split into groups by separator segments. The constructor copies
 * the parameters. GetCharPositions then derives a layout number into PlateType and builds one
 * rectangle per mask slot, and GetSamplePlate spells the mask out. Validate accepts a plate with
 * its separators or without them. Draw maps the 152 by 32 space onto the target and paints the
 * border, panel and two bitmaps. It then puts each character in its slot and restores the caller's
 * transform.
 */
using Dalledor;
using Dalledor.Framework;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

using Rectangle = System.Drawing.Rectangle;

namespace Recar2.Controls.Stencils;

internal class IsrStencilImpl : BaseIsrStencil {
    public Brush BackgroundBrush { get; set; }
    public Brush ForegroundBrush { get; set; }
    public Brush BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    public SizeF LetterSize { get; set; }
    public override string SamplePlate { get; }
    public int PlateType { get; set; }

    /// <summary>
    /// Settable, but _charPositions, PlateType and SamplePlate are computed only in the
    /// constructor, so assigning Segments later does not redo them.
    /// </summary>
    public IReadOnlyList<PlateSegment> Segments { get; set; }

    /// <summary>
    /// Segments must be set before GetCharPositions, which also sets the PlateType that
    /// RenderBackground reads. It must also precede GetSamplePlate, whose result Validate measures
    /// against.
    /// </summary>
    public IsrStencilImpl(IsrStencilParameters parameters) {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));

        // Only the shared Brushes.White instance, compared by reference, becomes the light-to-mid
        // grey vertical gradient.
        if(parameters.BackgroundBrush == Brushes.White) {
            var topColor = Color.FromArgb(0xfb, 0xfb, 0xfb);
            var bottomColor = Color.FromArgb(0xe3, 0xe3, 0xe3);
            BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, topColor, bottomColor, LinearGradientMode.Vertical);
        }
        else {
            BackgroundBrush = parameters.BackgroundBrush;
        }

        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        LetterSize = parameters.LetterSize;
        Segments = parameters.Segments;
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// '#' matches anything, '9' matches any char.IsNumber character, 'X' matches any letter and
    /// '-' matches only a dash.
    /// </summary>
    private static bool MatchPosition(char type, char plateSymbol) {
        if(plateSymbol == '#') {
            return true;
        }

        switch(type) {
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
    /// Only plates as long as the mask, with or without its separators, are accepted; null plate
    /// or null Segments gives false.
    /// </summary>
    public override bool Validate(string plate) {
        if(Segments != null && plate != null) {
            var length = plate.Length;
            // A plate as long as the mask without its separators is matched with '-' segments skipped;
            // with 2+3+2 digits, "1234567" is 7 characters and takes this branch.
            if(length == SamplePlate.Replace("-", "").Length){
                // Convert and ignore the foreign '-' segment ([2,-],[4,-])
                int index = 0;
                foreach (var segment in Segments) {
                    if (segment.Type != '-') {
                        for (var j = 0; j < segment.Length; j++) {
                            // plate received is shorter then mask, cannot be ok
                            if (index >= plate.Length)
                                return false;

                            if (!MatchPosition(segment.Type, plate[index]))
                                return false;

                            ++index;
                        }
                    }
                }
                // This branch runs only when the plate length equals the count of non-dash mask
                // characters, so passing every check means each character was consumed.
                return true;
            }
            else if (length == SamplePlate.Length){
                var index = 0;
                foreach(var segment in Segments) {
                    for(var j = 0; j < segment.Length; j++) {
                        // plate received is shorter then mask, cannot be ok
                        if(index >= plate.Length)
                            return false;

                        if(!MatchPosition(segment.Type, plate[index]))
                            return false;

                        ++index;
                    }
                }
            }
            else {
                // Any other length, such as 8 for that mask, is rejected before a character is
                // read.
                return false;
            }
            return true;
        }
        return false;
    }

    private string GetSamplePlate() {
        if(Segments != null) {
            var sb = new StringBuilder();
            foreach(var segment in Segments) {
                for(var i = 0; i < segment.Length; i++) {
                    sb.Append(segment.Type);
                }
            }

            return sb.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// x is 20, and index counts slots across all segments including separators, so a mask of n
    /// characters yields n rectangles. Digit groups use SymbolSize at top 5, and separator slots
    /// use SmallSymbolSize at SmallTextTopAlign. A mask that none of the checks below match leaves
    /// PlateType at 0 and adds no rectangles.
    /// </summary>
    private RectangleF[] GetCharPositions() {
        if(Segments != null) {
            int index = 0;
            List<RectangleF> positions = new List<RectangleF>();
            float x = 20;
            int type = 0;

            // Plate Type 1;  "## ### ##"   
            if (Segments.Count == 5 &&
                Segments[0] == new PlateSegment(2, '9') &&
                Segments[2] == new PlateSegment(3, '9') &&
                Segments[3] == new PlateSegment('-') &&
                Segments[4] == new PlateSegment(2, '9'))
            {
                // The checks for types 1 to 9 test the same mask and are separate ifs, so a
                // matching mask passes every one and PlateType ends at 9. Segments[1] is not
                // examined.
                PlateType = 1;
            }
            if (Segments.Count == 5 &&
                Segments[0] == new PlateSegment(2, '9') &&
                Segments[2] == new PlateSegment(3, '9') &&
                Segments[3] == new PlateSegment('-') &&
                Segments[4] == new PlateSegment(2, '9'))
            {
                PlateType = 2;
            }
            if (Segments.Count == 5 &&
                Segments[0] == new PlateSegment(2, '9') &&
                Segments[2] == new PlateSegment(3, '9') &&
                Segments[3] == new PlateSegment('-') &&
                Segments[4] == new PlateSegment(2, '9'))
            {
                PlateType = 3;
            }
            if (Segments.Count == 5 &&
                Segments[0] == new PlateSegment(2, '9') &&
                Segments[2] == new PlateSegment(3, '9') &&
                Segments[3] == new PlateSegment('-') &&
                Segments[4] == new PlateSegment(2, '9'))
            {
                PlateType = 4;
            }

            if (Segments.Count == 5 &&
                Segments[0] == new PlateSegment(2, '9') &&
                Segments[2] == new PlateSegment(3, '9') &&
                Segments[3] == new PlateSegment('-') &&
                Segments[4] == new PlateSegment(2, '9'))
            {
                PlateType = 5;
            }
            if (Segments.Count == 5 &&
                Segments[0] == new PlateSegment(2, '9') &&
                Segments[2] == new PlateSegment(3, '9') &&
                Segments[3] == new PlateSegment('-') &&
                Segments[4] == new PlateSegment(2, '9'))
            {
                PlateType = 6;
            }
            if (Segments.Count == 5 &&
                Segments[0] == new PlateSegment(2, '9') &&
                Segments[2] == new PlateSegment(3, '9') &&
                Segments[3] == new PlateSegment('-') &&
                Segments[4] == new PlateSegment(2, '9'))
            {
                PlateType = 7;
            }

            if (Segments.Count == 5 &&
                Segments[0] == new PlateSegment(2, '9') &&
                Segments[2] == new PlateSegment(3, '9') &&
                Segments[3] == new PlateSegment('-') &&
                Segments[4] == new PlateSegment(2, '9'))
            {
                PlateType = 8;
            }

            if (Segments.Count == 5 &&
                Segments[0] == new PlateSegment(2, '9') &&
                Segments[2] == new PlateSegment(3, '9') &&
                Segments[3] == new PlateSegment('-') &&
                Segments[4] == new PlateSegment(2, '9'))
            {
                PlateType = 9;
            }

            // Plate Type 10;   ### ## ###
            if (Segments.Count == 5 &&
                Segments[0] == new PlateSegment(3, '9') &&
                Segments[2] == new PlateSegment(2, '9') &&
                Segments[3] == new PlateSegment('-') &&
                Segments[4] == new PlateSegment(3, '9'))
            {
                // Type 10 needs three, two and three digits. With one-slot separators its left
                // edges are 16, 31, 46, separator 59, then 70, 85, separator 96, then 106, 121,
                // 136.
                PlateType = 10;
            }



            foreach (var segment in Segments)
            {
                // For types 1 to 9, the shrinking multipliers of x pull later groups left. With
                // one-slot separators the edges are 20, 35, separator 50, then 61, 76, 91,
                // separator 106, then 119, 134.
                if(PlateType == 1 || PlateType == 2 || PlateType == 3
                    || PlateType == 4 || PlateType == 5 || PlateType == 6 ||
                    PlateType == 7 || PlateType == 8 || PlateType == 9)
                {
                    if (type == 0)
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            positions.Add(new RectangleF(new PointF(x + 15F * index, 5), SymbolSize));
                            ++index;
                        }

                    }
                    else if(type == 1)
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            positions.Add(new RectangleF(new PointF(x + 15F * index, SmallTextTopAlign), SmallSymbolSize));
                            ++index;

                        }
                    }
                    else if (type == 2)
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            positions.Add(new RectangleF(new PointF(x * 0.8f + 15F * index, 5), SymbolSize));
                            ++index;

                        }
                    }
                    else if (type == 3)
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            positions.Add(new RectangleF(new PointF(x * 0.8f + 15F * index, SmallTextTopAlign), SmallSymbolSize));
                            ++index;
                        }
                    }
                    else if (type == 4)
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            positions.Add(new RectangleF(new PointF(x * 0.7f + 15F * index, 5), SymbolSize));
                            ++index;

                        }
                    }
                }
                else if(PlateType == 10)
                {
                    if (type == 0)
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            positions.Add(new RectangleF(new PointF(x * 0.8f + 15F * index, 5), SymbolSize));
                            ++index;
                        }

                    }
                    else if (type == 1)
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            positions.Add(new RectangleF(new PointF(x * 0.7f + 15F * index, SmallTextTopAlign), SmallSymbolSize));
                            ++index;
                        }
                    }
                    else if (type == 2)
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            positions.Add(new RectangleF(new PointF(x * 0.5f + 15F * index, 5), SymbolSize));
                            ++index;

                        }
                    }
                    else if (type == 3)
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            positions.Add(new RectangleF(new PointF(x * 0.3f + 15F * index, SmallTextTopAlign), SmallSymbolSize));
                            ++index;
                        }
                    }
                    else if (type == 4)
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            positions.Add(new RectangleF(new PointF(x * 0.05f + 15F * index, 5), SymbolSize));
                            ++index;

                        }
                    }
                }
                ++type;



            }

            return positions.ToArray();
        }
        return Preallocated<RectangleF>.EmptyArray;
    }
      


    /// <summary>
    /// Fills the whole space with radius 2.5; RenderMainPartBackground then covers it except a 1.2
    /// edge on every side.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b) {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b) {
        RectangleF rect = new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight);

        FillRoundedRectangle(gx, b, rect, InnerRoundingRadius);
    }

    /// <summary>
    /// This is an instance method because letters use the configurable LetterSize property, 12 by
    /// 17 by default. Dashes get DashSize shifted 3 right, digits get SymbolSize, and characters
    /// with no glyph are skipped.
    /// </summary>
    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos) {
        var rp = GlyphFont.GetGlyph(c);

        if (rp != null)
        {
            SizeF size;
            if (c == '-')
            {
                size = IsrStencilImpl.DashSize;
                pos.X += 3; // apply padding!!! for dash
            } else if (char.IsNumber(c))
                size = IsrStencilImpl.SymbolSize;
            else
                size = LetterSize;
            FillGlyph(g, b, rp, size, pos);
        }
    }

    /// <summary>
    /// index advances for every non-dash slot even when nothing is drawn, so each input character
    /// lands in the slot its mask position gives it. Separator slots always draw '-'. Input dashes,
    /// spaces and underscores are stripped first, so "12 345-67" becomes "1234567".
    /// </summary>
    protected void RenderPlate(Graphics gx, string plate) {
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        int i = 0;
        int index = 0;
        foreach (var segment in Segments) {

            if (segment.Type == '-')
            {
                for (int j = 0; j < segment.Length; j++)
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions[index++]);
            }
            else
            {
                for (int j = 0; j < segment.Length; j++)
                {
                    if (i < plate.Length && _charPositions.Length >= index + 1)
                        RenderGlyph(gx, ForegroundBrush, plate[i++], _charPositions[index]);
                    index++;
                }
            }
       
        }
    }

    /// <summary>
    /// The bitmaps are drawn only with a border brush. SetResolution changes the DPI of the single
    /// bitmap cached by the Lazy, and DrawImage at a point sizes the image from that DPI, so 700
    /// draws it smaller than its pixel size. The flag sits inside the border at the top left. The
    /// symbol goes to x 60.2 for layout 10 and x 51.2 otherwise, both at y 19.2.
    /// </summary>
    private void RenderBackground(Graphics gx) {
        if(BorderBrush != null) {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush);

            var israelFlag = IsrStenciResources.SvgIsrFlag.Value;
            israelFlag.SetResolution(700, 683);
            gx.DrawImage(israelFlag, BorderSize, BorderSize);

            var israelmainSymbol = IsrStenciResources.SvgIsrSymbol.Value;
            israelmainSymbol.SetResolution(700, 700);
            if (PlateType ==10)
            {
                gx.DrawImage(israelmainSymbol, 60.2f, 19.2f);
            }
            else
            {
                gx.DrawImage(israelmainSymbol, 51.2f, 19.2f);
            }
        }
        else {
            RenderBorderBackground(gx, BackgroundBrush);
        }
    }

    /// <summary>
    /// FixPaintRect runs before SetScale reads the rectangle. The copied caller transform is
    /// restored in finally, and characters are drawn only for a non-empty plate.
    /// </summary>
    public override void Draw(Graphics gx, Rectangle targetRect, string plate) {
        FixPaintRect(ref targetRect);

        var store = gx.Transform;
        gx.Transform = SetScale(targetRect);
        try {
            RenderBackground(gx);
            if(!string.IsNullOrEmpty(plate) && _charPositions != null) {
                RenderPlate(gx, plate);
            }
        }
        finally {
            gx.Transform = store;
        }
    }

    /// <summary>
    /// Holds one rectangle per mask slot, separators included, built once in the constructor.
    /// </summary>
    private readonly RectangleF[] _charPositions;
}
