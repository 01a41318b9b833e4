/*
 * Describes one plate layout as an ordered list of PlateSegment entries and uses it to check plate
 * text, build a sample string and draw the plate. The constructor copies brushes and the flag
 * setting from EsStencilParameters. It then computes, once, one rectangle per character slot, and
 * Draw reads those rectangles later through RenderPlate. Drawing happens in a fixed unscaled
 * coordinate space that SetScale maps onto the caller's rectangle. Draw paints the background
 * first, then an optional flag panel built from static shared paths and a brush, and then the
 * glyphs.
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
    /// The layout used for character placement is chosen once in the constructor from
    /// IsEuFlagPresent and the BackgroundBrush reference. Setting those properties later changes
    /// what Draw paints but not where the characters go.
    /// </summary>
    internal class BaseEsStencilImpl : BaseEsStencil
    {
        #region Fields

        /// <summary>
        /// Holds one rectangle per character slot, in the order the segments are listed.
        /// RenderPlate consumes them with a running index, so its walk must follow the same segment
        /// order. The array is empty when Segments is null or the pattern matches no known layout.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        #endregion

        #region Lifecycle

        /// <summary>
        /// Builds the white flag artwork once for FlagForegroundPath. It adds twelve 1×1 dots
        /// spaced 30 degrees apart on a circle of radius 4 around (7.7, 10), then one closed
        /// outline. For n = 0 the dot centre is (11.7, 10); for n = 3 it is (7.7, 14).
        /// </summary>
        private static GraphicsPath GetFlagForeground() {
            GraphicsPath flag = new();
            const int dotCount = 12;
            const float dotCenterX = 7.7f;
            const float dotCenterY = 10;
            const float dotRadius = 4;
            const float dotSize = 1;

            //The circle of star dots
            for (int n = 0; n < dotCount; n++) {
                PointF center = new(
                    (float)(dotCenterX + Math.Cos(2.0 * Math.PI * n / dotCount) * dotRadius),
                    (float)(dotCenterY + Math.Sin(2.0 * Math.PI * n / dotCount) * dotRadius));
                // AddEllipse takes the top-left corner of the bounding box, so half the dot size
                // is subtracted to centre each dot on its computed point; each dot becomes its own
                // figure in the path.
                flag.AddEllipse(center.X - dotSize / 2, center.Y - dotSize / 2, dotSize, dotSize);
            }

            //The bar
            flag.AddLines(
                new PointF[]
                {
                    new PointF(9.9f, 19),
                    new PointF(MainTextTopAlign, 19),
                    new PointF(MainTextTopAlign, 25.8f),
                    new PointF(9.9f, 25.8f), //The right side

                    new PointF(9.9f, 24.6f),
                    new PointF(6.7f, 24.6f),
                    new PointF(6.7f, 23),
                    new PointF(9.9f, 23),

                    new PointF(9.9f, 21.8f),
                    new PointF(6.7f, 21.8f),
                    new PointF(6.7f, 20.2f),
                    new PointF(9.9f, 20.2f),

                    new PointF(9.9f, 19) //The left side
                });
            // The outline runs from y 19 to 25.8 between x = MainTextTopAlign and x = 9.9,
            // stepping in to x = 6.7 twice, over y 20.2–21.8 and 23–24.6. CloseFigure joins the
            // last point back to the first before the path is returned.
            flag.CloseFigure();

            return flag;
        }

        #endregion

        #region Properties

        /// <summary>
        /// These setters are public, and Draw reads the brushes and flag on every call, so changes
        /// after construction show up on the next draw.
        /// </summary>
        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush { get; set; }
        public Color ForegroundColor { get; set; }
        public bool IsEuFlagPresent { get; set; }

        /// <summary>
        /// The pattern this stencil was built from. Validate, GetSamplePlate, GetCharPositions and
        /// RenderPlate all walk it in list order.
        /// </summary>
        protected IReadOnlyList<PlateSegment> Segments { get; }
        /// <summary>
        /// Fixed at construction by repeating each segment's type character. For example,
        /// (1,'X'),(4,'9'),(2,'X') gives "X9999XX".
        /// </summary>
        public override string SamplePlate { get; }

        #endregion

        #region Public members

        /// <summary>
        /// Order matters here. The brushes and IsEuFlagPresent must be assigned before
        /// GetCharPositions runs, because it picks the layout from them. Segments must be set
        /// before both derived values are computed.
        /// </summary>
        public BaseEsStencilImpl(EsStencilParameters parameters) {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));
            // == on Brush compares references. Only the Brushes.White instance itself, which is
            // also the EsStencilParameters default, is replaced by a vertical near-white to
            // light-grey gradient over DefaultPaintRect. Any other white brush is used as given.
            if (parameters.BackgroundBrush == Brushes.White) {
                BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251),
                    Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            }
            else {
                BackgroundBrush = parameters.BackgroundBrush;
            }
            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;
            IsEuFlagPresent = parameters.IsEuFlagPresent;

            Segments = parameters.Segments;
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }

        /// <summary>
        /// Checks one plate character against a segment type. A '#' in the plate accepts any type.
        /// Otherwise '-' needs '-', '9' needs char.IsNumber (which also accepts non-ASCII numeric
        /// characters), and 'X' needs char.IsLetter. Any other type rejects. For example ('9','7')
        /// is true, ('X','7') is false and ('X','#') is true.
        /// </summary>
        private static bool MatchPosition(char type, char plateSymbol) {
            if (plateSymbol == '#') {
                return true;
            }

            return type switch {
                '-' => plateSymbol == '-',
                '9' => char.IsNumber(plateSymbol),
                'X' => char.IsLetter(plateSymbol),
                _ => false
            };
        }

        /// <summary>
        /// A null plate or null Segments gives false. The plate must fill the segments exactly:
        /// a shorter or longer plate fails.
        /// </summary>
        public override bool Validate(string plate) {
            // A null Segments list and a null plate are both handled by the final return false.
            if (Segments != null && plate != null) {
                // Both branches walk the segments one position at a time and require the plate to
                // end exactly where the checked positions end. They differ only in whether '-'
                // segments take part.
                switch (plate.Length) {
                    // For lengths other than 8, '-' segments are skipped, so the plate is compared
                    // against the letter and digit positions only.
                    default:
                        int index = 0;
                        foreach (PlateSegment segment in Segments) {
                            if (segment.Type != '-') {
                                for (int i = 0; i < segment.Length; i++) {
                                    // A plate shorter than the pattern stops here. For example,
                                    // "A1234BC" against (1,'X'),(4,'9'),(3,'X') reaches index 7 on
                                    // the last letter and returns false.
                                    if (index >= plate.Length) {
                                        return false;
                                    }

                                    if (!MatchPosition(segment.Type, plate[index])) {
                                        return false;
                                    }

                                    index++;
                                }
                            }
                        }

                        // A plate with characters left over fails here. For example, "A1234BCDE"
                        // against (1,'X'),(4,'9'),(2,'X') ends with index 7, not 9.
                        if (index != plate.Length) {
                            return false;
                        }

                        break;
                    // At length 8, dash segments are checked too, so each dash position must hold
                    // '-' or '#'. For example, "A1234BCD" against (1,'X'),(4,'9'),(3,'X') passes
                    // all eight checks.
                    case 8:
                        int symbolIndex = 0;
                        foreach (PlateSegment segment in Segments) {
                            for (int i = 0; i < segment.Length; i++) {
                                if (symbolIndex >= plate.Length) {
                                    return false;
                                }

                                if (!MatchPosition(segment.Type, plate[symbolIndex])) {
                                    return false;
                                }

                                symbolIndex++;
                            }
                        }

                        // An 8-character plate against a 7-position pattern ends with symbolIndex
                        // 7 and fails here.
                        if (symbolIndex != plate.Length) {
                            return false;
                        }

                        break;
                }

                // Reached only when every checked position matched and the length fitted exactly.
                return true;
            }
            return false;
        }

        #endregion

        #region Private members

        /// <summary>
        /// The sample is made of the segment type characters themselves. When there are no '-'
        /// segments it passes Validate, since 'X' is a letter and '9' is a number. A null Segments
        /// list gives the empty string.
        /// </summary>
        private string GetSamplePlate() {
            if (Segments != null) {
                StringBuilder builder = new();
                foreach (PlateSegment segment in Segments) {
                    for (int i = 0; i < segment.Length; i++) {
                        builder.Append(segment.Type);
                    }
                }
                return builder.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Chooses a numbered layout from the segment count, the exact segments, the flag setting
        /// and, for one pattern, the background brush. It then places one SymbolSize rectangle per
        /// character on the MainTextTopAlign line. An unrecognised pattern leaves the layout at 0,
        /// which no case handles, so the result is an empty array.
        /// </summary>
        private RectangleF[] GetCharPositions() {
            if (Segments != null) {
                // totalCounter counts the characters already placed across all segments. Each x is
                // therefore a per-segment offset plus 15 per earlier character, and the offsets
                // differ between segments to open gaps between groups.
                int totalCounter = 0;
                List<RectangleF> charPositions = new();
                const float start = 21;
                int plateType = 0;
                int segmentNumber = 0;

                switch (Segments.Count) {
                    // With two segments, only (4,'9') followed by (3,'X') is recognised, as layout
                    // 1, whatever the flag or brushes.
                    case 2:
                        //2LinesEsStencil
                        if (Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(3, 'X'))
                            plateType = 1;
                        break;
                    // With three segments, the first test that holds wins. For
                    // (1,'X'),(4,'9'),(3,'X'), the red-background test comes before the flag
                    // tests, so a red plate gets layout 8 with or without a flag. That test uses
                    // ReferenceEquals, so only the shared RedBackgroundBrush instance counts.
                    case 3:
                        //Normal stencils
                        if (Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(2, 'X') && IsEuFlagPresent)
                            plateType = 2;
                        else if (Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(2, 'X') && !IsEuFlagPresent)
                            plateType = 3;
                        else if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(1, 'X') && IsEuFlagPresent)
                            plateType = 4;
                        else if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(1, 'X') && !IsEuFlagPresent)
                            plateType = 5;
                        else if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(2, 'X') && IsEuFlagPresent)
                            plateType = 6;
                        else if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(2, 'X') && !IsEuFlagPresent)
                            plateType = 7;
                        else if (Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(3, 'X') && ReferenceEquals(BackgroundBrush, EsStencilParameters.RedBackgroundBrush))
                            plateType = 8;
                        else if (Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(3, 'X') && IsEuFlagPresent)
                            plateType = 10;
                        else if (Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(3, 'X') && !IsEuFlagPresent)
                            plateType = 11;
                        break;
                }

                // segmentNumber picks the offset for the current segment. Segments past the ones a
                // layout lists add no rectangles.
                foreach (PlateSegment segment in Segments) {
                    switch (plateType) {
                        // In layout 1 the digits sit at x = 21, 36, 51 and 66. The letters use
                        // offset 42 with counters 4 to 6, giving 102, 117 and 132.
                        case 1:
                            switch (segmentNumber) {
                                case 0:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                                case 1:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start * 2 + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                            }
                            break;
                        // For layout 2 with (1,'X'),(4,'9'),(2,'X'), the letter sits at 21. The
                        // digits sit at 29.4 + 15 × (1..4), which is 44.4 to 89.4. The last
                        // letters sit at 37.8 + 15 × (5, 6), which is 112.8 and 127.8.
                        case 2:
                        case 4:
                            switch (segmentNumber) {
                                case 0:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                                case 1:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start * 1.4f + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                                case 2:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start * 1.8f + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                            }
                            break;
                        // Layouts 3 and 5 are the variants without the flag. Their first group
                        // starts at an absolute x of 10 instead of at start; for example, layout
                        // 3's first digit lands at 27.3 + 15 = 42.3.
                        case 3:
                        case 5:
                            switch (segmentNumber) {
                                case 0:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(10 + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                                case 1:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start * 1.3f + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                                case 2:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start * 1.9f + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                            }
                            break;
                        // Layout 6 puts the letters at 21 and 36. The digits start at 24.15 + 30 =
                        // 54.15, and the last letters sit at 27.3 + 90 = 117.3 and 132.3.
                        case 6:
                            switch (segmentNumber) {
                                case 0:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                                case 1:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start * 1.15f + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                                case 2:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start * 1.3f + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                            }
                            break;
                        case 7:
                        // Layout 8 shares layout 7's offsets, and its segment lengths decide the
                        // rest. For (1,'X'),(4,'9'),(3,'X') this gives 10, then 33.9 to 78.9, then
                        // 102.3, 117.3 and 132.3.
                        case 8:
                            switch (segmentNumber) {
                                case 0:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(10 + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                                case 1:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start * 0.9f + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                                case 2:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start * 1.3f + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                            }
                            break;
                        // Layout 10 uses offsets 21, 23.1 and 27.3 for its three groups.
                        case 10:
                            switch (segmentNumber) {
                                case 0:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                                case 1:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start * 1.1f + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                                case 2:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start * 1.3f + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                            }
                            break;
                        // Layout 11 starts at an absolute 10, and its digit offset is a literal 18
                        // rather than a multiple of start.
                        case 11:
                            switch (segmentNumber) {
                                case 0:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(10 + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                                case 1:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(18 + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                                case 2:
                                    for (int i = 0; i < segment.Length; i++) {
                                        charPositions.Add(new RectangleF(new PointF(start * 1.3f + 15 * totalCounter, MainTextTopAlign), SymbolSize));
                                        totalCounter++;
                                    }
                                    break;
                            }
                            break;
                    }
                    segmentNumber++;
                }
                return charPositions.ToArray();
            }

            // A null Segments list leaves no slots.
            return Preallocated<RectangleF>.EmptyArray;
        }

        /// <summary>
        /// Fills the whole DefaultPaintRectF with the outer rounding. When a border brush is set,
        /// this fill shows as a ring around the inset main part.
        /// </summary>
        protected static void RenderBorderBackground(Graphics gx, Brush b) {
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        /// <summary>
        /// The main part is inset by BorderSize at the top and left, and MainPartWidth and
        /// MainPartHeight set its far edges.
        /// </summary>
        protected static void RenderMainPartBackground(Graphics gx, Brush b) {
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
        }

        /// <summary>
        /// Characters with no glyph, where GetGlyph returns null, are skipped silently. A dash gets
        /// DashSize and moves 3 units right; RectangleF is a struct, so this shift changes only the
        /// local copy, not the stored slot. Numbers use SymbolSize, and letters and every other
        /// character use LetterSize.
        /// </summary>
        protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos) {
            GraphicsPath glyph = GlyphFont.GetGlyph(c);
            if (glyph != null) {
                SizeF size;
                if (c == '-') {
                    size = DashSize;
                    pos.X += 3;
                }
                else {
                    size = char.IsNumber(c) ? SymbolSize : LetterSize;
                }
                FillGlyph(g, b, glyph, size, pos);
            }
        }

        /// <summary>
        /// The separators '-', ' ' and '_' are removed first, so "1234 BCD", "1234-BCD" and
        /// "1234BCD" draw the same. i walks the cleaned text and j walks _charPositions. A '-'
        /// segment draws one dash per position and consumes no text.
        /// </summary>
        protected void RenderPlate(Graphics gx, string plate) {
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");
            int i = 0;
            int j = 0;
            foreach (PlateSegment segment in Segments) {
                if (segment.Type == '-') {
                    for (int n = 0; n < segment.Length; n++) {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[j++]);
                    }
                } else {
                    for (int k = 0; k < segment.Length; k++) {
                        // For letter and digit segments, a character is drawn only while both text
                        // and a slot remain. Text that is too short leaves the trailing slots
                        // empty, and extra text is ignored.
                        if (i < plate.Length && _charPositions.Length >= j + 1) {
                            RenderGlyph(gx, ForegroundBrush, plate[i++], _charPositions[j++]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paint order is border, then main part, then flag, each painted over the one before.
        /// Without a border brush, the background brush fills the full rounded rectangle.
        /// </summary>
        private void RenderBackground(Graphics gx) {
            if (BorderBrush != null) {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);
            }
            else {
                RenderBorderBackground(gx, BackgroundBrush);
            }
            // The flag is a blue rounded panel spanning x 1.2 to 15.2 and y 1.2 to 30.8, with the
            // white dots and outline from FlagForegroundPath painted over it.
            if (IsEuFlagPresent) {
                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                gx.FillPath(Brushes.White, FlagForegroundPath);
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// FixPaintRect adjusts the target before SetScale maps the unscaled drawing space onto it.
        /// A null or empty plate draws only the background.
        /// </summary>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate) {
            FixPaintRect(ref targetRect);
            // The caller's transform is saved and restored in finally, so an exception during
            // rendering still leaves gx as it was.
            Matrix oldMatrix = gx.Transform;
            gx.Transform = SetScale(targetRect);
            try {
                RenderBackground(gx);
                if (!string.IsNullOrEmpty(plate) && _charPositions != null) {
                    RenderPlate(gx, plate);
                }
            }
            finally {
                gx.Transform = oldMatrix;
            }
        }

        #endregion

        /// <summary>
        /// These static fields are shared by every instance and created once when the type is
        /// initialised.
        /// </summary>
        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
        private static readonly GraphicsPath[] FlagRects = {
            GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14, 29.6f), 1.5f, true, false, true, false)
        };
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();
    }
}
