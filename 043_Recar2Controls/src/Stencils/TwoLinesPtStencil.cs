/*
 * Draws and checks two-line plates described by PlateSegment lists. The constructor copies
 * brushes, the flag switch and segments from PtStencilParameters, then derives glyph boxes and a
 * sample string from the segments. Validate compares a string with the segments position by
 * position, skipping or checking dashes depending on the string's length. Draw maps the target
 * rectangle onto the design space and paints the frame, background and optional flag strip;
 * RenderPlate then walks the segments and fills one precomputed box per position.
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
    internal class TwoLinesPtStencil : BaseTwoLinesPtStencil
    {
        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush { get; set; }
        public Color ForegroundColor { get; set; }
        protected bool IsEuFlagPresent { get; }
        protected IReadOnlyList<PlateSegment>? Segments { get; }
        public override string? SamplePlate { get; }
        /// <summary>
        /// Glyph boxes in design units for both lines, in segment order; RenderPlate indexes them
        /// with a counter that follows segment positions.
        /// </summary>
        private readonly RectangleF[] _charPositions;
        
        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
        private static readonly GraphicsPath[] FlagRects =
        {
            GetRoundedRectangle(new RectangleF(1.2F, 1.2F, 14.0F, 29.6F), 1.5F, true, false, false, false)
        };
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

        /// <summary>
        /// Builds the white shapes for the flag strip in one path: a ring of dots, then two closed
        /// figures made of arcs and lines below it. Where figures overlap, the default alternate
        /// fill mode leaves gaps.
        /// </summary>
        private static GraphicsPath GetFlagForeground()
        {
            GraphicsPath p = new GraphicsPath();

            for (int i = 0; i < 12; i++)
            {
                const int numPointsInCircle = 12;
                const double starOffsetY = 10;
                const double starSize = 4;
                // Twelve unit-diameter dots sit on a circle of radius 4 around (7.7, 10), 30
                // degrees apart. For i = 0, x = 11.7 and y = 10, so the ellipse box starts at
                // (11.2, 9.5); for i = 3 the point is (7.7, 14). Subtracting 0.5 centres each dot
                // on its point.
                var x = (float)(7.7f + Math.Cos(2 * Math.PI * i / numPointsInCircle) * starSize);
                var y = (float)(starOffsetY + Math.Sin(2 * Math.PI * i / numPointsInCircle) * starSize);

                p.AddEllipse(x - 0.5f, y - 0.5f, 1, 1);
            }

            p.AddArc(6.5F, 19.0F, 4.0F, 4.0F, 90.0F, -180F);
            p.AddLines(new[] {new PointF(5.7F, 19.0F), new PointF(5.7F, 25.8F), new PointF(6.9F, 25.8F), new PointF(6.9F, 23)});

            p.CloseFigure();

            p.AddArc(7.7F, 20.2F, 1.6F, 1.6F, 90.0F, -180F);
            p.AddLines(new[] {new PointF(6.9F, 20.2F), new PointF(6.9F, 21.8F)});

            p.CloseFigure();
            return p;
        }

        /// <summary>
        /// Segments must be set before GetCharPositions and GetSamplePlate, because both read it.
        /// </summary>
        public TwoLinesPtStencil(PtStencilParameters parameters)
        {
            Argument.IsNotNull(parameters, nameof(parameters));

            // As in BaseQaStencilImpl, the check is by reference: only the Brushes.White instance
            // itself is swapped for the vertical grey gradient.
            if (parameters.BackgroundBrush == Brushes.White)
                BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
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
        /// '#' matches anything, '9' needs char.IsNumber, 'X' needs char.IsLetter, '-' needs a
        /// dash, and any other type matches only '#'.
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
            // Only 6-, 7- and 8-character strings with no character left over are accepted. A null
            // plate or null Segments gives false.
            if (Segments != null && plate != null)
            {
                var len = plate.Length;
                switch (len)
                {
                    // At 6 characters dash segments are skipped, so the plate is written without
                    // its dash. Suppose the layout is 2 '9', 2 'X', a one-character dash and 2
                    // '9': "12AB34" passes here, and "12AB-34" passes in the 7-character branch.
                    case 6:
                    {
                        var i = 0;
                        foreach (var seg in Segments)
                        {
                            if (seg.Type != '-')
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
                        }

                        if (i != plate.Length)
                            return false;
                        break;
                    }
                    // The 7- and 8-character forms check every segment, dashes included, one
                    // character per position.
                    case 7:
                    case 8:
                    {
                        var i = 0;
                        foreach (var seg in Segments)
                        {
                            for (var j = 0; j < seg.Length; j++)
                            {
                                // Input that ends before the segments do means the plate is too
                                // short.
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
        /// Each segment contributes its type character Length times; for example, 2 of '9' and 2 of
        /// 'X' give "99XX". Null Segments gives an empty string.
        /// </summary>
        private string GetSamplePlate()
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
        /// Positions exist only for the two four-segment layouts tested below: digits, letters,
        /// dash, digits (segType 5), and digits, digits, dash, letters (segType 6). For any other
        /// layout segType stays 0, no case adds a box, and the array is empty. The first segment
        /// goes on the top line; the others share the second line.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                var i = 0;
                var segIndex = 0;
                var chars = new List<RectangleF>();
                var start = 10;
                var spacing = 15.0F;
                var segType = 0;

                if (Segments.Count == 4)
                {
                    if (Segments[0] == new PlateSegment(2, '9')
                        && Segments[1] == new PlateSegment(2, 'X')
                        && Segments[2] == new PlateSegment('-')
                        && Segments[3] == new PlateSegment(2, '9'))
                    {
                        segType = 5;
                    }
                    else if (Segments[0] == new PlateSegment(2, '9')
                             && Segments[1] == new PlateSegment(2, '9')
                             && Segments[2] == new PlateSegment('-')
                             && Segments[3] == new PlateSegment(2, 'X'))
                    {
                        segType = 6;
                    }
                }

                foreach (var seg in Segments)
                {
                    switch (segType)
                    {
                        // Trace with two-character digit and letter segments and a one-character
                        // dash. The top line gets x = 40 and 55 (start * 4 + 15i). Segment 1
                        // resets i and steps 17, giving 7 and 24. Segment 2 continues from i = 2,
                        // so the dash box sits at 14 + 15 * 2 = 44. Segment 3 continues from i = 3
                        // at 18 + 15i, giving 63 and 78.
                        case 5:
                            switch (segIndex)
                            {
                                case 0:
                                    for (var j = 0; j < seg.Length; j++)
                                    {
                                        chars.Add(new RectangleF(new PointF(start * 4 + spacing * i, MainTextTopAlign), SymbolSize));
                                        i++;
                                    }

                                    break;
                                case 1:
                                    // i is reset only here, so the second line starts at the left.
                                    // Segments 2 and 3 keep counting from where segment 1 stopped
                                    // and add their own base offsets.
                                    i = 0;
                                    for (var j = 0; j < seg.Length; j++)
                                    {
                                        chars.Add(new RectangleF(new PointF(start * 0.7f + (spacing + 2.0F) * i, SecondLineTopAlign), SymbolSize));
                                        i++;
                                    }

                                    break;
                                case 2:
                                    for (var j = 0; j < seg.Length; j++)
                                    {
                                        chars.Add(new RectangleF(new PointF(start * 1.4f + spacing * i, SecondLineTopAlign), SymbolSize));
                                        i++;
                                    }

                                    break;
                                case 3:
                                    for (var j = 0; j < seg.Length; j++)
                                    {
                                        chars.Add(new RectangleF(new PointF(start * 1.8f + spacing * i, SecondLineTopAlign), SymbolSize));
                                        i++;
                                    }

                                    break;
                            }

                            break;
                        // Mirrors segType 5, but segment 1 steps 15 and the final letter segment
                        // uses base 16 with step 17. With the same lengths this gives 7 and 22 for
                        // segment 1 and 67 and 84 for segment 3.
                        case 6:
                            switch (segIndex)
                            {
                                case 0:
                                    for (var j = 0; j < seg.Length; j++)
                                    {
                                        chars.Add(new RectangleF(new PointF(start * 4 + spacing * i, MainTextTopAlign), SymbolSize));
                                        i++;
                                    }

                                    break;
                                case 1:
                                    i = 0;
                                    for (var j = 0; j < seg.Length; j++)
                                    {
                                        chars.Add(new RectangleF(new PointF(start * 0.7f + spacing * i, SecondLineTopAlign), SymbolSize));
                                        i++;
                                    }

                                    break;
                                case 2:
                                    for (var j = 0; j < seg.Length; j++)
                                    {
                                        chars.Add(new RectangleF(new PointF(start * 1.4f + spacing * i, SecondLineTopAlign), SymbolSize));
                                        i++;
                                    }

                                    break;
                                case 3:
                                    for (var j = 0; j < seg.Length; j++)
                                    {
                                        chars.Add(new RectangleF(new PointF(start * 1.6f + (spacing + 2.0F) * i, SecondLineTopAlign), SymbolSize));
                                        i++;
                                    }

                                    break;
                            }

                            break;
                    }

                    // segIndex counts segments; with exactly four segments it takes the values 0
                    // to 3 that the inner switches handle.
                    segIndex++;
                }

                return chars.ToArray();
            }

            return Preallocated<RectangleF>.EmptyArray;
        }

        /// <summary>
        /// The outer fill covers the whole design rectangle. The main part is inset by BorderSize
        /// on each side with a smaller radius, so painting it over the outer fill leaves a frame in
        /// the border brush.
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
        /// Characters without a GlyphFont path are skipped. A dash uses DashSize and moves 3 units
        /// right; digits use SymbolSize, and other characters use LetterSize.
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
        /// Dashes, spaces and underscores are removed from the input first, so "12AB-34" renders as
        /// 1, 2, A, B, then the layout's own dash, then 3, 4. Dash segments always draw '-' without
        /// reading input. c advances for every digit or letter position whether or not a glyph is
        /// drawn, so box indices stay tied to segment positions.
        /// </summary>
        protected void RenderPlate(Graphics gx, string plate)
        {
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");

            var p = 0;
            var c = 0;
            
            foreach (PlateSegment seg in Segments)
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
                            RenderGlyph(gx, ForegroundBrush, plate[p++], _charPositions[c]);
                        c++;
                    }
                }
            }
        }

        /// <summary>
        /// The flag strip is drawn only when a border brush exists and IsEuFlagPresent is set.
        /// Without a border brush, BackgroundBrush fills the whole outline and no flag appears.
        /// </summary>
        private void RenderBackground(Graphics gx)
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

        /// <inheritdoc />
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            FixPaintRect(ref targetRect);

            // SetScale's matrix replaces the caller's transform while drawing. Restoring it in
            // finally leaves the Graphics unchanged afterwards, even if rendering throws.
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
