/*
 * Draws plates from segments on top of the USSizeKrStencil base, taking KrStencilParameters. The
 * constructor copies the brushes and segments and turns plain white into a gradient. It then
 * computes glyph cells, with a layout only for two digits, one letter and four digits on a
 * non-yellow background, and builds the sample string. Validate uses length 8 to choose between
 * reading with dashes and without them. Draw fits and scales the canvas, paints the border and the
 * panel, then the glyphs, and restores the caller's transform.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Кp character glyph stencil.
    /// </summary>
    internal class USSizeKrStencilImpl : USSizeKrStencil
    {
        #region Member variables

        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
        private readonly RectangleF[] _charPositions;

        #endregion

        #region Public Properties

        /// <summary>
        /// Кp background area fill brush.
        /// </summary>
        public Brush BackgroundBrush { get; set; }

        /// <summary>
        /// Кp character glyph color.
        /// </summary>
        public Brush ForegroundBrush { get; set; }

        /// <summary>
        /// Кp border brush.
        /// </summary>
        public Brush BorderBrush { get; set; }

        /// <summary>
        /// Кp character foreground color.
        /// </summary>
        public Color ForegroundColor { get; set; }

        /// <summary>
        /// Two-line plate flag.
        /// </summary>
        public bool IsTwoLinePlate { get; set; }

        /// <summary>
        /// Кp sample plate (for a drawing control area).
        /// </summary>
        public override string SamplePlate { get; }

        /// <summary>
        /// Read once by the constructor to build the cells and SamplePlate.
        /// </summary>
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Stencil constructor
        /// </summary>
        public USSizeKrStencilImpl(KrStencilParameters parameters)
        {
            Dalledor.Verify.Argument.IsNotNull(parameters, nameof(parameters));
            
            // The check is by reference against the shared Brushes.White object; any other white
            // brush is kept as given.
            if (parameters.BackgroundBrush == Brushes.White)
            {
                BackgroundBrush = new LinearGradientBrush(DefaultPaintRect,
                    Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            }
            else
            {
                BackgroundBrush = parameters.BackgroundBrush;
            }
            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;
            ForegroundColor = parameters.ForegroundColor;
            Segments = parameters.Segments;
            // GetCharPositions reads BackgroundBrush, so the background must be assigned before
            // this call. A white default has already become the gradient by then.
            _charPositions = GetCharPositions();

            SamplePlate = GetSamplePlate();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// '#' matches any position. '-', '9' and 'X' require a dash, a numeric character and a
        /// letter respectively, and unknown types reject.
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
                default:
                    return false;
            }
        }

        /// <summary>
        /// Validate plate.
        /// </summary>
        public override bool Validate(string plate)
        {
            if (Segments != null && plate != null)
            {
                int len = plate.Length;
                // A plate of any length but 8 is treated as written without separators, so dash
                // segments are skipped. With segments 2x'9', 1x'X', 4x'9', the string "12A3456"
                // passes.
                if (len != 8)
                {
                    int idx = 0;
                    foreach (PlateSegment segment in Segments)
                    {
                        if (segment.Type == '-')
                        {
                            continue;
                        }
                        for (int n = 0; n < segment.Length; n++)
                        {
                            if (idx >= plate.Length)
                            {
                                return false;
                            }
                            if (!MatchPosition(segment.Type, plate[idx]))
                            {
                                return false;
                            }
                            idx++;
                        }
                    }

                    // Trailing plate characters beyond the segment total make the plate fail.
                    return idx == plate.Length;
                }
                // Exactly eight characters are compared with every position, dashes included. With
                // segments 2x'9', 1x'X', 4x'9' there are only seven positions, so idx2 stops at 7
                // and an eight-character input fails.
                if (len == 8)
                {
                    int idx2 = 0;
                    foreach (PlateSegment segment in Segments)
                    {
                        for (int n = 0; n < segment.Length; n++)
                        {
                            if (idx2 >= plate.Length)
                            {
                                return false;
                            }
                            if (!MatchPosition(segment.Type, plate[idx2]))
                            {
                                return false;
                            }
                            idx2++;
                        }
                    }

                    return idx2 == plate.Length;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Repeats each type character by its segment length; for 2x'9', 1x'X', 4x'9' the sample is
        /// "99X9999".
        /// </summary>
        private string GetSamplePlate()
        {
            if (Segments != null)
            {
                var sb = new System.Text.StringBuilder();
                foreach (PlateSegment segment in Segments)
                {
                    for (int n = 0; n < segment.Length; n++)
                    {
                        sb.Append(segment.Type);
                    }
                }

                return sb.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Only the layout of two digits, one letter and four digits gets cells, all at y = 15. The
        /// digits of segment 0 sit at x = 3.5 and 17.5. Segment 2 starts from 3 * 3.5 = 10.5 plus
        /// 14 per running count, giving 52.5, 66.5, 80.5 and 94.5. Any other layout, or a yellow
        /// background, yields an empty array.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                int number = 0;
                var result = new List<RectangleF>();
                float x = 3.5f;
                int type = 0;
                int segmentIdx = 0;
                // The background is compared by reference with
                // KrStencilParameters.YellowBackgroundBrush, so only that exact object turns the
                // layout off.
                if (Segments.Count == 3 && 
                    Segments[0] == new PlateSegment(2, '9') &&
                    Segments[1] == new PlateSegment(1, 'X') &&
                    Segments[2] == new PlateSegment(4, '9') && BackgroundBrush != KrStencilParameters.YellowBackgroundBrush)
                {
                    type = 2;
                }
                foreach (PlateSegment segment in Segments)
                {
                    if (type == 2)
                    {
                        if (segmentIdx == 0)
                        {
                            for (int n = 0; n < segment.Length; n++)
                            {
                                result.Add(new RectangleF(
                                    new PointF(x + 14f * number, 15f),
                                    USSizeKrStencil.SymbolSize));
                                number++;
                            }
                        }
                        else if (segmentIdx == 1)
                        {
                            for (int n = 0; n < segment.Length; n++)
                            {
                                // The letter cell starts from x scaled by InnerRoundingRadius,
                                // with a pitch of 12 instead of 14.
                                result.Add(new RectangleF(
                                    new PointF((x * USSizeKrStencil.InnerRoundingRadius) + 12f * number, 15f),
                                    USSizeKrStencil.SymbolSize));
                                number++;
                            }                            
                        }
                        else if (segmentIdx == 2)
                        {
                            for (int n = 0; n < segment.Length; n++)
                            {
                                result.Add(new RectangleF(
                                    new PointF(x * 3 + 14f * number, 15f),
                                    USSizeKrStencil.SymbolSize));
                                number++;
                            }  
                        }
                    }
                    segmentIdx++;
                }

                return result.ToArray();
            }
            return Preallocated<RectangleF>.EmptyArray;
        }

        /// <summary>
        /// Fills the whole canvas, with the outer rounding radius of the base.
        /// </summary>
        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        /// <summary>
        /// Inset by BorderSize so a rim of the first fill stays visible.
        /// </summary>
        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b,
                new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
                InnerRoundingRadius);
        }

        /// <summary>
        /// A character without a glyph path is skipped. A dash is drawn 3 units to the right at
        /// DashSize, digits use SymbolSize, and other characters use LetterSize.
        /// </summary>
        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            GraphicsPath p = GlyphFont.GetGlyph(c);
            if (p != null)
            {
                SizeF size;
                if (c == '-')
                {
                    size = DashSize;
                    pos.X += 3.0f;
                }
                else
                {
                    size = char.IsNumber(c) ? SymbolSize : LetterSize;
                }
                FillGlyph(g, b, p, size, pos);
            }
        }

        /// <summary>
        /// Dashes, spaces and underscores are stripped from the input. Dash segments draw '-'
        /// without consuming input, and other positions take characters in order.
        /// </summary>
        protected void RenderPlate(Graphics gx, string plate)
        {
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");

            int plateCharIdx = 0;
            int posCharsIdx = 0;
            foreach (PlateSegment segment in Segments)
            {
                if (segment.Type == '-')
                {
                    for (int n = 0; n < segment.Length; n++)
                    {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[posCharsIdx++]);
                    }
                }
                else
                {
                    for (int n = 0; n < segment.Length; n++)
                    {
                        if (plateCharIdx < plate.Length && _charPositions.Length >= posCharsIdx + 1)
                        {
                            // Here the cell index advances only when a glyph is drawn, so the cell
                            // and input indexes move together.
                            RenderGlyph(gx, ForegroundBrush, plate[plateCharIdx++], _charPositions[posCharsIdx++]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With a border brush the canvas gets a border and an inner panel; otherwise the
        /// background fills the whole canvas. No bitmaps are drawn.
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
        }

        /// <summary>
        /// Drawing character sequence.
        /// </summary>
        /// <param name="gx">Drawing surface.</param>
        /// <param name="targetRect">Painting area in pixel dimensions.</param>
        /// <param name="plate">Country registration плате.</param>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // Adjusts the target to the canvas aspect before the scale is taken from its width.
            USSizeKrStencil.FixPaintRect(ref targetRect);
            Matrix matrix = gx.Transform;
            // Replaces the caller's transform, which is saved above and restored in finally even
            // if drawing throws.
            gx.Transform = USSizeKrStencil.SetScale(targetRect);

            try
            {
                RenderBackground(gx);
                // A null or empty plate draws only the background.
                if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                {
                    RenderPlate(gx, plate);
                }
            }
            finally
            {
                gx.Transform = matrix;
            }
        }

        #endregion
    }
}
