/*
 * Draws a two-line QA plate stencil and checks plate strings against its segment template. The
 * constructor copies brushes and segments from the parameters. It then precomputes one glyph
 * rectangle per drawn character and a sample string. Draw maps the 120×59 design canvas onto the
 * target and paints the border, the main area, a word bitmap and a vertical flag strip on the
 * left. It then places the plate's characters into the precomputed rectangles. Validate works from
 * Segments alone and uses none of the layout data.
 */
namespace Recar2.Controls.Stencils
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Text;

    using Dalledor.Framework;
    using Dalledor.Verify;

    internal class TwoLinesQaStencilImpl : TwoLinesQaStencil
    {
        #region Константы и поля

        /// <summary>
        /// Colour of the left flag strip, used only when the background is not the black QA brush.
        /// </summary>
        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(59, 13, 15));

        /// <summary>
        /// Built once per type and shared by all instances; it holds the white shapes drawn over
        /// the flag strip.
        /// </summary>
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

        /// <summary>
        /// A 14-unit-wide strip inset by BorderSize along the left edge of the main area, spanning
        /// its full 56.6-unit height.
        /// </summary>
        private static readonly GraphicsPath[] FlagRects =
        {
            GetRoundedRectangle(
                new RectangleF(BorderSize, BorderSize, 14F, MainPartHeight),
                InnerRoundingRadius,
                true,
                false,
                true,
                false),
        };

        /// <summary>
        /// Filled once in the constructor, holding one rectangle per glyph slot in drawing order;
        /// RenderPlate reads it sequentially.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        #endregion

        #region Методы

        /// <summary>
        /// Builds a stack of closed figures inside the strip at x ≈ 4–10.3, in bands starting near
        /// y = 5, 15, 25, 35 and 45. Several bands add a second, inner outline. With GraphicsPath's
        /// default alternate fill mode, that inner outline is left unfilled, so it shows as a hole.
        /// </summary>
        private static GraphicsPath GetFlagForeground()
        {
            var path = new GraphicsPath();
            path.AddArc(4F, 5F, 6.2999997f, 7.6499996F, 50F, -337);
            path.AddLines(new PointF[]
            {
                new PointF(8.95f, 12.65f),
                new PointF(10.299999f, 12.65f)
            });
            path.CloseFigure();
            path.AddEllipse(5.35F, 6.35F, 3.6F, 4.95F);
            path.AddLines(new PointF[]
            {
                new PointF(5.65f, 22.65f),
                new PointF(4.3f, 22.65f),
                new PointF(6.55f, 15f),
                new PointF(7.9f, 15f),
                new PointF(10.15f, 22.65f),
                new PointF(8.9575f, 22.65f),
                new PointF(8.575001f, 21.3f),
                new PointF(5.875f, 21.3f),
                new PointF(5.4925003f, 22.65f)
            });
            path.CloseFigure();
            path.AddLines(new PointF[]
            {
                new PointF(6.325F, 19.95f),
                new PointF(7F, 17.475f),
                new PointF(7.45F, 17.475f),
                new PointF(8.125F, 19.95f),
            });
            path.CloseFigure();
            path.AddLines(new PointF[]
            {
                new PointF(4.8F, 25F),
                new PointF(9.75f, 25f),
                new PointF(9.75f, 26.35f),
                new PointF(7.95F, 26.35F),
                new PointF(7.95F, 32.65F),
                new PointF(6.6000004F, 32.65f),
                new PointF(6.6000004F, 26.35F),
                new PointF(4.8F, 26.35f),
                new PointF(4.8F, 25F)
            });
            path.CloseFigure();
            path.AddLines(new PointF[]
            {
                new PointF(5.65f, 42.65f),
                new PointF(4.3f, 42.65f),
                new PointF(6.55f, 35f),
                new PointF(7.9f, 35f),
                new PointF(10.15f, 42.65f),
                new PointF(8.9575f, 42.65f),
                new PointF(8.575001f, 41.3f),
                new PointF(5.875f, 41.3f),
                new PointF(5.4925003f, 42.65f)
            });
            path.CloseFigure();
            path.AddLines(new PointF[]
            {
                new PointF(6.325F, 39.95f),
                new PointF(7F, 37.475f),
                new PointF(7.45F, 37.475f),
                new PointF(8.125F, 39.95f),
            });
            path.CloseFigure();
            path.AddArc(5.25F, 45F, 4.5F, 4.5F, 90, -180);
            path.AddLines(new PointF[]
            {
                new PointF(4.8F, 45F),
                new PointF(4.8F, 52.65f),
                new PointF(6.15F, 52.65f),
                new PointF(6.15F, 49.5F),
                new PointF(6.825F, 49.5f),
                new PointF(8.4F, 52.65F),
                new PointF(9.75F, 52.65f),
                new PointF(8.174999F, 49.5F)
            });
            path.CloseFigure();
            path.AddArc(6.6F, 46.35F, 1.8000002F, 1.8000002f, 90, -180);
            path.AddLines(new PointF[]
            {
                new PointF(6.15F, 46.35F),
                new PointF(6.15F, 48.15f)
            });
            path.CloseFigure();
            return path;
        }

        #endregion

        #region Свойства

        public Brush BackgroundBrush { get; set; }

        public Brush ForegroundBrush { get; set; }

        public Brush BorderBrush { get; set; }

        public Color ForegroundColor { get; set; }


        public bool IsTwoLinePlate { get; set; }

        /// <summary>
        /// Set by GetCharPositions from the single segment's shape; it selects the horizontal
        /// layout of the glyph rectangles.
        /// </summary>
        public int PlateType { get; set; }

        /// <summary>
        /// Fixed at construction from Segments, for example "999999" for one six-digit segment.
        /// </summary>
        public override string SamplePlate { get; }

        public IReadOnlyList<PlateSegment> Segments { get; set; }

        #endregion

        #region Конструкторы

        /// <summary>
        /// The order matters: Segments and BackgroundBrush must be assigned before
        /// GetCharPositions, which reads both, and before GetSamplePlate.
        /// </summary>
        public TwoLinesQaStencilImpl(QaStencilParameters parameters)
        {
            Argument.IsNotNull(parameters, nameof(parameters));
            // This is a reference comparison, so only the exact Brushes.White instance is swapped
            // for a light-grey vertical gradient (251 to 227) spanning the 120×59 canvas. Any
            // other brush is used as given.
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
            ForegroundColor = parameters.ForegroundColor;
            Segments = parameters.Segments;
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }
        #endregion

        #region Методы

        /// <summary>
        /// A '#' in the plate is a wildcard that matches any slot type. '9' accepts anything
        /// char.IsNumber accepts, 'X' accepts letters, and '-' accepts only '-'. Any other type
        /// character never matches.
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
        /// Rejects a null plate or null segments. For any length other than 8 dash segments are
        /// skipped; for 8 they must match literal '-'. Either way no character may be left over
        /// after the template's last slot.
        /// </summary>
        public override bool Validate(string plate)
        {
            if (Segments != null && plate != null)
            {
                int plateCount = plate.Length;
                // Dash segments are skipped here, so a plate without separators can match. For
                // example, segments [2 '9', 1 '-', 3 '9'] accept "12345" but not "12-345".
                if (plateCount != 8)
                {
                    var plateIndex = 0;
                    foreach (var segment in Segments)
                    {
                        if (segment.Type == '-')
                        {
                            continue;
                        } 
                        // Each slot consumes exactly one plate character; running out of
                        // characters means the plate is too short.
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
                    // Characters left over after the last slot mean the plate is too long; for
                    // example, "1234567" against one six-digit segment fails here.
                    if (plateIndex != plate.Length)
                    {
                        return false;
                    }
                }
                else
                {
                    // In this branch dash segments also consume a character, which must be a
                    // literal '-' (or '#').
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
                return true;
            }
            return false;
        }

        /// <summary>
        /// Repeats each segment's type character Length times, so [2 'X', 3 '9'] gives "XX999".
        /// Null Segments gives an empty string.
        /// </summary>
        private string GetSamplePlate()
        {
            if (Segments != null)
            {
                var builder = new StringBuilder();
                foreach (var segment in Segments)
                {
                    for (var i = 0; i < segment.Length; i++)
                    {
                        builder.Append(segment.Type);
                    }
                }
                return builder.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Produces one 13×21 rectangle per digit at y = 30, spaced 15 units apart from a base x of
        /// 20 plus a per-type shift. Only the first segment gets positions. If the segment list is
        /// not a single recognised digit segment, PlateType stays 0, no case matches and the array
        /// is empty, so RenderPlate draws nothing.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                var symbolPos = 0;
                var list = new List<RectangleF>();
                var leftOffset = 20F;
                var segmentPos = 0;
                if (Segments.Count == 1)
                {
                    // These comparisons rely on PlateSegment equality against freshly built
                    // values; the first match wins.
                    if (Segments[0] == new PlateSegment(6, '9'))
                    {
                        PlateType = 5;
                    } 
                    else if (Segments[0] == new PlateSegment(5, '9'))
                    {
                        PlateType = 6;
                    }
                    else if (Segments[0] == new PlateSegment(4, '9'))
                    {
                        PlateType = 7;
                    } 
                    else if (Segments[0] == new PlateSegment(6, '9') && BackgroundBrush == QaStencilParameters.BlackBackgroundBrush)
                    {
                        PlateType = 8;
                    }
                }
                foreach (var segment in Segments)
                {
                    switch (PlateType)
                    {
                        // Six digits start at x = 20, 35, …, 95, so the last one ends at 108 on
                        // the 120-wide canvas.
                        case 5:
                            if (segmentPos != 0)
                            {
                                continue;
                            }
                            for (var i = 0; i < segment.Length; i++)
                            {
                                list.Add(
                                    new RectangleF(
                                        new PointF(leftOffset + 15 * symbolPos, 30F),
                                        SymbolSize));
                                symbolPos++;
                            }
                            break;
                        // A shift of 10 keeps five digits at x = 30 to 90.
                        case 6:
                            if (segmentPos != 0)
                            {
                                continue;
                            }
                            for (var i = 0; i < segment.Length; i++)
                            {
                                list.Add(
                                    new RectangleF(
                                        new PointF(leftOffset + 10 + 15 * symbolPos, 30F),
                                        SymbolSize));
                                symbolPos++;
                            }
                            break;
                        // A shift of 15 keeps four digits at x = 35 to 80.
                        case 7:
                            if (segmentPos != 0)
                            {
                                continue;
                            }
                            for (var i = 0; i < segment.Length; i++)
                            {
                                list.Add(
                                    new RectangleF(
                                        new PointF(leftOffset + 15 + 15 * symbolPos, 30F),
                                        SymbolSize));
                                symbolPos++;
                            }
                            break;
                        case 8:
                            if (segmentPos == 0)
                            {
                                for (var i = 0; i < segment.Length; i++)
                                {
                                    list.Add(
                                        new RectangleF(
                                            new PointF(leftOffset + 15 + 15 * symbolPos, 30F),
                                            SymbolSize));
                                    symbolPos++;
                                }
                            }
                            break;
                    }
                    // A continue in a case above skips this increment. That is harmless, because
                    // segmentPos is already non-zero whenever a continue is taken.
                    segmentPos++;
                }

                return list.ToArray();
            }
            return Preallocated<RectangleF>.EmptyArray;
        }

        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            // Covers the whole 120×59 canvas; the inner fill below leaves a visible frame of this
            // brush.
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        /// <summary>
        /// The inset of 1.2 plus 117.6 (or 56.6) reaches 118.8 (or 57.8), leaving a 1.2-unit border
        /// on all four sides.
        /// </summary>
        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(
                gx,
                b,
                new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
                InnerRoundingRadius);
        }

        /// <summary>
        /// Characters without a glyph are skipped silently. Because pos is a struct copy, the
        /// 3-unit shift for dashes does not alter the stored _charPositions entry.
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
                    // Digits use the taller 13×21 box; letters and other glyphs use 14×17.
                    size = char.IsNumber(c) ? SymbolSize : LetterSize;
                }
                FillGlyph(g, b, gp, size, pos);
            }
        }

        protected void RenderPlate(Graphics gx, string plate)
        {
            // Separators are stripped, so "12-34 56" and "123456" render the same six glyphs.
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");
            var pos = 0;
            var pos1 = 0;
            foreach (var seg in Segments)
            {
                // Dash segments draw '-' at the next position without consuming a plate character.
                if (seg.Type == '-')
                {
                    for (var i = 0; i < seg.Length; i++)
                    {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[pos1++]);
                    }

                    continue;
                }
                for (var i = 0; i < seg.Length; i++)
                {
                    // Extra plate characters, or slots beyond the precomputed rectangles, are
                    // simply not drawn.
                    if (pos < plate.Length && _charPositions.Length >= pos1 + 1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[pos++], _charPositions[pos1++]);
                    }
                }
            }
        }

        /// <summary>
        /// With a border brush, this draws the frame, the inner fill and a word bitmap. Without
        /// one, the outer rectangle is filled with the background and no word is drawn. In both
        /// cases the flag shapes come last so they are painted on top.
        /// </summary>
        private void RenderBackground(Graphics gx)
        {
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);

                if (BackgroundBrush == QaStencilParameters.BlackBackgroundBrush)
                {
                    Bitmap b = QaStencilResources.SvgQaWordWhite.Value;
                    // DrawImage with only a point sizes the image from its resolution, so these
                    // dpi values set the drawn size of the word in design units.
                    b.SetResolution(400, 500);
                    gx.DrawImage(b, 41.2f, 6.2f);
                }
                else
                {
                    Bitmap b = QaStencilResources.SvgQaWordBlack.Value;
                    b.SetResolution(400, 500);
                    gx.DrawImage(b, 41.2f, 6.2f);
                }
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }
            // On the black background the dark strip is omitted and only the white flag shapes are
            // painted.
            if (BackgroundBrush == QaStencilParameters.BlackBackgroundBrush)
            {
                gx.FillPath(Brushes.White, FlagForegroundPath);
            }
            else
            {
                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                gx.FillPath(Brushes.White, FlagForegroundPath);
            }
        }

        /// <summary>
        /// Everything below is drawn in 120×59 design units.
        /// </summary>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // The target rectangle is adjusted using the width/height ratio before the scale is
            // taken from its width.
            FixPaintRect(ref targetRect);
            var transform = gx.Transform;
            // This replaces any caller transform rather than combining with it; the original is
            // restored in finally even if rendering throws.
            gx.Transform = SetScale(targetRect);
            try
            {
                RenderBackground(gx);
                // An empty or null plate draws only the background and flag.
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
