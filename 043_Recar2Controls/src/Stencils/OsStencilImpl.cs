/*
 * Validates registration plate strings against a list of letter, digit and dash segments, and
 * draws the plate with Graphics under a scaling transform. The constructor copies brushes and
 * flags from OsStencilParameters, fixes a few segment patterns to one of six layouts and
 * precomputes one rectangle per character cell. It also builds the sample string, so Segments has
 * to be set before either runs. Draw saves the transform, scales to the target rectangle and
 * paints the border, panels and optional flag. It then places the cleaned plate characters into
 * the precomputed cells and finally restores the transform.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Трафарет ГОСТ Р 50577-93
    /// </summary>
    internal class OsStencilImpl : BaseOsStencil
    {
        /// <summary>
        /// One cell per character, in segment order, set once by GetCharPositions. It is empty for
        /// any segment pattern that matches none of the six known layouts, and RenderPlate then
        /// draws nothing.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        /// <summary>
        /// Brushes for the three flag stripes, used only by RenderFlag, RenderBigFlag and
        /// RenderRightBigFlag.
        /// </summary>
        protected Brush FlagOsWhiteBrush { get; set; }
        protected Brush FlagOsRedBrush { get; set; }
        protected Brush FlagOsYellowBrush { get; set; }

        /// <summary>
        /// Цвет фона
        /// </summary>
        public Brush BackgroundBrush { get; set; }

        /// <summary>
        /// Цвет букв и цифр номера
        /// </summary>
        public Brush ForegroundBrush { get; set; }

        /// <summary>
        /// Цвет рамки
        /// </summary>
        public Brush BorderBrush { get; set; }

        /// <summary>
        /// Цвет букв и цифр номера
        /// </summary>
        public Color ForegroundColor { get; set; }

        /// <summary>
        /// When BorderBrush is set, RenderBackground uses this to choose between two separate
        /// panels and one wide main panel.
        /// </summary>
        public bool IsRegionLine { get; set; }

        /// <summary>
        /// Chooses the right-hand separator geometry and the right-hand big flag. In the
        /// four-digit, two-letter black layout it also moves the first character from x = 46 to x =
        /// 8.
        /// </summary>
        public bool IsRightRegionLine { get; set; }

        /// <summary>
        /// Read only in GetCharPositions, where either value gives a starting indent of 46.
        /// </summary>
        public bool IsRegionLineWithSeparator { get; set; }

        /// <summary>
        /// Size for non-digit glyphs. Digits use SymbolSize instead, and RenderGlyph makes that
        /// choice.
        /// </summary>
        public SizeF LetterSize { get; set; }

        public bool IsTwoLinePlate { get; set; }

        /// <summary>
        /// Set once in the constructor by repeating each segment's type character. For example,
        /// segments (1,'X'), (3,'9'), (2,'X') give "X999XX".
        /// </summary>
        public override string SamplePlate { get; }

        /// <summary>
        /// Pattern of typed runs. MatchPosition treats type '9' as digit, 'X' as letter and '-' as
        /// dash, and RenderPlate draws '-' runs as dashes that are not taken from the plate text.
        /// </summary>
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        /// <summary>
        /// Together with IsRSOGlyphs, decides in RenderBackground whether a flag is drawn and
        /// whether it is the small flag plus glyph or a big flag.
        /// </summary>
        protected bool IsFlagPresent { get; }

        protected bool IsRSOGlyphs { get; }

        public OsStencilImpl(OsStencilParameters parameters)
        {
            Dalledor.Verify.Argument.IsNotNull(parameters, nameof(parameters));

            // This is a reference comparison, so only the shared Brushes.White object is replaced
            // by a vertical gradient from (251,251,251) to (227,227,227). A white brush created
            // elsewhere is kept as given. After the swap, the background can never equal the black
            // or blue brushes that GetCharPositions tests for.
            if (parameters.BackgroundBrush == Brushes.White)
            {
                BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251),
                    Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            }
            else
            {
                BackgroundBrush = parameters.BackgroundBrush;
            }

            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;
            IsFlagPresent = parameters.IsFlagPresent;

            LetterSize = parameters.LetterSize;
            Segments = parameters.Segments;

            // GetCharPositions reads Segments, BackgroundBrush and IsRightRegionLine, so all must be
            // assigned above this call. Properties assigned after it do not affect the layout.
            IsRightRegionLine = parameters.IsRightRegionLine;
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();

            // These assignments come after the layout and sample are computed, so they affect only
            // drawing.
            IsRegionLine = parameters.IsRegionLine;
            FlagOsRedBrush = parameters.FlagOsRedBrush;
            FlagOsWhiteBrush = parameters.FlagOsWhiteBrush;
            FlagOsYellowBrush = parameters.FlagOsYellowBrush;

            IsRSOGlyphs = parameters.IsRSOGlyphs;
        }

        /// <summary>
        /// A '#' in the plate matches every segment type. Otherwise a '9' run accepts char.IsNumber
        /// characters, an 'X' run accepts char.IsLetter characters (Cyrillic included), a '-' run
        /// accepts only '-', and any other type rejects. For example, ('9','7') gives true and
        /// ('X','7') gives false.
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
        /// A plate is valid only when Segments is set and no plate character is left over beyond
        /// the segments. A null plate or null Segments gives false.
        /// </summary>
        public override bool Validate(string plate)
        {
            if (Segments != null && plate != null)
            {
                // At any length but 8, separator segments are skipped, so the plate is matched as
                // letters and digits only.
                if (plate.Length != 8)
                {
                    // i is the next plate index, advanced once per matched character. With
                    // segments (4,'9'), (1,'-'), (3,'X'), the input "1234ABC" (length 7) skips the
                    // dash run and matches all seven characters.
                    int i = 0;
                    foreach (var segment in Segments)
                    {
                        if (segment.Type != '-')
                        {
                            for (int j = 0; j < segment.Length; j++)
                            {
                                // The pattern asks for more characters than the plate has, so a
                                // short plate fails here instead of reading past its end.
                                if (i >= plate.Length)
                                {
                                    return false;
                                }

                                if (!MatchPosition(segment.Type, plate[i]))
                                {
                                    return false;
                                }

                                i++;
                            }
                        }
                    }

                    // Characters left after the last segment mean the plate is longer than the
                    // pattern. For example, "A123BC7" against X,999,XX stops with i = 6 < 7.
                    if (i != plate.Length)
                    {
                        return false;
                    }
                }
                else
                {
                    // At length 8, dash runs are matched like any other run. With the same
                    // (4,'9'), (1,'-'), (3,'X') pattern, "1234-ABC" passes, while "1234ABCD" fails
                    // because 'A' is not '-'.
                    int i = 0;
                    foreach (var segment in Segments)
                    {
                        for (int j = 0; j < segment.Length; j++)
                        {
                            if (i >= plate.Length)
                            {
                                return false;
                            }

                            if (!MatchPosition(segment.Type, plate[i]))
                            {
                                return false;
                            }

                            i++;
                        }
                    }

                    if (i != plate.Length)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Produces the pattern text shown as a sample. It yields an empty string when Segments is
        /// null.
        /// </summary>
        private string GetSamplePlate()
        {
            if (Segments != null)
            {
                StringBuilder sb = new StringBuilder();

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

        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                int charPosition = 0;
                List<RectangleF> result = new List<RectangleF>();

                // Base left offset, in the stencil's unscaled units, of the first character cell.
                float indentReg = (IsRegionLineWithSeparator) ? 46 : 46;

                // Zero means the pattern matched none of the six known layouts. No case in the
                // loop below handles zero, so the result is an empty array.
                int plateType = 0;
                int segCounter = 0;
                // Only two- and three-segment patterns are recognised. Any dash segment makes the
                // pattern miss every comparison below.
                int segCount = Segments.Count;

                switch (segCount)
                {
                    case 2:
                        if (Segments[0] == new PlateSegment(3, '9') && Segments[1] == new PlateSegment(3, 'X'))
                        {
                            plateType = 3;
                        }
                        else if (Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(2, 'X') && this.BackgroundBrush == OsStencilParameters.BlackBorderBrush)
                        {
                            // For a right-hand region, the digits start near the left edge at x =
                            // 8 instead of 46.
                            indentReg = (IsRightRegionLine) ? 8 : 46;
                            plateType = 4;
                        }
                        else if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(4, '9'))
                        {
                            plateType = 5;
                        }
                        else if (Segments[0] == new PlateSegment(3, '9') && Segments[1] == new PlateSegment(2, 'X') && this.BackgroundBrush == OsStencilParameters.BlueBackgroundBrush)
                        {
                            plateType = 6;
                        }
                        break;

                    case 3:
                        if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(3, '9') && Segments[2] == new PlateSegment(1, 'X'))
                        {
                            plateType = 1;
                        }
                        else if (Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(3, '9') && Segments[2] == new PlateSegment(2, 'X'))
                        {
                            plateType = 2;
                        }
                        break;
                }

                // charPosition counts cells across all segments, so each segment's x continues
                // from the previous one. segCounter selects the per-segment step, either 15 or 16
                // units, and the indent factor. Every cell gets y = 5 and SymbolSize, whether it
                // holds a letter or a digit.
                foreach (var t in Segments)
                {
                    switch (plateType)
                    {
                        // For type 1 (2 letters, 3 digits, 1 letter) with indent 46, the cells sit
                        // at x = 46 and 62. The digits follow at 50.6 + 15*2 = 80.6, then 95.6 and
                        // 110.6. The last letter lands at 50.6 + 16*5 = 130.6.
                        case 1:
                        case 2:
                            switch (segCounter)
                            {
                                case 0:
                                    for (int i = 0; i < t.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(
                                            (indentReg * 1) + (16 * charPosition),
                                            5), SymbolSize));
                                        charPosition++;
                                    }
                                    break;

                                case 1:
                                    for (int i = 0; i < t.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(
                                            (indentReg * 1.1f) + (15 * charPosition),
                                            5), SymbolSize));
                                        charPosition++;
                                    }
                                    break;

                                case 2:
                                    for (int i = 0; i < t.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(
                                            (indentReg * 1.1f) + (16 * charPosition),
                                            5), SymbolSize));
                                        charPosition++;
                                    }
                                    break;
                            }
                            break;

                        case 3:
                            switch (segCounter)
                            {
                                case 0:
                                    for (int i = 0; i < t.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(
                                            (indentReg * 1f) + (16 * charPosition),
                                            5), SymbolSize));
                                        charPosition++;
                                    }
                                    break;

                                case 1:
                                    for (int i = 0; i < t.Length; i++)
                                    {
                                        // The second segment's start is scaled by the base class's
                                        // BorderSize, not by a literal factor.
                                        result.Add(new RectangleF(new PointF(
                                            (indentReg * BorderSize) + (15 * charPosition),
                                            5), SymbolSize));
                                        charPosition++;
                                    }
                                    break;
                            }
                            break;

                        // With IsRightRegionLine set, the indent is 8 and the digits sit at x = 8,
                        // 23, 38 and 53. The letters follow at 8.8 + 16*4 = 72.8 and 88.8.
                        case 4:
                            switch (segCounter)
                            {
                                case 0:
                                    for (int i = 0; i < t.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(
                                            (indentReg * 1f) + (15 * charPosition),
                                            5), SymbolSize));
                                        charPosition++;
                                    }
                                    break;

                                case 1:
                                    for (int i = 0; i < t.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(
                                            (indentReg * 1.1f) + (16 * charPosition),
                                            5), SymbolSize));
                                        charPosition++;
                                    }
                                    break;
                            }
                            break;

                        case 5:
                            switch (segCounter)
                            {
                                case 0:
                                    for (int i = 0; i < t.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(
                                            (indentReg * 1f) + (16 * charPosition),
                                            5), SymbolSize));
                                        charPosition++;
                                    }
                                    break;

                                case 1:
                                    for (int i = 0; i < t.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(
                                            (indentReg * BorderSize) + (15 * charPosition),
                                            5), SymbolSize));
                                        charPosition++;
                                    }
                                    break;
                            }

                            break;

                        case 6:
                            switch (segCounter)
                            {
                                case 0:
                                    for (int i = 0; i < t.Length; i++)
                                    {
                                        result.Add(new RectangleF(new PointF(
                                            (indentReg * 1f) + (15 * charPosition),
                                            5), SymbolSize));
                                        charPosition++;
                                    }
                                    break;

                                case 1:
                                    for (int i = 0; i < t.Length; i++)
                                    {
                                        // Here the step itself is also multiplied by 1.1. The
                                        // first letter (charPosition 3) lands at 50.6 + 17.6*3 =
                                        // 103.4, and the next at 121.
                                        result.Add(new RectangleF(new PointF(
                                            (indentReg * 1.1f) + (16 * charPosition * 1.1f),
                                            5), SymbolSize));
                                        charPosition++;
                                    }
                                    break;
                            }
                            break;
                    }
                    // Segments past the ones a layout handles still advance the counter but add no
                    // cells.
                    segCounter++;
                }

                return result.ToArray();
            }

            // A null Segments gives an empty array rather than null, so Draw's null check always
            // passes.
            return Preallocated<RectangleF>.EmptyArray;
        }

        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            // The single main panel is inset by BorderSize on the left and top and is 29.6 units
            // high. The outer fill around it shows as the border.
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, 29.6f), InnerRoundingRadius);
        }

        protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b)
        {
            // The main panel is narrowed to 38 units, which leaves room for the region panel at
            // RegionLeftOffset.
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, 38f, 29.6f), InnerRoundingRadius);
        }

        protected static void RenderRegionBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, new RectangleF(RegionLeftOffset, BorderSize, RegionWidth, 29.6f), InnerRoundingRadius);
        }

        /// <summary>
        /// Отобразить номер с разделителем
        /// </summary>
        protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush backgroundBrush)
        {
            // Both panels are painted with the same brush.
            RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);
        }

        /// <summary>
        /// Отобразить номер с разделителем
        /// </summary>
        protected static void RenderBorderWithRegionSeparator(
            Graphics gx,
            Brush borderBrush, Brush mainBackgroundBrush, Brush regionBackgroundBrush)
        {
            // The outer shape is painted first and both panels over it, so the border brush
            // remains only in the gaps. Reversing the order would hide the panels.
            RenderBorderBackground(gx, borderBrush);
            RenderMainPartWithRegionBackground(gx, mainBackgroundBrush);
            RenderRegionBackground(gx, regionBackgroundBrush);
        }

        /// <summary>
        /// The outer shape uses borderBrush; the main and region panels use their background brushes.
        /// </summary>
        protected static void RenderBorderWithRightRegionSeparator(
                Graphics gx,
                Brush borderBrush, Brush mainBackgroundBrush, Brush regionBackgroundBrush)
        {
            // Uses the same outer-then-panels order as the left variant, with the right-region
            // widths and offset from the base class.
            FillRoundedRectangle(gx, borderBrush, DefaultPaintRectF, OuterRoundingRadius);
            FillRoundedRectangle(gx, mainBackgroundBrush, new RectangleF(BorderSize, BorderSize, RegionRightMainPartWidth, 29.6f), InnerRoundingRadius);
            FillRoundedRectangle(gx, regionBackgroundBrush, new RectangleF(RegionRightRegionLeftOffset, BorderSize, RegionRightRegionWidth, 29.6f), InnerRoundingRadius);
        }

        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            // Characters for which GlyphFont returns no path are skipped silently and leave their
            // cell blank.
            GraphicsPath p = GlyphFont.GetGlyph(c);
            if (p != null)
            {
                SizeF s;

                // Dashes are drawn at DashSize and shifted 3 units right. pos is a RectangleF
                // value copy, so the stored cell in _charPositions is not changed.
                if (c == '-')
                {
                    s = DashSize;
                    pos.X += 3;
                }
                else
                {

                    // char.IsNumber selects SymbolSize. Letters and any other characters use
                    // LetterSize.
                    s = (char.IsNumber(c)) ? SymbolSize : LetterSize;
                }

                FillGlyph(g, b, p, s, pos);
            }
        }

        /// <summary>
        /// Отобразить номер
        /// </summary>
        protected void RenderPlate(Graphics gx, string plate)
        {
            // Spaces, dashes and underscores are removed, so plate characters map one by one onto
            // letter and digit cells. For example, "A 123-BC" becomes "A123BC". The dashes drawn
            // come from the segment pattern instead.
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");

            int plateChar = 0;
            int ch = 0;

            foreach (var segment in Segments)
            {
                if (segment.Type == '-')
                {
                    //Отображаем разделитель групп
                    for (int j = 0; j < segment.Length; j++)
                    {
                        // Dash runs draw dashes from the pattern, use up cells and leave the plate
                        // index unchanged.
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[ch++]);
                    }
                }
                else
                {
                    //Отображаем буквы и цифры
                    for (int j = 0; j < segment.Length; j++)
                    {
                        // Drawing stops silently when the plate runs out or no cell remains. A
                        // short plate leaves trailing cells blank, and extra characters are
                        // ignored.
                        if (plateChar < plate.Length && _charPositions.Length >= ch + 1)
                        {
                            RenderGlyph(gx, ForegroundBrush, plate[plateChar++], _charPositions[ch++]);
                        }
                    }
                }
            }
        }

        private void RenderBackground(Graphics gx)
        {
            // Without a border brush, the whole outer shape takes the background brush and no
            // panels are drawn.
            if (BorderBrush != null)
            {
                // The outer shape is filled here and then again inside both separator helpers
                // before their panels. That repetition has no visible effect because the panels
                // are painted last.
                RenderBorderBackground(gx, BorderBrush);

                if (IsRegionLine)
                {
                    if (!IsRightRegionLine)
                    {
                        RenderBorderWithRegionSeparator(gx, BorderBrush, BackgroundBrush);
                    }
                    else
                    {
                        RenderBorderWithRightRegionSeparator(gx, BorderBrush, BackgroundBrush, BackgroundBrush);
                    }
                }
                else
                {
                    RenderMainPartBackground(gx, BackgroundBrush);
                }
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }

            // A flag with glyphs draws the small flag plus the glyph below it. A flag without
            // glyphs draws one big flag on the left or on the right, following IsRightRegionLine.
            // With IsFlagPresent false, no flag is drawn.
            if (IsFlagPresent && IsRSOGlyphs)
            {
                RenderFlag(gx);
                RenderRsoGlyph(gx);
            }
            else if (IsFlagPresent && !IsRSOGlyphs)
            {
                if (IsRightRegionLine)
                {
                    RenderRightBigFlag(gx);
                }
                else
                {
                    RenderBigFlag(gx);
                }
            }
        }

        /// <summary>
        /// Fills the three stacked stripes in order white, red, yellow, each starting one unit
        /// above the bottom of the previous one. It then outlines the whole flag with 0.17-wide
        /// gray lines.
        /// </summary>
        protected void RenderFlag(Graphics g)
        {
            GraphicsPath pathWhite = GetRoundedRectangle(FlagWhiteRects, InnerRoundingRadius, false, false, false, false);
            GraphicsPath pathRed = GetRoundedRectangle(FlagRedRects, InnerRoundingRadius, false, false, false, false);
            GraphicsPath pathYellow = GetRoundedRectangle(FlagYellowRects, InnerRoundingRadius, false, false, false, false);

            g.FillPath(FlagOsWhiteBrush, pathWhite);
            g.FillPath(FlagOsRedBrush, pathRed);
            g.FillPath(FlagOsYellowBrush, pathYellow);

            Pen p = new Pen(Color.Gray, 0.17f);

            // These four lines are the outline's top, bottom, left and right edges. Bottom and
            // right sit one unit inside the stripe extents: y = 13.2 + 5 - 1 = 17.2 and x = 5.2 +
            // 30 - 1 = 34.2.
            g.DrawLine(p, new PointF(FlagWhitePosX, FlagWhitePosY), new PointF(FlagWhitePosX + FlagWhiteWidth - 1f, FlagWhitePosY));
            g.DrawLine(p, new PointF(FlagYellowPosX, FlagYellowPosY + FlagYellowHeight - 1f), new PointF(FlagYellowPosX + FlagYellowWidth - 1f, FlagYellowPosY + FlagYellowHeight - 1f));
            g.DrawLine(p, new PointF(FlagWhitePosX, FlagWhitePosY), new PointF(FlagWhitePosX, FlagYellowPosY + FlagYellowHeight - 1f));
            g.DrawLine(p, new PointF(FlagWhitePosX + FlagWhiteWidth - 1f, FlagWhitePosY), new PointF(FlagYellowPosX + FlagYellowWidth - 1f, FlagYellowPosY + FlagYellowHeight - 1f));


        }

        /// <summary>
        /// This is the small flag scaled by 1.13 across and 1.83 down and moved 2 units up and
        /// left. Stripes are 33.9 by 9.15 from (3.2, 3.2), red starts at 11.35 and yellow at 19.5.
        /// </summary>
        protected void RenderBigFlag(Graphics g)
        {
            GraphicsPath pathWhite = GetRoundedRectangle(BigFlagWhiteRects, InnerRoundingRadius, false, false, false, false);
            GraphicsPath pathRed = GetRoundedRectangle(BigFlagRedRects, InnerRoundingRadius, false, false, false, false);
            GraphicsPath pathYellow = GetRoundedRectangle(BigFlagYellowRects, InnerRoundingRadius, false, false, false, false);

            g.FillPath(FlagOsWhiteBrush, pathWhite);
            g.FillPath(FlagOsRedBrush, pathRed);
            g.FillPath(FlagOsYellowBrush, pathYellow);

            Pen p = new Pen(Color.Gray, 0.17f);

            g.DrawLine(p, new PointF(BigFlagWhitePosX, BigFlagWhitePosY), new PointF(BigFlagWhitePosX + BigFlagWhiteWidth - 1f, BigFlagWhitePosY));
            g.DrawLine(p, new PointF(BigFlagYellowPosX, BigFlagYellowPosY + BigFlagYellowHeight - 1f), new PointF(BigFlagYellowPosX + BigFlagYellowWidth - 1f, BigFlagYellowPosY + BigFlagYellowHeight - 1f));
            g.DrawLine(p, new PointF(BigFlagWhitePosX, BigFlagWhitePosY), new PointF(BigFlagWhitePosX, BigFlagYellowPosY + BigFlagYellowHeight - 1f));
            g.DrawLine(p, new PointF(BigFlagWhitePosX + BigFlagWhiteWidth - 1f, BigFlagWhitePosY), new PointF(BigFlagYellowPosX + BigFlagYellowWidth - 1f, BigFlagYellowPosY + BigFlagYellowHeight - 1f));
        }

        /// <summary>
        /// Same geometry as the big flag, but anchored so its right edge sits at 150.8 - 2 = 148.8.
        /// Its left edge is at 114.9.
        /// </summary>
        protected void RenderRightBigFlag(Graphics g)
        {
            GraphicsPath pathWhite = GetRoundedRectangle(BigRightFlagWhiteRects, InnerRoundingRadius, false, false, false, false);
            GraphicsPath pathRed = GetRoundedRectangle(BigRightFlagRedRects, InnerRoundingRadius, false, false, false, false);
            GraphicsPath pathYellow = GetRoundedRectangle(BigRightFlagYellowRects, InnerRoundingRadius, false, false, false, false);

            g.FillPath(FlagOsWhiteBrush, pathWhite);
            g.FillPath(FlagOsRedBrush, pathRed);
            g.FillPath(FlagOsYellowBrush, pathYellow);

            Pen p = new Pen(Color.Gray, 0.17f);

            g.DrawLine(p, new PointF(BigRightFlagWhitePosX, BigRightFlagWhitePosY), new PointF(BigRightFlagWhitePosX + BigRightFlagWhiteWidth - 1f, BigRightFlagWhitePosY));
            g.DrawLine(p, new PointF(BigRightFlagYellowPosX, BigRightFlagYellowPosY + BigRightFlagYellowHeight - 1f), new PointF(BigRightFlagYellowPosX + BigRightFlagYellowWidth - 1f, BigRightFlagYellowPosY + BigRightFlagYellowHeight - 1f));
            g.DrawLine(p, new PointF(BigRightFlagWhitePosX, BigRightFlagWhitePosY), new PointF(BigRightFlagWhitePosX, BigRightFlagYellowPosY + BigRightFlagYellowHeight - 1f));
            g.DrawLine(p, new PointF(BigRightFlagWhitePosX + BigRightFlagWhiteWidth - 1f, BigRightFlagWhitePosY), new PointF(BigRightFlagYellowPosX + BigRightFlagYellowWidth - 1f, BigRightFlagYellowPosY + BigRightFlagYellowHeight - 1f));
        }

        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // targetRect may be adjusted in place before the scale is derived from it.
            FixPaintRect(ref targetRect);
            // The caller's transform is saved, and the finally block puts it back even if drawing
            // throws. Without that, later drawing on the same Graphics would stay scaled.
            Matrix m = gx.Transform;
            gx.Transform = SetScale(targetRect);

            try
            {
                RenderBackground(gx);

                // A null or empty plate draws only the background and flag.
                if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                {
                    RenderPlate(gx, plate);
                }
            }
            finally
            {
                gx.Transform = m;
            }
        }
        /// <summary>
        /// Static readonly fields are initialised in text order. Each derived value below depends
        /// on fields declared above it, and moving one earlier would make it read 0.
        /// </summary>
        private static readonly float indent = 0;
        /// <summary>
        /// With indent 0 this is 32 - 2.4 = 29.6, the same height as the inner panels.
        /// </summary>
        private static readonly float HeightBackground = (32) - indent * 2f - 2.4f;
        private static readonly float WeightBackground = 14f;

        /// <summary>
        /// The small flag starts at (5.2, 5.2). The stripes follow at y = 5.2, 9.2 and 13.2, each
        /// 30 by 5 and overlapping by one unit, so the flag ends at 18.2.
        /// </summary>
        private static readonly float FlagWhitePosX = 1.2f + indent + 4;
        private static readonly float FlagWhitePosY = 1.2f + indent + 4;
        private static readonly float FlagWhiteWidth = 30f;
        private static readonly float FlagWhiteHeight = 5f;

        private static readonly float FlagRedPosX = FlagWhitePosX;
        private static readonly float FlagRedPosY = FlagWhitePosY + FlagWhiteHeight - 1f;
        private static readonly float FlagRedWidth = FlagWhiteWidth;
        private static readonly float FlagRedHeight = FlagWhiteHeight;

        private static readonly float FlagYellowPosX = FlagWhitePosX;
        private static readonly float FlagYellowPosY = FlagRedPosY + FlagRedHeight - 1f;
        private static readonly float FlagYellowWidth = FlagRedWidth;
        private static readonly float FlagYellowHeight = FlagRedHeight;

        private static readonly float FlagZoomX = 1.13f;
        private static readonly float FlagZoomY = 1.83f;

        /// <summary>
        /// The big flag reuses the small stripe sizes multiplied by FlagZoomX and FlagZoomY, and
        /// its stripes overlap by one unit in the same way.
        /// </summary>
        private static readonly float BigFlagWhitePosY = FlagWhitePosY - 2;
        private static readonly float BigFlagWhitePosX = FlagWhitePosX - 2;
        private static readonly float BigFlagWhiteHeight = FlagWhiteHeight * FlagZoomY;
        private static readonly float BigFlagWhiteWidth = FlagWhiteWidth * FlagZoomX;

        private static readonly float BigFlagRedHeight = FlagRedHeight * FlagZoomY;
        private static readonly float BigFlagRedWidth = FlagRedWidth * FlagZoomX;
        private static readonly float BigFlagRedPosX = BigFlagWhitePosX;
        private static readonly float BigFlagRedPosY = BigFlagWhitePosY + BigFlagWhiteHeight - 1f;

        private static readonly float BigFlagYellowPosX = BigFlagRedPosX;
        private static readonly float BigFlagYellowHeight = FlagYellowHeight * FlagZoomY;
        private static readonly float BigFlagYellowWidth = FlagYellowWidth * FlagZoomX;
        private static readonly float BigFlagYellowPosY = BigFlagRedPosY + BigFlagRedHeight - 1f;

        private static readonly float BigRightFlagWhitePosY = FlagWhitePosY - 2;
        /// <summary>
        /// 150.8 acts as the right-hand reference edge. Subtracting the scaled width (33.9) and a
        /// 2-unit margin gives x = 114.9.
        /// </summary>
        private static readonly float BigRightFlagWhitePosX = 150.8f - BigFlagRedWidth - 2;
        private static readonly float BigRightFlagWhiteHeight = FlagWhiteHeight * FlagZoomY;
        private static readonly float BigRightFlagWhiteWidth = FlagWhiteWidth * FlagZoomX;

        private static readonly float BigRightFlagRedHeight = FlagRedHeight * FlagZoomY;
        private static readonly float BigRightFlagRedWidth = FlagRedWidth * FlagZoomX;
        private static readonly float BigRightFlagRedPosX = BigRightFlagWhitePosX;
        private static readonly float BigRightFlagRedPosY = BigRightFlagWhitePosY + BigRightFlagWhiteHeight - 1f;

        private static readonly float BigRightFlagYellowPosX = BigRightFlagRedPosX;
        private static readonly float BigRightFlagYellowHeight = FlagYellowHeight * FlagZoomY;
        private static readonly float BigRightFlagYellowWidth = FlagYellowWidth * FlagZoomX;
        private static readonly float BigRightFlagYellowPosY = BigRightFlagRedPosY + BigRightFlagRedHeight - 1f;

        private static readonly RectangleF FlagWhiteRects = new RectangleF(
         FlagWhitePosX, FlagWhitePosY, FlagWhiteWidth, FlagWhiteHeight);
        private static readonly RectangleF FlagRedRects = new RectangleF(
            FlagRedPosX, FlagRedPosY, FlagRedWidth, FlagRedHeight);
        private static readonly RectangleF FlagYellowRects = new RectangleF(
              FlagYellowPosX, FlagYellowPosY, FlagYellowWidth, FlagYellowHeight);

        private static readonly RectangleF BigFlagWhiteRects = new RectangleF(
              BigFlagWhitePosX, BigFlagWhitePosY, BigFlagWhiteWidth, BigFlagWhiteHeight);
        private static readonly RectangleF BigFlagRedRects = new RectangleF(
              BigFlagRedPosX, BigFlagRedPosY, BigFlagRedWidth, BigFlagRedHeight);
        private static readonly RectangleF BigFlagYellowRects = new RectangleF(
              BigFlagYellowPosX, BigFlagYellowPosY, BigFlagYellowWidth, BigFlagYellowHeight);

        private static readonly RectangleF BigRightFlagWhiteRects = new RectangleF(
      BigRightFlagWhitePosX, BigRightFlagWhitePosY, BigRightFlagWhiteWidth, BigRightFlagWhiteHeight);
        private static readonly RectangleF BigRightFlagRedRects = new RectangleF(
              BigRightFlagRedPosX, BigRightFlagRedPosY, BigRightFlagRedWidth, BigRightFlagRedHeight);
        private static readonly RectangleF BigRightFlagYellowRects = new RectangleF(
              BigRightFlagYellowPosX, BigRightFlagYellowPosY, BigRightFlagYellowWidth, BigRightFlagYellowHeight);
        /// <summary>
        /// The glyph box starts at y = 20, just below the bottom of the small flag at 18.2, which
        /// it is drawn together with.
        /// </summary>
        private static readonly SizeF RsoGlyphSize = new SizeF(32f, 18);
        private static readonly RectangleF RsoGlyphPos = new RectangleF(new PointF(8.5f, 20), RsoGlyphSize);

        /// <summary>
        /// Builds three separate figures, with StartFigure between them so no connecting line joins
        /// them. The path spans about x 0 to 22 and y 0 to 7.2, and DrawGlyph later places it with
        /// RsoGlyphSize and RsoGlyphPos.
        /// </summary>
        private static GraphicsPath CreateRsoGlyph()
        {
            GraphicsPath pat = new GraphicsPath();

            pat.AddLines(new[]
                {
                    new PointF(0, 7.2f),
                    new PointF(0, 0),
                     new PointF(2, 0)
                 });
            // A half-ellipse in the box (1, 0, 3, 4), starting at the top (-90 degrees) and
            // sweeping 180 degrees clockwise. It bulges to the right and ends at its bottom.
            pat.AddArc(1, 0, 3, 4, -90, 180);
            pat.AddLines(new[]
                {
                     new PointF(0f, 4),
                     new PointF(2, 4),
                     new PointF(4.5f, 6),
                     new PointF(4.5f, 7.2f)
                });
            pat.StartFigure();

            pat.AddLine(13, 0, 10, 0);
            // Two stacked half-ellipses with opposite sweep directions. They make a reversing
            // curve between the top stroke at y = 0 and the bottom stroke at y = 7.
            pat.AddArc(8, 0, 3, 3.5f, -90, -180);
            pat.AddArc(10, 3.5f, 3, 3.5f, -90, 180);
            pat.AddLine(10, 7, 8, 7);
            pat.StartFigure();

            // A full ellipse 6 wide and 7.2 high, starting just above the top line.
            pat.AddArc(16, -0.2f, 6, 7.2f, 0, 360);
            return pat;
        }

        protected void RenderRsoGlyph(Graphics g)
        {
            // ForegroundBrush must be a SolidBrush here, or the cast throws. The outline is
            // stroked in its colour at a width equal to InnerRoundingRadius.
            Pen p = new Pen(((SolidBrush)this.ForegroundBrush).Color, InnerRoundingRadius);
            DrawGlyph(g, p, _rsoGyph, RsoGlyphSize, RsoGlyphPos);
        }

        /// <summary>
        /// Built once and shared by every instance. Each call to RenderRsoGlyph reuses this path.
        /// </summary>
        private static readonly GraphicsPath _rsoGyph = CreateRsoGlyph();


    }
}
