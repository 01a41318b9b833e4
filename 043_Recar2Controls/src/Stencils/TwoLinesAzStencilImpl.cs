/*
 * Draws a two-row plate and checks plate strings against its layout. The constructor copies
 * brushes and segments, then computes, once, a rectangle per position and a sample string.
 * Recognising the 2-2-3 or 2-1-3 layout also sets PlateType, and only those layouts get
 * rectangles. The two leading digits go on the top row, and the letters and trailing digits go on
 * the bottom. Draw fits the target to the 120 by 59 region, installs the scale matrix, paints
 * background and characters, and restores the caller's transform in finally.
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
    internal class TwoLinesAzStencilImpl : TwoLinesAzStencil
    {
        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

        private readonly RectangleF[] _charPositions;

        public Brush BackgroundBrush { get; set; }

        public Brush ForegroundBrush { get; set; }

        public Brush BorderBrush { get; set; }

        public Color ForegroundColor { get; set; }

        public bool IsTwoLinePlate { get; set; }

        public int PlateType { get; set; }

        public override string SamplePlate { get; }

        /// <summary>
        /// Publicly settable, but the rectangle table and SamplePlate are built from it only in the
        /// constructor. A later change leaves them describing the old layout.
        /// </summary>
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        public TwoLinesAzStencilImpl(AzStencilParameters parameters)
        {
            Argument.IsNotNull(parameters, "parameters");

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
            this.ForegroundColor = parameters.ForegroundColor;
            this.Segments = parameters.Segments;

            // Segments must be set before this call, and GetCharPositions also sets PlateType.
            _charPositions = this.GetCharPositions();
            SamplePlate = this.GetSamplePlate();
        }

        /// <summary>
        /// A '#' in the plate matches any type, and an unknown type never matches.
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
        /// Lengths 6 and 7 are checked without dash segments and length 8 with them. Any other
        /// length, or a null plate or layout, fails, and both branches require every character to
        /// be consumed. For the 2-2-3 layout, "12AB345" passes, while "12AB3456" goes to the
        /// length-8 branch, uses 7 characters and fails.
        /// </summary>
        public override bool Validate(string plate)
        {
            if (this.Segments != null && plate != null)
            {
                switch (plate.Length)
                {
                    case 6:
                    case 7:
                        int i2 = 0;
                        foreach (var segment in this.Segments)
                        {
                            if (segment.Type != '-')
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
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

                        // Rejects leftover characters. For example, "12A3456" against the 2-1-3
                        // layout stops with i2 at 6 of 7.
                        if (i2 != plate.Length)
                        {
                            return false;
                        }

                        break;

                    case 8:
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

                        // Same rule for the full form: all 8 characters must be covered by the
                        // layout's positions.
                        if (i != plate.Length)
                        {
                            return false;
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
        /// Repeats each segment's type Length times, e.g. "99XX999" for the 2-2-3 layout.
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
                // 28 units, two letter widths, leaves the left strip free for the flag and emblem.
                float border = 2 * LetterSize.Width;

                int i = 0;
                // Any other layout leaves PlateType at its current value, which is 0 when called
                // from the constructor. The switch below then adds no rectangles.
                if (this.Segments.Count == 3 && this.Segments[0] == new PlateSegment(2, '9') && this.Segments[1] == new PlateSegment(2, 'X') && this.Segments[2] == new PlateSegment(3, '9'))
                {
                    PlateType = 2;
                }
                else if(this.Segments.Count == 3 && this.Segments[0] == new PlateSegment(2, '9') && this.Segments[1] == new PlateSegment(1, 'X') && this.Segments[2] == new PlateSegment(3, '9'))
                {
                    PlateType = 4;
                }

                foreach (var p in this.Segments)
                {
                    switch (PlateType)
                    {
                        case 2:
                        case 4:
                        // i is the segment index. Segment 0 goes on the top row at x = 50.4 + 15 *
                        // charIndex, y = 3, giving 50.4 and 65.4. Segment 1 restarts charIndex and
                        // puts letters at x = 28 + 16 * k, y = 29, giving 28 and 44. Segment 2
                        // continues charIndex at x = 42 + 15 * charIndex, y = 29. For 2-2-3 that
                        // is 72, 87 and 102, the last ending at 115 inside the 117.6 panel; for
                        // 2-1-3 it is 57, 72 and 87.
                        switch (i)
                        {
                            case 0:
                                for (int j = 0; j < p.Length; j++)
                                {
                                    positions.Add(new RectangleF(new PointF(border * 1.8f + 15 * charIndex, MainTextTopAlign), SymbolSize));
                                    ++charIndex;
                                }
                                break;

                            case 1:
                                // Without this reset the letters would continue from the top row's
                                // count of 2 and start at 60 instead of 28.
                                charIndex = 0;
                                for (int j = 0; j < p.Length; j++)
                                {
                                    positions.Add(new RectangleF(new PointF(border + 16 * charIndex, SecondLineTopAlign), SymbolSize));
                                    ++charIndex;
                                }

                                break;

                            case 2:
                                for (int j = 0; j < p.Length; j++)
                                {
                                    positions.Add(new RectangleF(new PointF(border * 1.5f + 15 * charIndex, SecondLineTopAlign), SymbolSize));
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

        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            // Characters GlyphFont returns no path for are skipped. A dash uses DashSize and moves
            // 3 units right, digits use SymbolSize, and anything else uses LetterSize.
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

        protected void RenderPlate(Graphics gx, string plate)
        {
            // Strips dashes, spaces and underscores so the text holds only the characters the
            // non-dash segments place.
            plate = plate.Replace("-", string.Empty);
            plate = plate.Replace(" ", string.Empty);
            plate = plate.Replace("_", string.Empty);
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

                // Here posIndex advances only when a glyph is drawn. Once the text or the table
                // runs out nothing more is drawn, so the remaining slots stay empty. For an
                // unrecognised layout the table is empty and no characters appear.
                for (int j = 0; j < p.Length; j++)
                {
                    if (charPos < plate.Length && _charPositions.Length >= posIndex + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[charPos++], _charPositions[posIndex++]);
                    }
                }
            }
        }

        private void RenderBackground(Graphics gx)
        {
            // Only a bordered plate gets the flag and emblem. Without a border brush, the
            // background fills the whole 120 by 59 area and no images are drawn.
            if (this.BorderBrush != null)
            {
                var img = AzStencilResources.SvgFlagAz.Value;
                var img2 = AzStencilResources.SvgSymbAz.Value;

                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);

                // Both images are set to 700 DPI, which fixes the size DrawImage uses. The flag
                // sits top-left at (3.7, 3.7) and the emblem below it at (6.2, 21.7), left of the
                // letters that start at x = 28.
                img.SetResolution(700f, 700f);
                gx.DrawImage(img, 3.7f, 3.7f);

                img2.SetResolution(700f, 700f);
                gx.DrawImage(img2, 6.2f, 21.7f);
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }
        }

        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            TwoLinesAzStencil.FixPaintRect(ref targetRect);

            var transform = gx.Transform;
            // Replaces any transform already on gx with the region-to-target matrix. The finally
            // block restores the saved one even if drawing throws.
            gx.Transform = TwoLinesAzStencil.SetScale(targetRect);
            try
            {
                this.RenderBackground(gx);
                // A null or empty plate leaves only the background.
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

    } // TwoLinesAzStencilImpl()
}
