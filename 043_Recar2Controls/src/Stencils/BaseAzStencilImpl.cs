/*
 * Draws a single-line plate and checks plate strings against a segment layout. The constructor
 * takes brushes and segments from AzStencilParameters and computes, once, a glyph rectangle per
 * layout position and a sample string. Draw fits the target to the region, installs the scale
 * matrix and paints border, panel, flag and emblem. RenderPlate then walks Segments in step with
 * the rectangles, and the caller's transform is restored in finally. Rectangles exist only for the
 * 2-digit, dash, 2-letter, dash, 3-digit layout; any other layout gets an empty table.
 */
using Dalledor.Framework;
using Dalledor.Verify;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace Recar2.Controls.Stencils
{
     internal class BaseAzStencilImpl : BaseAzStencil
     {
        /// <summary>
        /// Holds one rectangle per layout position in segment order, dash positions included.
        /// RenderPlate indexes it with posIndex, so its order must match Segments.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        public Brush BackgroundBrush { get; set; }

        public Brush ForegroundBrush { get; set; }

        public Brush BorderBrush { get; set; }

        public Color ForegroundColor { get; set; }

        public int PlateType { get; set; }

        /// <summary>
        /// Each PlateSegment carries a Length and a Type: '9' for a digit, 'X' for a letter, '-'
        /// for a dash.
        /// </summary>
        protected IReadOnlyList<PlateSegment> Segments { get; }

        public override string SamplePlate { get; }

        public BaseAzStencilImpl(AzStencilParameters parameters)
        {
            Argument.IsNotNull(parameters, "parameters");

            // Brushes are compared by reference, so only the exact Brushes.White instance is
            // replaced. The replacement is a vertical gradient from grey 251 down to grey 227 over
            // the 152 by 32 region.
            if (parameters.BackgroundBrush == Brushes.White)
            {
                this.BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            }
            else
            {
                this.BackgroundBrush = parameters.BackgroundBrush;
            }

            this.ForegroundBrush = parameters.ForegroundBrush;
            this.BorderBrush = parameters.BorderBrush;
            this.Segments = parameters.Segments;

            // Segments and BackgroundBrush must be assigned before this call, because
            // GetCharPositions reads both and GetSamplePlate reads Segments. Neither result is
            // recomputed if the properties change later.
            _charPositions = this.GetCharPositions();
            SamplePlate = this.GetSamplePlate();
        }

        /// <summary>
        /// A '#' in the plate is a wildcard matching any type, and an unknown type letter never
        /// matches. char.IsNumber also accepts non-ASCII numeric characters.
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
        /// Length 6 or 7 is the plate typed without dashes, so dash segments are skipped; length 8
        /// or 9 includes the dashes and checks every segment. Other lengths and null plate or
        /// segments fail.
        /// </summary>
        public override bool Validate(string plate)
        {
            if (this.Segments != null && plate != null)
            {
                switch (plate.Length)
                {
                    case 6:
                    case 7:
                        // Short form: i2 counts only non-dash positions. For the 2-2-3 layout,
                        // "12AB345" consumes 2 + 2 + 3 = 7 characters.
                        int i2 = 0;
                        foreach (var segment in this.Segments)
                        {
                            if (segment.Type != '-')
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    // Running out of characters fails. For example, "12AB34"
                                    // (length 6) ends before the last digit.
                                    if (i2 >= plate.Length)
                                    {
                                        return false;
                                    }

                                    if (!MatchPosition(segment.Type, plate[i2]))
                                    {
                                        return false;
                                    }

                                    ++i2;
                                }
                            }
                        }

                        break;

                    case 8:
                    case 9:
                        // Full form: every position, dashes included, is checked. "12-AB-345"
                        // passes, while "12 AB 345" fails at index 2 because a space is not '-'.
                        int i = 0;
                        foreach (var segment in this.Segments)
                        {
                            for (int j = 0; j < segment.Length; j++)
                            {
                                if (i >= plate.Length)
                                {
                                    return false;
                                }

                                if (!MatchPosition(segment.Type, plate[i]))
                                {
                                    return false;
                                }

                                ++i;
                            }
                        }

                        break;

                    default:
                        return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Repeats each segment's type character Length times, e.g. "99-XX-999" when each dash
        /// segment has length 1.
        /// </summary>
        private string GetSamplePlate()
        {
            if (this.Segments != null)
            {
                StringBuilder sampleString = new StringBuilder();
                foreach (var segment in this.Segments)
                {
                    for (int i = 0; i < segment.Length; i++)
                    {
                        sampleString.Append(segment.Type);
                    }
                }

                return sampleString.ToString();
            }

            return string.Empty;
        }

        private RectangleF[] GetCharPositions()
        {
            if (this.Segments != null)
            {
                int charIndex = 0;
                List<RectangleF> positions = new List<RectangleF>();
                // Text starts 14 units in, one letter width, leaving room for the flag and emblem
                // drawn at the left.
                float border = LetterSize.Width;
                int i = 0;
                // 0 means the layout was not recognised and no rectangles are added. 1 (non-blue
                // background) and 3 (blue background) produce the same positions below.
                int red = 0;

                if (this.Segments.Count == 5 && this.Segments[0] == new PlateSegment(2, '9') && this.Segments[1] == new PlateSegment('-') && this.Segments[2] == new PlateSegment(2, 'X') && this.Segments[3] == new PlateSegment('-') && this.Segments[4] == new PlateSegment(3, '9'))
                {
                    if (this.BackgroundBrush != AzStencilParameters.BlueBackgroundBrush)
                    {
                        red = 1;
                    }
                    else if (this.BackgroundBrush == AzStencilParameters.BlueBackgroundBrush)
                    {
                        red = 3;
                    }
                }

                foreach (var p in this.Segments)
                {
                    switch (red)
                    {
                        case 1:
                        case 3:
                            // i is the segment index. Each character sits at x = 14 + offset + 15
                            // * charIndex, y = 5.5, where the offset drops 5, 4, 3, 2, 2 across
                            // the five segments. With one-character dash segments this gives
                            // digits at 19 and 34, a dash at 48, letters at 62 and 77, a dash at
                            // 91, and digits at 106, 121 and 136. The last digit ends at 149,
                            // inside the 149.6 panel.
                            switch (i)
                            {
                                case 0:
                                    for (int j = 0; j < p.Length; j++)
                                    {
                                        positions.Add(new RectangleF(new PointF(border + 5 + 15 * charIndex, MainTextTopAlign), SymbolSize));
                                        ++charIndex;
                                    }
                                    break;

                                case 1:
                                    for (int j = 0; j < p.Length; j++)
                                    {
                                        positions.Add(new RectangleF(new PointF(border + 4 + 15 * charIndex, MainTextTopAlign), SymbolSize));
                                        ++charIndex;
                                    }

                                    break;

                                case 2:
                                    for (int j = 0; j < p.Length; j++)
                                    {
                                        positions.Add(new RectangleF(new PointF(border + 3 + 15 * charIndex, MainTextTopAlign), SymbolSize));
                                        ++charIndex;
                                    }
                                    break;

                                case 3:
                                    for (int j = 0; j < p.Length; j++)
                                    {
                                        positions.Add(new RectangleF(new PointF(border + 2 + 15 * charIndex, MainTextTopAlign), SymbolSize));
                                        ++charIndex;
                                    }
                                    break;

                                case 4:
                                    for (int j = 0; j < p.Length; j++)
                                    {
                                        positions.Add(new RectangleF(new PointF(border + 2 + 15 * charIndex, MainTextTopAlign), SymbolSize));
                                        ++charIndex;
                                    }
                                    break;
                            }
                            break;
                    }
                    ++i;
                }

                return positions.ToArray();
            }

            return Preallocated<RectangleF>.EmptyArray;
        }

        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            BasePlateControlStencil.FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            BasePlateControlStencil.FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
        }

        /// <summary>
        /// A character GlyphFont returns null for is not drawn. A dash uses the wider DashSize and
        /// moves 3 units right, digits get SymbolSize 13 by 21, and every other character gets
        /// LetterSize 14 by 17.
        /// </summary>
        protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            GraphicsPath glyph = GlyphFont.GetGlyph(c);
            if (glyph != null)
            {
                SizeF glyphSize;
                if (c == '-')
                {
                    glyphSize = DashSize;
                    pos.X += 3;
                }
                else
                {
                    glyphSize = char.IsNumber(c) ? SymbolSize : LetterSize;
                }
                BasePlateControlStencil.FillGlyph(g, b, glyph, glyphSize, pos);
                return;
            }
        }

        /// <summary>
        /// Dashes, spaces and underscores are stripped, so "12-AB-345", "12 AB 345" and "12AB345"
        /// render alike. Dash glyphs come from the layout, not from the text.
        /// </summary>
        protected void RenderPlate(Graphics gx, string plate)
        {
            plate = plate.Replace("-", string.Empty);
            plate = plate.Replace(" ", string.Empty);
            plate = plate.Replace("_", string.Empty);

            // charPos indexes the cleaned text and posIndex indexes the rectangle table. posIndex
            // advances for every layout position, so a short plate leaves trailing slots blank
            // instead of shifting characters.
            int charPos = 0;
            int posIndex = 0;
            foreach (var p in Segments)
            {
                if (p.Type == '-')
                {
                    for (int i = 0; i < p.Length; i++)
                    {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[posIndex++]);
                    }

                    continue;
                }

                for (int j = 0; j < p.Length; j++)
                {
                    // Stops drawing once the text runs out or the table has no slot left, as with
                    // an unrecognised layout's empty table.
                    if (charPos < plate.Length && _charPositions.Length >= posIndex + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[charPos++], _charPositions[posIndex]);
                    }
                    posIndex++;
                }
            }
        }

        private void RenderBackground(Graphics gx)
        {
            // With a border brush, the full rounded rectangle takes the border colour and the
            // panel inset by 1.2 units is painted over it. Without one, the background fills the
            // whole plate.
            if (this.BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);

            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }

            // AZ flag.
            var img = AzStencilResources.SvgFlagAz.Value;
            var img2 = AzStencilResources.SvgSymbAz.Value;

            // SetResolution changes the image's DPI, which sets the size DrawImage(image, x, y)
            // uses, so the flag at 900 DPI comes out smaller than the emblem at 700. Coordinates
            // are region units because Draw has already installed the scale matrix.
            img.SetResolution(900f, 900f);
            gx.DrawImage(img, 3.7f, 3.2f);

            img2.SetResolution(700f, 700f);
            gx.DrawImage(img2, 3.7f, 16.2f);
        }

        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // Adjusts targetRect in place to the 4.75 aspect ratio before the matrix is built from
            // it.
            FixPaintRect(ref targetRect);

            var transform = gx.Transform;
            // The matrix replaces, rather than multiplies, any transform already on gx while
            // drawing. The finally block puts the saved one back even if rendering throws.
            gx.Transform = SetScale(targetRect);
            try
            {
                this.RenderBackground(gx);

                // A null or empty plate draws the background only.
                if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                {
                    this.RenderPlate(gx, plate);
                }
            }
            finally
            {
                gx.Transform = transform;
            }
        }
    } // BaseAzStencilImpl()
}
