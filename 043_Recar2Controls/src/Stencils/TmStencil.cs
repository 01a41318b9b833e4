/*
 * Draws TM plate stencils with GDI+ in a fixed 152 by 32 drawing space, which SetScale maps onto
 * the caller's rectangle. At construction, TmStencilImpl copies its settings from
 * TmStencilParameters, works out one rectangle per character slot from the segment list, and
 * builds a sample string from the same list. Draw first adjusts the target rectangle and installs
 * the scaling transform. It then paints the border, the background and the flag art, and finally
 * places the plate's characters into the slots computed earlier. Afterwards it restores the
 * caller's transform. Validate checks a plate string against the same segment list.
 */
namespace Recar2.Controls.Stencils
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal abstract class BaseTmStencil : BasePlateControlStencil
    {
        /// <summary>
        /// Every drawing coordinate below is in this 152 by 32 space; SetScale derives its factor
        /// from the width alone.
        /// </summary>
        protected const float DrawRegionWidth = 152;
        protected const float DrawRegionHeight = 32;

        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;

        protected const float BorderSize = 1.2f;

        /// <summary>
        /// Together with BorderSize on both sides, these sizes fill the space exactly: 1.2 + 149.6
        /// + 1.2 = 152 and 1.2 + 29.6 + 1.2 = 32, which leaves a border ring 1.2 wide.
        /// </summary>
        protected const float MainPartWidth = 149.6f;
        protected const float MainPartWidthWithRegion = 38;
        protected const float MainPartHeight = 29.6f;

        protected const float MainTextTopAlign = 5;
        protected const float SmallTextTopAlign = 9;
        /// <summary>
        /// The horizontal step between character slots; GetCharPositions adds it once for each
        /// character already placed.
        /// </summary>
        protected const float MainTextSpacing = 16;

        protected const float RegionLeftOffset = 39.4f;
        protected const float RegionWidth = 111.4f;

        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

        /// <summary>
        /// RenderGlyph draws digits at SymbolSize, dashes at DashSize, and every other character at
        /// the instance's LetterSize.
        /// </summary>
        protected static readonly SizeF SymbolSize = new SizeF(13, 21);
        protected static readonly SizeF SymbolSmallSize = new SizeF(10, 14);
        protected static readonly SizeF DashSize = new SizeF(21, 17);

        protected BaseTmStencil()
        {
            
        }

        /// <summary>
        /// Builds a matrix that scales by rect.Width / 152 and then moves the result to the
        /// rectangle's corner, because Scale is prepended after Translate. Example: rect (10, 20,
        /// 304, 64) gives a factor of 2, so the point (152, 32) lands at (314, 84). The height is
        /// never used, so a rectangle that is not in 152:32 proportion is scaled by its width only.
        /// </summary>
        protected static Matrix SetScale(Rectangle rect)
        {
            float scaleFactor = (float)rect.Width / DrawRegionWidth;

            var matrix = new Matrix();
            // Each step is left out when it would change nothing, so an unscaled rectangle at the
            // origin gets a plain identity matrix.
            if (rect.X != 0 || rect.Y != 0)
            {
                matrix.Translate(rect.X, rect.Y);
            }
            if (scaleFactor != 1)
            {
                matrix.Scale(scaleFactor, scaleFactor);
            }

            return matrix;
        }

        /// <summary>
        /// Draw calls this before SetScale, so the scale factor comes from the adjusted rectangle.
        /// </summary>
        protected static void FixPaintRect(ref Rectangle targetRect) => FixPaintRect(ref targetRect, 4.75f);

    }

    internal class TmStencilImpl : BaseTmStencil
    {
        /// <summary>
        /// One slot per character, computed once in the constructor and used in order by
        /// RenderPlate.
        /// </summary>
        private readonly RectangleF[] _charPositions;
        /// <summary>
        /// Both paths are built once when the type is initialized and are shared by all instances;
        /// RenderBackground fills them on every draw.
        /// </summary>
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();
        private static readonly GraphicsPath MoonForegroundPath = GetMoonForeground();

        /// <summary>
        /// Builds two closed polygons in drawing-space units, lying between y 17.4 and 25.9 to the
        /// left of the first character slot at x 21. RenderBackground fills them black, or white
        /// when IsInvertPlate is set.
        /// </summary>
        private static GraphicsPath GetFlagForeground()
        {
            var path = new GraphicsPath();

            path.AddLines(new PointF[] 
            {
                new PointF(3.9f, 17.4f),
                new PointF(9.4f, 17.4f),
                new PointF(9.4f, 18.9f),
                new PointF(7.4f, 18.9f),
                new PointF(7.4f, 25.9f),
                new PointF(5.9f, 25.9f),
                new PointF(5.9f, 18.9f),
                new PointF(3.9f, 18.9f),
                new PointF(3.9f, 17.4f)
            });

            // Closing the figure here makes the next AddLines start a new figure instead of
            // joining it to the first one with a line.
            path.CloseFigure();

            path.AddLines(new PointF[]
            {
                new PointF(12.0f, 25.9f),
                new PointF(10.5f, 25.9f),
                new PointF(10.5f, 17.4f),
                new PointF(12.0f, 17.4f),
                new PointF(14.0f, 23.15f),
                new PointF(16.0f, 17.4f),
                new PointF(17.5f, 17.4f),
                new PointF(17.5f, 25.9f),
                new PointF(16.0f, 25.9f),
                new PointF(16.0f, 21.4f),
                new PointF(14.5f, 25.904999f),
                new PointF(13.5f, 25.904999f),
                new PointF(12.0f, 21.4f)
            });

            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Both arcs go into one figure, so GDI+ joins the end of the first arc to the start of the
        /// second with a straight line. CloseFigure then joins the second arc back to the first,
        /// and the filled area is bounded by the two arcs and these connecting lines.
        /// </summary>
        private static GraphicsPath GetMoonForeground()
        {
            var path = new GraphicsPath();

            path.AddArc(6.3f, 4.8f, 9.099999f, 9.099999f, 230, 260);
            path.AddArc(5.551f, 5.5f, 7.7f, 7.7f, 247.5f, 225);
            path.CloseFigure();

            return path;
        }

        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush { get; set; }
        public Color ForegroundColor { get; set; }
        public SizeF LetterSize { get; set; }
        /// <summary>
        /// Set once at construction from Segments by GetSamplePlate.
        /// </summary>
        public override string SamplePlate { get; }

        public bool IsInvertPlate { get; set; }
        public bool IsMoonFlagPresent { get; set; }

        public IReadOnlyList<PlateSegment> Segments { get; set; }

        /// <summary>
        /// _charPositions and SamplePlate are computed last because both read Segments, which must
        /// already be assigned.
        /// </summary>
        public TmStencilImpl(TmStencilParameters parameters)
        {
            Dalledor.Verify.Argument.IsNotNull(parameters, nameof(parameters));

            // Замена цвета фона номера с белого на серый градиент.
            if (parameters.BackgroundBrush == Brushes.White)
            {
                // The test compares references, so only a brush that is the same object as
                // Brushes.White triggers the gradient; that is also the TmStencilParameters
                // default. Any other white brush is used as given. The gradient runs from top to
                // bottom over the 152 by 32 rectangle.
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
            LetterSize = parameters.LetterSize;
            IsMoonFlagPresent = parameters.IsMoonFlagPresent;
            Segments = parameters.Segments;
            IsInvertPlate = parameters.IsInvertPlate;
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }

        /// <summary>
        /// Compares one plate character with a segment type. A '#' in the plate matches any type,
        /// '-' needs '-', '9' needs char.IsNumber and 'X' needs char.IsLetter. Any other type
        /// matches nothing except '#'. char.IsNumber also accepts non-ASCII numeric characters,
        /// such as Arabic-Indic digits.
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
        /// A null plate or null Segments returns false. For any length but 8, '-' segments are
        /// skipped and consume no plate characters. For 8, every segment consumes characters.
        /// Characters beyond the ones the segments consume are rejected.
        /// </summary>
        public override bool Validate(string plate)
        {
            // Example with segments [XX, 9999, XX]: "AB1234CD" has length 8, so it takes the
            // second loop, uses up all eight characters and passes. "AB1234C" takes the first loop
            // and fails when index reaches 7 inside the last segment. When no segment has type
            // '-', the two loops behave the same.
            if (Segments != null && plate != null)
            {
                int length = plate.Length;
                if (length != 8)
                {
                    int index = 0;

                    foreach (var segment in Segments)
                    {
                        if (segment.Type != '-')
                        {
                            for (int i = 0; i < segment.Length; i++)
                            {
                                if (index >= plate.Length || !MatchPosition(segment.Type, plate[index]))
                                {
                                    return false;
                                }

                                index++;
                            }
                        }
                    }

                    // Rejects leftover characters: if a plate is longer than the segments
                    // describe, index ends short of its length.
                    return index == plate.Length;
                }
                else
                {
                    int index = 0;

                    foreach (var segment in Segments)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {
                            if (index >= plate.Length || !MatchPosition(segment.Type, plate[index]))
                            {
                                return false;
                            }

                            index++;
                        }
                    }

                    return index == plate.Length;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes each segment's type character Length times, so [XX, 9999, XX] gives "XX9999XX";
        /// null Segments give an empty string.
        /// </summary>
        private string GetSamplePlate()
        {
            if (Segments != null)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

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

        /// <summary>
        /// Lays out rectangles only for the five segment lists recognized below. Every slot sits at
        /// y 5 with a size of 13 by 21, and its x is the segment's offset plus 16 times the number
        /// of characters already placed. An unrecognized list leaves segmentFormat at 0, so no
        /// rectangle is added and the result is an empty array.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                int symbol = 0;
                var rectangles = new List<RectangleF>();

                float digitAlignment = 21;
                int segmentFormat = 0;
                int charFormat = 0;
                int segmentCount = Segments.Count;

                // A list is identified by its count and by comparing each element with an expected
                // PlateSegment; counts other than 3 or 4 keep format 0.
                switch (segmentCount)
                {
                    case 3:
                        if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(4, '9') && Segments[2] == new PlateSegment(2, 'X'))
                        {
                            segmentFormat = 1;
                        }
                        else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(2, '9') && Segments[2] == new PlateSegment(3, 'X'))
                        {
                            segmentFormat = 3;
                        }
                        else if (Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(2, '9') && Segments[2] == new PlateSegment(3, 'X'))
                        {
                            segmentFormat = 4;
                        }
                        else if (Segments[0] == new PlateSegment(2, '9') && Segments[1] == new PlateSegment(2, 'X') && Segments[2] == new PlateSegment(3, '9'))
                        {
                            segmentFormat = 5;
                        }
                        break;

                    case 4:
                        if (Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(2, '9') && Segments[2] == new PlateSegment(2, '9') && Segments[3] == new PlateSegment(2, 'X'))
                        {
                            segmentFormat = 2;
                        }
                        break;
                }

                int segmentIndex = 0;

                foreach (var segment in Segments)
                {
                    // [x, 99, 99, xx]
                    if (segmentFormat == 2)
                    {
                        // The segment offsets are 21, 21, 31.5 and 37.8, so the seven characters
                        // land at x 21, 37, 53, 79.5, 95.5, 117.8 and 133.8. Between the second
                        // and third groups and between the third and fourth, this adds 10.5 and
                        // 6.3 units beyond the usual step.
                        switch (segmentIndex)
                        {
                            // [x]
                            case 0:

                                for (int i = 0; i < segment.Length; i++)
                                {
                                    rectangles.Add(new RectangleF(new PointF(digitAlignment + MainTextSpacing * symbol, MainTextTopAlign), SymbolSize));
                                    symbol++;
                                }

                                break;

                            // [99]
                            case 1:

                                for (int i = 0; i < segment.Length; i++)
                                {
                                    rectangles.Add(new RectangleF(new PointF(digitAlignment + MainTextSpacing * symbol, MainTextTopAlign), SymbolSize));
                                    symbol++;
                                }

                                break;

                            // [99]
                            case 2:

                                for (int i = 0; i < segment.Length; i++)
                                {
                                    rectangles.Add(new RectangleF(new PointF(digitAlignment * 1.5f + MainTextSpacing * symbol, MainTextTopAlign), SymbolSize));
                                    symbol++;
                                }

                                break;

                            // [xx]
                            case 3:

                                for (int i = 0; i < segment.Length; i++)
                                {
                                    rectangles.Add(new RectangleF(new PointF(digitAlignment * 1.8f + MainTextSpacing * symbol, MainTextTopAlign), SymbolSize));
                                    symbol++;
                                }

                                break;
                        }
                    }
                    // [xx, 9999, xx]
                    else if (segmentFormat == 1)
                    {
                        // All three segments use an offset of 21, so the eight characters sit
                        // evenly at x 21, 37, and so on up to 133, with no extra gap between
                        // groups.
                        switch (segmentIndex)
                        {
                            // [xx]
                            case 0:

                                for (int i = 0; i < segment.Length; i++)
                                {
                                    rectangles.Add(new RectangleF(new PointF(digitAlignment + MainTextSpacing * symbol, MainTextTopAlign), SymbolSize));
                                    symbol++;
                                }

                                break;

                            // [9999]
                            case 1:

                                for (int i = 0; i < segment.Length; i++)
                                {
                                    rectangles.Add(new RectangleF(new PointF(digitAlignment + MainTextSpacing * symbol, MainTextTopAlign), SymbolSize));
                                    symbol++;
                                }

                                break;

                            // [xx]
                            case 2:

                                for (int i = 0; i < segment.Length; i++)
                                {
                                    rectangles.Add(new RectangleF(new PointF(digitAlignment + MainTextSpacing * symbol, MainTextTopAlign), SymbolSize));
                                    symbol++;
                                }

                                break;
                        }
                    }
                    // [99, 99, xxx], [xx, 99, xxx] or [99, xx, 999]
                    else if (segmentFormat == 3 || segmentFormat == 5 || segmentFormat == 4)
                    {
                        // The offsets are 21, 31.5 and 37.8. For [99, 99, xxx] the characters land
                        // at x 21, 37, 63.5, 79.5, 101.8, 117.8 and 133.8, and the last slot ends
                        // at 146.8, inside the main part's right edge at 150.8.
                        switch (segmentIndex)
                        {
                            case 0:

                                for (int i = 0; i < segment.Length; i++)
                                {
                                    rectangles.Add(new RectangleF(new PointF(digitAlignment + MainTextSpacing * symbol, MainTextTopAlign), SymbolSize));
                                    symbol++;
                                }

                                break;

                            case 1:

                                for (int i = 0; i < segment.Length; i++)
                                {
                                    rectangles.Add(new RectangleF(new PointF(digitAlignment * 1.5f + MainTextSpacing * symbol, MainTextTopAlign), SymbolSize));
                                    symbol++;
                                }

                                break;

                            case 2:

                                for (int i = 0; i < segment.Length; i++)
                                {
                                    rectangles.Add(new RectangleF(new PointF(digitAlignment * 1.8f + MainTextSpacing * symbol, MainTextTopAlign), SymbolSize));
                                    symbol++;
                                }

                                break;
                        }
                    }

                    // Counts every segment, including any a format's switch does not handle, so
                    // the case numbers always follow segment positions.
                    segmentIndex++;
                }

                return rectangles.ToArray();
            }

            return new RectangleF[0];
        }

        /// <summary>
        /// Fills the whole 152 by 32 area with a corner radius of 2.5. When a border brush is used,
        /// this fill becomes the border ring once the main part is painted over it.
        /// </summary>
        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
        }

        protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidthWithRegion, MainPartHeight), InnerRoundingRadius);
        }

        /// <summary>
        /// A character with no glyph is skipped. A dash is drawn at 21 by 17 and moved 3 units
        /// right; RectangleF is a value type, so the move affects only this call and not the stored
        /// slot. Digits use SymbolSize and all other characters use LetterSize.
        /// </summary>
        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            GraphicsPath glyph = GlyphFont.GetGlyph(c);
            if (glyph != null)
            {
                SizeF size;

                if (c == '-')
                {
                    size = DashSize;
                    pos.X += 3;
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

        /// <summary>
        /// The separators '-', ' ' and '_' are removed first, so "AB 1234-CD" is drawn as AB1234CD.
        /// Each '-' segment draws dashes in the next slots without using any plate characters. The
        /// other segments take plate characters in order while both characters and slots remain.
        /// Extra characters are ignored, and a short plate leaves the later slots empty.
        /// </summary>
        protected void RenderPlate(Graphics gx, string plate)
        {
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");

            int symbol = 0;
            int position = 0;

            foreach (var segment in Segments)
            {
                if (segment.Type == '-')
                {
                    for (int i = 0; i < segment.Length; i++)
                    {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[position++]);
                    }
                }
                else
                {
                    for (int i = 0; i < segment.Length; i++)
                    {
                        if (symbol < plate.Length && _charPositions.Length >= position + 1)
                        {
                            RenderGlyph(gx, ForegroundBrush, plate[symbol], _charPositions[position]);

                            symbol++;
                            position++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With a border brush, this paints the border fill, the inset background, and the two
        /// GetFlagForeground figures in black (or white when inverted). It then paints either the
        /// white moon path or the flag bitmap at (4, 4). Without a border brush, the background
        /// covers the whole area and no flag art is drawn.
        /// </summary>
        private void RenderBackground(Graphics gx)
        {
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);

                #region Render tj flag stencil

                if (!IsInvertPlate)
                {
                    gx.FillPath(Brushes.Black, FlagForegroundPath);
                }
                else
                {
                    gx.FillPath(Brushes.White, FlagForegroundPath);
                }

                if (IsMoonFlagPresent)
                {
                    gx.FillPath(Brushes.White, MoonForegroundPath);
                }
                else
                {
                    Bitmap io = TmStencilResources.SvgTmFlag.Value;
                    // DrawImage with only a position draws the image at its physical size, so this
                    // resolution decides how large the bitmap appears. The two values differ, so
                    // width and height are scaled differently. The call changes the shared, lazily
                    // loaded bitmap itself.
                    io.SetResolution(350f, 300f);
                    gx.DrawImage(io, 4f, 4f);
                }
                #endregion
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }
        }

        /// <summary>
        /// Saves the caller's transform and restores it in finally, so the Graphics comes back
        /// unchanged even if rendering throws. The scaling matrix replaces the current transform
        /// rather than combining with it. A null or empty plate draws only the background.
        /// </summary>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            FixPaintRect(ref targetRect);

            var transform = gx.Transform;
            gx.Transform = SetScale(targetRect);
            try
            {
                RenderBackground(gx);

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
    }
}
