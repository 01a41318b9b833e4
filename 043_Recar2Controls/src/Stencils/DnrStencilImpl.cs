/*
 * Draws and checks DNR plates described by a list of segments, each a count of positions with a
 * type character. The constructor stores brushes and segments, then precomputes one rectangle per
 * position and a sample plate from those segments. Draw maps the fixed drawing space onto the
 * target, paints border, background, optional region split and flag, then RenderPlate puts the
 * plate's characters into the precomputed rectangles in order. Validate stands apart and is not
 * called while drawing.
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
    /// Реализация трафарета ДНР.
    /// </summary>
    internal class DnrStencilImpl : BaseDnrStencil
    {
        /// <summary>
        /// One rectangle per plate position in drawing coordinates, filled only for the 1 X, 3 9, 2
        /// X layout and empty otherwise; RenderPlate walks it in step with the segments.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        public override string SamplePlate { get; }

        public Boolean IsFlagPresent { get; set; }
        public Boolean IsRegionLine { get; set; }
        /// <summary>
        /// Read by GetCharPositions and RenderGlyph as the size of letter positions and letter
        /// glyphs.
        /// </summary>
        public SizeF LetterSize { get; set; }

        public IReadOnlyList<PlateSegment> Segments { get; set; }

        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush { get; set; }

        public DnrStencilImpl(DnrStencilParameters parameters)
        {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));

            // Compared by reference, so only the shared Brushes.White turns into the vertical grey
            // gradient, from 251 at the top to 227 at the bottom; any other brush, even another
            // white one, is used as given.
            if (parameters.BackgroundBrush == Brushes.White)
            {
                BackgroundBrush = new LinearGradientBrush(
                    DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            }
            else
            {
                BackgroundBrush = parameters.BackgroundBrush;
            }

            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush     = parameters.BorderBrush;

            IsFlagPresent = parameters.IsFlagPresent;

            LetterSize = parameters.LetterSize;
            Segments = parameters.Segments;

            // Segments must be set before these two calls, since both read it.
            this._charPositions = GetCharPositions();
            this.SamplePlate = GetSamplePlate();
            this.IsRegionLine = parameters.IsRegionLine;

        }
        /// <summary>
        /// Сверяет позицию с шаблоном позиции
        /// </summary>
        /// <param name="type">"9" - цифры; "X" - буквы; "#" - любое; "-" - тире.</param>
        /// <param name="plateSymbol"></param>
        private static Boolean MatchPosition(Char type, Char plateSymbol)
        {
            // A '#' in the plate matches any position type, and a '#' type accepts any character;
            // Char.IsNumber and Char.IsLetter also accept non-ASCII digits and letters. The sample
            // "X999XX" validates because 'X' is a letter and '9' a digit.
            if (plateSymbol == '#') return true;
            switch (type)
            {
                case '#':
                    return true;
                case '-':
                    return plateSymbol == '-';
                case '9':
                    return Char.IsNumber(plateSymbol);
                case 'X':
                    return Char.IsLetter(plateSymbol);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Проверяет, соответствует ли номер описанию в трафарете.
        /// </summary>
        public override Boolean Validate(String? plate)
        {
            // A null plate or null Segments gives false; an empty segment list accepts only the
            // empty string.
            if (Segments != null && plate != null)
            {
                var length = plate.Length;
                switch (length)
                {
                    // Any length but eight means the plate is given without dashes, so dash segments
                    // are skipped and only letters and digits are matched. For example, with segments
                    // 1 X, 3 9, 2 X, the plate "a000aa" passes.
                    default: // обычный
                        {
                            var symbol = 0;
                            foreach (var seg in Segments)
                            {
                                if (seg.Type != '-')
                                {
                                    for (var i = 0; i < seg.Length; i++)
                                    {
                                        if (symbol >= plate.Length) return false;
                                        if (!MatchPosition(seg.Type, plate[symbol])) return false;
                                        symbol++;
                                    }
                                }
                            }
                            if (symbol != plate.Length) return false;
                            break;
                        }
                    // Eight characters is taken as the plate with its dashes, so every segment,
                    // dash segments included, is matched in order. The registered 1 X, 3 9, 2 X
                    // segments total six positions, so any eight-character plate fails the final
                    // length check.
                    case 8: // длинный
                        {
                            var symbol = 0;
                            foreach (var seg in Segments)
                            {
                                for (var i = 0; i < seg.Length; i++)
                                {
                                    if (symbol >= plate.Length) return false;
                                    if (!MatchPosition(seg.Type, plate[symbol])) return false;
                                    symbol++;
                                }
                            }
                            if (symbol != plate.Length) return false;
                            break;
                        }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Получает образец совпадающего номера согласно трафарету.
        /// </summary>
        private String GetSamplePlate()
        {
            // Repeats each segment's type character Length times, so 1 X, 3 9, 2 X gives "X999XX";
            // null Segments gives an empty string.
            if (Segments != null)
            {
                var sb = new StringBuilder();
                foreach (var seg in Segments)
                    for (var i = 0; i < seg.Length; i++)
                        sb.Append(seg.Type);
                return sb.ToString();
            }
            return String.Empty;
        }

        /// <summary>
        /// Установить позиции символов.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                var i = 0;
                var list = new List<RectangleF>();
                var first = 0;
                var second = 0;
                // Positions exist only for this exact three-segment layout; for any other, first
                // stays 0, nothing is added and the array is empty, so the letter and digit branch
                // of RenderPlate draws nothing.
                if (Segments.Count == 3 && Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(3, '9') &&
                    Segments[2] == new PlateSegment(2, 'X'))
                {
                    first = 1;
                }

                // second is the segment index and i the running position index across all
                // segments, so each formula below already carries the offset of earlier segments;
                // the first letter, i = 0, lands at (9, 9).
                foreach (var seg in Segments)
                {
                    if (first == 1)
                    {
                        if (second == 0)
                        {
                            for (var j = 0; j < seg.Length; j++)
                            {
                                list.Add(new RectangleF(new PointF(10 * 1.9f + 16.0f * i - 10, 9), LetterSize));
                                i++;
                            }
                        }
                        else if (second == 1)
                        {
                            for (var j = 0; j < seg.Length; j++)
                            {
                                // Digits for i = 1 to 3 at x 28.5, 43.5 and 58.5, raised to y 5
                                // and sized by SymbolSize.
                                list.Add(new RectangleF(new PointF(15 * 1.9f + 15.0f * i - 15, 5), SymbolSize));
                                i++;
                            }
                        }
                        else if (second == 2)
                        {
                            for (var j = 0; j < seg.Length; j++)
                            {
                                // Letters for i = 4 and 5 at x 80 and 98, from 23 + 18 * i - 15.
                                list.Add(new RectangleF(new PointF(23.0f + 18.0f * i - 15, 9), LetterSize));
                                i++;
                            }
                        }
                    }
                    second++;
                }

                return list.ToArray();
            }
            return Preallocated<RectangleF>.EmptyArray;
        }

        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);

        }

        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            // The inner fill is inset by BorderSize so the border brush painted beneath shows as a
            // frame.
            FillRoundedRectangle(gx, b,
                new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
        }
        protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b)
        {
            // Like the main part but only 114 wide, leaving room on the right for the region fill
            // drawn next.
            FillRoundedRectangle(gx, b,
                new RectangleF(BorderSize, BorderSize, 114, MainPartHeight), InnerRoundingRadius);
        }

        protected static void RenderRegionBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b,
                new RectangleF(RegionLeftOffset, BorderSize, RegionWidth, MainPartHeight), InnerRoundingRadius);
        }

        protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush backgroundBrush)
        {
            RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);
        }

        /// <summary>
        /// The border fill goes first and the inner fills over it, so the border shows only in the
        /// gaps around them.
        /// </summary>
        protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush mainBackgroundBrush, Brush regionBackgroundBrush)
        {
            RenderBorderBackground(gx, borderBrush);
            RenderMainPartWithRegionBackground(gx, mainBackgroundBrush);
            RenderRegionBackground(gx, regionBackgroundBrush);
        }

        protected void RenderGlyph(Graphics g, Brush b, Char c, RectangleF pos)
        {
            var glyph = GlyphFont.GetGlyph(c);
            if (glyph != null)
            {
                SizeF size;
                // Size follows the character, not the position's type: dashes use DashSize shifted
                // 3 right, digits SymbolSize, anything else the instance LetterSize; when GetGlyph
                // returns null nothing is drawn.
                if (c == '-')
                {
                    size = DashSize;
                    pos.X += 3;
                }
                else
                {
                    size = Char.IsNumber(c) ? SymbolSize : LetterSize;
                }
                FillGlyph(g, b, glyph, size, pos);
            }
        }

        protected void RenderPlate(Graphics gx, String plate)
        {
            // Dashes, spaces and underscores are removed, so "A-123 BC" is drawn as A123BC; a dash
            // appears only where a dash segment is, and it uses no plate character.
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");
            var i = 0;

            var j = 0;
            foreach (var seg in Segments)
            {
                if (seg.Type == '-')
                {
                    for (var ii = 0; ii < seg.Length; ii++)
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[j++]);
                }
                else
                {
                    for (var ii = 0; ii < seg.Length; ii++)
                    {
                        // Plate characters beyond the positions are ignored and a short plate
                        // leaves the remaining positions empty; characters are not checked against
                        // the segment type here.
                        if ((i < plate.Length) && (_charPositions.Length >= (j + 1)))
                            RenderGlyph(gx, ForegroundBrush, plate[i++], _charPositions[j++]);
                    }
                }
            }
        }

        private void RenderBackground(Graphics gx)
        {
            // Without a border brush the whole rounded outline is filled with the background brush
            // and no flag is drawn.
            if (BorderBrush != null)
            {
                // Основная подложка.
                RenderBorderBackground(gx, BorderBrush);
                // With IsRegionLine the main area is split into a 114-wide part and a separate
                // region part; otherwise one inner fill covers the whole main area.
                if (IsRegionLine)
                {
                    RenderBorderWithRegionSeparator(gx, BorderBrush, BackgroundBrush);
                }
                else
                {
                    RenderMainPartBackground(gx, BackgroundBrush);
                }

                // Флаг ДНР.
                if (IsFlagPresent)
                {
                    var bmp = DnrStencilResources.SvgDnrFlag.Value;
                    // The caption path is filled with the foreground brush, then the flag image's
                    // top-left corner goes at (120.2, 6.8).
                    gx.FillPath(ForegroundBrush, FlagForegroundPath);
                    // DrawImage with only a position sizes the image from its resolution, so these
                    // values set the drawn size, with different horizontal and vertical scaling.
                    bmp.SetResolution(400f, 500f);
                    gx.DrawImage(bmp, 120.2f, 6.8f);
                }
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }
        }

        public override void Draw(Graphics gx, Rectangle targetRect, String plate)
        {
            // Base-class helpers adjust the target rectangle and build the transform that maps the
            // fixed drawing coordinates onto it; the caller's transform is put back in finally
            // even if rendering throws.
            FixPaintRect(ref targetRect);

            var oldTransform = gx.Transform;
            gx.Transform = SetScale(targetRect);
            try
            {
                RenderBackground(gx);

                // A null or empty plate draws the background only.
                if (!String.IsNullOrEmpty(plate) && _charPositions != null)
                {
                    RenderPlate(gx, plate);
                }
            }
            finally
            {
                gx.Transform = oldTransform;
            }
        }
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();
        static GraphicsPath GetFlagForeground()
        {
            // Подпись под флагом ДНР.
            var p = new GraphicsPath();
            // Each letter is an outer outline followed by a smaller inner one; because a
            // GraphicsPath fills in alternate mode by default, the inner figure stays unfilled and
            // the letter is hollow. The three pairs start at x 125, 130.7 and 136, all between y
            // 22 and 27.1.
            p.AddArc(125.0f, 22.0f, 3.6f, 5.1f, 90, -180);
            p.AddLines(new[] { new PointF(126.35f, 22), new PointF(125, 22), new PointF(125, 27.1f), new PointF(126.35f, 27.1f) });

            p.CloseFigure();
            p.AddArc(125.9f, 22.9f, 1.8f, 3.3f, 90, -180);
            p.AddLines(new[] { new PointF(125.45f, 22.9f), new PointF(125.9f, 22.9f), new PointF(125.9f, 26.2f), new PointF(125.45f, 26.2f) });
            p.CloseFigure();

            p.AddArc(131.3f, 22.0f, 3.0f, 3.0f, 90f, -180);
            p.AddLines(new[] { new PointF(130.7f, 22), new PointF(130.7f, 27.1f), new PointF(131.6f, 27.1f), new PointF(131.6f, 25) });

            p.CloseFigure();
            p.AddArc(132.2f, 22.9f, 1.2f, 1.2f, 90, -180);
            p.AddLines(new[] { new PointF(131.6f, 22.9f), new PointF(131.6f, 24.1f) });
            p.CloseFigure();


            p.AddArc(136.3f, 22.0f, 3.0f, 3.0f, 90f, -180);
            p.AddLines(new[] { new PointF(136f, 22), new PointF(136f, 27.1f), new PointF(136.9f, 27.1f), new PointF(136.9f, 25),
                new PointF(137.35f, 25), new PointF(138.4f, 27.1f), new PointF(139.3f, 27.1f), new PointF(138.25f, 25) });
            p.CloseFigure();
            p.AddArc(137.2f, 22.9f, 1.2f, 1.2f, 90, -180);
            p.AddLines(new[] { new PointF(136.9f, 22.9f), new PointF(136.9f, 24.1f) });
            p.CloseFigure();

            return p;
        }
    }
}
