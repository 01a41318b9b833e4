/*
 * Draws PL-style plates in a fixed 152×32 unit space and checks typed plate text against a segment
 * pattern. The constructor takes the brushes, the flag switch and the segments from
 * PlStencilParameters. It then derives PlateType from the segment pattern, precomputes one glyph
 * rectangle per character and builds a sample string. Draw swaps in a translate-and-scale matrix
 * and paints the border, the inner background and the optional flag with its hologram. It then
 * places the plate's characters into the precomputed rectangles and restores the caller's
 * transform. The flag shapes are static and shared by every instance, and PlateType, set during
 * construction, decides both character placement and the hologram offset.
 */
namespace Recar2.Controls.Stencils
{
    using Dalledor;
    using Dalledor.Framework;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Text;

    internal class BasePlStencilImpl : BasePlStencil
    {
        /// <summary>
        /// Fill for the flag rectangle behind the white foreground shapes; being static, one brush
        /// is shared by all instances.
        /// </summary>
        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
        /// <summary>
        /// One rounded rectangle on the left, inside the border: it starts at BorderSize (1.2) on
        /// both axes, is 14 wide and MainPartHeight (29.6) tall, so it spans the full inner height.
        /// </summary>
        private static readonly GraphicsPath[] FlagRects = new GraphicsPath[] {
            GetRoundedRectangle(
                new RectangleF(BorderSize, BorderSize, 14, MainPartHeight),
                InnerRoundingRadius, true, false, true, false)
        };

        /// <summary>
        /// Built once, when the type is initialized, and reused by every Draw call that shows the
        /// flag.
        /// </summary>
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

        /// <summary>
        /// Builds the white flag artwork as several figures in one path, in plate units before any
        /// scaling. Filling uses the path's default alternate fill mode, so a figure lying inside
        /// another one is left unfilled.
        /// </summary>
        private static GraphicsPath GetFlagForeground()
        {
            GraphicsPath gp = new GraphicsPath();

            // Star flag
            const int starsCount = 12;
            const float starRadius = 4.0F;
            const float starCenterX = 7.7F;
            const float starCenterY = 10.0F;
            const float circleDiam = 1.0F;
            const float circleRadius = circleDiam / 2;
            // Places starsCount dots evenly on a circle of radius starRadius around (starCenterX,
            // starCenterY), one every 30 degrees. For i = 0 the angle is 0, giving a centre at
            // (11.7, 10.0); for i = 3 the angle is 90 degrees, giving (7.7, 14.0).
            for (int i = 0; i < starsCount; i++)
            {
#pragma warning disable CA1806
                float x = starCenterX + (float)(Math.Cos((Math.PI * 2 * i) / starsCount) * starRadius);
                float y = starCenterY + (float)(Math.Sin((Math.PI * 2 * i) / starsCount) * starRadius);
#pragma warning restore CA1806
                // Each ellipse is offset by half its diameter, so the computed point becomes its
                // centre and the result is a 1×1 dot.
                gp.AddEllipse(x - circleRadius, y - circleRadius, circleDiam, circleDiam);
            }

            // Vertical notch
            gp.AddArc(3.4f, 18.0f, 4.5f, 4.5f, 90, -180);
            gp.AddLines(new PointF[] {
                new PointF(2.5f, 18f),
                new PointF(2.5f, 25.65f),
                new PointF(3.85f, 25.65f),
                new PointF(3.85f, 22.5f)
            });
            // Closing here ends this outline, so the next arc starts a separate figure instead of
            // being joined to this one by a line.
            gp.CloseFigure();

            // This smaller arc lies inside the previous outline, and alternate filling cuts the
            // overlap out of the fill.
            gp.AddArc(4.75f, 19.35f, 1.80f, 1.80f, 90, -180);
            gp.AddLines(new PointF[] {
                new PointF(3.85f, 19.35f),
                new PointF(3.85f, 21.15f)
            }); // hole
            gp.CloseFigure();

            // Horizontal notch
            gp.AddLines(new PointF[] {
                new PointF(9.85f, 18.00f),
                new PointF(8.50f, 18.00f),
                new PointF(8.50f, 25.65f),
                new PointF(13.00f, 25.65f),
                new PointF(13.00f, 24.30f),
                new PointF(9.85f, 24.30f),
                new PointF(9.85f, 18.00f)
            });
            // Closed as its own figure; it overlaps neither the dots nor the vertical outline, so
            // it fills solid.
            gp.CloseFigure();

            return gp;
        }

        public Brush BackgroundBrush { get; set; }

        public Brush ForegroundBrush { get; set; }

        public Brush BorderBrush { get; set; }

        public Color ForegroundColor { get; set; }

        public bool IsEuFlagPresent { get; set; }

        /// <summary>
        /// Layout code derived from Segments during construction, where 0 means no known layout
        /// matched. Changing it later moves only the hologram, because the character rectangles are
        /// already computed.
        /// </summary>
        public int PlateType { get; set; }

        /// <summary>
        /// Set only in the constructor. With a null list, Validate returns false and GetSamplePlate
        /// and GetCharPositions return empty results.
        /// </summary>
        protected IReadOnlyList<PlateSegment> Segments { get; }

        /// <summary>
        /// One rectangle per character slot, in segment order, computed once from Segments;
        /// RenderPlate consumes them by index.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        /// <summary>
        /// Pattern string built from the segment types, e.g. "XX9X999" for the segments 2×'X',
        /// 1×'9', 1×'X', 3×'9'.
        /// </summary>
        public override string SamplePlate { get; }

        /// <summary>
        /// Order matters here: Segments must be assigned before GetCharPositions and
        /// GetSamplePlate, which both read it, and GetCharPositions also sets PlateType.
        /// </summary>
        public BasePlStencilImpl(PlStencilParameters parameters)
        {
            Verify.Argument.IsNotNull(parameters, "parameters");

            // Reference comparison: only the Brushes.White object itself is replaced, by a
            // top-to-bottom gradient from near-white to light grey over the 152×32 default rect.
            // Any other brush, even a separately created solid white one, is used as given.
            if (parameters.BackgroundBrush == Brushes.White)
            {
                BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            }
            else
            {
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
        /// type is the segment's pattern character and plateSymbol the character typed at that
        /// position. A typed '#' is a wildcard for any segment. Otherwise '-' needs a literal dash,
        /// '9' needs a char.IsNumber character and 'X' needs a char.IsLetter character, and any
        /// other segment type never matches.
        /// </summary>
        private static bool MatchPosition(char type, char plateSymbol)
        {
            switch (plateSymbol)
            {
                case '#': // any char/digit
                    return true;

                default:
                    switch (type)
                    {
                        case '-': return plateSymbol == '-';
                        case '9': return Char.IsNumber(plateSymbol);
                        case 'X': return Char.IsLetter(plateSymbol);
                        default: return false;
                    }
            }
        }

        /// <summary>
        /// The plate fits only if its length is 6, 7 or 8 and each character matches its segment type
        /// in order, with no character left over. Null text or null segments return false.
        /// </summary>
        public override bool Validate(string plate)
        {
            if ((Segments != null) && (plate != null))
            {
                switch (plate.Length)
                {
                    // Example: with segments 2×'X', 1×'9', 1×'X', 3×'9' and input "AB1C234", j
                    // walks through all seven characters and ends at 7, which equals the length,
                    // so the text is accepted.
                    case 6:
                    case 7:
                        {
                            int j = 0;
                            foreach (PlateSegment s in Segments)
                            {
                                // For 6- or 7-character input, dash segments are skipped so the text
                                // can be typed without dashes. For 8-character input, dashes must
                                // appear in the text itself.
                                if (s.Type == '-')
                                {
                                    continue;
                                }

                                for (int k = 0; k < s.Length; k++)
                                {
                                    // The input ran out before the pattern did, e.g. "AB1C23"
                                    // against that seven-slot pattern fails when j reaches 6.
                                    if (j >= plate.Length)
                                    {
                                        return false;
                                    }

                                    if (!MatchPosition(s.Type, plate[j]))
                                    {
                                        return false;
                                    }

                                    j++;
                                }
                            }

                            // The pattern is satisfied but characters remain, e.g. seven
                            // characters against a six-slot pattern.
                            if (j != plate.Length)
                            {
                                return false;
                            }
                        }
                        break;

                    // Same walk, but dash segments consume characters too, so each dash position
                    // must hold '-' or the '#' wildcard.
                    case 8:
                        {
                            int j = 0;
                            foreach (PlateSegment s in Segments)
                            {
                                for (int k = 0; k < s.Length; k++)
                                {
                                    if (j >= plate.Length)
                                    {
                                        return false;
                                    }

                                    if (!MatchPosition(s.Type, plate[j]))
                                    {
                                        return false;
                                    }

                                    j++;
                                }
                            }

                            if (j != plate.Length)
                            {
                                return false;
                            }
                        }
                        break;

                    // Any other length is rejected before the pattern is looked at.
                    default:
                        {
                            return false;
                        }
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        private string GetSamplePlate()
        {
            if (Segments != null)
            {
                StringBuilder builder = new StringBuilder();

                foreach (PlateSegment segment in Segments)
                {
                    for (int j = 0; j < segment.Length; j++)
                    {
                        builder.Append(segment.Type);
                    }
                }

                return builder.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Tests Segments against fixed layouts in order and sets PlateType to the first match,
        /// then gives each character a rectangle. Characters of the first segment start at x = 18
        /// and step 15 units. Later segments are shifted right by scaling that start value with a
        /// layout-specific factor, while the step index keeps counting across segments. Every
        /// rectangle sits at y = MainTextTopAlign with SymbolSize. A pattern that matches no layout
        /// leaves PlateType at its prior value, and when that value is 0 no rectangles are added.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                int i = 0;

                List<RectangleF> positions = new List<RectangleF>();
                // Start x for the first character; later segments use a multiple of it as their
                // base.
                float nextLetterPosition = 18;
                // Counts the characters placed so far across all segments, so within a group each
                // character lands 15 units after the previous one.
                int nextDigitPosition = 0;

                // PlateSegment compares by Length and Type, so freshly constructed segments can be
                // tested with ==.
                if (Segments.Count == 4 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(1, '9') && Segments[2] == new PlateSegment(1, 'X') && Segments[3] == new PlateSegment(3, '9'))
                {
                    PlateType = 1;
                }
                else if (Segments.Count == 3 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(3, '9') && Segments[2] == new PlateSegment(2, 'X'))
                {
                    PlateType = 2;
                }
                else if (Segments.Count == 3 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(1, 'X'))
                {
                    PlateType = 3;
                }
                else if (Segments.Count == 2 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(5, '9'))
                {
                    PlateType = 4;
                }
                else if (Segments.Count == 3 && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(2, 'X') && Segments[2] == new PlateSegment(2, '9'))
                {
                    PlateType = 5;
                }
                else if (Segments.Count == 3 && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(1, 'X') && Segments[2] == new PlateSegment(3, '9'))
                {
                    PlateType = 6;
                }
                else if (Segments.Count == 4 && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(1, '9') && Segments[2] == new PlateSegment(1, 'X') && Segments[3] == new PlateSegment(2, '9'))
                {
                    PlateType = 7;
                }
                else if (Segments.Count == 4 && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(1, '9') && Segments[2] == new PlateSegment(2, 'X') && Segments[3] == new PlateSegment(1, '9'))
                {
                    PlateType = 8;
                }
                else if (Segments.Count == 3 && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(2, '9') && Segments[2] == new PlateSegment(2, 'X'))
                {
                    PlateType = 9;
                }
                else if (Segments.Count == 4 && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(2, '9') && Segments[2] == new PlateSegment(1, 'X') && Segments[3] == new PlateSegment(1, '9'))
                {
                    PlateType = 10;
                }
                else if (Segments.Count == 3 && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(2, '9') && Segments[2] == new PlateSegment(2, 'X'))
                {
                    PlateType = 11;
                }
                else if (Segments.Count == 3 && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(1, 'X'))
                {
                    PlateType = 12;
                }
                else if (Segments.Count == 2 && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(5, '9'))
                {
                    PlateType = 13;
                }
                else if (Segments.Count == 4 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(1, '9') && Segments[2] == new PlateSegment(2, 'X') && Segments[3] == new PlateSegment(2, '9'))
                {
                    PlateType = 14;
                }
                else if (Segments.Count == 3 && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(3, '9') && Segments[2] == new PlateSegment(2, 'X'))
                {
                    PlateType = 15;
                }

                // i is the segment index. Each layout handles only the indexes it expects, so any
                // extra segments get no positions.
                foreach (PlateSegment s in Segments)
                {
                    if (PlateType == 1 || PlateType == 7 || PlateType == 8 || PlateType == 10 || PlateType == 14)
                    {
                        if (i == 0)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                positions.Add(new RectangleF(
                                    new PointF(nextLetterPosition + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                        else if (i == 1)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                // For layout 1 (2×'X', 1×'9', 1×'X', 3×'9') the first two
                                // characters land at x 18 and 33. The third starts from 18 × 2.3 =
                                // 41.4 plus 15 × 2, giving 71.4, so the groups are 23.4 units
                                // further apart than the usual step. The remaining characters
                                // follow at 86.4, 101.4, 116.4 and 131.4.
                                positions.Add(new RectangleF(
                                    new PointF((nextLetterPosition * 2.3f) + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                        else if (i == 2)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                positions.Add(new RectangleF(
                                    new PointF((nextLetterPosition * 2.3f) + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                        else if (i == 3)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                positions.Add(new RectangleF(
                                    new PointF((nextLetterPosition * 2.3f) + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }

                    }

                    // A factor of 2.0 makes the later groups start at 36 + 15 × index, 18 units
                    // further out than the first group's step would place them.
                    if (PlateType == 11)
                    {
                        if (i == 0)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                positions.Add(new RectangleF(
                                    new PointF(nextLetterPosition + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                        else if (i == 1)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                positions.Add(new RectangleF(
                                    new PointF((nextLetterPosition * 2.0f) + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                        else if (i == 2)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                positions.Add(new RectangleF(
                                    new PointF((nextLetterPosition * 2.0f) + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                    }

                    if (PlateType == 12 || PlateType == 15)
                    {
                        if (i == 0)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                positions.Add(new RectangleF(
                                    new PointF(nextLetterPosition + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                        else if (i == 1)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                // A factor of 1.5 puts the later groups at 27 + 15 × index. For
                                // layout 12 (3×'X', 4×'9', 1×'X') the third character is at 48 and
                                // the fourth at 27 + 45 = 72, a gap 9 units wider than the usual
                                // step.
                                positions.Add(new RectangleF(
                                    new PointF((nextLetterPosition * 1.5f) + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                        else if (i == 2)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                positions.Add(new RectangleF(
                                    new PointF((nextLetterPosition * 1.5f) + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                    }

                    else if (PlateType == 2 || PlateType == 3 || PlateType == 5 || PlateType == 6 || PlateType == 9)
                    {
                        if (i == 0)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                positions.Add(new RectangleF(
                                    new PointF(nextLetterPosition + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                        else if (i == 1)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                positions.Add(new RectangleF(
                                    new PointF((nextLetterPosition * 2.3f) + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                        else if (i == 2)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                positions.Add(new RectangleF(
                                    new PointF((nextLetterPosition * 2.3f) + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                    }

                    else if (PlateType == 4)
                    {
                        if (i == 0)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                positions.Add(new RectangleF(
                                    new PointF(nextLetterPosition + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                        else if (i == 1)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                positions.Add(new RectangleF(
                                    new PointF((nextLetterPosition * 2.3f) + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                    }
                    else if (PlateType == 13)
                    {
                        if (i == 0)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                positions.Add(new RectangleF(
                                    new PointF(nextLetterPosition + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                        else if (i == 1)
                        {
                            for (int j = 0; j < s.Length; j++)
                            {
                                // Uses InnerRoundingRadius, which equals 1.5, as the factor, so
                                // the second group starts at 27 + 15 × index, the same spacing as
                                // layouts 12 and 15.
                                positions.Add(new RectangleF(
                                    new PointF((nextLetterPosition * InnerRoundingRadius) + (MainTextNumberSpacing * nextDigitPosition), MainTextTopAlign),
                                    SymbolSize));

                                nextDigitPosition++;
                            }
                        }
                    }

                    // Advanced after every segment, whether or not the layout placed it.
                    i++;
                }

                return positions.ToArray();
            }
            else
            {
                return Preallocated<RectangleF>.EmptyArray;
            }
        }

        /// <summary>
        /// Fills the whole 152×32 area with a corner radius of 2.5; when a border brush is used,
        /// the inner fill is painted over it and leaves a ring.
        /// </summary>
        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        /// <summary>
        /// Inset by BorderSize on each side: 1.2 + 149.6 + 1.2 = 152 wide and 1.2 + 29.6 + 1.2 = 32
        /// high, so a 1.2-unit border remains visible all round.
        /// </summary>
        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
        }

        /// <summary>
        /// Characters without a glyph (GetGlyph returns null) are skipped. The rectangle is passed
        /// by value, so shifting its X does not change the stored position.
        /// </summary>
        protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            GraphicsPath gp = GlyphFont.GetGlyph(c);
            if (gp != null)
            {
                SizeF size;
                // Dashes use the wider DashSize (21×17) and move 3 units right. Digits use
                // SymbolSize (13×21), and everything else uses LetterSize (14×17).
                if (c == '-')
                {
                    size = DashSize;
                    pos.X += 3;
                }
                else
                {
                    size = char.IsNumber(c) ? SymbolSize : LetterSize;
                }
                FillGlyph(g, b, gp, size, pos);
            }
        }

        /// <summary>
        /// Strips '-', ' ' and '_' from the input, so plateIndex counts only real characters, then
        /// walks Segments. Each dash slot draws a '-' taken from the layout itself, and every other
        /// slot draws the next remaining input character. callbackIndex advances through
        /// _charPositions with each drawn slot, so the rectangle order must match the segment
        /// order. Input shorter than the pattern leaves the trailing slots empty, and extra input
        /// is ignored.
        /// </summary>
        protected void RenderPlate(Graphics gx, string plate)
        {
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");

            int plateIndex = 0;
            int callbackIndex = 0;

            foreach (PlateSegment s in Segments)
            {
                if (s.Type == '-')
                {
                    for (int i = 0; i < s.Length; i++)
                    {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[callbackIndex++]);
                    }
                }
                else
                {
                    for (int i = 0; i < s.Length; i++)
                    {
                        // Both indexes are bounded, so an empty position array, as produced for an
                        // unknown layout, draws no characters instead of throwing.
                        if ((plateIndex < plate.Length) && (_charPositions.Length >= callbackIndex + 1))
                        {
                            RenderGlyph(gx, ForegroundBrush, plate[plateIndex++], _charPositions[callbackIndex++]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Painting order matters: the border goes first, then the inner background, then the flag
        /// and hologram on top.
        /// </summary>
        private void RenderBackground(Graphics gx)
        {
            // Without a border brush, the background covers the full outer rectangle and no ring
            // appears.
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }

            // IsEuFlagPresent controls both the flag and the hologram.
            if (IsEuFlagPresent)
            {
                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                gx.FillPath(Brushes.White, FlagForegroundPath);

                // The bitmap is created on first use and shared, so the SetResolution calls below
                // change the same bitmap for every instance.
                Bitmap img = PlStencilResources.SvgPlHologram.Value;

                // The hologram's x depends on PlateType: layouts 1 to 4 use 55.2, layouts 12 and
                // 13 use 64.2, and all others, including 0, use 71.2; y is 11.2 in every case.
                if (PlateType == 1 || PlateType == 2 || PlateType == 3 || PlateType == 4)
                {
                    // DrawImage with only a position sizes the bitmap by its physical size, so the
                    // resolution set here decides how large it appears.
                    img.SetResolution(200.0F, 180.0F);
                    gx.DrawImage(img, 55.2F, 11.2F);
                }
                else if (PlateType == 12 || PlateType == 13)
                {
                    img.SetResolution(200.0F, 180.0F);
                    gx.DrawImage(img, 64.2F, 11.2F);
                }
                else
                {
                    img.SetResolution(200.0F, 180.0F);
                    gx.DrawImage(img, 71.2F, 11.2F);
                }
            }
        }

        /// <summary>
        /// Draws the background and, for non-empty text, the characters. The caller's transform is
        /// saved and restored in finally, so an exception during painting does not leave the
        /// Graphics scaled.
        /// </summary>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            FixPaintRect(ref targetRect);
            Matrix old = gx.Transform;
            // SetScale translates to the rect's origin and maps the 152-unit design width onto the
            // rect: a width of 304 gives a factor of 2, applied to both axes.
            gx.Transform = SetScale(targetRect);
            try
            {
                RenderBackground(gx);

                if (!string.IsNullOrEmpty(plate) && (_charPositions != null))
                {
                    RenderPlate(gx, plate);
                }
            }
            finally
            {
                gx.Transform = old;
            }
        }
    }
}
