/*
 * Draws and validates a two-line plate on an 80×55 design grid, and declares the geometry for a
 * 152×32 single-line layout. TwoLinesItStencil holds the grid constants and turns a target
 * rectangle into a translate-and-scale matrix. TwoLinesItStencilImpl copies brushes and segments
 * from ItStencilParameters and precomputes glyph rectangles and a sample string once in its
 * constructor. On each Draw it fills the background layers and places glyphs of the stripped plate
 * text into those rectangles. Validate works apart from drawing, checking a string slot by slot
 * against the same segment list, and BaseKgStencil repeats the scaling helpers for the wider grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils
{
    // ReSharper disable InconsistentNaming
    internal abstract class TwoLinesItStencil : BasePlateControlStencil
    {
        /// <summary>
        /// Design-unit size of the plate; every path and glyph position below is in these units,
        /// and SetScale maps them to pixels.
        /// </summary>
        protected const float DrawRegionWidth = 80;
        protected const float DrawRegionHeight = 55;
        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;
        protected const float BorderSize = 1.2f;
        /// <summary>
        /// The main part is the region minus a 1.2 border on each side: 80 − 2×1.2 = 77.6 and 55 −
        /// 2×1.2 = 52.6.
        /// </summary>
        protected const float MainPartWidth = 77.6f;
        protected const float MainPartHeight = 52.6f;
        protected const float MainTextTopAlign = 2f;
        protected const float MainTextNumberSpacing = 15f;
        protected const float MainTextSymbolSpacing = 16f;
        /// <summary>
        /// Top of the second text row, just below the separator band that spans y 25 to 27.
        /// </summary>
        protected const float SecondLineTopAlign = 28;

        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);
        /// <summary>
        /// Glyph boxes are chosen per character in RenderGlyph: letters use 14×17, digits 13×21 and
        /// dashes 21×17.
        /// </summary>
        protected static readonly SizeF LetterSize = new SizeF(14, 17);
        protected static readonly SizeF SymbolSize = new SizeF(13, 21);
        protected static readonly SizeF DashSize = new SizeF(21, 17);

        protected TwoLinesItStencil()
        {
        }

        /// <summary>
        /// The scale comes from the width alone, so the height follows the same factor. GDI+
        /// prepends each operation, so points are scaled first and then translated. With rect (10,
        /// 20, 160, 110) the factor is 2, and design point (80, 55) lands at (170, 130).
        /// </summary>
        protected static Matrix SetScale(Rectangle rect)
        {
            var scale = rect.Width / DrawRegionWidth;

            var matrix = new Matrix();

            if (rect.X != 0 || rect.Y != 0)
                matrix.Translate(rect.X, rect.Y);

            if (scale != 1)
                matrix.Scale(scale, scale);

            return matrix;
        }

        /// <summary>
        /// Passes the design aspect ratio 80/55 ≈ 1.45 to the base overload before any scaling is
        /// derived.
        /// </summary>
        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
        }
    }

    internal class TwoLinesItStencilImpl : TwoLinesItStencil
    {
        /// <summary>
        /// Shared by all instances and used for both side panels.
        /// </summary>
        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
        private readonly RectangleF[] _charPositions;

        /// <summary>
        /// These paths are static, so they are built once and shared. The left panel spans x
        /// 1.2–15.2 and the right one x 65–79, both from y 1.2 to 26.2. The separator band runs
        /// from y 25 to 27 and covers the panels' lower edge, because it is filled after them.
        /// </summary>
        private static readonly GraphicsPath[] AbbreviationRects =
            {
                GetRoundedRectangle(new RectangleF(65, 1.2f, 14, 25), InnerRoundingRadius, false, true, false, false),
            };

        private static readonly GraphicsPath[] FlagRects =
            {
                GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14, 25), InnerRoundingRadius, true, false, false, false),
            };

        private static readonly GraphicsPath[] Separator =
            {
                GetRoundedRectangle(new RectangleF(1.2f, 25, 78, 2), InnerRoundingRadius, false, false, false, false),
            };

        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

        /// <summary>
        /// Builds twelve dots of diameter 1 on a radius-4 circle centred at (71.7, 10), inside the
        /// right panel; i = 0 gives (75.7, 10) and i = 3 gives (71.7, 14). The closed four-point
        /// figure adds a 0.9×5.1 bar at x 7 inside the left panel.
        /// </summary>
        private static GraphicsPath GetFlagForeground()
        {
            var result = new GraphicsPath();

            const int stars = 12;

            for (int i = 0; i < stars; i++)
            {
                var x = (float)(71.7f + Math.Cos(2 * Math.PI * i / stars) * 4);
                var y = (float)(10 + Math.Sin(2 * Math.PI * i / stars) * 4);

                result.AddEllipse(x - 0.5f, y - 0.5f, 1f, 1f);
            }

            result.AddLines(new[] { new PointF(7, 17.5f), new PointF(7.9f, 17.5f), new PointF(7.9f, 22.6f), new PointF(7, 22.6f) });
            result.CloseFigure();

            return result;
        }

        /// <summary>
        /// Copied from the parameters at construction; a null BorderBrush switches RenderBackground
        /// to its plain mode.
        /// </summary>
        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush { get; set; }
        public Color ForegroundColor { get; set; }
        public bool IsEuFlagPresent { get; set; }
        /// <summary>
        /// Stays 0 unless GetCharPositions recognises the 2-letter/5-digit layout and sets it to 2.
        /// </summary>
        public int PlateType { get; set; }
        protected IReadOnlyList<PlateSegment> Segments { get; }
        public override string SamplePlate { get; }

        /// <summary>
        /// Brush references are copied here, so later reassignments on the parameters object do not
        /// reach this stencil, while the same Segments list instance is kept. Positions, PlateType
        /// and the sample string are all fixed here, once.
        /// </summary>
        public TwoLinesItStencilImpl(ItStencilParameters parameters)
        {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));

            BackgroundBrush = parameters.BackgroundBrush;
            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;
            IsEuFlagPresent = parameters.IsEuFlagPresent;
            Segments = parameters.Segments;
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }

        /// <summary>
        /// A '#' in the plate is a wildcard for any slot. Otherwise '-' slots need a literal dash,
        /// '9' slots take anything char.IsNumber accepts (including non-ASCII numerics), 'X' slots
        /// take any Unicode letter, and any other slot type matches nothing.
        /// </summary>
        private static bool MatchPosition(char type, char plateSymbol)
        {
            if (plateSymbol == '#')
                return true;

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
        /// Only 6-, 7- or 8-character input can pass; every other length returns false.
        /// </summary>
        public override bool Validate(string plate)
        {
            // Null input or a missing layout fails at once.
            if (Segments == null || plate == null)
                return false;

            switch (plate.Length)
            {
                case 6:
                    {
                        // For six-character input, dash segments are skipped, so their slots
                        // consume no input, and leftover characters are not checked. With the
                        // registered 2+5 layout there are seven non-dash slots, so a six-character
                        // string runs out at the seventh and returns false.
                        var plateIndex = 0;

                        foreach (var item in Segments)
                        {
                            if (item.Type == '-')
                                continue;

                            for (var j = 0; j < item.Length; j++)
                            {
                                if (plateIndex >= plate.Length)
                                    return false;

                                if (!MatchPosition(item.Type, plate[plateIndex]))
                                    return false;

                                plateIndex++;
                            }
                        }

                        return true;
                    }

                // With 7 or 8 characters every segment is checked, '-' slots included, and no
                // characters may be left over.
                case 7:
                case 8:
                    {
                        var plateIndex = 0;

                        foreach (var item in Segments)
                        {
                            for (var j = 0; j < item.Length; j++)
                            {
                                if (plateIndex >= plate.Length)
                                    return false;

                                if (!MatchPosition(item.Type, plate[plateIndex]))
                                    return false;

                                plateIndex++;
                            }
                        }

                        // With two 'X' and five '9' slots, "AB12345" fills all seven and ends at
                        // index 7, giving true. "AB123456" leaves one character over, giving
                        // false, and "AB1234X" fails at the last digit slot.
                        return plateIndex == plate.Length;
                    }
            }

            return false;
        }

        /// <summary>
        /// Repeats each segment's type character by its length, so (2,'X'),(5,'9') gives "XX99999";
        /// a null list gives an empty string.
        /// </summary>
        private string GetSamplePlate()
        {
            if (Segments != null)
            {
                var strBuilder = new StringBuilder();

                foreach (var item in Segments)
                    for (var j = 0; j < item.Length; j++)
                        strBuilder.Append(item.Type);

                return strBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Positions are produced only for exactly the two segments (2,'X') and (5,'9'). Any other
        /// list leaves PlateType at 0 and returns an empty array, so RenderPlate finds no position
        /// for any non-dash character.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                int lines = 0;

                var list = new List<RectangleF>();

                var xAlign = 17f;

                var counter = 0;

                if (Segments.Count == 2 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(5, '9'))
                {
                    PlateType = 2;
                }

                foreach (var item in Segments)
                {
                    if (PlateType == 2)
                    {
                        if (counter == 0)
                        {
                            for (var i = 0; i < item.Length; i++)
                            {
                                // Top row: x = 17 + 15·i at y 2, giving 17 and 32 for the two
                                // letters.
                                list.Add(new RectangleF(new PointF(xAlign + MainTextNumberSpacing * lines, MainTextTopAlign), SymbolSize));
                                lines++;
                            }
                        }
                        else if (counter == 1)
                        {
                            // The second row restarts the column count and shifts left by 14: x =
                            // 3 + 15·i at y 28, giving 3, 18, 33, 48 and 63. The last box ends at
                            // 76, inside the 78.8 main-part edge.
                            lines = 0;

                            for (var i = 0; i < item.Length; i++)
                            {
                                list.Add(new RectangleF(new PointF(xAlign - 14 + MainTextNumberSpacing * lines, SecondLineTopAlign), SymbolSize));
                                lines++;
                            }
                        }
                    }

                    counter++;
                }

                return list.ToArray();
            }
            else
            {
                return Preallocated<RectangleF>.EmptyArray;
            }
        }

        /// <summary>
        /// Fills the whole design region; the main part drawn afterwards leaves a 1.2-wide rim of
        /// this brush.
        /// </summary>
        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
        }

        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            // A character with no glyph is skipped silently.
            var path = GlyphFont.GetGlyph(c);

            if (path == null)
                return;

            SizeF symbolSize;

            if (c == '-')
            {
                symbolSize = DashSize;
                // pos is a copy, so the 3-unit shift affects only this dash.
                pos.X += 3;
            }
            else
            {
                // Digits use the taller 13×21 box, and every other character uses the 14×17 letter
                // box.
                symbolSize = char.IsNumber(c) ? SymbolSize : LetterSize;
            }

            FillGlyph(g, b, path, symbolSize, pos);
        }

        protected void RenderPlate(Graphics gx, string plate)
        {
            // Separators the user may type are removed, so "AB 123-45" becomes "AB12345". The
            // input index and the position index then advance separately.
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");

            var plateIndex = 0;

            var currentChar = 0;

            foreach (var item in Segments)
            {
                // Dash segments draw a dash at the next position without consuming input.
                if (item.Type == '-')
                {
                    for (var j = 0; j < item.Length; j++)
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[currentChar++]);
                }
                else
                {
                    for (var j = 0; j < item.Length; j++)
                    {
                        // Short input or too few positions skips the slot without advancing either
                        // index, so trailing slots stay blank; extra input is ignored.
                        if (plateIndex >= plate.Length || _charPositions.Length < currentChar + 1)
                            continue;

                        RenderGlyph(gx, ForegroundBrush, plate[plateIndex++], _charPositions[currentChar++]);
                    }
                }
            }
        }

        /// <summary>
        /// Each fill paints over the previous one, so the border, inner background, side panels,
        /// separator and finally the white dots and bar stack up in that order. Without a border
        /// brush only the background brush is used and no panels are drawn.
        /// </summary>
        private void RenderBackground(Graphics gx)
        {
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);

                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                gx.FillPath(FlagBackgroundBrush, AbbreviationRects[0]);

                gx.FillPath(Brushes.Black, Separator[0]);

                gx.FillPath(Brushes.White, FlagForegroundPath);
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }
        }

        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // targetRect is adjusted in place before the matrix is derived from it.
            FixPaintRect(ref targetRect);

            // The new matrix replaces the caller's transform rather than combining with it, so
            // targetRect is in the graphics' untransformed coordinates. The saved transform is
            // restored in finally even if rendering throws.
            var transform = gx.Transform;
            gx.Transform = SetScale(targetRect);

            try
            {
                RenderBackground(gx);

                // A null or empty plate draws only the background.
                if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                    RenderPlate(gx, plate);
            }
            finally
            {
                gx.Transform = transform;
            }
        }
    }

    // Общие функции отрисовки на базе KG-трафарета
    internal abstract class BaseKgStencil : BasePlateControlStencil
    {
        /// <summary>
        /// Wider single-line grid of 152×32, so a 304-pixel-wide target scales by 2.
        /// </summary>
        protected const float DrawRegionWidth = 152;
        protected const float DrawRegionHeight = 32;
        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;
        protected const float BorderSize = 1.2f;
        /// <summary>
        /// The full main part is 152 − 2×1.2 = 149.6 by 32 − 2×1.2 = 29.6. A layout with a region
        /// uses a 38-wide main part and a region part from x 39.4 spanning 111.4 units, ending at
        /// 150.8 = 152 − 1.2.
        /// </summary>
        protected const float MainPartWidth = 149.6f;
        protected const float MainPartWidthWithRegion = 38;
        protected const float MainPartHeight = 29.6f;
        protected const float MainTextTopAlign = 5f;
        protected const float SmallTextTopAlign = 9f;
        protected const float MainTextNumberSpacing = 15f;
        protected const float MainTextSmallNumberSpacing = 11;
        protected const float MainTextSymbolSpacing = 16;
        protected const float RegionLeftOffset = 39.4f;
        protected const float RegionWidth = 111.4f;

        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);
        protected static readonly SizeF SymbolSize = new SizeF(13, 21);
        protected static readonly SizeF SymbolSmallSize = new SizeF(10, 14);
        protected static readonly SizeF DashSize = new SizeF(21, 17);

        protected BaseKgStencil()
        {
        }

        /// <summary>
        /// Same translate-then-scale construction as the two-line version, but the factor is
        /// width/152.
        /// </summary>
        protected static Matrix SetScale(Rectangle rect)
        {
            var scale = rect.Width / DrawRegionWidth;

            var matrix = new Matrix();

            if (rect.X != 0 || rect.Y != 0)
                matrix.Translate(rect.X, rect.Y);

            if (scale != 1)
                matrix.Scale(scale, scale);

            return matrix;
        }

        /// <summary>
        /// Passes the 152/32 = 4.75 aspect ratio to the base overload.
        /// </summary>
        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
        }
    }
}
