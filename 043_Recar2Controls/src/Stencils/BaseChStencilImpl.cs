/*
 * Renders and validates single-row plates described by a list of segments. The constructor copies
 * brushes, segments and flag type from ChStencilParameters, then precomputes one glyph rectangle
 * per segment position and a sample string. Validate matches text against the segment types and
 * treats '#' as a wildcard. Draw swaps in a scaling transform, paints border, body and optional
 * emblems, and places the cleaned plate characters into the precomputed rectangles in segment
 * order. It restores the caller's transform afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils
{
    internal class BaseChStencilImpl
        : BaseChStencil
    {
        #region Private fields

        /// <summary>
        /// Holds one rectangle per segment position in drawing-region units, filled in segment
        /// order and read by RenderPlate through a running index. Layouts that GetCharPositions
        /// does not recognize leave it empty.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        #endregion
        #region Constructors

        /// <summary>
        /// Properties are assigned before GetCharPositions and GetSamplePlate run, because both
        /// read Segments and the layout choice also reads FlagType. ForegroundColor is not copied
        /// from the parameters.
        /// </summary>
        public BaseChStencilImpl(ChStencilParameters parameters)
        {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));

            // This is a reference comparison. Only the Brushes.White instance itself, which is the
            // ChStencilParameters default, is swapped for a horizontal gradient from (251,251,251)
            // to (227,227,227) across DefaultPaintRect. Any other white brush is used as given.
            if (parameters.BackgroundBrush == Brushes.White)
            {
                BackgroundBrush = new LinearGradientBrush(DefaultPaintRect,
                    Color.FromArgb(251, 251, 251),
                    Color.FromArgb(227, 227, 227),
                    LinearGradientMode.Horizontal);
            }
            else
            {
                BackgroundBrush = parameters.BackgroundBrush;
            }

            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;
            Segments = parameters.Segments;
            FlagType = parameters.FlagType;
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }

        #endregion
        #region Public properties

        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush { get; set; }
        public Color ForegroundColor { get; set; }
        public ChFlagType FlagType { get; set; }

        #endregion
        #region Protected properties

        /// <summary>
        /// Возвращает сегменты регистрационного знака.
        /// </summary>
        protected IReadOnlyList<PlateSegment> Segments { get; }

        #endregion
        #region Public methods

        #region IPlateControlStencil members

        /// <inheritdoc/>
        public override string SamplePlate { get; }

        /// <inheritdoc/>
        public override bool Validate(string plate)
        {
            if (Segments != null && plate != null)
            {
                // A null segment list or null text fails before this point. The switch picks a
                // rule by text length, and every length other than 6, 7 or 8 returns false.
                switch (plate.Length)
                {
                    // Length 6 checks only non-separator segments, and the text must cover each of
                    // their positions. Characters left over after the last position are not
                    // checked. With the 2+3+3 layout, "ZH1234" runs out at the seventh position
                    // and fails.
                    case 6:
                        {
                            var plateIndex = 0;
                            foreach (var segment in Segments)
                            {
                                if (segment.Type != '-')
                                {
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        if (plateIndex >= plate.Length)
                                        {
                                            return false;
                                        }

                                        if (!MatchPosition(segment.Type, plate[plateIndex]))
                                        {
                                            return false;
                                        }

                                        plateIndex++;
                                    }
                                }
                            }
                        }
                        break;
                    // Lengths 7 and 8 match every segment position, separators included, and the
                    // text must fill them exactly: "ZH123456" passes the 2+3+3 layout and
                    // "ZH12345" the 2+5 layout.
                    case 7:
                    case 8:
                        {
                            var plateIndex = 0;
                            foreach (var segment in Segments)
                            {
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    if (plateIndex >= plate.Length)
                                    {
                                        return false;
                                    }

                                    if (!MatchPosition(segment.Type, plate[plateIndex]))
                                    {
                                        return false;
                                    }

                                    plateIndex++;
                                }
                            }

                            // Leftover characters fail the 7 and 8 rule, so the text length must
                            // equal the total length of all segments.
                            if (plateIndex != plate.Length)
                            {
                                return false;
                            }
                        }
                        break;
                    default:
                        return false;
                }

                // Reached only when the chosen length branch found no mismatch.
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // FixPaintRect runs on the target by reference before the transform is built from it.
            // The caller's transform is saved and restored in finally, so the Graphics comes back
            // unchanged even when rendering throws.
            FixPaintRect(ref targetRect);
            var transform = gx.Transform;
            gx.Transform = SetScale(targetRect);

            try
            {
                RenderBackground(gx);

                // Null or empty text draws only the background and emblems.
                if (!string.IsNullOrEmpty(plate)
                    && _charPositions != null)
                {
                    RenderPlate(gx, plate);
                }
            }
            finally
            {
                gx.Transform = transform;
            }
        }

        #region Private methods

        /// <summary>
        /// Проверяет, входит ли символ в определённую категорию.
        /// </summary>
        /// <param name="type">Тип позиции.</param>
        /// <param name="plateSymbol">Проверяемый символ.</param>
        /// <returns>True, если символ в данной категории. В противном случае - false.</returns>
        private static bool MatchPosition(char type, char plateSymbol)
        {
            // A '#' in the text matches any position type, even a type with no case below.
            // char.IsNumber and char.IsLetter go by Unicode category, so 'Ä' counts as a letter. A
            // position of any type other than '-', '9' or 'X' rejects every other character.
            if (plateSymbol == '#')
            {
                return true; // Символ "#" - это любой символ.
            }

            switch (type)
            {
                case '-': // Разделительный знак.
                    return plateSymbol == '-';

                case '9': // Цифра.
                    return char.IsNumber(plateSymbol);

                case 'X': // Буква.
                    return char.IsLetter(plateSymbol);
                default: // Все остальные символы.
                    return false;
            }
        }

        /// <summary>
        /// Repeats each segment's type character Length times, so 2 'X', 3 '9', 3 '9' gives
        /// "XX999999". Null segments give an empty string.
        /// </summary>
        private string GetSamplePlate()
        {
            if (Segments != null)
            {
                var sb = new StringBuilder();
                foreach (var segment in Segments)
                {
                    for (int i = 0; i < segment.Length; i++)
                    {
                        sb.Append(segment.Type);
                    }
                }

                return sb.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Recognizes four layouts by comparing the segments to fixed PlateSegment values: 2+3+3
        /// and 2+5, each with or without the emblem flag, giving types 1 to 4. Any other layout
        /// gets type 0, which no case below handles, so the result is empty. Each x is a
        /// per-segment base plus a step times index, where index keeps counting across segments.
        /// Every top is MainTextTopAlign.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                var index = 0;
                var result = new List<RectangleF>();
                float symbol = 10;
                var plateSegment = 0;
                int type;

                if (Segments.Count == 3)
                {
                    // The emblem test comes first because the plain 2+3+3 test below would also
                    // match an emblem layout.
                    if (Segments[0] == new PlateSegment(segmentLength: 2, 'X')
                        && Segments[1] == new PlateSegment(segmentLength: 3, '9')
                        && Segments[2] == new PlateSegment(segmentLength: 3, '9')
                        && FlagType == ChFlagType.IsChEmblem)
                    {
                        type = 1;
                    }
                    else if (Segments[0] == new PlateSegment(segmentLength: 2, 'X')
                        && Segments[1] == new PlateSegment(segmentLength: 3, '9')
                        && Segments[2] == new PlateSegment(segmentLength: 3, '9'))
                    {
                        type = 3;
                    }
                    else
                    {
                        type = 0;
                    }
                }
                else if (Segments.Count == 2)
                {
                    if (Segments[0] == new PlateSegment(segmentLength: 2, 'X')
                        && Segments[1] == new PlateSegment(segmentLength: 5, '9')
                        && FlagType == ChFlagType.IsChEmblem)
                    {
                        type = 2;
                    }
                    else if (Segments[0] == new PlateSegment(segmentLength: 2, 'X')
                        && Segments[1] == new PlateSegment(segmentLength: 5, '9'))
                    {
                        type = 4;
                    }
                    else
                    {
                        type = 0;
                    }
                }
                else
                {
                    type = 0;
                }

                foreach (var segment in Segments)
                {
                    switch (type)
                    {
                        // Emblem 2+3+3, with symbol 10 and InnerRoundingRadius 1.5. Letters sit at
                        // 15 and 31, the first digit group at 18 + 15 × 2, 3, 4 = 48, 63, 78, and
                        // the second at 19 + 15 × 5, 6, 7 = 94, 109, 124. The first glyph starts
                        // right of the left emblem, which ends at 13.7. The last glyph ends at
                        // 137, before the right emblem at 138.2.
                        case 1:
                            switch (plateSegment)
                            {
                                case 0:
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF((symbol * InnerRoundingRadius) + (16.0f * index), MainTextTopAlign), SymbolSize));
                                        index++;
                                    }

                                    break;
                                case 1:
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol * 1.8f + 15.0f * index, MainTextTopAlign), SymbolSize));
                                        index++;
                                    }

                                    break;
                                case 2:
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol * 1.9f + 15.0f * index, MainTextTopAlign), SymbolSize));
                                        index++;
                                    }

                                    break;
                            }

                            break;
                        // Emblem 2+5. Letters sit at 15 and 31 as above, and digits at 30 + 15 × 2
                        // to 6, that is 60 to 120 in steps of 15.
                        case 2:
                            switch (plateSegment)
                            {
                                case 0:
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF((symbol * InnerRoundingRadius) + (16.0f * index), MainTextTopAlign), SymbolSize));
                                        index++;
                                    }

                                    break;
                                case 1:
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol * 3f + 15.0f * index, MainTextTopAlign), SymbolSize));
                                        index++;
                                    }

                                    break;
                            }

                            break;
                        // Plain 2+3+3. Letters sit at 10 and 26, the first digit group at 20 + 15
                        // × 2, 3, 4 = 50, 65, 80, and the second at 30 + 15 × 5, 6, 7 = 105, 120,
                        // 135.
                        case 3:
                            switch (plateSegment)
                            {
                                case 0:
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol + (16.0f * index), MainTextTopAlign), SymbolSize));
                                        index++;
                                    }

                                    break;
                                case 1:
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol * 2f + 15.0f * index, MainTextTopAlign), SymbolSize));
                                        index++;
                                    }

                                    break;
                                case 2:
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol * 3f + 15.0f * index, MainTextTopAlign), SymbolSize));
                                        index++;
                                    }
                                    break;
                            }
                            break;
                        // Plain 2+5. Letters sit at 10 and 26, and digits at 40 + 15 × 2 to 6,
                        // that is 70 to 130.
                        case 4:
                            switch (plateSegment)
                            {
                                case 0:
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol + (16.0f * index), MainTextTopAlign), SymbolSize));
                                        index++;
                                    }

                                    break;
                                case 1:
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol * 4f + 15.0f * index, MainTextTopAlign), SymbolSize));
                                        index++;
                                    }

                                    break;
                            }

                            break;
                    }

                    // Counts segments so the inner switch can pick the formula for the first,
                    // second or third segment. Segments past the third add nothing.
                    plateSegment++;
                }

                return result.ToArray();
            }

            return Preallocated<RectangleF>.EmptyArray;
        }

        #endregion

        #endregion

        #endregion

        #region Protected methods

        /// <summary>
        /// Fills the whole drawing region with the outer radius. When a border brush is set, the
        /// body is drawn over this fill and leaves a BorderSize ring.
        /// </summary>
        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            // The body is inset by BorderSize on the left and top, sized MainPartWidth by
            // MainPartHeight, and uses the smaller inner radius.
            FillRoundedRectangle(gx, b,
               new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
               InnerRoundingRadius);
        }
        #endregion

        #region Protected static methods

        /// <summary>
        /// A character with no glyph in GlyphFont is skipped silently. A dash is drawn at DashSize
        /// and shifted 3 units right. Digits use SymbolSize and everything else uses LetterSize,
        /// while the rectangle passed in keeps its own size.
        /// </summary>
        protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            var gp = GlyphFont.GetGlyph(c);

            if (gp != null)
            {
                SizeF size;

                if (c == '-')
                {
                    size = DashSize;
                    pos.X += 3;
                }
                else
                {
                    size = char.IsNumber(c)
                        ? SymbolSize
                        : LetterSize;
                }

                FillGlyph(g, b, gp, size, pos);
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Separators, spaces and underscores are stripped first, so "ZH 123-456" draws like
        /// "ZH123456". Separator segments then draw '-' glyphs without consuming text, and other
        /// segments take text characters in order. Surplus text is ignored, and missing characters
        /// leave their positions blank.
        /// </summary>
        protected void RenderPlate(Graphics gx, string plate)
        {
            plate = plate.Replace("-", string.Empty); // Удаляем разделители.
            plate = plate.Replace(" ", string.Empty); // Удаляем пробелы.
            plate = plate.Replace("_", string.Empty);

            var charIndex = 0;
            var posIndex = 0;

            foreach (var segment in Segments)
            {
                if (segment.Type == '-')
                {
                    // Если сегмент - разделитель, то ничего не проверяем и выставляем разделительный знак.
                    for (var i = 0; i < segment.Length; i++)
                    {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[posIndex++]);
                    }
                }
                else
                {
                    for (var i = 0; i < segment.Length; i++)
                    {
                        // Stops consuming once the text or the position array runs out, so with an
                        // empty position array these segments draw nothing.
                        if (charIndex < plate.Length &&
                            _charPositions.Length >= posIndex + 1)
                        {
                            RenderGlyph(gx, ForegroundBrush, plate[charIndex++], _charPositions[posIndex++]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here: the border fill goes down before the body covers its centre. Without
        /// a border brush, the background brush fills the whole region and no ring appears.
        /// </summary>
        private void RenderBackground(Graphics gx)
        {
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }

            if (FlagType == ChFlagType.IsChEmblem)
            {
                // Both emblems are Lazy values read here when drawing with the emblem flag. They
                // are drawn last, at 10 by 13 units near the left and right edges, on top of the
                // background.
                var chEmblem = ChStencilResources.ChEmblem.Value;
                var kantonEmblem = ChStencilResources.KantonEmblem.Value;
                gx.DrawImage(chEmblem, 3.7f, 9.2f, 10f, 13f);
                gx.DrawImage(kantonEmblem, 138.2f, 9.2f, 10f, 13f);
            }
        }
        #endregion
    }
}
