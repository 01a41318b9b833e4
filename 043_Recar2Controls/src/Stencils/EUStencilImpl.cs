/*
 * Draws a single-row plate image into a target rectangle and checks plate strings against a
 * pattern made of PlateSegment runs. The constructor copies the brushes, the flag switch and the
 * segments from EUStencilParameters. It then builds two caches from the segments: one glyph slot
 * per pattern character, and a SamplePlate mask. Draw maps the 152 by 32 design space onto the
 * target and paints the border, the inner area and the optional flag strip. It then strips
 * separators from the plate and puts one glyph into each slot in order. Validate checks each
 * pattern character with MatchPosition and needs the plate to use up the pattern exactly.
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
    /// <summary>
    /// Модернизированный европлатный контрол
    /// </summary>
    internal class EUStencilImpl : BaseEUStencil
    {
        /// <summary>
        /// Flag background brush
        /// </summary>
        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

        /// <summary>
        /// Flag background area
        /// </summary>
        private static readonly GraphicsPath[] FlagRects =
        {
            GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14.0f, 29.6f), InnerRoundingRadius, true, false, true, false)
        };

        /// <summary>
        /// Flag foreground
        /// </summary>
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

       
        /// <summary>
        /// Character position cache
        /// </summary>
        private readonly RectangleF[] _charPositions;

        #region Properties

        /// <summary>
        /// Brush for border and background filling
        /// </summary>
        public Brush BackgroundBrush { get; set; }

        /// <summary>
        /// Brush for foreground filling
        /// </summary>
        public Brush ForegroundBrush { get; set; }

        /// <summary>
        /// Border brush
        /// </summary>
        public Brush BorderBrush { get; set; }

		public Color ForegroundColor { get; set; }

		/// <summary>
		/// Set once from the parameters; RenderBackground paints the flag strip only when this is
		/// true and BorderBrush is not null.
		/// </summary>
		protected bool IsEuFlagPresent { get; }

        /// <summary>
        /// Pattern that drives validation, the sample mask, the glyph slots and the rendering
        /// order; when it is null, Validate returns false, GetSamplePlate returns an empty string
        /// and GetCharPositions returns an empty array.
        /// </summary>
        protected IReadOnlyList<PlateSegment> Segments { get; }

        /// <inheritdoc/>
        public override string SamplePlate { get; }

        #endregion // Properties

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="parameters">Parameters</param>
        public EUStencilImpl(EUStencilParameters parameters)
        {
            // Checked before any member of parameters is read, since every assignment below
            // dereferences it.
            Verify.Argument.IsNotNull(parameters, nameof(parameters));

            // Compared by reference, because Brush does not overload ==, so only a brush that is
            // the Brushes.White object itself is swapped for the gradient; a separately created
            // white SolidBrush is kept as given.
            if (parameters.BackgroundBrush == Brushes.White)
            {
                // The gradient spans DefaultPaintRect, 0,0 to 152,32 in design units, and runs
                // from grey 251 at the top to grey 227 at the bottom.
                BackgroundBrush = new LinearGradientBrush(DefaultPaintRect,
                        Color.FromArgb(251, 251, 251),
                        Color.FromArgb(227, 227, 227),
                        LinearGradientMode.Vertical);
            }
            else
            {
                BackgroundBrush = parameters.BackgroundBrush;
            }

            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;
            IsEuFlagPresent = parameters.IsEuFlagPresent;
            // Must be set before the next two calls, which both build their caches from Segments;
            // done later, the slots would be an empty array and the mask an empty string.
            Segments = parameters.Segments;
            _charPositions = GetCharPositions();
			SamplePlate = GetSamplePlate();
        }

        /// <summary>
        /// Matches position according to expected type
        /// </summary>
        /// <param name="type">Exprected type</param>
        /// <param name="plateSymbol">Plate symbol</param>
        /// <returns>True if matches</returns>
        private static bool MatchPosition(char type, char plateSymbol)
        {
            // A '#' in the plate is a wildcard that matches any pattern type, '-' included.
            if (plateSymbol == '#') return true;

            // '-' needs a literal dash, '9' any char.IsNumber character (all Unicode numeric
            // categories, not only ASCII 0-9), and 'X' any char.IsLetter character; any other type
            // matches nothing.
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

        /// <inheritdoc/>
        public override bool Validate(string plate)
        {
            // The plate must fill the pattern exactly; no characters may be missing or left over.
            if (Segments == null || plate == null) return false;

            // The length picks the mode: exactly 8 characters are matched against every segment,
            // dashes included, while any other length is matched with dash segments skipped. With
            // the single pattern of nine '9's, "123456789" takes the default branch and passes,
            // while "12345678" takes case 8, runs out at the ninth pattern character and fails.
            switch (plate.Length)
            {
                // У нас два номера
                default:
                    {
                        int i = 0;
                        foreach (PlateSegment segment in Segments)
                        {
                            // Outside the 8-character form, dash segments take no plate characters.
                            if (segment.Type == '-') continue;

                            for (int j = 0; j < segment.Length; j++)
                            {
                                // A plate shorter than the pattern fails as soon as the pattern
                                // asks for a character past its end.
                                if (i >= plate.Length) return false;

                                if (!MatchPosition(segment.Type, plate[i])) return false;

                                i++;
                            }
                        }
                        // Rejects characters left over once the pattern is used up, e.g. ten
                        // digits against nine '9's.
                        if (i != plate.Length) return false;
                        break;
                    }

                // Один номер
                case 8:
                    {
                        // Same walk as the default branch, but dash segments count, so an
                        // 8-character plate must carry a '-' (or '#') at each dash position of the
                        // pattern.
                        int i = 0;
                        foreach (PlateSegment segment in Segments)
                        {
                            for (int j = 0; j < segment.Length; j++)
                            {
                                if (i >= plate.Length) return false;

                                if (!MatchPosition(segment.Type, plate[i])) return false;

                                i++;
                            }
                        }
                        if (i != plate.Length) return false;
                        break;
                    }
            }

            return true;
        }

        /// <summary>
        /// Gets sample plate (defines mask)
        /// </summary>
        /// <returns>Sample plate</returns>
        private string GetSamplePlate()
        {
            if (Segments == null) return string.Empty;

            StringBuilder sb = new StringBuilder();

            // Each segment adds its Type repeated Length times, so segments (2,'9') and (5,'9')
            // give "9999999", and a dash segment of length 1 adds "-".
            foreach (PlateSegment segment in Segments)
            {
                for (int i = 0; i < segment.Length; i++)
                {
                    sb.Append(segment.Type);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds one slot per pattern character, dash segments included. All slots sit on the
        /// MainTextTopAlign line, are SymbolSize (13 by 21) and lie 15 units apart, starting at x =
        /// 16, just right of the flag strip that ends at 15.2.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments == null) return Preallocated<RectangleF>.EmptyArray;

            int i = 0;
            List<RectangleF> result = new List<RectangleF>();
            float pos = 16.0f;
            int segmentIndex = 0;
            int k = 0;

            foreach (PlateSegment segment in Segments)
            {
                if (k == 0)
                {
                    for (int j = 0; j < segment.Length; j++)
                    {
                        // x = 16 + 15·i, with i counted across all segments, so nine characters
                        // sit at 16, 31, … 136, and the last one ends at 149, inside the inner
                        // area that ends at 150.8.
                        result.Add(new RectangleF(new PointF(pos + 15.0f*i, MainTextTopAlign), SymbolSize));
                        i++;
                    }
                }

                segmentIndex++;
            }

            return result.ToArray();
        }

        /// <summary>
        /// Renders border background
        /// </summary>
        /// <param name="gx">GDI device</param>
        /// <param name="b">Brush</param>
        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            // Fills the whole 152 by 32 design area with the outer corner radius;
            // RenderMainPartBackground then paints over all of it except a 1.2-wide band, and that
            // band is what shows as the border.
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        /// <summary>
        /// Renders internal area background
        /// </summary>
        /// <param name="gx">GDI device</param>
        /// <param name="b">Brush</param>
        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            // Inset by BorderSize on every side: 1.2 + 149.6 + 1.2 = 152 wide and 1.2 + 29.6 + 1.2
            // = 32 high, so the border band is equally wide on all four edges.
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
                                InnerRoundingRadius);
        }

        /// <summary>
        /// Renders glyph
        /// </summary>
        /// <param name="g">GDI device</param>
        /// <param name="b">Brush</param>
        /// <param name="c">Character</param>
        /// <param name="pos">Position rectangle</param>
        protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            GraphicsPath p = GlyphFont.GetGlyph(c);
            // A character with no glyph path is not drawn, but RenderPlate still counts its slot
            // as used.
            if (p == null) return;

            SizeF charSize;

            // Dashes get the wider DashSize box and a 3-unit shift to the right; pos is a struct
            // passed by value, so the shift does not alter the cached slot.
            if (c == '-')
            {
                charSize = DashSize;
                pos.X += 3.0f;
            }
            else
            {
                // Digits use SymbolSize (13 by 21); every other character, letters included, uses
                // LetterSize (14 by 17).
                charSize = char.IsNumber(c) ? SymbolSize : LetterSize;
            }

            FillGlyph(g, b, p, charSize, pos);
        }

        /// <summary>
        /// Renders plate
        /// </summary>
        /// <param name="gx">GDI device</param>
        /// <param name="plate">License plate</param>
        protected void RenderPlate(Graphics gx, string plate)
        {
            // Separators are stripped so the string lines up with the non-dash pattern characters,
            // e.g. "12-34 567" becomes "1234567"; dashes are drawn from the pattern instead.
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");

            int i = 0;
            int k = 0;
            foreach (PlateSegment segment in Segments)
            {
                // Dash segments draw a dash glyph in each of their slots and consume no plate
                // character.
                if (segment.Type == '-')
                {
                    for (int j = 0; j < segment.Length; j++)
                    {
                        // Dash rendering
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[k++]);
                    }
                }
                else
                {
                    for (int j = 0; j < segment.Length; j++)
                    {
                        // Stops placing glyphs once the plate or the slots run out, so a short
                        // plate leaves its trailing slots blank and extra characters are ignored.
                        if ((i < plate.Length) && (_charPositions.Length >= (k + 1)))
                        {
                            RenderGlyph(gx, ForegroundBrush, plate[i++], _charPositions[k++]);
                        }
                    }
                }
            }
        }
        
		/// <summary>
		/// The background
		/// </summary>
		/// <param name="gx">GDI device</param>
		private void RenderBackground(Graphics gx)
        {
            // Order matters: the border brush fills the whole shape first, the inner area is
            // painted over it, and the flag is painted last over the left end of the inner area.
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);
                if (IsEuFlagPresent)
                {
                    // A blue strip, 14 by 29.6 at (1.2, 1.2), then the white dot ring on top of
                    // it.
                    gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                    gx.FillPath(Brushes.White, FlagForegroundPath);
                }
            }
            else
            {
                // With no border brush, the background brush fills the whole shape and the flag is
                // not drawn, even when IsEuFlagPresent is set.
                RenderBorderBackground(gx, BackgroundBrush);
            }
        }

        /// <summary>
        /// Builds a ring of 12 dots of diameter 1, placed 30 degrees apart on a circle of radius 4
        /// centred at (7.9, 10), inside the flag strip; i = 0 gives the dot at (11.9, 10) and i = 3
        /// gives the dot at (7.9, 14).
        /// </summary>
        private static GraphicsPath GetFlagForeground()
        {
            const float centerY = 10.0f;
            const float centerX = 1.2f + 13.4f / 2.0f;
            const float boundsSize = 8.0f;
            GraphicsPath p = new GraphicsPath();

            for (int i = 0; i < 12; i++)
            {
                float x = (float) (centerX + Math.Cos(2*Math.PI*i/12.0)*boundsSize/2.0);
                float y = (float) (centerY + Math.Sin(2*Math.PI*i/12.0)*boundsSize/2.0);
                p.AddEllipse(x - 0.5f, y - 0.5f, 1.0f, 1.0f);
            }

            p.CloseFigure();
            return p;
        }

        /// <inheritdoc/>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // Gives the base FixPaintRect the 152 / 32 = 4.75 width-to-height ratio; it may change
            // targetRect in place before the scale is taken from it.
            FixPaintRect(ref targetRect);

            // Correct all for scaling
            Matrix oldTm = gx.Transform;
            // SetScale applies scale = width / 152 first and then translates to the target's
            // corner. A target at (10, 5) that is 304 wide therefore draws the design at twice its
            // size, with its corner at pixel (10, 5).
            gx.Transform = SetScale(targetRect);

            // The finally block puts the caller's transform back even if rendering throws.
            try
            {
                // Draw background
                RenderBackground(gx);

                // Draw characters
                if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                {
                    // Called only with a non-empty plate, because RenderPlate calls Replace on it
                    // directly.
                    RenderPlate(gx, plate);
                }
            }
            finally
            {
                // Revert transform
                gx.Transform = oldTm;
            }
        }
    }
}
