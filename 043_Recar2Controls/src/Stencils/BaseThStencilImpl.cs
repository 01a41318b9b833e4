/*
 * Renders a registration-plate stencil and checks plate strings against its layout. The
 * constructor copies brushes and flags from a parameters object, turns the segment layout into a
 * sample pattern string and a fixed array of character rectangles, and chooses a layout number
 * along the way. Draw scales the graphics to stencil units, paints the background layers (border,
 * main area, optional region area with small lettering, optional yellow strip with lettering,
 * optional flag bitmap) and then puts each plate character's glyph into its precomputed rectangle.
 * Validate compares a string with the segment layout, either without or with its dash positions.
 * The static foreground paths and rectangles are built once and shared by every instance.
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
    /// The layout (Segments, SamplePlate, the character rectangles and the layout number) is fixed
    /// in the constructor, while brushes and boolean flags stay writable through public setters and
    /// are read on every Draw.
    /// </summary>
    internal class BaseThStencilImpl : BaseThStencil
    {
        #region Foreground

        /// <summary>
        /// Builds two closed outlines in stencil coordinates: a polyline with a 1.5-unit-high bar
        /// from x 3.8 to 10.4 and a 1.2-unit-wide stem hanging 8.7 units below it, then a second
        /// shape joined from an arc, three line points and another arc. RenderBackground fills it
        /// over the flag bitmap.
        /// </summary>
        private static GraphicsPath GetFlagForeground()
        {
            GraphicsPath gp = new GraphicsPath();

            gp.AddLines(new PointF[]
            {
                new PointF(3.8f, 17),
                new PointF(3.8f + 2.7f + 3.9f, 17),
                new PointF(3.8f + 2.7f + 3.9f, 17 + 1.5f),
                new PointF(7.7f, 17 + 1.5f),
                new PointF(7.7f, 17 + 1.5f + 8.7f),
                new PointF(7.7f - 1.2f, 17 + 1.5f + 8.7f),
                new PointF(7.7f - 1.2f, 17 + 1.5f),
                new PointF(3.8f, 17 + 1.5f),
                new PointF(3.8f, 17),
            });
            gp.CloseFigure();
            // An arc from 100 degrees with a negative sweep runs back to 0 degrees, and
            // GraphicsPath joins the arc's end to the next added point, so the arcs and lines
            // below form one continuous outline until CloseFigure.
            gp.AddArc(11.1f, 21.8f, 3.6f, 4.8f, 100, -100);
            gp.AddLines(new PointF[]
            {
                new PointF(11.1f + 3.6f, 17),
                new PointF(11.1f + 3.6f + 1.2f, 17),
                new PointF(11.1f + 3.6f + 1.2f, 17 + 6.6f),
            });
            gp.AddArc(11.1f - 1.8f, 20, 6.6f, 7.8f, 0, 90);

            gp.CloseFigure();
            return gp;
        }

        /// <summary>
        /// Builds a small group of outlines around x 34 to 43, y 6 to 13.65, and a row of outlines
        /// along y 20 to 27.65 from x 3.8 to 43.95. Each CloseFigure ends one outline so the next
        /// AddLines starts a new figure instead of being joined to the previous one.
        /// </summary>
        private static GraphicsPath GetTransitForeground()
        {
            GraphicsPath gp = new GraphicsPath();

            #region Region X-axis

            gp.AddLines(new PointF[]
            {
                new PointF(34f, 6),
                new PointF(38.95f, 6),
                new PointF(38.95f, 7.125f),
                new PointF(36.925f, 7.125f),
                new PointF(36.925f, 13.65f),
                new PointF(36.025f, 13.65f),
                new PointF(36.025f, 7.125f),
                new PointF(34f, 7.125f),
                new PointF(34f, 6),
            });
            gp.CloseFigure();
            gp.AddArc(39.35f, 9.6f, 2.7f, 3.6f, 100, -100);
            gp.AddLines(new PointF[]
            {
                new PointF(42.05f, 6),
                new PointF(42.95f, 6),
                new PointF(42.95f, 10.95f),
            });
            gp.AddArc(38f, 8.25f, 4.95f, 5.85f, 0, 90);
            gp.CloseFigure();

            #endregion Region X-axis

            #region Region Y-axis

            gp.AddLines(new PointF[]
            {
                new PointF(3.8f, 20),
                new PointF(8.75f, 20),
                new PointF(8.75f, 21.35f),
                new PointF(6.95f, 21.35f),
                new PointF(6.95f, 27.65f),
                new PointF(5.6f, 27.65f),
                new PointF(5.6f, 21.35f),
                new PointF(3.8f, 21.35f),
                new PointF(3.8f, 20),
            });
            gp.CloseFigure();
            gp.AddArc(10.45f, 20, 4.5f, 4.5f, 90, -180);
            gp.AddLines(new PointF[]
            {
                new PointF(10f, 20),
                new PointF(10f, 27.65f),
                new PointF(11.35f, 27.65f),
                new PointF(11.35f, 24.5f),
                new PointF(12.025f, 24.5f),
                new PointF(13.6f, 27.65f),
                new PointF(14.95f, 27.65f),
                new PointF(13.375f, 24.5f)
            });
            gp.CloseFigure();
            // This figure lies inside the previous outline; with GraphicsPath's default alternate
            // fill mode the overlap is left unfilled, so it shows as a hole when the path is
            // filled.
            gp.AddArc(11.8f, 21.35f, 1.8f, 1.8f, 90, -180);
            gp.AddLines(new PointF[]
            {
                new PointF(11.35f, 21.35f),
                new PointF(11.35f, 23.15f)
            });
            gp.CloseFigure();

            gp.AddLines(new PointF[]
            {
                new PointF(17.35f, 27.65f),
                new PointF(16f, 27.65f),
                new PointF(18.25f, 20),
                new PointF(19.6f, 20),
                new PointF(21.85f, 27.65f),
                new PointF(20.6575f, 27.65f),
                new PointF(20.275f, 26.3f),
                new PointF(17.575f, 26.3f),
                new PointF(17.1925f, 27.65f),
            });
            gp.CloseFigure();

            // Inner quadrilateral inside the previous outline (x 18.025 to 19.825 within 16 to
            // 21.85), left unfilled by the alternate fill mode and shown as a hole.
            gp.AddLines(new PointF[]
            {
                new PointF(18.025f, 24.95f),
                new PointF(18.7f, 22.475f),
                new PointF(19.15f, 22.475f),
                new PointF(19.825f, 24.95f),
            });
            gp.CloseFigure();

            gp.AddLines(new PointF[]
            {
                new PointF(23f, 20),
                new PointF(24.35f, 20),
                new PointF(27.05f, 24.95f),
                new PointF(27.05f, 20),
                new PointF(28.4f, 20),
                new PointF(28.4f, 27.65f),
                new PointF(27.05f, 27.65f),
                new PointF(24.35f, 22.7f),
                new PointF(24.35f, 27.65f),
                new PointF(23f, 27.65f),
            });
            gp.CloseFigure();

            gp.AddLines(new PointF[]
            {
                new PointF(30f, 20),
                new PointF(34.95f, 20),
                new PointF(34.95f, 21.35f),
                new PointF(31.35f, 26.3f),
                new PointF(34.95f, 26.3f),
                new PointF(34.95f, 27.65f),
                new PointF(30f, 27.65f),
                new PointF(30f, 26.3f),
                new PointF(33.6f, 21.35f),
                new PointF(30f, 21.35f),
            });
            gp.CloseFigure();

            gp.AddLines(new PointF[]
            {
                new PointF(36f, 20),
                new PointF(37.35f, 20),
                new PointF(37.35f, 27.65f),
                new PointF(36f, 27.65f),
            });
            gp.CloseFigure();

            gp.AddLines(new PointF[]
            {
                new PointF(39f, 20),
                new PointF(43.95f, 20),
                new PointF(43.95f, 21.35f),
                new PointF(42.15f, 21.35f),
                new PointF(42.15f, 27.65f),
                new PointF(40.8f, 27.65f),
                new PointF(40.8f, 21.35f),
                new PointF(39f, 21.35f),
                new PointF(39f, 20),
            });
            gp.CloseFigure();

            #endregion

            return gp;
        }

        /// <summary>
        /// Builds lettering outlines at x 126 to 136.4, y 21 to 27.8, placed over the region area;
        /// RenderBackground fills it in white or black when IsRegionLine is set.
        /// </summary>
        private static GraphicsPath GetRussianAbbreviationForeground()
        {
            GraphicsPath gp = new GraphicsPath();

            // Буква "Р"
            gp.AddArc(126.8f, 21, 4, 4, 90, -180);
            gp.AddLines(new PointF[]
            {
                new PointF(126f, 21),
                new PointF(126f, 21 + 6.8f),
                new PointF(126f + 1.2f, 21 + 6.8f),
                new PointF(126f + 1.2f, 21 + 4f),
            });
            gp.CloseFigure();
            // Smaller arc and lines inside the outline above, cut out as a hole by the alternate
            // fill mode.
            gp.AddArc(128f, 21 + 1.2f, 1.6f, 1.6f, 90, -180);
            gp.AddLines(new PointF[]
            {
                new PointF(126f + 1.2f, 21 + 1.2f),
                new PointF(126f + 1.2f, 21 + 1.2f + 1.6f)
            });
            gp.CloseFigure();

            // Буква "Т"
            gp.AddLines(new PointF[]
            {
                new PointF(132f, 21),
                new PointF(132f + 4.4f, 21),
                new PointF(132f + 4.4f, 21 + 1.2f),
                new PointF(132f + 2.8f, 21 + 1.2f),
                new PointF(132f + 2.8f, 21 + 6.8f),
                new PointF(132f + 1.6f, 21 + 6.8f),
                new PointF(132f + 1.6f, 21 + 1.2f),
                new PointF(132f, 21 + 1.2f),
                new PointF(132f, 21),
            });
            gp.CloseFigure();
            return gp;
        }

        #endregion

        /// <summary>
        /// Set by the constructor; a parameters brush that is the very Brushes.White object is
        /// replaced by a gray vertical gradient.
        /// </summary>
        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush { get; set; }
        /// <summary>
        /// When true and BorderBrush is set, RenderBackground paints separate main and region areas
        /// and fills the small lettering path.
        /// </summary>
        public bool IsRegionLine { get; set; }
        public Color ForegroundColor { get; set; }
        public bool IsFlag { get; set; }
        public bool IsEuFlagPresent { get; set; }
        public bool IsTransit { get; set; }
        /// <summary>
        /// Layout number chosen in GetCharPositions from the exact segment pattern and left at its
        /// default of 0 when none matches; RenderBackground also compares it with 4, 13 and 14 to
        /// pick flag and lettering variants.
        /// </summary>
        public int PlateType { get; set; }
        /// <summary>
        /// Read by Validate, GetSamplePlate, GetCharPositions and RenderPlate; when null the sample
        /// is empty, the positions are empty and Validate returns false.
        /// </summary>
        protected IReadOnlyList<PlateSegment> Segments { get; }
        /// <summary>
        /// Pattern from GetSamplePlate, such as "XX9999"; Validate accepts only plates whose length
        /// equals this string with or without its dashes.
        /// </summary>
        public override string SamplePlate { get; }

        /// <summary>
        /// Created once when the type is initialized and shared by every instance; this code only
        /// fills these paths and never changes them.
        /// </summary>
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();
        private static readonly GraphicsPath RussianAbbreviationForegroundPath = GetRussianAbbreviationForeground();
        private static readonly GraphicsPath TransitForegroundPath = GetTransitForeground();

        /// <summary>
        /// Single-element arrays read at [0] in the transit branch of RenderBackground: the yellow
        /// area spans x 1.2 to 47.2, and the black strip at x 46 to 48 is filled after it, covering
        /// its right edge.
        /// </summary>
        private static readonly GraphicsPath[] YellowRects =
        {
            GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 46f, 29.6f), 1.5f, true, false, true, false)
        };

        private static readonly GraphicsPath[] FlagRects =
        {
            GetRoundedRectangle(new RectangleF(46f, 1.2f, 2f, 29.6f), 1.5f, false, false, false, false)
        };

        public BaseThStencilImpl(ThStencilParameters parameters)
        {
            // Throws for a null parameters object before any of its properties is read.
            Verify.Argument.IsNotNull(parameters, nameof(parameters));
            // This is a reference comparison, since Brush does not overload ==: only the shared
            // Brushes.White instance triggers the gradient, and a separately created white brush
            // is used as given.
            if (parameters.BackgroundBrush == Brushes.White)
            {
                // Vertical gradient over DefaultPaintRect from RGB 251,251,251 at the top to
                // 227,227,227 at the bottom.
                BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251),
                    Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            }
            else
            {
                BackgroundBrush = parameters.BackgroundBrush;
            }

            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;
            IsRegionLine = parameters.IsRegionLine;
            IsFlag = parameters.IsFlag;
            // Segments has to be assigned before GetCharPositions and GetSamplePlate run, since
            // both read it; GetCharPositions also sets PlateType as a side effect.
            Segments = parameters.Segments;
            _charPositions = GetCharPositions();
            IsTransit = parameters.IsTransit;
            SamplePlate = GetSamplePlate();
            ForegroundColor = parameters.ForegroundColor;
        }

        /// <summary>
        /// Character rectangles in stencil units, one per layout position in segment order, dashes
        /// included; assigned once in the constructor and indexed by RenderPlate.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        /// <summary>
        /// A '#' in the plate matches any segment type; otherwise '-' needs a literal '-', '9' any
        /// Unicode number character and 'X' any Unicode letter, so ('9','5') is true and ('X','5')
        /// is false. Any other segment type matches nothing.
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
                    return Char.IsNumber(plateSymbol);

                case 'X':
                    return Char.IsLetter(plateSymbol);
            }

            return false;
        }

        /// <summary>
        /// Возвращает True, когда значения регистрационного знака являются согласованными с текущей плашкой.
        /// </summary>
        /// <param name="plate">значения регистрационного знака</param>
        public override bool Validate(string plate)
        {
            if (Segments != null && plate != null)
            {
                // A plate as long as the letters and digits of the layout, or as the whole layout,
                // is checked; every other length is rejected before any segment is examined.
                switch (plate.Length)
                {
                    // Without dashes, '-' segments are skipped, so the plate is matched against
                    // letters and digits only. With segments (2,'X'),(4,'9'), "AB1234" passes.
                    case var n when n == SamplePlate.Replace("-", "").Length:
                        // i walks the plate only across letter and digit positions, so dash
                        // segments consume no plate characters in this case.
                        int i = 0;
                        foreach (var segment in Segments)
                        {
                            if (segment.Type != '-')
                            {
                                for (int j = 0; j < segment.Length; j++)
                                {
                                    // The bound check stops the walk with false instead of
                                    // indexing past the end of the plate.
                                    if (i >= plate.Length || !MatchPosition(segment.Type, plate[i]))
                                    {
                                        return false;
                                    }

                                    i++;
                                }
                            }
                        }

                        break;
                    // As long as the whole layout, every segment counts, '-' included. A '-' segment
                    // needs a literal '-' (or '#') at its positions.
                    case var n when n == SamplePlate.Length:
                        // Reached only when the layout contains dashes: without them both lengths
                        // are equal and the first matching case is taken, e.g. "9XX9999" has
                        // length 7 either way.
                        int k = 0;
                        foreach (PlateSegment segment in Segments)
                        {
                            for (int j = 0; j < segment.Length; j++)
                            {
                                if (k >= plate.Length)
                                {
                                    return false;
                                }

                                if (!MatchPosition(segment.Type, plate[k]))
                                {
                                    return false;
                                }

                                k++;
                            }
                        }

                        break;
                    default:
                        return false;
                }

                // The length matches the segments, so no character is left over.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Repeats each segment's type character Length times, so (2,'X'),(4,'9') gives "XX9999";
        /// null Segments gives an empty string.
        /// </summary>
        private string GetSamplePlate()
        {
            if (Segments != null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (PlateSegment t in Segments)
                {
                    for (int j = 0; j < t.Length; j++)
                    {
                        sb.Append(t.Type);
                    }
                }

                return sb.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Picks a layout number from the exact segment pattern, then computes one rectangle per
        /// layout position from formulas chosen by that number and by the segment index. Letters
        /// sit at y -6.5 with LetterSize, digits at MainTextTopAlign with NumberSize, and dashes
        /// use DashSize.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                // m counts every rectangle added so far across all segments and is never reset per
                // segment, so a later segment's x formula continues from the count left by the
                // earlier ones.
                int m = 0;
                List<RectangleF> l = new List<RectangleF>();
                // f and p are the base offsets that the x formulas below scale, e.g. f * 1.1 =
                // 29.7 and p * 0.8 = 4.
                int f = 27;
                int p = 5;

                // Segments are compared with == against freshly built PlateSegment values, so
                // matching relies on how PlateSegment defines equality; the three chains test
                // different Count values, so at most one of them sets PlateType.
                if (Segments.Count == 2 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(4, '9'))
                {
                    PlateType = 1;
                }
                else if (Segments.Count == 2 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(3, '9'))
                {
                    PlateType = 2;
                }
                else if (Segments.Count == 2 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(2, '9'))
                {
                    PlateType = 3;
                }
                else if (Segments.Count == 2 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(1, '9'))
                {
                    PlateType = 4;
                }

                if (Segments.Count == 3 && Segments[0] == new PlateSegment(1, '9') &&
                    Segments[1] == new PlateSegment(2, 'X') && Segments[2] == new PlateSegment(4, '9'))
                {
                    PlateType = 5;
                }
                else if (Segments.Count == 3 && Segments[0] == new PlateSegment(2, '9') &&
                         Segments[1] == new PlateSegment('-') && Segments[2] == new PlateSegment(4, '9'))
                {
                    PlateType = 6;
                }
                else if (Segments.Count == 3 && Segments[0] == new PlateSegment(1, '9') &&
                         Segments[1] == new PlateSegment(2, 'X') && Segments[2] == new PlateSegment(3, '9'))
                {
                    PlateType = 7;
                }
                else if (Segments.Count == 3 && Segments[0] == new PlateSegment(1, '9') &&
                         Segments[1] == new PlateSegment(2, 'X') && Segments[2] == new PlateSegment(2, '9'))
                {
                    PlateType = 8;
                }
                else if (Segments.Count == 3 && Segments[0] == new PlateSegment(1, 'X') &&
                         Segments[1] == new PlateSegment('-') && Segments[2] == new PlateSegment(4, '9'))
                {
                    PlateType = 9;
                }

                if (Segments.Count == 4 && Segments[0] == new PlateSegment(1, '9') &&
                    Segments[1] == new PlateSegment(1, 'X') && Segments[2] == new PlateSegment('-') &&
                    Segments[3] == new PlateSegment(4, '9'))
                {
                    PlateType = 10;
                }

                // ix is the index of the current segment and selects which formula applies to that
                // group of characters.
                int ix = 0;
                foreach (PlateSegment c in Segments)
                {
                    // PlateType 0 or any value without a case here adds nothing, so the result is
                    // an empty array and RenderPlate draws no characters.
                    switch (PlateType)
                    {
                        case 1:
                            switch (ix)
                            {
                                case 0:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(p + 20.8f * m, -6.5f), LetterSize));
                                        m++;
                                    }

                                    break;

                                case 1:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        // Worked example for (2,'X'),(4,'9'): the letters land at
                                        // x 5 and 25.8, then the digits continue with m = 2 to 5
                                        // at 29.7 + 14.4 * m = 58.5, 72.9, 87.3 and 101.7.
                                        l.Add(new RectangleF(new PointF(f * 1.1f + 14.4f * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;
                            }

                            break;

                        case 2:
                            switch (ix)
                            {
                                case 0:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(p + 20.8f * m, -6.5f), LetterSize));
                                        m++;
                                    }

                                    break;
                                case 1:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        // Shorter digit groups start further right: the factor on
                                        // f grows from 1.1 to 2 as the digit segment shrinks from
                                        // 4 to 1, e.g. here the first digit is at 27 * 1.4 + 14.4
                                        // * 2 = 66.6.
                                        l.Add(new RectangleF(new PointF(f * 1.4f + 14.4f * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;
                            }

                            break;

                        case 3:
                            switch (ix)
                            {
                                case 0:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(p + 20.8f * m, -6.5f), LetterSize));
                                        m++;
                                    }

                                    break;

                                case 1:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(f * 1.7f + 14.4f * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;
                            }

                            break;

                        case 4:
                            switch (ix)
                            {
                                case 0:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(p + 20.8f * m, -6.5f), LetterSize));
                                        m++;
                                    }

                                    break;
                                case 1:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(f * 2f + 14.4f * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;
                            }

                            break;

                        case 5:
                            switch (ix)
                            {
                                case 0:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        // Worked example for (1,'9'),(2,'X'),(4,'9'): the digit at
                                        // 4, the letters at -7 + 17.6 * m = 10.6 and 28.2, then
                                        // the digits at 18.9 + 13.6 * m for m = 3 to 6, i.e. 59.7,
                                        // 73.3, 86.9 and 100.5.
                                        l.Add(new RectangleF(new PointF(p * 0.8f + 8 * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;

                                case 1:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(-7 + 17.6f * m, -6.5f), LetterSize));
                                        m++;
                                    }

                                    break;

                                case 2:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(f * 0.7f + 13.6f * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;
                            }

                            break;

                        case 6:
                            switch (ix)
                            {
                                case 0:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(p * 0.8f + 16 * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;

                                case 1:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        // Dash positions take DashSize instead of NumberSize;
                                        // RenderGlyph moves a dash a further 3 units right when it
                                        // draws it.
                                        l.Add(new RectangleF(new PointF(p * 1.1f + 16 * m, MainTextTopAlign), DashSize));
                                        m++;
                                    }

                                    break;

                                case 2:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(f * 0.7f + 13.6f * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;
                            }

                            break;

                        case 7:
                            switch (ix)
                            {
                                case 0:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(p * 0.8f + 8 * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;

                                case 1:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(-7 + 17.6f * m, -6.5f), LetterSize));
                                        m++;
                                    }

                                    break;

                                case 2:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(f * 0.9f + 13.6f * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;
                            }

                            break;

                        case 8:
                            switch (ix)
                            {
                                case 0:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(p * 0.8f + 8 * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;

                                case 1:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(-7 + 17.6f * m, -6.5f), LetterSize));
                                        m++;
                                    }

                                    break;

                                case 2:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(f * 1.1f + 13.6f * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;
                            }

                            break;

                        case 9:
                            switch (ix)
                            {
                                case 0:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(p * 0.8f + 16 * m, -6.5f), LetterSize));
                                        m++;
                                    }

                                    break;

                                case 1:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(f * 0.6f + 16 * m, MainTextTopAlign), DashSize));
                                        m++;
                                    }

                                    break;

                                case 2:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(f * 0.9f + 13.6f * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;
                            }

                            break;

                        case 10:
                            switch (ix)
                            {
                                case 0:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(p * 0.8f + 16 * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;
                                case 1:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        // With m = 1 after the leading digit, the letter starts at
                                        // 0.5 + 16 = 16.5.
                                        l.Add(new RectangleF(new PointF(p * 0.1f + 16 * m, -6.5f), LetterSize));
                                        m++;
                                    }

                                    break;
                                case 2:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(p * 2f + 16 * m, MainTextTopAlign), DashSize));
                                        m++;
                                    }

                                    break;
                                case 3:
                                    for (int j = 0; j < c.Length; j++)
                                    {
                                        l.Add(new RectangleF(new PointF(f * 0.7f + 13.6f * m, MainTextTopAlign), NumberSize));
                                        m++;
                                    }

                                    break;
                            }

                            break;
                    }

                    ix++;
                }

                // For every recognized layout each segment index has a case, so the array holds
                // exactly one rectangle per SamplePlate character.
                return l.ToArray();
            }

            // A null layout yields the shared empty array, so _charPositions is never null after
            // construction.
            return Preallocated<RectangleF>.EmptyArray;
        }

        /// <summary>
        /// Fills the whole paint rectangle with the outer radius; when the inner fills follow, only
        /// the uncovered edge of this fill remains as the border.
        /// </summary>
        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            // Inset by BorderSize on both axes and rounded with the inner radius, so the border
            // fill stays visible around it.
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
        }

        protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidthRegion, MainPartHeight), InnerRoundingRadius);
        }

        protected static void RenderRegionBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, new RectangleF(RegionLeftOffset, BorderSize, RegionWidth, MainPartHeight), InnerRoundingRadius);
        }

        protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush backgroundBrush)
        {
            // Passes the same brush for both areas, so the two areas are told apart only where the
            // border brush shows between them.
            RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);
        }

        protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush mainBackgroundBrush, Brush regionBackgroundBrush)
        {
            // The order is required: the border goes first and the two inner areas are painted
            // over it.
            RenderBorderBackground(gx, borderBrush);
            RenderMainPartWithRegionBackground(gx, mainBackgroundBrush);
            RenderRegionBackground(gx, regionBackgroundBrush);
        }

        /// <summary>
        /// Looks up the character's outline in GlyphFont and scales it into the given rectangle; a
        /// character without a glyph is skipped silently.
        /// </summary>
        protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            GraphicsPath glyph = GlyphFont.GetGlyph(c);
            if (glyph != null)
            {
                SizeF destinationSize;
                if (c == '-')
                {
                    destinationSize = DashSize;
                    // pos is a struct passed by value, so this shift changes only this call's copy
                    // and not the rectangle stored in _charPositions.
                    pos.X += 3;
                }
                else
                {
                    destinationSize = SymbolSize;
                }

                FillGlyph(g, b, glyph, destinationSize, pos);
            }
        }

        /// <summary>
        /// Strips separators from the input so its characters map one-to-one onto the letter and
        /// digit positions, while dash positions are drawn from the layout itself. For
        /// (2,'X'),(4,'9'), "AB 1234" becomes "AB1234": positions 0 and 1 get the letters,
        /// positions 2 to 5 the digits.
        /// </summary>
        protected void RenderPlate(Graphics gx, string plate)
        {
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");

            int j = 0;
            int charPositionI = 0;
            foreach (PlateSegment segment in Segments)
            {
                // Dash segments take no input characters; each of their positions gets a '-' glyph
                // as long as a rectangle exists for it.
                if (segment.Type == '-')
                {
                    for (int i = 0; i < segment.Length; i++)
                    {
                        if (_charPositions?.Length > charPositionI)
                        {
                            RenderGlyph(gx, ForegroundBrush, '-', _charPositions[charPositionI]);
                            charPositionI++;
                        }
                    }
                    continue;
                }

                // charPositionI advances even when nothing is drawn, so a short plate leaves
                // trailing positions blank while later segments still use their own rectangles;
                // characters beyond the layout are ignored.
                for (int i = 0; i < segment.Length; i++, charPositionI++)
                {
                    if (j < plate.Length && _charPositions.Length >= charPositionI+1)
                    {
                        RenderGlyph(gx, ForegroundBrush, plate[j++], _charPositions[charPositionI]);
                    }
                }
            }
        }

        /// <summary>
        /// Paints the layers from the bottom up; each later fill covers part of an earlier one, so
        /// the order of calls decides what stays visible.
        /// </summary>
        private void RenderBackground(Graphics gx)
        {
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);

                if (IsRegionLine)
                {
                    // Layout 13 gets the small lettering in white; every other layout gets it in
                    // black.
                    if (PlateType == 13)
                    {
                        RenderBorderWithRegionSeparator(gx, BorderBrush, BackgroundBrush);
                        gx.FillPath(Brushes.White, RussianAbbreviationForegroundPath);
                    }
                    else
                    {
                        RenderBorderWithRegionSeparator(gx, BorderBrush, BackgroundBrush);
                        gx.FillPath(Brushes.Black, RussianAbbreviationForegroundPath);
                    }
                }
                else
                {
                    // Without a region line a single inner area covers the main part.
                    RenderMainPartBackground(gx, BackgroundBrush);
                }

                // Painted after the main background so the yellow area, the black strip and the
                // lettering lie on top of it.
                if (IsTransit)
                {
                    gx.FillPath(Brushes.Yellow, YellowRects[0]);
                    gx.FillPath(Brushes.Black, FlagRects[0]);
                    gx.FillPath(Brushes.Black, TransitForegroundPath);
                }

                if (IsFlag)
                {
                    // The bitmap from the resource is changed in place by SetResolution, so each
                    // branch sets its own resolution right before drawing it.
                    System.Drawing.Bitmap flag = ThStencilResources.SvgThFlag.Value;

                    if (PlateType == 4)
                    {
                        // DrawImage with only a position sizes the image by its resolution, so the
                        // 1100 by 1000 setting in the layout 14 branch draws it smaller than 900
                        // by 700, and unequal horizontal and vertical values scale width and
                        // height differently.
                        flag.SetResolution(900.0F, 700.0F);
                        gx.DrawImage(flag, 3.2F, 3.2F);
                        // Layout 4 fills the flag outline in white, the last branch in black, and
                        // the layout 14 branch, drawn at the right at x 133.2, fills no outline.
                        gx.FillPath(Brushes.White, FlagForegroundPath);
                    }
                    else if (PlateType == 14)
                    {
                        flag.SetResolution(1100.0F, 1000.0F);
                        gx.DrawImage(flag, 133.2F, 3.2F);
                    }
                    else
                    {
                        flag.SetResolution(900.0F, 700.0F);
                        gx.DrawImage(flag, 3.2F, 3.2F);
                        gx.FillPath(Brushes.Black, FlagForegroundPath);
                    }
                }
            }
            else
            {
                // Without a border brush the whole rounded rectangle is filled with the background
                // brush, and no region, transit or flag layer is drawn.
                RenderBorderBackground(gx, BackgroundBrush);
            }
        }

        /// <summary>
        /// Draws the stencil scaled into targetRect; a null or empty plate draws only the
        /// background.
        /// </summary>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // FixPaintRect gets the rectangle by reference, so it can adjust it before the scale
            // is computed from it.
            FixPaintRect(ref targetRect);
            // The caller's transform is saved and restored in finally, so the Graphics is handed
            // back unchanged even when rendering throws.
            Matrix saveTransform = gx.Transform;
            gx.Transform = SetScale(targetRect);
            try
            {
                RenderBackground(gx);

                // Every path and rectangle above is in stencil units, which the scale transform
                // maps onto targetRect.
                if (!String.IsNullOrEmpty(plate) && (_charPositions != null))
                {
                    RenderPlate(gx, plate);
                }
            }
            finally
            {
                gx.Transform = saveTransform;
            }
        }
    }
}
