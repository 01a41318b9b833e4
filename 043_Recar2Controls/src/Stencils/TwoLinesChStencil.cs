/*
 * Two-row plate rendering. An abstract base fixes a 100 by 61.8 unit drawing region, its border
 * and text-row constants, and the matrix that maps the region onto a target. The stencil built on
 * it validates and draws plates from ChStencilParameters. The constructor precomputes glyph
 * rectangles and a sample string from the segments. Draw paints border, body and emblems, then
 * places the cleaned characters, with the first segment on the top row between the always-drawn
 * emblems and later segments on the second row.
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
    internal abstract class BaseTwoLinesChStencil : BasePlateControlStencil
    {
        #region Protected constants

        /// <summary>
        /// Integer form of the region with the height rounded up to 62. The constructor's gradient
        /// brush uses it, while the fills use DefaultPaintRectF.
        /// </summary>
        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 100, 62);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, 100, 61.8f);

        protected static readonly SizeF LetterSize = new SizeF(12.0f, 17.0f);
        protected static readonly SizeF SymbolSize = new SizeF(13.0f, 21.0f);
        protected static readonly SizeF DashSize = new SizeF(24.0f, 17.0f);

        /// <summary>
        /// 100 / 61.8 ≈ 1.618123, the value FixPaintRect passes below.
        /// </summary>
        protected const float DrawRegionWidth = 100;
        protected const float DrawRegionHeight = 61.8f;
        // Дуга для внешнего прямоугольника.
        protected const float OuterRoundingRadius = 2.5f;

        // Дуга для внутреннего прямоугольника.
        protected const float InnerRoundingRadius = 1.5f;

        /// <summary>
        /// The body size is the region minus a BorderSize band on each side: 100 - 2 × 1.2 = 97.6
        /// and 61.8 - 2 × 1.2 = 59.4.
        /// </summary>
        protected const float BorderSize = 1.2f;
        protected const float MainPartWidth = 97.6f;
        protected const float MainPartHeight = 59.4f;
        /// <summary>
        /// Top edges of the first and second text rows. With SymbolSize height 21, the first row
        /// ends at 26.5, before the second row starts at 34.5.
        /// </summary>
        protected const float MainTextTopAlign = 5.5f;
        /// <summary>
        /// The same 15 and 16 appear as literal x steps in GetCharPositions.
        /// </summary>
        protected const float MainTextNumberSpacing = 15f;
        protected const float MainTextSymbolSpacing = 16f;
        protected const float SecondLineTopAlign = 34.5f;

        #endregion
        /// <summary>
        /// Scale depends on the width only, so a 200-wide target gives 2 and the 61.8 height
        /// becomes 123.6. The region is scaled first, then shifted to the target's origin.
        /// </summary>
        protected static Matrix SetScale(Rectangle rect)
        {
            var scale = rect.Width / DrawRegionWidth;
            var transform = new Matrix();
            if (rect.X != 0 || rect.Y != 0)
            {
                transform.Translate(rect.X, rect.Y);
            }
            if (scale != 1.0F)
            {
                transform.Scale(scale, scale);
            }

            return transform;
        }

        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            // Passes 1.618123, which is DrawRegionWidth / DrawRegionHeight rounded, to the base
            // overload.
            FixPaintRect(ref targetRect, 1.618123f);
        }
    }

    /// <summary>
    /// Unlike the single-row stencil, this class has no FlagType. ChStencilParameters.FlagType is
    /// not read, and the emblems are always drawn.
    /// </summary>
    internal class TwoLinesChStencil
        : BaseTwoLinesChStencil
    {
        #region Private fields

        private readonly RectangleF[] _charPositions;

        #endregion
        #region Constructors

        /// <summary>
        /// Segments is set before GetCharPositions and GetSamplePlate because both read it. A
        /// BackgroundBrush that is the Brushes.White instance becomes the same grey gradient as in
        /// the single-row stencil, here across the 100 by 62 rect.
        /// </summary>
        public TwoLinesChStencil(ChStencilParameters parameters)
        {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));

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
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }

        #endregion
        #region Public properties

        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush { get; set; }
        public Color ForegroundColor { get; set; }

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
            // Length 6, 7 and 8 rules: 2+3+3 accepts 8 characters, 2+4 accepts 6 and 2+5 accepts
            // 7, with all positions checked and no characters left over.
            if (Segments != null && plate != null)
            {
                // Lengths 6 and 7 skip separator segments, so a '-' in the layout is not expected
                // in the text. Length 8 checks every position, separators included.
                switch (plate.Length)
                {
                    case 6:
                    case 7:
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

                            // Rejects leftover characters, so "ZH1234X" fails the 2+4 layout.
                            if (plateIndex != plate.Length)
                            {
                                return false;
                            }
                        }
                        break;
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

                            if (plateIndex != plate.Length)
                            {
                                return false;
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

        /// <inheritdoc/>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // FixPaintRect runs on the target by reference before SetScale builds the matrix from
            // it. The caller's transform comes back in finally, even when rendering throws.
            FixPaintRect(ref targetRect);
            var transform = gx.Transform;
            gx.Transform = SetScale(targetRect);

            try
            {
                RenderBackground(gx);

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
            // A '#' in the text is a wildcard for any position type. Other characters are judged
            // by Unicode category through char.IsNumber and char.IsLetter.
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
        /// Builds one type character per position, so the 2+4 layout gives "XX9999".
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
        /// Recognizes 2+3+3 (type 5), 2+4 (type 6) and 2+5 (type 7). Other layouts get type 0,
        /// which no case handles, so the array comes back empty. symbol is 3. The first segment
        /// goes on the top row and the rest on the second.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                var index = 0;
                var result = new List<RectangleF>();
                float symbol = 3;
                var plateSegment = 0;
                int type;

                if (Segments.Count == 2)
                {
                    if (Segments[0] == new PlateSegment(segmentLength: 2, 'X')
                        && Segments[1] == new PlateSegment(segmentLength: 4, '9'))
                    {
                        type = 6;
                    }
                    // Format AA 00000
                    else if (Segments[0] == new PlateSegment(segmentLength: 2, 'X')
                        && Segments[1] == new PlateSegment(segmentLength: 5, '9'))
                    {
                        type = 7;
                    }
                    else
                    {
                        type = 0;
                    }
                }
                else if (Segments.Count == 3)
                {
                    if (Segments[0] == new PlateSegment(segmentLength: 2, 'X')
                        && Segments[1] == new PlateSegment(segmentLength: 3, '9')
                        && Segments[2] == new PlateSegment(segmentLength: 3, '9'))
                    {
                        type = 5;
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
                        // 2+3+3. Letters sit at 33 + 16 × 0, 1 = 33, 49 on the top row. The first
                        // digit group restarts index at 0, giving 3, 18, 33 at SecondLineTopAlign.
                        // The second group keeps counting, 3 + 16 × 3, 4, 5 = 51, 67, 83, so the
                        // last digit ends at 96 inside the 100-wide region.
                        case 5:
                            switch (plateSegment)
                            {
                                case 0:
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol * 11.0f + 16.0f * index, MainTextTopAlign), SymbolSize));
                                        index++;
                                    }

                                    break;
                                case 1:
                                    // Resetting index starts the second row back at the left edge
                                    // instead of continuing after the letters.
                                    index = 0;
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol + 15.0f * index, SecondLineTopAlign), SymbolSize));
                                        index++;
                                    }

                                    break;
                                case 2:
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol + (16.0f * index), SecondLineTopAlign), SymbolSize));
                                        index++;
                                    }
                                    break;
                            }
                            break;
                        // 2+4. Letters sit at 33 and 49, and digits at 18 + 15 × 0 to 3, that is
                        // 18, 33, 48, 63.
                        case 6:
                            switch (plateSegment)
                            {
                                case 0:
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol * 11.0f + 16.0f * index, MainTextTopAlign), SymbolSize));
                                        index++;
                                    }

                                    break;
                                case 1:
                                    index = 0;
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol * 6 + 15.0f * index, SecondLineTopAlign), SymbolSize));
                                        index++;
                                    }
                                    break;
                            }
                            break;
                        // 2+5. Letters sit at 33 and 49, and digits at 12 + 15 × 0 to 4, that is
                        // 12 to 72.
                        case 7:
                            switch (plateSegment)
                            {
                                case 0:
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol * 11.0f + 16.0f * index, MainTextTopAlign), SymbolSize));
                                        index++;
                                    }

                                    break;
                                case 1:
                                    index = 0;
                                    for (var i = 0; i < segment.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(symbol * 4.0f + 15.0f * index, SecondLineTopAlign), SymbolSize));
                                        index++;
                                    }

                                    break;
                            }
                            break;
                    }

                    // Advances the segment counter that selects the inner case, so segments past
                    // those handled add nothing.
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

        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            // Fills the whole 100 by 61.8 region with the outer radius. The body is drawn over it
            // when a border brush is set.
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            // The body is inset by BorderSize, sized 97.6 by 59.4, and uses the inner radius.
            FillRoundedRectangle(gx, b,
               new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
               InnerRoundingRadius);
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Uses the same sizing rule as the single-row stencil with this class's sizes. A dash is
        /// 24 wide and moved 3 units right, digits take SymbolSize, and letters take the narrower
        /// 12-wide LetterSize. Characters without a glyph are skipped.
        /// </summary>
        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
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

        /// <summary>
        /// Strips '-', ' ' and '_', then walks the segments. Separator segments draw '-' without
        /// consuming text, and other segments take characters in order. With 2+4, "ZH 1234" puts Z
        /// and H on the top row and 1 to 4 on the second.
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
                        // Stops once the text or the positions run out, so short text leaves
                        // blanks and surplus text is dropped.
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
        /// The border fill goes first and the body over it. Without a border brush, the background
        /// fills everything. The emblems are drawn in every case at 16 by 20 units in the top
        /// corners, spanning y 6.7 to 26.7 and x 6.2 to 22.2 and 78.2 to 94.2, beside the letters
        /// at 33 to 62.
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

            var chEmblem = ChStencilResources.ChEmblem.Value;
            var kantonEmblem = ChStencilResources.KantonEmblem.Value;
            gx.DrawImage(chEmblem, 6.2f, 6.7f, 16f, 20f);
            gx.DrawImage(kantonEmblem, 78.2f, 6.7f, 16f, 20f);
        }

        #endregion
    }
}
