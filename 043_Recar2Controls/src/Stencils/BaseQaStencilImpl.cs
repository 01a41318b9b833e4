/*
 * Draws and checks one-line plates described by a list of PlateSegment items, each a type
 * character repeated Length times. The constructor copies brushes and segments from
 * QaStencilParameters and derives two things from the segments: glyph boxes in design units and a
 * sample string. Validate compares a string with the segments position by position. Draw maps the
 * target rectangle onto the design space and paints the frame, background, bitmap and flag strip;
 * RenderPlate then walks the segments and places one glyph in each precomputed box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    ///     Стаинцил базового типа Qa.
    /// </summary>
    internal class BaseQaStencilImpl : BaseQaStencil
    {
        public Brush? BackgroundBrush { get; set; }
        public Brush? ForegroundBrush { get; set; }
        public Brush? BorderBrush { get; set; }
        public Color ForegroundColor { get; set; }
        public SizeF LetterSize { get; set; }
        public bool IsTwoLinePlate { get; set; }
        public override string SamplePlate { get; }
        public IReadOnlyList<PlateSegment>? Segments { get; set; }
        /// <summary>
        /// Glyph boxes in design units, built once in the constructor; RenderPlate consumes them in
        /// order, so their count and order follow Segments.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(59, 13, 15));
        private static readonly GraphicsPath[] FlagRects =
        {
            GetRoundedRectangle(new RectangleF(1.2F, 1.2F, 14.0F, 29.6F), 1.5F, true, false, true, false)
        };
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

        /// <summary>
        /// Builds several shapes in one path, all in design units inside the strip that FlagRects
        /// outlines. Each CloseFigure ends a shape, so the next AddArc or AddLines starts a new
        /// figure. Under the path's default alternate fill mode, a figure lying inside another,
        /// such as the ellipse or the small inner line loops, leaves a gap in the white fill.
        /// </summary>
        private static GraphicsPath GetFlagForeground()
        {
            var p = new GraphicsPath();

            p.AddArc(5.1F, 3.0F, 3.5F, 4.25F, 50.0F, -(360.0F - 23.0F));
            p.AddLines(new[] {new PointF(7.85F, 7.25F), new PointF(8.6F, 7.25F)});

            p.CloseFigure();
            p.AddEllipse(5.85F, 3.75F, 2.0F, 2.75F);
            
            p.AddLines(new[] {new PointF(6.05F, 12.45F), new PointF(5.3F, 12.45F), new PointF(6.55F, 8.2F), new PointF(7.3F, 8.2F), new PointF(8.55F, 12.45F), new PointF(7.8875F, 12.45F), new PointF(7.675F, 11.7F), new PointF(6.175F, 11.7F), new PointF(5.9625F, 12.45F)});

            p.CloseFigure();
            p.AddLines(new[] {new PointF(6.425F, 10.95F), new PointF(6.8F, 9.575F), new PointF(7.05F, 9.575F), new PointF(7.425F, 10.95F)});

            p.CloseFigure();
            p.AddLines(new[] {new PointF(5.6F, 13.2F), new PointF(8.35F, 13.2F), new PointF(8.35F, 13.95F), new PointF(7.35F, 13.95F), new PointF(7.35F, 17.45F), new PointF(6.6F, 17.45F), new PointF(6.6F, 13.95F), new PointF(5.6F, 13.95F), new PointF(5.6F, 13.2F)});

            p.CloseFigure();
            p.AddLines(new[] {new PointF(6.05F, 22.95F), new PointF(5.3F, 22.95F), new PointF(6.55F, 18.7F), new PointF(7.3F, 18.7F), new PointF(8.55F, 22.95F), new PointF(7.8875F, 22.95F), new PointF(7.675F, 22.2F), new PointF(6.175F, 22.2F), new PointF(5.9625F, 22.95F)});
            
            p.CloseFigure();
            p.AddLines(new[] {new PointF(6.425F, 21.45F), new PointF(6.8F, 20.075F), new PointF(7.05F, 20.075F), new PointF(7.425F, 21.45F)});

            p.CloseFigure();
            p.AddArc(5.85F, 24.0F, 2.5F, 2.5F, 90.0F, -180F);
            p.AddLines(new[] {new PointF(5.6F, 24.0F), new PointF(5.6F, 28.25F), new PointF(6.35F, 28.25F), new PointF(6.35F, 26.5F), new PointF(6.725F, 26.5F), new PointF(7.6F, 28.25F), new PointF(8.35F, 28.25F), new PointF(7.475F, 26.5F)});

            p.CloseFigure();
            p.AddArc(6.6F, 24.75F, 1.0F, 1.0F, 90.0F, -180F);
            p.AddLines(new[] {new PointF(6.35F, 24.75F), new PointF(6.35F, 25.75F)});

            p.CloseFigure();

            return p;
        }

        /// <summary>
        /// Segments must be assigned before GetCharPositions and GetSamplePlate run, because both
        /// read the property.
        /// </summary>
        public BaseQaStencilImpl(QaStencilParameters parameters)
        {
            Argument.IsNotNull(parameters, nameof(parameters));

            // Brushes are compared by reference. Only the Brushes.White instance, which
            // QaStencilParameters uses by default, is replaced with a vertical gradient from
            // near-white to light grey over DefaultPaintRect; any other white brush is used as
            // given.
            if (parameters.BackgroundBrush == Brushes.White)
                BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            else
                BackgroundBrush = parameters.BackgroundBrush;

            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;
            LetterSize = parameters.LetterSize;

            Segments = parameters.Segments;
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }

        /// <summary>
        /// A '#' in the plate matches any segment type. Otherwise '-' needs a dash, '9' any
        /// char.IsNumber character and 'X' any char.IsLetter character. For example, ('9','7') is
        /// true and ('X','7') is false, and an unknown type fails for everything except '#'.
        /// </summary>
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
                default:
                    return false;
            }
        }

        /// <inheritdoc />
        public override bool Validate(string plate)
        {
            // Only 4- to 8-character strings are accepted, and no character may be left over past
            // the segments.
            if (Segments != null && plate != null)
            {
                var len = plate.Length;
                switch (len)
                {
                    // For 4 to 7 characters the plate is written without dashes: dash segments are
                    // skipped, and only digit and letter positions consume input. With 3 of '9', 1
                    // of '-' and 2 of 'X', "123AB" passes, while "123-AB" fails because '-'
                    // reaches an 'X' position.
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        {
                            var i = 0;
                            foreach (var seg in Segments)
                            {
                                if (seg.Type != '-')
                                {
                                    for (var j = 0; j < seg.Length; j++)
                                    {
                                        // Running out of input partway through a segment means the
                                        // plate is shorter than the layout.
                                        if (i >= plate.Length)
                                            return false;

                                        if (!MatchPosition(seg.Type, plate[i]))
                                            return false;

                                        i++;
                                    }
                                }
                            }

                            if (i != plate.Length)
                                return false;
                            break;
                        }
                    // At 8 characters every segment consumes input, dashes included. A layout of 3
                    // '9', 1 '-' and 4 'X' therefore accepts "123-ABCD" and rejects "123ABCDE".
                    case 8:
                        {
                            var i = 0;
                            foreach (var seg in Segments)
                            {
                                for (var j = 0; j < seg.Length; j++)
                                {
                                    if (i >= plate.Length)
                                        return false;
                                    
                                    if (!MatchPosition(seg.Type, plate[i]))
                                        return false;
                                    
                                    i++;
                                }
                            }

                            if (i != plate.Length)
                                return false;
                            break;
                        }
                    default:
                        return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Each segment contributes its type character Length times; for example, 2 of '9' then 2
        /// of 'X' give "99XX". Dash segments add '-' characters, and null Segments gives an empty
        /// string.
        /// </summary>
        private string? GetSamplePlate()
        {
            if (Segments != null)
            {
                StringBuilder b = new StringBuilder();

                foreach (var seg in Segments)
                {
                    for (int num = 0; num < seg.Length; num++)
                        b.Append(seg.Type);
                }

                return b.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Only four layouts get positions: a single segment of 7, 6, 5 or 4 digits, recognised by
        /// PlateSegment equality as segType 1 to 4. Any other layout leaves segType at 0, so no
        /// case adds a box and the array is empty.
        /// </summary>
        private RectangleF[]? GetCharPositions()
        {
            if (Segments != null)
            {
                int charIndex = 0;
                List<RectangleF> chars = new List<RectangleF>();
                // Same values as MainTextTopAlign and MainTextNumberSpacing.
                const float top = 5.0F;
                var start = 40;
                var spacing = 15.0F;
                var segType = 0;

                if (Segments.Count == 1)
                {
                    if (Segments[0] == new PlateSegment(7, '9'))
                        segType = 1;
                    else if (Segments[0] == new PlateSegment(6, '9'))
                        segType = 2;
                    else if (Segments[0] == new PlateSegment(5, '9'))
                        segType = 3;
                    else if (Segments[0] == new PlateSegment(4, '9'))
                        segType = 4;
                }

                for (var i = 0; i < Segments.Count; i++)
                {
                    PlateSegment seg = Segments[i];
                    // Shorter numbers start further right: x = 40 + 15k for 7 digits, 45 + 15k for
                    // 6, 55 + 15k for 5, and 60 + 15k for 4. For 7 digits the last box starts at
                    // 40 + 15 * 6 = 130 and, being 13 wide, ends at 143, inside the 149.6-wide
                    // main part.
                    switch (segType)
                    {
                        case 1:
                            if (i != 0)
                                continue;
                            
                            for (int j = 0; j < seg.Length; j++)
                            {
                                chars.Add(new RectangleF(new PointF(start + (spacing * charIndex), top), SymbolSize));
                                charIndex++;
                            }

                            break;
                        case 2:
                            if (i != 0)
                                continue;
                            for (int j = 0; j < seg.Length; j++)
                            {
                                chars.Add(new RectangleF(new PointF(start + 5 + (spacing * charIndex), top), SymbolSize));
                                charIndex++;
                            }

                            break;
                        case 3:
                            if (i != 0)
                                continue;
                            for (int j = 0; j < seg.Length; j++)
                            {
                                chars.Add(new RectangleF(new PointF(start + spacing + (spacing * charIndex), top), SymbolSize));
                                charIndex++;
                            }

                            break;
                        case 4:
                            if (i != 0)
                                continue;
                            for (int j = 0; j < seg.Length; j++)
                            {
                                chars.Add(new RectangleF(new PointF(start + 20 + (spacing * charIndex), top), SymbolSize));
                                charIndex++;
                            }

                            break;
                    }
                }

                return chars.ToArray();
            }

            return Preallocated<RectangleF>.EmptyArray;
        }

        /// <summary>
        /// The outer fill covers the full design rectangle with radius 2.5. The main part sits 1.2
        /// inside on each side, 149.6 by 29.6 with radius 1.5, so painting it over the outer fill
        /// leaves a 1.2-wide frame in the first brush.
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
        /// Same inset as the main part, but only 30.4 wide.
        /// </summary>
        protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidthRegion, MainPartHeight), InnerRoundingRadius);
        }

        /// <summary>
        /// Nothing is drawn when GlyphFont has no path for the character. A dash uses DashSize and
        /// moves 3 units right within its box; digits use the 13 by 21 SymbolSize, and other
        /// characters use LetterSize.
        /// </summary>
        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            GraphicsPath path = GlyphFont.GetGlyph(c);

            if (path != null)
            {
                SizeF size;
                if (c == '-')
                {
                    size = DashSize;
                    pos.X += 3.0F;
                }
                else
                {
                    size = char.IsNumber(c) ? SymbolSize : LetterSize;
                }

                FillGlyph(g, b, path, size, pos);
            }
        }
        
        /// <summary>
        /// Separators are removed first, so "12-34 5_6" becomes "123456", and dash segments draw
        /// their own '-' without reading input. p indexes the input and c the boxes. For digit and
        /// letter segments both advance only when a glyph is drawn, so input shorter than the
        /// layout leaves the trailing boxes empty.
        /// </summary>
        protected void RenderPlate(Graphics gx, string plate)
        {
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");

            var p = 0;
            var c = 0;
            
            foreach (var seg in Segments)
            {
                if (seg.Type == '-')
                {
                    for (var j = 0; j < seg.Length; j++)
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[c++]);
                }
                else
                {
                    for (var j = 0; j < seg.Length; j++)
                    {
                        if (p < plate.Length && _charPositions.Length >= c + 1)
                            RenderGlyph(gx, ForegroundBrush, plate[p++], _charPositions[c++]);
                    }
                }
            }
        }

        /// <summary>
        /// With a border brush, the plate gets a frame in BorderBrush, a main part in
        /// BackgroundBrush and then a bitmap; without one, BackgroundBrush fills the whole outline.
        /// The flag strip is filled last in both cases, so it sits on top.
        /// </summary>
        private void RenderBackground(Graphics gx)
        {
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);
                var qaReverceBgBitmap = QaStencilResources.SvgQaWordBlack.Value;
                // DrawImage at a point sizes the image from its resolution, so 700 dpi sets how
                // large the bitmap appears in design units. The call changes the shared Lazy
                // bitmap itself on every draw.
                qaReverceBgBitmap.SetResolution(700F, 700F);
                gx.DrawImage(qaReverceBgBitmap, 0.5F + 15.7F, 6.5F + 0.2F);
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }
            
            gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
            gx.FillPath(Brushes.White, FlagForegroundPath);
        }

        /// <inheritdoc />
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            FixPaintRect(ref targetRect);

            // SetScale's matrix replaces the caller's transform rather than combining with it.
            // Saving it here and restoring it in finally leaves the Graphics unchanged afterwards,
            // even if rendering throws.
            Matrix m = gx.Transform;
            gx.Transform = SetScale(targetRect);
            try
            {
                RenderBackground(gx);

                // A null or empty plate leaves only the background.
                if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                    RenderPlate(gx, plate);
            }
            finally
            {
                gx.Transform = m;
            }
        }
    }
}
