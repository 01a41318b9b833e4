/*
 * Draws and validates a two-line plate described by a list of segments. The constructor copies
 * brushes and segments from the parameters, then precomputes the sample pattern and the glyph
 * rectangles from those segments. Validate checks a plate string against the segments. Draw sets a
 * scaling transform, paints the background and two emblem images, then puts each plate character
 * into the next precomputed rectangle. Positions and SamplePlate are computed once in the
 * constructor, so assigning Segments later does not update them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils
{
    internal class TwoLinesKwStencilImpl : TwoLinesKwStencil
    {
        #region Data

        private readonly RectangleF[] _charPositions;

        #endregion

        #region Properties

        public Brush BackgroundBrush { get; set; }

        public Brush ForegroundBrush { get; set; }

        public Brush BorderBrush { get; set; }

        public SizeF LetterSize { get; set; }

        public override string SamplePlate { get; }

        public IReadOnlyList<PlateSegment> Segments { get; set; }

        #endregion

        #region Construction

        public TwoLinesKwStencilImpl(KwStencilParameters parameters)
        {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));

            // This is a reference comparison, so only the shared white brush is replaced by a
            // vertical gradient from 251 to 227 grey across the default paint rect.
            if (parameters.BackgroundBrush == Brushes.White)
            {
                BackgroundBrush = new LinearGradientBrush(
                    DefaultPaintRect,
                    Color.FromArgb(251, 251, 251),
                    Color.FromArgb(227, 227, 227),
                    LinearGradientMode.Vertical);
            }
            else
            {
                BackgroundBrush = parameters.BackgroundBrush;
            }

            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush     = parameters.BorderBrush;
            LetterSize      = parameters.LetterSize;
            Segments        = parameters.Segments;

            // Must follow the Segments assignment, because both helpers read Segments.
            _charPositions = GetCharPositions();
            SamplePlate    = GetSamplePlate();
        }

        #endregion

        #region Validation

        private static bool MatchPosition(char type, char plateSymbol)
        {
            // A '#' in the plate matches any segment type.
            if (plateSymbol == '#')
            {
                return true;
            }

            // char.IsNumber also accepts non-ASCII numeric characters, and an unknown segment type
            // never matches.
            return type switch
            {
                '-' => plateSymbol == '-',
                '9' => char.IsNumber(plateSymbol),
                'X' => char.IsLetter(plateSymbol),
                _   => false,
            };
        }

        /// <summary>
        /// A plate is accepted with dashes (all segment lengths) or without them (non-dash segment
        /// lengths); any other length fails before the segments are walked.
        /// </summary>
        public override bool Validate(string plate)
        {
            if (Segments == null || plate == null)
            {
                return false;
            }

            // Example: segments (2,'9'),(1,'-'),(5,'9') give the sample "99-99999", so "12-34567"
            // (8 characters) is checked with dashes and "1234567" (7 characters) without.
            bool skipDashes;
            if (plate.Length == SamplePlate.Length)
            {
                skipDashes = false;
            }
            else if (plate.Length == SamplePlate.Replace("-", "").Length)
            {
                skipDashes = true;
            }
            else
            {
                return false;
            }

            // A single index walks the plate in order across all segments, so each segment
            // consumes the next segment.Length characters.
            int index = 0;
            foreach (var segment in Segments)
            {
                // In the form without dashes dash segments take no positions in the plate string, so
                // they are skipped rather than matched.
                if (skipDashes && segment.Type == '-')
                {
                    continue;
                }

                for (int i = 0; i < segment.Length; i++)
                {
                    // The index check stops a read past the end when the segment lengths add up to
                    // more than the plate length. The plate length was matched to the segments
                    // above, so no characters are left over after the last segment.
                    if (index >= plate.Length || !MatchPosition(segment.Type, plate[index]))
                    {
                        return false;
                    }
                    index++;
                }
            }

            return true;
        }

        #endregion

        #region Layout

        private string GetSamplePlate()
        {
            if (Segments == null)
            {
                return string.Empty;
            }

            // Repeats each segment's type character segment.Length times; (2,'9'),(5,'9') gives
            // "9999999".
            var sample = new StringBuilder();
            foreach (var segment in Segments)
            {
                for (int i = 0; i < segment.Length; i++)
                {
                    sample.Append(segment.Type);
                }
            }
            return sample.ToString();
        }

        private RectangleF[] GetCharPositions()
        {
            if (Segments == null)
            {
                return Preallocated<RectangleF>.EmptyArray;
            }

            const float left = 20f;

            var positions = new List<RectangleF>();

            // Rectangles are produced only for exactly two segments in one of the four digit
            // layouts below; any other segment list yields an empty array, and nothing is then
            // drawn.
            if (Segments.Count != 2)
            {
                return positions.ToArray();
            }

            var topSegment    = Segments[0];
            var bottomSegment = Segments[1];

            float topShift;
            float bottomShift;

            // The shifts move each row's starting x away from 20 to centre the row for its
            // character count.
            if (topSegment == new PlateSegment(2, '9') && bottomSegment == new PlateSegment(5, '9'))
            {
                topShift    = 0f;
                bottomShift = -2f;
            }
            else if (topSegment == new PlateSegment(1, '9') && bottomSegment == new PlateSegment(5, '9'))
            {
                topShift    = 10f;
                bottomShift = -2f;
            }
            else if ((topSegment == new PlateSegment(2, '9') && bottomSegment == new PlateSegment(4, '9')) ||
                     (topSegment == new PlateSegment(1, '9') && bottomSegment == new PlateSegment(4, '9')))
            {
                topShift    = 6f;
                bottomShift = 5f;
            }
            else
            {
                return positions.ToArray();
            }

            for (int i = 0; i < topSegment.Length; i++)
            {
                // Top row at y 5 with an 11-unit pitch; for (1,'9') the shift of 10 puts the
                // single glyph at x 30.
                positions.Add(new RectangleF(new PointF(left + topShift + 11f * i, 5f), SymbolSmallSize));
            }

            for (int i = 0; i < bottomSegment.Length; i++)
            {
                // Bottom row at y 32 with a 15-unit pitch; for a 5-digit row with a shift of -2
                // the glyphs start at x 18, 33, 48, 63 and 78.
                positions.Add(new RectangleF(new PointF(left + bottomShift + 15f * i, 32f), SymbolSize));
            }

            return positions.ToArray();
        }

        #endregion

        #region Render control methods

        protected static void RenderBorderBackground(Graphics gx, Brush brush)
        {
            FillRoundedRectangle(gx, brush, DefaultPaintRectF, OuterRoundingRadius);
        }

        protected static void RenderMainPartBackground(Graphics gx, Brush brush)
        {
            FillRoundedRectangle(gx, brush,
                new RectangleF(BorderSize, BorderSize, 83f, MainPartHeight), InnerRoundingRadius);
        }

        protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush brush)
        {
            FillRoundedRectangle(gx, brush,
                new RectangleF(BorderSize, BorderSize, MainPartWidthRegion, MainPartHeight), InnerRoundingRadius);
        }

        protected static void RenderRegionBackground(Graphics gx, Brush brush)
        {
            FillRoundedRectangle(gx, brush,
                new RectangleF(RegionLeftOffset, BorderSize, RegionWidth, MainPartHeight), InnerRoundingRadius);
        }

        protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush backgroundBrush)
        {
            RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);
        }

        protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush mainBackgroundBrush, Brush regionBackgroundBrush)
        {
            RenderBorderBackground(gx, borderBrush);
            RenderMainPartWithRegionBackground(gx, mainBackgroundBrush);
            RenderRegionBackground(gx, regionBackgroundBrush);
        }

        protected void RenderGlyph(Graphics gx, Brush brush, char symbol, RectangleF position)
        {
            // A character with no glyph is skipped silently, while its position is still consumed
            // by the caller.
            var glyph = GlyphFont.GetGlyph(symbol);
            if (glyph == null)
            {
                return;
            }

            SizeF size;
            if (symbol == '-')
            {
                size = DashSize;
                // position is a copy of the struct, so this 3-unit nudge does not change the
                // stored rectangle.
                position.X += 3f;
            }
            else
            {
                // Digits use the fixed SymbolSize, and any other character uses the LetterSize
                // given in the parameters.
                size = char.IsNumber(symbol) ? SymbolSize : LetterSize;
            }

            FillGlyph(gx, brush, glyph, size, position);
        }

        protected void RenderPlate(Graphics gx, string plate)
        {
            // The separators are stripped so plate characters map only onto non-dash segments;
            // dash segments draw their own dash without consuming a plate character.
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");

            int plateIndex = 0;
            int positionIndex = 0;
            foreach (var segment in Segments)
            {
                if (segment.Type == '-')
                {
                    for (int i = 0; i < segment.Length; i++)
                    {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[positionIndex++]);
                    }
                }
                else
                {
                    for (int i = 0; i < segment.Length; i++)
                    {
                        // When the plate is shorter than the segments or the rectangles run out,
                        // the remaining slots are left blank and positionIndex stops advancing.
                        if (plateIndex < plate.Length && _charPositions.Length >= positionIndex + 1)
                        {
                            RenderGlyph(gx, ForegroundBrush, plate[plateIndex++], _charPositions[positionIndex++]);
                        }
                    }
                }
            }
        }

        private void RenderBackground(Graphics gx)
        {
            // The border brush fills the whole rounded rect first and the background is painted
            // over the inner parts, so the border is visible only in the uncovered margins.
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);
                RenderBorderWithRegionSeparator(gx, BorderBrush, BackgroundBrush);
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }

            var arabicSymbol = KwStencilResources.SvgArSymbKuwait.Value;
            // DrawImage at a point sizes the image from its resolution, so these values set the
            // emblem's drawn size in plate units.
            arabicSymbol.SetResolution(690f, 650f);
            gx.DrawImage(arabicSymbol, 50f, 6f);

            var englishSymbol = KwStencilResources.SvgEnSymbKuwaitVer.Value;
            englishSymbol.SetResolution(690f, 570f);
            gx.DrawImage(englishSymbol, 3.6f, 3f);
        }

        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // The paint rect is adjusted before it is used to build the transform, so scaling
            // follows the adjusted rectangle.
            FixPaintRect(ref targetRect);

            // The caller's transform is saved and then restored in the finally block, so an
            // exception while drawing cannot leave the Graphics scaled.
            var transform = gx.Transform;
            gx.Transform = SetScale(targetRect);
            try
            {
                RenderBackground(gx);
                // A null or empty plate draws only the background and emblems.
                if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                {
                    RenderPlate(gx, plate);
                }
            }
            finally
            {
                gx.Transform = transform;
            }
        }

        #endregion
    }
}
