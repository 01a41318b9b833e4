/*
 * Turns a segment template (runs of letter, digit or dash positions) into a plate stencil that can
 * check an input string and draw it. The constructor copies brushes and sizes from the parameters.
 * It then derives the sample text and the fixed glyph rectangles from Segments, so Segments must
 * be set first. Validate walks the same segments character by character through MatchPosition.
 * Draw swaps in a scaling transform and paints the background, optionally with a region strip, an
 * image and path shapes. RenderPlate then pairs the stripped input characters with the precomputed
 * rectangles in segment order and hands each pair to RenderGlyph.
 */
using Dalledor;
using Dalledor.Framework;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Segments cannot change after construction, so _charPositions and SamplePlate are computed
    /// once and never refreshed.
    /// </summary>
    internal class AbhStencilImpl : BaseAbhStencil
    {
        /// <summary>
        /// Holds one rectangle per drawable position, in segment order, and RenderPlate indexes it
        /// with a running position counter. It is empty when the segment list is not one of the two
        /// layouts GetCharPositions knows.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        public AbhStencilImpl(AbhStencilParameters parameters)
        {
            Verify.Argument.IsNotNull(parameters, "parameters");
            // When the caller passes Brushes.White, a vertical gradient from grey 251 down to grey
            // 227 across DefaultPaintRect is used instead; any other brush is kept as given.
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
            // RenderGlyph uses LetterSize for every character that is neither a digit nor a dash.
            LetterSize = parameters.LetterSize;
            Segments = parameters.Segments;
            // GetCharPositions and GetSamplePlate both read Segments, so these calls must come
            // after the assignment above.
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
            IsRegionLine = parameters.IsRegionLine;
        }

        public Brush BackgroundBrush { get; }

        public Brush ForegroundBrush { get; }

        public Brush BorderBrush { get; }

        public Color ForegroundColor { get; }

        public bool IsRegionLine { get; }

        public SizeF LetterSize { get; }

        public override string SamplePlate { get; }

        public System.Collections.Generic.IReadOnlyList<PlateSegment> Segments { get; }

        /// <summary>
        /// A '#' in the plate matches any type. Otherwise '-' needs a literal dash, '9' needs a
        /// char.IsNumber character, 'X' needs a char.IsLetter character, and an unknown type
        /// rejects. Example: type '9' passes with '7' or '#' and fails with 'A'.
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
                {
                    return plateSymbol == '-';
                }
                case '9':
                {
                    return char.IsNumber(plateSymbol);
                }
                case 'X':
                {
                    return char.IsLetter(plateSymbol);
                }
                default:
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Accepts only plates of exactly 6 or 8 characters that line up one to one with the
        /// segment positions. A null segment list or a null plate gives false.
        /// </summary>
        public override bool Validate(string plate)
        {
            if (Segments != null && plate != null)
            {
                switch (plate.Length)
                {
                    // A 6-character plate is compared with dash segments skipped, so template
                    // dashes take no input. Example: segments X,999,XX and "A123BC" advance idx to
                    // 6 and pass.
                    case 6:
                    {
                        int idx = 0;
                        foreach (var item in Segments)
                        {
                            if (item.Type == '-')
                            {
                                continue;
                            }
                            for (int pos = 0; pos < item.Length; pos++)
                            {
                                // Guards against a segment list longer than the plate; a plate
                                // longer than the segments is rejected after the loop.
                                if (idx >= plate.Length)
                                {
                                    return false;
                                }
                                if (!MatchPosition(item.Type, plate[idx]))
                                {
                                    return false;
                                }
                                idx++;
                            }
                        }
                        // Leftover characters mean the plate is longer than the template.
                        if (idx < plate.Length)
                        {
                            return false;
                        }
                        break;
                    }
                    // An 8-character plate must cover every segment including dashes, so the total
                    // segment length has to be exactly 8.
                    case 8:
                    {
                        int idx = 0;
                        foreach (var item in Segments)
                        {
                            for (int pos = 0; pos < item.Length; pos++)
                            {
                                if (idx >= plate.Length)
                                {
                                    return false;
                                }
                                if (!MatchPosition(item.Type, plate[idx]))
                                {
                                    return false;
                                }
                                idx++;
                            }
                        }
                        if (idx < plate.Length)
                        {
                            return false;
                        }
                        break;
                    }
                    default:
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Repeats each segment's type character Length times; for example, (1,'X'),(3,'9'),(2,'X')
        /// gives "X999XX". A null segment list gives an empty string.
        /// </summary>
        private string GetSamplePlate()
        {
            if (Segments != null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var item in Segments)
                {
                    for (int pos = 0; pos < item.Length; pos++)
                    {
                        sb.Append(item.Type);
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
                int charIdx = 0;

                var positions = new System.Collections.Generic.List<RectangleF>();

                float blockMargin = 5f;

                int config = 0;

                // Config 1 is X + 999 + XX and config 2 is 9999 + XX. Any other list leaves config
                // 0 and adds no rectangles, so the result is an empty array.
                if (Segments.Count == 3 && Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(3, '9') && Segments[2] == new PlateSegment(2, 'X'))
                {
                    config = 1;
                }
                else if (Segments.Count == 2 && Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(2, 'X'))
                {
                    config = 2;
                }

                // segIems counts segments so each block gets its own x offset; the growing
                // blockMargin multiplier adds a gap between blocks.
                int segIems = 0;
                foreach (var item in Segments)
                {
                    // Worked layout: the single letter sits at x 5, y 11. The digits sit at 23.5,
                    // 38.5 and 53.5 (5*1.7 + 15*charIdx), y 5. The last letters sit at 77.5 and
                    // 92.5 (5*3.5 + 15*charIdx), y 11, smaller and lower than the digits.
                    if (config == 1)
                    {
                        if (segIems == 0)
                        {
                            for (int pos = 0; pos < item.Length; pos++)
                            {
                                positions.Add(new RectangleF(new PointF(blockMargin + 15 * charIdx, 11), SmallSymbolSize));
                                charIdx++;
                            }
                        }
                        else if (segIems == 1)
                        {
                            for (int pos = 0; pos < item.Length; pos++)
                            {
                                positions.Add(new RectangleF(new PointF(blockMargin * 1.7f + 15 * charIdx, 5), SymbolSize));
                                charIdx++;
                            }
                        }
                        else if (segIems == 2)
                        {
                            for (int pos = 0; pos < item.Length; pos++)
                            {
                                positions.Add(new RectangleF(new PointF(blockMargin * 3.5f + 15 * charIdx, 11), SmallSymbolSize));
                                charIdx++;
                            }
                        }
                    }
                    else if (config == 2)
                    {
                        // Worked layout: the digits sit at x 5, 20, 35 and 50, y 5. The letters
                        // sit at 70 and 85 (5*2 + 15*charIdx), y 11.
                        if (segIems == 0)
                        {
                            for (int pos = 0; pos < item.Length; pos++)
                            {
                                positions.Add(new RectangleF(new PointF(blockMargin + 15 * charIdx, 5), SymbolSize));
                                charIdx++;
                            }
                        }
                        else if (segIems == 1)
                        {
                            for (int pos = 0; pos < item.Length; pos++)
                            {
                                positions.Add(new RectangleF(new PointF(blockMargin * 2 + 15 * charIdx, 11), SmallSymbolSize));
                                charIdx++;
                            }
                        }
                    }
                    segIems++;
                }

                return positions.ToArray();
            }
            return Preallocated<RectangleF>.EmptyArray;
        }

        /// <summary>
        /// Fills the whole paint rectangle with the outer corner radius. The other background
        /// helpers paint inset shapes over it, so this one must run first.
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
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidthRegion, MainPartHeight), InnerRoundingRadius);
        }

        protected static void RenderRegionBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, new RectangleF(RegionLeftOffset, BorderSize, RegionWidth, MainPartHeight), InnerRoundingRadius);
        }

        /// <summary>
        /// Uses the same brush for both the main part and the region.
        /// </summary>
        protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush backgroundBrush)
        {
            RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);
        }

        /// <summary>
        /// Painting order matters: the border fill goes down first and the two inset parts cover
        /// it. Border colour stays visible only where they do not reach, including any gap between
        /// BorderSize + MainPartWidthRegion and RegionLeftOffset.
        /// </summary>
        protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush mainBackgroundBrush, Brush regionBackgroundBrush)
        {
            RenderBorderBackground(gx, borderBrush);
            RenderMainPartWithRegionBackground(gx, mainBackgroundBrush);
            RenderRegionBackground(gx, regionBackgroundBrush);
        }

        /// <summary>
        /// Characters without a glyph in GlyphFont are skipped. The size handed to FillGlyph
        /// depends only on the character, not on the rectangle's size.
        /// </summary>
        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            var glyph = GlyphFont.GetGlyph(c);
            if (glyph != null)
            {
                SizeF size;
                if (c == '-')
                {
                    size = DashSize;
                    // pos is a value parameter, so this 3-unit shift does not alter
                    // _charPositions.
                    pos.X += 3;
                }
                else
                {
                    size = char.IsNumber(c) ? SymbolSize : LetterSize;
                }
                FillGlyph(g, b, glyph, size, pos);
            }
        }

        /// <summary>
        /// Dashes, spaces and underscores are removed first, so typed separators never consume a
        /// position. Template dash segments draw '-' themselves and advance pos without consuming
        /// input. Input shorter than the template leaves the remaining positions blank.
        /// </summary>
        protected void RenderPlate(Graphics gx, string plate)
        {
            // crop divider
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");
            int pIdx = 0;
            int pos = 0;
            foreach (var item in Segments)
            {
                if (item.Type == '-')
                {
                    for (int i = 0; i < item.Length; i++)
                    {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[pos++]);
                    }
                    continue;
                }
                for (int i = 0; i < item.Length; i++)
                {
                    // Stops a segment when either the input characters or the rectangles run out.
                    if (pIdx >= plate.Length || _charPositions.Length < pos + 1)
                    {
                        break;
                    }
                    RenderGlyph(gx, ForegroundBrush, plate[pIdx], _charPositions[pos]);
                    pIdx++;
                    pos++;
                }
            }
        }

        /// <summary>
        /// Builds one path from closed figures at fixed coordinates in the unscaled drawing space.
        /// Each CloseFigure ends an outline so the next AddLines or AddArc starts a new one. Under
        /// the default alternate fill mode, a figure lying inside another is left unfilled.
        /// </summary>
        private static GraphicsPath GetFlagForeground()
        {
            GraphicsPath fg = new GraphicsPath();
            fg.AddLines(new PointF[]
            {
                new PointF(118.8f, 13.2f),
                new PointF(117f, 13.2f),
                new PointF(120f, 3f),
                new PointF(121.8f, 3f),
                new PointF(124.8f, 13.2f),
                new PointF(123.21f, 13.2f),
                new PointF(122.7f, 11.4f),
                new PointF(119.1f, 11.4f),
                new PointF(118.59f, 13.2f)
            });
            fg.CloseFigure();
            fg.AddLines(new PointF[]
            {
                new PointF(119.7f, 9.6f),
                new PointF(120.6f, 6.3f),
                new PointF(121.2f, 6.3f),
                new PointF(122.1f, 9.6f),
            });
            fg.CloseFigure();

            fg.AddArc(126.9f, 3.18f, 5.7f, 5.7f, 50f, -148f);
            fg.AddLines(new PointF[]
            {
                new PointF(130.5f, 3.18f),
                new PointF(126f, 3.18f),
                new PointF(126f, 13.2f),
                new PointF(130.5f, 13.2f),
            });
            fg.AddArc(127.8f, 7.5f, 5.4f, 5.7f, 87f, -148f);
            fg.CloseFigure();
            fg.AddLines(new PointF[]
            {
                new PointF(129.6f, 4.5f),
                new PointF(127.5f, 4.5f),
                new PointF(127.5f, 7.2f),
                new PointF(129.6f, 7.2f),
            });
            fg.AddArc(128.7f, 4.5f, 2.4f, 2.7f, 90f, -180f);
            fg.CloseFigure();
            fg.AddLines(new PointF[]
            {
                new PointF(129f, 8.7f),
                new PointF(127.5f, 8.7f),
                new PointF(127.5f, 11.7f),
                new PointF(129.6f, 11.7f),
            });
            fg.AddArc(129.3f, 8.7f, 2.4f, 3f, 90f, -180f);
            fg.CloseFigure();

            fg.AddPolygon(new PointF[]
            {
                new PointF(135, 3),
                new PointF(136.8f, 3),
                new PointF(136.8f, 7.2f),
                new PointF(140.4f, 7.2f),
                new PointF(140.4f, 3),
                new PointF(142.2f, 3),
                new PointF(142.2f, 13.2f),
                new PointF(140.4f, 13.2f),
                new PointF(140.4f, 9),
                new PointF(136.8f, 9),
                new PointF(136.8f, 13.2f),
                new PointF(135, 13.2f),
                new PointF(135, 3),
            });
            fg.CloseFigure();
            return fg;
        }

        /// <summary>
        /// Built once for the class and shared by every instance; RenderBackground only fills it.
        /// </summary>
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

        /// <summary>
        /// Without a border brush, the whole plate is filled with the background brush. With a
        /// region line, the path is filled, the image drawn, and the path filled again so its
        /// shapes end up on top of the image.
        /// </summary>
        private void RenderBackground(Graphics gx)
        {
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                if (IsRegionLine)
                {
                    var image = AbhStencilResources.SvgAbhFlag.Value;
                    RenderBorderWithRegionSeparator(gx, BorderBrush, BackgroundBrush);
                    gx.FillPath(ForegroundBrush, FlagForegroundPath);
                    // DrawImage given only a position sizes the image from its resolution, so at
                    // 700 dpi it draws much smaller than its pixel count.
                    image.SetResolution(700, 700);
                    gx.DrawImage(image, 116.2f, 14.2f);
                    gx.FillPath(ForegroundBrush, FlagForegroundPath);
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
        }

        /// <summary>
        /// The caller's transform is restored in finally, so the Graphics comes back unchanged even
        /// if rendering throws. A null or empty plate draws only the background.
        /// </summary>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // targetRect is passed by ref and may be adjusted before SetScale reads its width.
            FixPaintRect(ref targetRect);
            Matrix cx = gx.Transform;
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
                gx.Transform = cx;
            }
        }
    }
}
