/*
 * Draws and validates a plate laid out in two rows, using the 100 by 61.8 unit geometry of
 * BaseTwoLinesCISStencil. The constructor copies settings from CISStencilParameters and works out
 * glyph slots: the first segment's characters go on the top row, the second segment's go on the
 * row at SecondLineTopAlign, and later segments get no slot. Validate sends six-character text to
 * a check that ignores leftover characters and any other length to an exact match. Draw scales
 * into the target, fills the background, places the characters and restores the caller's
 * transform.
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
    internal class TwoLinesCISStencil : BaseTwoLinesCISStencil
    {
        public TwoLinesCISStencil(CISStencilParameters parameters)
        {
            Verify.Argument
                .IsNotNull(parameters, nameof(parameters));

            // Only the shared Brushes.White instance is replaced, here by a grey gradient over the
            // 100 by 62 DefaultPaintRect.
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

        /// <summary>
        /// GetCharPositions resets this to 0 during construction, and the slot layout runs only
        /// while it is 0.
        /// </summary>
        public int PlateType { get; set; }

        #endregion

        /// <summary>
        /// A '#' in the plate is a wildcard; for type '9', '5' and '#' pass while 'A' fails, and
        /// unknown types never match.
        /// </summary>
        private static bool MatchPosition(char type, char plateSymbol) => plateSymbol == '#' ? true : type switch
        {
            '-' => plateSymbol == '-',
            '9' => char.IsNumber(plateSymbol),
            'X' => char.IsLetter(plateSymbol),
            _ => false
        };

        /// <summary>
        /// Six characters go to the one-line check and every other length, including shorter ones,
        /// to the exact match; a null plate or null Segments gives false.
        /// </summary>
        public override bool Validate(string plate) =>
            Segments != null && plate != null &&
                plate.Length switch
                {
                    6 => ValidateOneLine(plate),
                    _ => ValidateTwoLines(plate)
                };

        /// <summary>
        /// Skips dash segments and returns true once every other position has matched, without
        /// checking for leftover characters. With segments 2×'9' and 5×'9', a six-character plate
        /// runs out at index 6 and fails.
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
                        if (plateIndex >= plate.Length || !MatchPosition(seg.Type, plate[plateIndex]))
                        {
                            return false;
                        }
                        plateIndex++;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Matches every segment, dashes included, and requires the plate to end exactly there; for
        /// segments 3×'9' and 5×'9', only an 8-character digit plate passes.
        /// </summary>
        private bool ValidateTwoLines(string plate)
        {
            int plateIndex = 0;
            foreach (var seg in Segments)
            {
                for (int i = 0; i < seg.Length; i++)
                {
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
        /// Writes one copy of each segment's type per position, so segments 4×'9' and 5×'9' give
        /// nine '9's.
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
                float x = 12.5f;
                int lineIndex = 0;
                // Set to 0 so the layout branch below always runs.
                PlateType = 0;
                foreach (var seg in Segments)
                {
                    if (PlateType == 0)
                    {
                        if (lineIndex == 0)
                        {
                            for (int i = 0; i < seg.Length; i++)
                            {
                                // The top row starts at 12.5 × 2.3 = 28.75; with three digits the
                                // left edges are 28.75, 43.75 and 58.75 at y 5.5.
                                result.Add(new RectangleF(new PointF(x * 2.3f + 15f * carNumTypeIndex, MainTextTopAlign), SymbolSize));
                                carNumTypeIndex++;
                            }
                        }
                        else if (lineIndex == 1)
                        {
                            // The counter restarts so the second row begins at the left margin:
                            // 12.5, 27.5 and so on to 72.5 for five digits at y 34.5, and the last
                            // slot ends at 85.5 with the 13-wide SymbolSize.
                            carNumTypeIndex = 0;
                            for (int i = 0; i < seg.Length; i++)
                            {
                                result.Add(new RectangleF(new PointF(x + 15f * carNumTypeIndex, SecondLineTopAlign), SymbolSize));
                                carNumTypeIndex++;
                            }
                        }
                    }

                    // Segments after the second match neither branch and get no slot.
                    lineIndex++;
                }
                return result.ToArray();
            }
            return Preallocated<RectangleF>.EmptyArray;
        }

        protected static void RenderBorderBackground(Graphics gx, Brush b) =>
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);

        protected static void RenderMainPartBackground(Graphics gx, Brush b) =>
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);

        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            var glyph = GlyphFont.GetGlyph(c);
            if (glyph != null)
            {
                SizeF size;
                if (c == '-')
                {
                    size = DashSize;
                    // pos is a struct copy, so the 3-unit shift never changes the stored slot.
                    pos.X += 3f;
                }
                else
                {
                    // Numeric characters use the 13 by 21 SymbolSize and all others the 12 by 17
                    // LetterSize.
                    size = char.IsNumber(c)
                        ? SymbolSize
                        : LetterSize;
                }

                FillGlyph(g, b, glyph, size, pos);
            }
        }

        protected void RenderPlate(Graphics gx, string plate)
        {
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
                        // A dash slot draws a dash without using up plate text, and only while a
                        // slot is left.
                        if (_charPositions.Length > posIndex)
                            RenderGlyph(gx, ForegroundBrush, '-', _charPositions[posIndex++]);
                    }
                }
                else
                {
                    for (int i = 0; i < seg.Length; i++)
                    {
                        // Short text leaves later slots blank, and text beyond the slots is not
                        // drawn.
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
            // The border fill covers the whole region first, then the inset main part and the flag
            // strip are painted over it.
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
                // Without a border brush, only the outer region is filled and no flag is drawn.
                RenderBorderBackground(gx, BackgroundBrush);
            }
        }

        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // The target is adjusted in place before SetScale reads its origin and width.
            FixPaintRect(ref targetRect);

            var state = gx.Transform;
            // This replaces the caller's transform rather than combining with it, and the finally
            // block restores it even if drawing throws.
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
                gx.Transform = state;
            }
        }

        private static GraphicsPath GetFlagForeground()
        {
            var path = new GraphicsPath();
            for (var i = 0; i < 12; i++)
            {
                // Places twelve 1-unit dots on a radius-4 circle centred at (7.7, 10); i = 6 gives
                // a dot at (3.7, 10).
                var x = (float)(7.7f + (Math.Cos(Math.PI * 2 * i / 12)) * 4);
                var y = (float)(10f + (Math.Sin(Math.PI * 2 * i / 12)) * 4);
                path.AddEllipse(x - 0.5f, y - 0.5f, 1f, 1f);
            }
            return path;
        }

        #region fields

        private readonly RectangleF[] _charPositions;

        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

        /// <summary>
        /// A 14 by 29.6 rounded strip at (1.2, 1.2), which spans y 1.2 to 30.8 of the 61.8-high
        /// region.
        /// </summary>
        private static readonly GraphicsPath[] FlagRects =
        {
            GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.6f), 1.5f, true, false, false, false)
        };

        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

        #endregion
    }

}
