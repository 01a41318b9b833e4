/*
 * Renders and checks plates described by a list of segments. The constructor copies brushes and
 * segments, then precomputes one glyph rectangle per slot and a sample string for later calls.
 * Validate compares a plate string slot by slot with the mask. Draw maps the 152 by 32 space onto
 * the target and paints the border, inner panel and optional flag bands. It then places the
 * plate's characters in the precomputed rectangles and restores the caller's transform.
 */
using Dalledor;
using Dalledor.Framework;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

using Rectangle = System.Drawing.Rectangle;

namespace Recar2.Controls.Stencils;

internal class BaseItStencilImpl : BaseItStencil {
    protected Brush BackgroundBrush { get; }
    protected Brush ForegroundBrush { get; }
    protected Brush BorderBrush { get; }
    protected bool IsEuFlagPresent { get; }

    protected IReadOnlyList<PlateSegment> Segments { get; }
    public override string SamplePlate { get; }

    /// <summary>
    /// Segments and IsEuFlagPresent are assigned before GetCharPositions runs, because it reads
    /// both.
    /// </summary>
    public BaseItStencilImpl(ItStencilParameters parameters) {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));

        // The test is by reference, so only the shared Brushes.White instance is swapped for a
        // vertical light-to-mid grey gradient over the 32-unit height. Any other brush, including
        // another white one, is used as given.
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
        IsEuFlagPresent = parameters.IsEuFlagPresent;
        Segments = parameters.Segments;
        _charPositions = GetCharPositions();
        SamplePlate = GetSamplePlate();
    }

    /// <summary>
    /// A '#' in the plate matches any slot. Otherwise '9' takes anything char.IsNumber accepts,
    /// including non-ASCII numerals, 'X' takes any letter, and '-' takes only a dash. An unknown
    /// mask type never matches.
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
    /// The plate must fill the mask exactly; null plate or null Segments gives false.
    /// </summary>
    public override bool Validate(string plate) {
        // Take a mask of two letters, three digits and two letters. "AB123CD" has length 7, takes
        // the first branch and consumes all seven slots. "AB123CD4" has length 8, takes the second
        // branch and fails because index stops at 7.
        if (Segments != null && plate != null) {
            var length = plate.Length;
            // At any length but 8, '-' segments are skipped, so a mask without them needs the plate
            // to be exactly its length.
            if (length != 8)
            {
                // Convert and ignore the foreign '-' segment ([2,-],[4,-])
                int index = 0;
                foreach (var segment in Segments)
                {
                    if (segment.Type != '-')
                    {
                        for (var j = 0; j < segment.Length; j++)
                        {
                            // plate received is shorter then mask, cannot be ok
                            if (index >= plate.Length)
                                return false;

                            if (!MatchPosition(segment.Type, plate[index]))
                                return false;

                            ++index;
                        }
                    }
                }
                // Characters left over after the last mask slot keep index below the length and
                // give false.
                return index == plate.Length;
            }
            else
            {
                // At length 8 every slot, dashes included, must match in order, so a dash in the
                // mask needs a literal '-' or '#' at the same place in the plate.
                var index = 0;
                foreach (var segment in Segments)
                {
                    for (var j = 0; j < segment.Length; j++)
                    {
                        // plate received is shorter then mask, cannot be ok
                        if (index >= plate.Length)
                            return false;

                        if (!MatchPosition(segment.Type, plate[index]))
                            return false;

                        ++index;
                    }
                }
                if (index != plate.Length)
                    return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes each segment's Type Length times, so two 'X', three '9' and two 'X' give "XX999XX".
    /// </summary>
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
    /// Only the three-segment letters-digits-letters mask gets positions; any other mask leaves
    /// pType at 0 and the array empty. index counts slots across segments and type counts segments.
    /// Without the flag the left edges are 10, 25, then 55, 70, 85, then 115, 130. With the flag
    /// they are 16.5, 31.5, then 60, 75, 90, then 105, 120. All sit at top 5.5 with SymbolSize.
    /// </summary>
    private RectangleF[] GetCharPositions() {
        if(Segments != null)
        {
            int index = 0; 
            List<RectangleF> positions = new List<RectangleF>();
            float x = 10;
            int type = 0;
            int pType = 0;

            // Plate Type 1; XX 999 XX with EU flag
            if((Segments.Count == 3) && (Segments[0] == new PlateSegment(2, 'X')) &&
                (Segments[1] == new PlateSegment(3, '9')) && (Segments[2] == new PlateSegment(2, 'X')) && IsEuFlagPresent)
            {
                pType = 1;
            }
            // Plate Type 2; XX 999 XX
            else if ((Segments.Count == 3) && (Segments[0] == new PlateSegment(2, 'X')) &&
               (Segments[1] == new PlateSegment(3, '9')) && (Segments[2] == new PlateSegment(2, 'X')))
            {
                // Reached only without the flag, because the first branch tests the same mask plus
                // the flag; swapping the two would make pType 1 unreachable.
                pType = 2;
            }


            foreach (var segment in Segments)
            {
                            if (pType == 1)
                            {
                                if (type == 0)
                                {
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        positions.Add(new RectangleF(new PointF(x * 1.65f + 15F * index, MainTextTopAlign), SymbolSize));
                                        ++index;
                                    }

                                }
                                else if (type == 1)
                                {
                                    for (var i = 0u; i < segment.Length; i++)
                                    {
                                        positions.Add(new RectangleF(new PointF(x * 3f + 15F * index, MainTextTopAlign), SymbolSize));
                                        ++index;

                                    }
                                }
                                else if (type == 2)
                                {
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        positions.Add(new RectangleF(new PointF(x * 3f + 15F * index, MainTextTopAlign), SymbolSize));
                                        ++index;

                                    }
                                }
                            }
                            if(pType == 2)
                            {
                                if (type == 0)
                                {
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        positions.Add(new RectangleF(new PointF(x + 15F * index, MainTextTopAlign), SymbolSize));
                                        ++index;

                                    }
                                   
                                }
                                else if (type == 1)
                                {
                                    for (var i = 0u; i < segment.Length; i++)
                                    {
                                        positions.Add(new RectangleF(new PointF(x * 2.5f + 15F * index, MainTextTopAlign), SymbolSize));
                                        ++index;
                                    }
                                }
                                else if (type == 2)
                                {
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        positions.Add(new RectangleF(new PointF(x * 4 + 15F * index, MainTextTopAlign), SymbolSize));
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
    /// Fills the whole 152 by 32 space with radius 2.5. With a border brush, the inner panel later
    /// covers all but the edge.
    /// </summary>
    protected static void RenderBorderBackground(Graphics gx, Brush b) {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    /// <summary>
    /// The panel is inset by 1.2 on each side. 1.2 + 149.6 = 150.8 leaves 1.2 to the right of 152,
    /// and 1.2 + 29.6 = 30.8 leaves 1.2 below 32.
    /// </summary>
    protected static void RenderMainPartBackground(Graphics gx, Brush b) {
        RectangleF rect = new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight);

        FillRoundedRectangle(gx, b, rect, InnerRoundingRadius);
    }

    /// <summary>
    /// Characters with no glyph in GlyphFont are skipped. Dashes use DashSize shifted 3 right,
    /// digits use SymbolSize and everything else uses LetterSize. pos is a struct copy, so the
    /// shift never touches the stored rectangle.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos) {
        var rp = GlyphFont.GetGlyph(c);

        if (rp != null)
        {
            SizeF size;
            if (c == '-')
            {
                size = BaseItStencil.DashSize;
                pos.X += 3; // apply padding for dash
            }
            else if (char.IsNumber(c))
                size = BaseItStencil.SymbolSize;
            else 
                size = BaseItStencil.LetterSize;
            FillGlyph(g, b, rp, size, pos);
        }
    }

    /// <summary>
    /// Dashes, spaces and underscores are removed so the remaining characters line up with the
    /// non-dash slots only. Dash slots always draw '-' whatever the input holds; "AB 123_CD"
    /// becomes "AB123CD".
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
                    // Drawing stops once the plate runs out or no rectangle is left. index moves
                    // only when a character is drawn.
                    if (i < plate.Length && _charPositions.Length >= index + 1)
                        RenderGlyph(gx, ForegroundBrush, plate[i++], _charPositions[index++]);
                }
            }
       
        }
    }

    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
    /// <summary>
    /// Right-hand band from x 137 to 151, kept inside the 1.2 border vertically. FlagRects is the
    /// matching band at the left, from 1.2 to 15.2.
    /// </summary>
    private static readonly GraphicsPath[] AbbreviationRects = new GraphicsPath[] {
                GetRoundedRectangle(new RectangleF(137, 1.2f, 14, 29.6f), 1.5f, false, true, false, true)
            };
    private static readonly GraphicsPath[] FlagRects = new GraphicsPath[] {
                GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14, 29.6f), 1.5f, true, false, true, false),
            };

    /// <summary>
    /// Draws twelve dots of diameter 1, one every 30 degrees on a radius-4 circle around (143.5,
    /// 10) in the right band. For example, i = 0 gives (147.5, 10) and i = 3 gives (143.5, 14). The
    /// closed four-point figure is a 1.29 by 7.31 bar in the left band.
    /// </summary>
    private static GraphicsPath GetFlagForeground() {
        var path = new GraphicsPath();
        for(int i = 0; i < 12; ++i) {
            float x = (float) (143.5 + Math.Cos(2 * Math.PI * i / 12) * 4);
            float y = (float) (10 + Math.Sin(2 * Math.PI * i / 12) * 4);
            path.AddEllipse(x - 0.5f, y - 0.5f, 1, 1);
        }

        path.AddLines(new[] {
                    new PointF(7, 18),
                    new PointF(8.29f, 18),
                    new PointF(8.29f, 25.31f),
                    new PointF(7, 25.31f),
                });

        path.CloseFigure();

        return path;
    }

    private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

    /// <summary>
    /// With a border brush, the outer fill shows only as the 1.2 ring around the panel; without
    /// one, the background brush fills everything. The flag shapes are painted last so they lie
    /// over the panel.
    /// </summary>
    private void RenderBackground(Graphics gx) {
        if(BorderBrush != null) {
            RenderBorderBackground(gx, BorderBrush);
            RenderMainPartBackground(gx, BackgroundBrush);
        }
        else {
            RenderBorderBackground(gx, BackgroundBrush);
        }

        if(IsEuFlagPresent) {
            gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
            gx.FillPath(FlagBackgroundBrush, AbbreviationRects[0]);
            gx.FillPath(Brushes.White, FlagForegroundPath);
        }
    }

    /// <summary>
    /// FixPaintRect adjusts the rectangle before SetScale reads it. Graphics.Transform returns a
    /// copy, which the finally block puts back even if painting throws.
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
    /// Holds one rectangle per slot in segment order. It is built once in the constructor and
    /// indexed by RenderPlate.
    /// </summary>
    private readonly RectangleF[] _charPositions;
}
