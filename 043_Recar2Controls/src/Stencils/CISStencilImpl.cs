/*
 * Draws and validates a plate described by a list of typed segments, using the stencil geometry it
 * inherits. The constructor copies brushes, the flag switch and the segments from
 * CISStencilParameters, then works out one glyph slot per segment character and a sample pattern
 * string. Validate matches plate text against the segment types, with '#' as a wildcard. Draw fits
 * the target, swaps in a scaling transform, fills the border, main part and optional flag, and
 * places the plate's characters into the slots. It restores the caller's transform afterwards.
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
    internal class CISStencilImpl : BaseCISStencil
    {
        public CISStencilImpl(CISStencilParameters parameters)
        {
            Verify.Argument
                .IsNotNull(parameters, nameof(parameters));

            // Brushes.White is compared by reference, so only that shared instance, which is the
            // parameters' default, is replaced by a light grey vertical gradient; any other brush,
            // even a white one, is used as given.
            BackgroundBrush = parameters.BackgroundBrush == Brushes.White
                ? new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical)
                : parameters.BackgroundBrush;
            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;
            IsEuFlagPresent = parameters.IsEuFlagPresent;
            Segments = parameters.Segments;
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }

        #region Properties

        public Brush BackgroundBrush { get; set; }

        public Brush ForegroundBrush { get; set; }

        public Brush BorderBrush { get; set; }

        public Color ForegroundColor { get; set; }

        protected bool IsEuFlagPresent { get; }

        protected IReadOnlyList<PlateSegment> Segments { get; }

        public override string SamplePlate { get; }

        #endregion

        /// <summary>
        /// A '#' in the plate matches any segment type. Otherwise '9' needs a numeric character,
        /// 'X' a letter and '-' a dash, and any other type matches nothing; for example type 'X'
        /// with 'K' is true and with '4' is false.
        /// </summary>
        private static bool MatchPosition(char type, char plateSymbol) => plateSymbol == '#' ? true : type switch
        {
            '-' => plateSymbol == '-',
            '9' => char.IsNumber(plateSymbol),
            'X' => char.IsLetter(plateSymbol),
            _ => false
        };

        /// <summary>
        /// Length 8 is checked with the dash segments, every other length without them; a null
        /// plate or null Segments gives false.
        /// </summary>
        public override bool Validate(string plate) =>
            Segments != null && plate != null
            && plate.Length switch
            {
                8 => ValidateTwoLines(plate),
                _ => ValidateOneLine(plate)
            };

        /// <summary>
        /// Dash segments are skipped here, so the plate text holds only the non-dash characters.
        /// Characters beyond the pattern fail, so the plate must fill the pattern exactly.
        /// </summary>
        private bool ValidateOneLine(string plate)
        {
            int plateIndex = 0;
            foreach (var seg in Segments)
            {
                if (seg.Type != '-')
                {
                    for (int i = 0; i < seg.Length; i++)
                    {
                        // Running out of plate before the pattern ends fails; with segments 2×'9'
                        // and 3×'X', "12AB" is rejected at the fifth position.
                        if (plateIndex >= plate.Length || !MatchPosition(seg.Type, plate[plateIndex]))
                        {
                            return false;
                        }
                        plateIndex++;
                    }
                }
            }
            // Leftover characters fail, so "12ABC7" is rejected once the five pattern positions
            // are used up.
            return plateIndex == plate.Length;
        }

        /// <summary>
        /// Every segment, dashes included, must be matched character by character from the start of
        /// the plate, with no character left over.
        /// </summary>
        private bool ValidateTwoLines(string plate)
        {
            int plateIndex = 0;
            foreach (var seg in Segments)
            {
                for (int i = 0; i < seg.Length; i++)
                {
                    // For segments 2×'9', 1×'-' and 5×'9', the 8-character plate must have its
                    // dash at index 2.
                    if (plateIndex >= plate.Length || !MatchPosition(seg.Type, plate[plateIndex]))
                    {
                        return false;
                    }
                    plateIndex++;
                }
            }
            return plateIndex == plate.Length;
        }

        /// <summary>
        /// Each segment's type character is written once per position, so segments 2×'9' and 5×'9'
        /// give "9999999".
        /// </summary>
        private string GetSamplePlate()
        {
            if (Segments != null)
            {
                var builder = new StringBuilder();
                foreach (var seg in Segments)
                {
                    for (int i = 0; i < seg.Length; i++)
                    {
                        builder.Append(seg.Type);
                    }
                }
                return builder.ToString();
            }
            return string.Empty;
        }
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                int carNumTypeIndex = 0;
                var result = new List<RectangleF>();
                float x = 14f;
                int lineIndex = 0;
                int segIndex = 0;
                foreach (var seg in Segments)
                {
                    // segIndex is never changed, so this branch runs for every segment, dashes
                    // included. Slots go on in one row with left edges 14, 29, 44 and so on, 15
                    // units apart.
                    if (segIndex == 0)
                    {
                        for (int i = 0; i < seg.Length; i++)
                        {
                            result.Add(new RectangleF(new PointF(x + 15f * carNumTypeIndex, MainTextTopAlign), SymbolSize));
                            carNumTypeIndex++;
                        }
                    }

                    lineIndex++;
                }
                return result.ToArray();
            }
            // Without segments there are no slots; an empty array is returned, not null.
            return Preallocated<RectangleF>.EmptyArray;
        }

        protected static void RenderBorderBackground(Graphics gx, Brush b) =>
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);

        protected static void RenderMainPartBackground(Graphics gx, Brush b) =>
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);

        protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            // A character with no glyph is skipped, and its slot stays blank.
            var glyph = GlyphFont.GetGlyph(c);
            if (glyph != null)
            {
                SizeF size;
                if (c == '-')
                {
                    size = DashSize;
                    // pos is a copy of the slot, so this 3-unit shift affects only this draw and
                    // never the stored position.
                    pos.X += 3f;
                }
                else
                {
                    size = char.IsNumber(c)
                        ? SymbolSize
                        : LetterSize;
                }

                FillGlyph(g, b, glyph, size, pos);
            }
        }

        protected void RenderPlate(Graphics gx, string plate)
        {
            // Separators are stripped so the text holds only the characters for non-dash segments;
            // dash glyphs come from the segments themselves.
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");
            int plateIndex = 0;
            int posIndex = 0;
            foreach (var seg in Segments)
            {
                if (seg.Type == '-')
                {
                    for (int i = 0; i < seg.Length; i++)
                    {
                        // A dash slot draws a dash without using up a plate character.
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[posIndex++]);
                    }
                }
                else
                {
                    for (int i = 0; i < seg.Length; i++)
                    {
                        // A short plate leaves the remaining slots empty, and characters past the
                        // pattern are never drawn.
                        if (plateIndex < plate.Length && _charPositions.Length >= posIndex + 1)
                        {
                            RenderGlyph(gx, ForegroundBrush, plate[plateIndex++], _charPositions[posIndex++]);
                        }
                    }
                }
            }
        }

        private void RenderBackground(Graphics gx)
        {
            if (BorderBrush != null)
            {
                // Fill order matters: the border brush covers the whole region, then the main part
                // is painted inset by BorderSize, and the flag sits over its left edge.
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
                // With no border brush, the background fills the whole outer rounded region and no
                // flag is drawn.
                RenderBorderBackground(gx, BackgroundBrush);
            }
        }

        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // targetRect is adjusted in place before SetScale reads its origin and width.
            FixPaintRect(ref targetRect);

            var state = gx.Transform;
            // The caller's transform is replaced, not combined, and the finally block puts it back
            // even if rendering throws.
            gx.Transform = SetScale(targetRect);
            try
            {
                RenderBackground(gx);
                // A null or empty plate draws only the background.
                if (!string.IsNullOrEmpty(plate) && (_charPositions != null))
                {
                    RenderPlate(gx, plate);
                }
            }
            finally
            {
                gx.Transform = state;
            }
        }

        private static GraphicsPath GetFlagForeground()
        {
            var path = new GraphicsPath();
            for (var i = 0; i < 12; i++)
            {
                // Places twelve 1-unit dots on a circle of radius 4 centred at (7.7, 10); i = 0
                // puts a dot at (11.7, 10) and i = 3 at (7.7, 14).
                var x = (float)(7.7f + (Math.Cos(Math.PI * 2 * i / 12)) * 4);
                var y = (float)(10f + (Math.Sin(Math.PI * 2 * i / 12)) * 4);
                path.AddEllipse(x - 0.5f, y - 0.5f, 1f, 1f);
            }
            path.CloseFigure();
            return path;
        }

        #region fields

        /// <summary>
        /// Filled once by the constructor; RenderPlate reads it in segment order.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        /// <summary>
        /// Static, so this brush and the paths below are shared by every instance.
        /// </summary>
        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

        private static readonly GraphicsPath[] FlagRects =
        {
            GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.6f), 1.5f, true, false, true, false)
        };

        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

        #endregion
    }
}
