/*
 * Draws a two-row plate image and checks plate strings against a pattern of PlateSegment runs. The
 * constructor copies the brushes, the flag switch and the segments from EsStencilParameters, then
 * caches glyph slots and a SamplePlate mask built from the segments. Draw sets a transform with
 * the inherited SetScale and paints the border, the inner area and the optional left strip holding
 * a dot ring and a bar outline. It then strips separators from the plate and places glyphs into
 * the cached slots in order. Slots exist only for the four-digit plus three-letter layout, so for
 * other layouts no non-dash character is drawn.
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
    /// 2 line plate by Stencils
    /// </summary>
    internal class TwoLinesEsStencil : BaseTwoLinesEsStencil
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
            GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14.0f, 29.6f), InnerRoundingRadius, true, false, false, false)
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
        /// Read only by RenderBackground, which paints the strip only when BorderBrush is also set.
        /// </summary>
        protected bool IsEuFlagPresent { get; }

        /// <summary>
        /// When this is null, Validate returns false, GetSamplePlate returns an empty string and
        /// GetCharPositions returns an empty array.
        /// </summary>
        protected IReadOnlyList<PlateSegment> Segments { get; }

        /// <inheritdoc/>
        public override string SamplePlate { get; }

        public int PlateType { get; set; }
        #endregion // Properties

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="parameters">Parameters</param>
        public TwoLinesEsStencil(EsStencilParameters parameters)
        {
            // Checked first, because every assignment below dereferences parameters.
            Verify.Argument.IsNotNull(parameters, nameof(parameters));

            // Reference comparison: only the Brushes.White object itself is replaced by the
            // vertical gradient from grey 251 to grey 227 over DefaultPaintRect; any other brush
            // is used unchanged.
            if (parameters.BackgroundBrush == Brushes.White)
            {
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
            // Must come before the two cache builders below, which both read Segments.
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
            // A '#' in the plate is a wildcard for any pattern type.
            if (plateSymbol == '#') return true;

            // '-' needs a dash, '9' a char.IsNumber character and 'X' a char.IsLetter character;
            // unknown types never match.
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
            // A plate is accepted only at 6, 7 or 8 characters; every other length is rejected below.
            if (Segments == null || plate == null) return false;

            // 6 characters are checked against the pattern with dash segments removed, and 7 or 8
            // characters against the full pattern, dashes included, with none left over.
            switch (plate.Length)
            {
                // У нас два номера
                case 6:
                    {
                        // With segments (4,'9') and (3,'X'), "1234ABC" is 7 long, takes the
                        // full-pattern branch and passes. A 6-character plate is walked against
                        // the same 7 pattern characters here and fails when the pattern reaches
                        // its seventh character.
                        int i = 0;
                        foreach (PlateSegment segment in Segments)
                        {
                            if (segment.Type == '-') continue;

                            for (int j = 0; j < segment.Length; j++)
                            {
                                // Fails when the pattern asks for more characters than the plate
                                // has.
                                if (i >= plate.Length) return false;

                                if (!MatchPosition(segment.Type, plate[i])) return false;

                                i++;
                            }
                        }
                        break;
                    }

                // Один номер
                case 7:
                // Lengths 7 and 8 share one branch, which walks every segment, dashes included,
                // one character at a time.
                case 8:
                    {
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
                        // Characters left after the pattern is used up reject the plate, e.g. an
                        // 8-character plate against the 7-character pattern (4,'9'),(3,'X').
                        if (i != plate.Length) return false;
                        break;
                    }

                default:
                    return false;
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

            // Each segment's Type is repeated Length times, so (4,'9') and (3,'X') give "9999XXX".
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
        /// Produces slots only when there are exactly two segments equal to (4,'9') and (3,'X'),
        /// compared with PlateSegment's ==; any other pattern yields an empty array, and
        /// RenderPlate then draws no non-dash glyph.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments == null) return Preallocated<RectangleF>.EmptyArray;

            int i = 0;
            List<RectangleF> result = new List<RectangleF>();
            float pos = 25.0f;
            int numberType = 0;
            int k = 0;
            // numberType 9 marks that layout, and it is the only value the loop below acts on.
            if (Segments.Count == 2 && Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(3, 'X'))
            {
                numberType = 9;
            }

            foreach (PlateSegment segment in Segments)
            {
                if (numberType == 9)
                {
                    switch (k)
                    {
                        case 0:
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    // First line: four digit slots at x = 25 + 15·i, that is 25,
                                    // 40, 55 and 70, on MainTextTopAlign, each of SymbolSize.
                                    result.Add(new RectangleF(new PointF(pos + 15.0f * i, MainTextTopAlign), SymbolSize));
                                    i++;
                                }
                                break;
                            }
                        case 1:
                            {
                                // i restarts so that the second line begins at its own left edge
                                // instead of continuing after the fourth slot.
                                i = 0;
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    // Second line: three slots at x = 25 × 1.3 + 15·i, that is
                                    // 32.5, 47.5 and 62.5, on SecondLineTopAlign. The slots are
                                    // SymbolSize, while RenderGlyph later sizes letter glyphs with
                                    // LetterSize.
                                    result.Add(new RectangleF(new PointF(pos * 1.3f + 15.0f * i, SecondLineTopAlign), SymbolSize));
                                    i++;
                                }
                                break;
                            }
                    }
                }

                // k counts segments, so case 0 handles the first segment and case 1 the second.
                k++;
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
            // Fills the whole design area with the outer corner radius; the inner fill drawn
            // afterwards leaves a band of this brush showing as the border.
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        /// <summary>
        /// Renders internal area background
        /// </summary>
        /// <param name="gx">GDI device</param>
        /// <param name="b">Brush</param>
        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            // Starts BorderSize in from the top-left corner; MainPartWidth and MainPartHeight
            // decide how much border band remains on the right and bottom.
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
        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            GraphicsPath p = GlyphFont.GetGlyph(c);
            // With no glyph path nothing is drawn, but RenderPlate still moves past the slot.
            if (p == null) return;

            SizeF charSize;

            // Dashes use DashSize and move 3 units right; pos is a copy of the slot, so the cache
            // is not changed.
            if (c == '-')
            {
                charSize = DashSize;
                pos.X += 3.0f;
            }
            else
            {
                // Digits get SymbolSize; any other character gets LetterSize.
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
            // Dashes, spaces and underscores are removed so the string lines up with the non-dash
            // pattern characters, e.g. "1234-ABC" becomes "1234ABC".
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");

            int i = 0;
            int k = 0;
            foreach (PlateSegment segment in Segments)
            {
                // Dash segments take the dash from the pattern, draw one per slot and consume no
                // plate character.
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
                        // Stops when the plate is shorter than the pattern or the slots run out;
                        // with the empty slot array of other layouts, nothing is drawn here.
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
            // The border brush fills the whole shape first, the inner area is painted on top of
            // it, and the flag strip is painted last over the left end.
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);
                if (IsEuFlagPresent)
                {
                    // The strip at (1.2, 1.2), 14 by 29.6, in flag blue, then the white dots and
                    // the bar outline over it.
                    gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                    gx.FillPath(Brushes.White, FlagForegroundPath);
                }
            }
            else
            {
                // Without a border brush, only the background brush fills the shape and the strip
                // is skipped.
                RenderBorderBackground(gx, BackgroundBrush);
            }
        }

        /// <summary>
        /// Twelve dots of diameter 1, placed 30 degrees apart on a radius-4 circle around (7.9, 10)
        /// as in the single-row stencil, plus a closed outline below them.
        /// </summary>
        private static GraphicsPath GetFlagForeground()
        {
            const float centerY = 10.0f;
            const float centerX = 1.2f + 13.4f / 2.0f;
            const float boundsSize = 8.0f;
            GraphicsPath p = new GraphicsPath();

            for (int i = 0; i < 12; i++)
            {
                float x = (float)(centerX + Math.Cos(2 * Math.PI * i / 12.0) * boundsSize / 2.0);
                float y = (float)(centerY + Math.Sin(2 * Math.PI * i / 12.0) * boundsSize / 2.0);
                p.AddEllipse(x - 0.5f, y - 0.5f, 1.0f, 1.0f);
            }

            // Closed outline from y = 19 to y = 25.8 between x = MainTextTopAlign and x = 9.9. Two
            // 3.2-wide notches are cut in from the x = 9.9 edge, at y 20.2–21.8 and y 23.0–24.6,
            // leaving three horizontal bars joined along the other side.
            p.AddLines(new PointF[]
            {
                new PointF(0.7f + 9.2f, 19.0f),
                new PointF(MainTextTopAlign, 19.0f),
                new PointF(MainTextTopAlign, 19.0f + 6.8f),
                new PointF(0.7f + 9.2f, 19.0f + 6.8f),
                new PointF(0.7f + 9.2f, 19.0f + 5.6f),
                new PointF(0.7f + 9.2f - 3.2f, 19.0f + 5.6f),
                new PointF(0.7f + 9.2f - 3.2f, 19.0f + 4.0f),
                new PointF(0.7f + 9.2f, 19.0f + 4.0f),
                new PointF(0.7f + 9.2f, 19.0f + 2.8f),
                new PointF(0.7f + 9.2f - 3.2f, 19.0f + 2.8f),
                new PointF(0.7f + 9.2f - 3.2f, 19.0f + 1.2f),
                new PointF(0.7f + 9.2f, 19.0f + 1.2f),
                new PointF(0.7f + 9.2f, 19.0f)
            });
            p.CloseFigure();
            return p;
        }

        /// <inheritdoc/>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // The inherited FixPaintRect receives targetRect by reference and may change it before
            // it is used for scaling.
            FixPaintRect(ref targetRect);

            // Correct all for scaling
            Matrix oldTm = gx.Transform;
            // The inherited SetScale maps design units onto targetRect; the caller's transform is
            // held in oldTm so it can be put back.
            gx.Transform = SetScale(targetRect);

            // The finally block restores the caller's transform even if drawing throws.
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
