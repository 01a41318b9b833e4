/*
 * Draws one-line plates described by a list of segments. The constructor copies the parameters and
 * swaps a plain white background for a light vertical gradient. It then precomputes one glyph cell
 * per segment position and a sample string built from the segment type characters. Validate
 * compares an input against the segments, with or without dashes, depending on its length. Draw
 * fits the aspect, installs a scaling transform, and paints the border, the inner panel, two
 * emblem bitmaps and the plate glyphs. It restores the caller's transform afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// ФE character glyph stencil.
    /// </summary>
    internal class BaseKwStencilImpl : BaseKwStencil
    {
        #region Member variables

        /// <summary>
        /// Cells in design units, one per segment position, dash positions included, in segment
        /// order. They are built once in the constructor, and RenderPlate walks them by the same
        /// index it uses for segments.
        /// </summary>
        private readonly RectangleF[] _charPositions = null;

        #endregion

        #region Public Properties

        /// <summary>
        /// Background area fill brush.
        /// </summary>
        public Brush BackgroundBrush { get; set; }

        /// <summary>
        /// Brush character glyph color.
        /// </summary>
        public Brush ForegroundBrush { get; set; }

        /// <summary>
        /// Brush border brush.
        /// </summary>
        public Brush BorderBrush { get; set; }

        /// <summary>
        /// Sizing alphabetic character glyph.
        /// </summary>
        public SizeF LetterSize { get; set; }

        /// <summary>
        /// Sample plate (for a drawing control area).
        /// </summary>
        public override string SamplePlate { get; }

        /// <summary>
        /// The segment order and types drive the sample string, the validation, the cell layout and
        /// the rendering. The constructor reads this list once, so assigning it later rebuilds
        /// neither the cells nor SamplePlate.
        /// </summary>
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Stencil constructor
        /// </summary>
        public BaseKwStencilImpl(KwStencilParameters parameters)
        {
            Dalledor.Verify.Argument.IsNotNull(parameters, nameof(parameters));
            
            // The check is by reference, so only the very object Brushes.White gets the gradient.
            // That is the default that KwStencilParameters assigns.
            if (parameters.BackgroundBrush == Brushes.White)
            {
                // The gradient spans the 152 by 32 design canvas, from near-white at the top to
                // light grey at the bottom.
                BackgroundBrush = new LinearGradientBrush(DefaultPaintRect,
                    Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            }
            else
            {
                BackgroundBrush = parameters.BackgroundBrush;
            }
            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;
            LetterSize = parameters.LetterSize;
            Segments = parameters.Segments;
            // Must follow the assignment of Segments, because the layout is chosen from that list.
            _charPositions = GetCharPositions();

            // Also depends on Segments; with a null list the sample is empty.
            SamplePlate = GetSamplePlate();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// '#' is a wildcard that matches any segment type. Otherwise a dash position needs '-', a
        /// '9' position any char.IsNumber character, and an 'X' position any letter. Every other
        /// type letter rejects.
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
        /// Validate plate.
        /// </summary>
        public override bool Validate(string plate)
        {

            if (Segments != null && plate != null)
            {
                // The input length picks one of two comparison modes; any other length fails.
                int len = plate.Length;

                // Input as long as the non-dash positions skips dash segments, so it is compared
                // against the digits only. For example, "123456" against 2x'9', '-', 4x'9' passes.
                if (len == SamplePlate.Replace("-", "").Length)
                {
                    // Advances only over non-dash positions, so the input is read as a compact run
                    // of digits and letters.
                    int idx = 0;
                    foreach (PlateSegment segment in Segments)
                    {
                        if (segment.Type == '-')
                        {
                            continue;
                        }
                        for (int n = 0; n < segment.Length; n++)
                        {
                            if (idx >= plate.Length)
                            {
                                return false;
                            }
                            if (!MatchPosition(segment.Type, plate[idx]))
                            {
                                return false;
                            }
                            idx++;
                        }
                    }

                    // Fails if characters remain after the last non-dash position.
                    return idx == plate.Length;
                }

                // Input as long as the whole layout is compared against every segment, dashes included.
                if (len == SamplePlate.Length)
                {
                    // Example: "12-34567" against the sample "99-99999" has length 8. It is read
                    // position by position, and the dash must sit exactly at index 2.
                    int idx2 = 0;
                    foreach (PlateSegment segment in Segments)
                    {
                        for (int n = 0; n < segment.Length; n++)
                        {
                            if (idx2 >= plate.Length)
                            {
                                return false;
                            }
                            if (!MatchPosition(segment.Type, plate[idx2]))
                            {
                                return false;
                            }
                            idx2++;
                        }
                    }

                    return idx2 == plate.Length;
                }

                // Any other length fails. For instance, "12345" is neither 7 nor 8 characters long
                // for a 2-dash-5 layout.
                return false;
            }

            return false;
        }

        /// <summary>
        /// Repeats each segment's type character by its Length. Segments 2x'9', one '-' and 5x'9'
        /// give "99-99999".
        /// </summary>
        private string GetSamplePlate()
        {
            if (Segments != null)
            {
                var sb = new System.Text.StringBuilder();
                foreach (PlateSegment segment in Segments)
                {
                    for (int n = 0; n < segment.Length; n++)
                    {
                        sb.Append(segment.Type);
                    }
                }

                return sb.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Recognises four layouts by comparing exactly three segments with the == operator of
        /// PlateSegment. Layouts with two leading digits (types 1 and 3) start at x = 37, and
        /// one-digit layouts (types 2 and 4) start 10 units further right. For any other segment
        /// list no branch adds anything and the array is empty.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                int number = 0;
                var result = new List<RectangleF>();
                float x = 37;
                int type = 0;
                int segmentIdx = 0;
                if (Segments.Count == 3)
                {
                    if (Segments[0] == new PlateSegment(2, '9') &&
                        Segments[1] == new PlateSegment('-') &&
                        Segments[2] == new PlateSegment(5, '9'))
                    {
                        type = 1;
                    }
                    else if (Segments[0] == new PlateSegment(1, '9') && 
                        Segments[1] == new PlateSegment('-') && 
                        Segments[2] == new PlateSegment(5, '9'))
                    {
                        type = 2;
                    }
                    else if (Segments[0] == new PlateSegment(2, '9') && 
                        Segments[1] == new PlateSegment('-') && 
                        Segments[2] == new PlateSegment(4, '9'))
                    {
                        type = 3;
                    }
                    else if (Segments[0] == new PlateSegment(1, '9') && 
                        Segments[1] == new PlateSegment('-') && 
                        Segments[2] == new PlateSegment(4, '9'))
                    {
                        type = 4;
                    }
                }
                foreach (PlateSegment segment in Segments)
                {
                    // All three branches place cells the same way. Each cell is 13 by 21 and sits
                    // 14 units right of the previous one on a top line of 5. Because number runs
                    // across segments, the dash takes its own cell. For type 1 the cells start at
                    // x = 37, 51, 65 and so on.
                    if (type == 1 || type == 3)
                    {
                        if (segmentIdx == 0)
                        {
                            for (int n = 0; n < segment.Length; n++)
                            {
                                result.Add(new RectangleF(
                                    new PointF(x + 14f * number, 5f),
                                    SymbolSize));
                                number++;
                            }
                        }
                        else if (segmentIdx == 1)
                        {
                            for (int n = 0; n < segment.Length; n++)
                            {
                                result.Add(new RectangleF(
                                    new PointF(x + 14f * number, 5f),
                                    SymbolSize));
                                number++;
                            }
                        }
                        else if (segmentIdx == 2)
                        {
                            for (int n = 0; n < segment.Length; n++)
                            {
                                result.Add(new RectangleF(
                                    new PointF(x + 14f * number, 5f),
                                    SymbolSize));
                                number++;
                            }
                        }
                    }
                    else if (type == 2 || type == 4)
                    {
                        // The same 14-unit pitch is used, shifted 10 units right, so a one-digit
                        // layout starts at x = 47.
                        if (segmentIdx == 0)
                        {
                            for (int n = 0; n < segment.Length; n++)
                            {
                                result.Add(new RectangleF(
                                    new PointF(x + 10f + 14f * number, 5f),
                                    SymbolSize));
                                number++;
                            }
                        }
                        else if (segmentIdx == 1)
                        {
                            for (int n = 0; n < segment.Length; n++)
                            {
                                result.Add(new RectangleF(
                                    new PointF(x + 10f + 14f * number, 5f),
                                    SymbolSize));
                                number++;
                            }
                        }
                        else if (segmentIdx == 2)
                        {
                            for (int n = 0; n < segment.Length; n++)
                            {
                                result.Add(new RectangleF(
                                    new PointF(x + 10f + 14f * number, 5f),
                                    SymbolSize));
                                number++;
                            }
                        }
                    }
                    // Counted for every segment so the branches above can tell the first, second
                    // and third segment apart.
                    segmentIdx++;
                }

                return result.ToArray();
            }
            return Preallocated<RectangleF>.EmptyArray;
        }

        /// <summary>
        /// Fills the whole canvas with rounded corners of 2.5 units.
        /// </summary>
        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        /// <summary>
        /// Drawn over the outer fill and inset by BorderSize, so only a 1.2-unit rim of the first
        /// brush shows.
        /// </summary>
        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b,
                new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
                InnerRoundingRadius);
        }

        /// <summary>
        /// Characters for which GlyphFont returns no path are skipped, but the caller still counts
        /// their cell. A dash uses the 21 by 17 size and is nudged 3 units right. Digits use
        /// SymbolSize, and all other characters use LetterSize.
        /// </summary>
        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            GraphicsPath p = GlyphFont.GetGlyph(c);
            if (p != null)
            {
                SizeF size;
                if (c == '-')
                {
                    size = DashSize;
                    pos.X += 3.0f;
                }
                else
                {
                    size = char.IsNumber(c) ? SymbolSize : LetterSize;
                }
                FillGlyph(g, b, p, size, pos);
            }
        }


        /// <summary>
        /// Separators are removed first, so "12-34567", "12 34567" and "1234567" render the same.
        /// Dash segments draw '-' in their own cells without consuming input. Every other position
        /// takes the next remaining character, so extra input is ignored and short input leaves
        /// trailing cells empty.
        /// </summary>
        protected void RenderPlate(Graphics gx, string plate)
        {
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");

            int plateCharIdx = 0;
            int posCharsIdx = 0;
            foreach (PlateSegment segment in Segments)
            {
                if (segment.Type == '-')
                {
                    for (int n = 0; n < segment.Length; n++)
                    {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[posCharsIdx++]);
                    }
                }
                else
                {
                    // The cell index moves on even when nothing is drawn, which keeps each
                    // character in the cell of its segment position.
                    for (int n = 0; n < segment.Length; n++, posCharsIdx++)
                    {
                        if (plateCharIdx < plate.Length && _charPositions.Length >= posCharsIdx + 1)
                        {
                            RenderGlyph(gx, ForegroundBrush, plate[plateCharIdx++], _charPositions[posCharsIdx]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With a border brush, the border, the inner panel and two emblem bitmaps are drawn.
        /// Without one, the whole canvas is filled with the background and no bitmaps appear.
        /// </summary>
        private void RenderBackground(Graphics gx)
        {
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);
                Bitmap bm = KwStencilResources.SvgArSymbKuwait.Value;
                // The overload of DrawImage that takes a point sizes an image by its resolution,
                // so this DPI sets how large the emblem appears. The bitmap comes from a shared
                // Lazy instance, so the setting also applies to the shared object.
                bm.SetResolution(900, 950);
                gx.DrawImage(bm, 4, 4.8f);
                // The second emblem sits 14 units below the first in the same left margin, at a
                // higher DPI, so it draws smaller.
                Bitmap bmHor = KwStencilResources.SvgEnSymbKuwaitHor.Value;
                bmHor.SetResolution(1100, 1150);
                gx.DrawImage(bmHor, 4, 18.8f);
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }
        }

        /// <summary>
        /// Drawing character sequence.
        /// </summary>
        /// <param name="gx">Drawing surface.</param>
        /// <param name="targetRect">Painting area in pixel dimensions.</param>
        /// <param name="plate">Country registration плате.</param>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // The ref call reshapes the rectangle before the scale is computed from it.
            BaseKwStencil.FixPaintRect(ref targetRect);
            Matrix matrix = gx.Transform;
            // This replaces the caller's transform rather than combining with it; the saved matrix
            // is put back in finally.
            gx.Transform = BaseKwStencil.SetScale(targetRect);

            try
            {
                RenderBackground(gx);
                // A null or empty plate draws only the background.
                if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                {
                    RenderPlate(gx, plate);
                }
            }
            finally
            {
                gx.Transform = matrix;
            }
        }

        #endregion
    }
}
