/*
 * Supplies the shared geometry and static drawing helpers for a plate drawn in a 104 by 60 unit
 * design space. These cover layout constants, glyph slot rectangles, character normalization and
 * validation, and routines that paint the border, panels, region box, flag, the RUS mark and plate
 * characters. Derived stencils fit the target with FixPaintRect and SetScale, paint backgrounds
 * first, then decorations and text. Every character goes through the same substitution table
 * before it is checked or looked up in GlyphFont, so Cyrillic and lowercase input render as
 * matching Latin capitals. RenderRegion picks a two- or three-slot row from how many characters
 * follow the main part.
 */
namespace Recar2.Controls
{
    /// <summary>
    /// All members are constants, static fields or static methods, so the class keeps no
    /// per-instance state; only GetRegionCode is left to derived classes.
    /// </summary>
    public abstract class BaseNewRusStencil : BasePlateControlStencil
    {
        #region Размеры

        /// <summary>
        /// Size of the whole plate in design units; every other coordinate here is in these units,
        /// and SetScale maps them onto the real target rectangle.
        /// </summary>
        protected const float DrawRegionWidth = 104;
        protected const float DrawRegionHeight = 60;

        /// <summary>
        /// The outer radius rounds the plate edge; the inner radius rounds the main panel and the
        /// region box, which are inset by BorderSize.
        /// </summary>
        protected const float OuterRoundingRadius = 4.5f;
        protected const float InnerRoundingRadius = 2.5f;

        /// <summary>
        /// Inset of the main panel on every side: 1.7 + 100.6 + 1.7 = 104 wide and 1.7 + 56.6 + 1.7
        /// = 60 high, so the panel exactly fills the plate inside the rim.
        /// </summary>
        protected const float BorderSize = 1.7f;

        protected const float MainPartWidth = 100.6f;
        protected const float MainPartHeight = 56.6f;

        /// <summary>
        /// The region box starts at (53.706, 30.566) and, being 48.594 wide, ends at x 102.3, the
        /// panel's right edge. Its height reaches y 61.832, which RenderBorderWithRegionSeparator
        /// clips to the panel bottom at 58.3.
        /// </summary>
        protected const float RegionHeight = 31.266f;

        protected const float RegionTopOffset = 30.566f;
        protected const float RegionLeftOffset = 53.706f;
        protected const float RegionWidth = 48.594f;

        protected const float RegionTextTopAlign = 33.5f;

        protected const float RegionTextSpacing = 15.0f;

        protected const float MainTextNumberTopAlign = 5.5f;

        protected const float MainTextNumberSpacing = 17.0f;
        
        protected const float MainTextSymbolTopAlign = 9.5f;

        protected const float MainTextSymbolTopAlignSecond = 34f;

        protected const float MainTextSymbolSpacing = 16.0f;

        protected const float zoneAcr = 3.5f;
        /// <summary>
        /// The vertical separator runs along x 53.706 from the panel bottom (58.3) up to 33.866.
        /// The horizontal one runs along y 30.566 from the panel's right edge (102.3) to 57.006.
        /// The arcs round the corner between them and their joints with the panel edges.
        /// </summary>
        protected const float SeparatorLineYstartX = RegionLeftOffset;
        protected const float SeparatorLineYstartY = 58.3f;
        protected const float SeparatorLineYendX = RegionLeftOffset;
        protected const float SeparatorLineYendY = 33.866f;
        protected const float SeparatorLineXstartX = 102.3f;
        protected const float SeparatorLineXstartY = RegionTopOffset;
        protected const float SeparatorLineXendX = 57.006f;
        protected const float SeparatorLineXendY = RegionTopOffset;

        protected const float XCoordinateArc = RegionLeftOffset;
        protected const float YCoordinateArc = RegionTopOffset;

        /// <summary>
        /// Every separator arc uses a 7 by 7 bounding box, a circle of radius 3.5, and a 90 degree
        /// sweep. Angles run clockwise from the positive x axis because y grows downward.
        /// </summary>
        protected const float WidthAcr = 7f;
        protected const float HeightAcr = 7f;
        protected const float StartAngleAcr = 180f;
        protected const float SweepAngleAcr = 90f;

        protected const float XCoordinateRoundAcrYleft = 46.706f;
        protected const float YCoordinateRoundArcYleft = 51.13f;

        protected const float XCoordinateRoundAcrYRight = RegionLeftOffset;
        protected const float YCoordinateRoundArcYRight = 51.13f;

        protected const float XCoordinateRoundAcrXBottom = 95.13f;
        protected const float YCoordinateRoundArcXBottom = 30.566f;
        protected const float XCoordinateRoundAcrXTop = 95.13f;
        protected const float YCoordinateRoundArcXTop = 23.566f;

        /// <summary>
        /// Left edges of the region digit rows, with digits 15 apart. Two digits sit at 63.5 and
        /// 78.5; three sit at 58, 73 and 88, so the shorter row starts further right inside the
        /// region box.
        /// </summary>
        private const float _2symbolRegionLeftOffset = 63.5f;
        private const float _3symbolRegionLeftOffset = 58f;

        #endregion

        /// <summary>
        /// Integer and float forms of the (0, 0, 104, 60) design rectangle; derived stencils build
        /// their gradient brushes over the integer one.
        /// </summary>
        protected static readonly System.Drawing.Rectangle DefaultPaintRect = new(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
        protected static readonly System.Drawing.RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

        /// <summary>
        /// Letters are 4 units shorter than digits (17 against 21). Derived layouts that put letter
        /// slots at y 9.5 instead of 5.5 therefore end both at y 26.5.
        /// </summary>
        protected static readonly System.Drawing.SizeF LetterSize = new(12, 17);
        protected static readonly System.Drawing.SizeF MainNumberSize = new(13, 21);

        protected static readonly System.Drawing.SizeF RegionNumberSize = new(9, 12);

        protected static readonly System.Drawing.SizeF RusGlyphSize = new(8f, 3f);

        /// <summary>
        /// The RUS mark sits 2 units further left and 0.9 higher when the flag is drawn beside it
        /// at x 85.
        /// </summary>
        protected static readonly System.Drawing.RectangleF RusGlyphPosWithFlag = new(new System.Drawing.PointF(68, 50.1f), RusGlyphSize);
        protected static readonly System.Drawing.RectangleF RusGlyphPosWithoutFlag = new(new System.Drawing.PointF(70, 51f), RusGlyphSize);

        /// <summary>
        /// Maps each Cyrillic letter that has a same-looking Latin capital, in both cases, to that
        /// Latin capital. Characters not in the table are only upper-cased by SanitizeChar and
        /// RenderGlyph.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<char, char> _charSubstitutionTable =
            new()
            {
                { 'а', 'A' },
                { 'в', 'B' },
                { 'е', 'E' },
                { 'к', 'K' },
                { 'м', 'M' },
                { 'н', 'H' },
                { 'о', 'O' },
                { 'р', 'P' },
                { 'с', 'C' },
                { 'т', 'T' },
                { 'у', 'Y' },
                { 'х', 'X' },

                { 'А', 'A' },
                { 'В', 'B' },
                { 'Е', 'E' },
                { 'К', 'K' },
                { 'М', 'M' },
                { 'Н', 'H' },
                { 'О', 'O' },
                { 'Р', 'P' },
                { 'С', 'C' },
                { 'Т', 'T' },
                { 'У', 'Y' },
                { 'Х', 'X' },
            };

        /// <summary>
        /// Region slots use RegionNumberSize (9 by 12) with their top at 33.5, just below the
        /// horizontal separator at 30.566.
        /// </summary>
        protected static readonly System.Drawing.RectangleF[] _2symbolRegionPositions =
            new[]
            {
                new System.Drawing.RectangleF(new System.Drawing.PointF(_2symbolRegionLeftOffset, RegionTextTopAlign), RegionNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(_2symbolRegionLeftOffset + RegionTextSpacing, RegionTextTopAlign), RegionNumberSize)
            };
        

        protected static readonly System.Drawing.RectangleF[] _3symbolRegionPositions =
            new[]
            {
                new System.Drawing.RectangleF(new System.Drawing.PointF(_3symbolRegionLeftOffset, RegionTextTopAlign), RegionNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(_3symbolRegionLeftOffset + RegionTextSpacing, RegionTextTopAlign), RegionNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(_3symbolRegionLeftOffset + RegionTextSpacing * 2, RegionTextTopAlign), RegionNumberSize)
            };

        /// <summary>
        /// Built once when the class is first used and shared by every stencil; RenderRUSGlyph only
        /// strokes it.
        /// </summary>
        private static readonly System.Drawing.Drawing2D.GraphicsPath _rusGlyph = CreateRUSGlyph();

    

        /// <summary>
        /// The implementation in BaseNewRusStencilWithRegionImpl returns the parsed region number,
        /// or -1 when the plate has no parsable region.
        /// </summary>
        public abstract int GetRegionCode(string plate);
        /// <summary>
        /// A table hit gives the Latin look-alike, so 'к' becomes 'K'. Anything else is
        /// upper-cased, so 'b' becomes 'B' and '5' stays '5'.
        /// </summary>
        protected static char SanitizeChar(char c)
        {
            if (!_charSubstitutionTable.TryGetValue(c, out char substituted))
            {
                substituted = char.ToUpper(c);
            }
            return substituted;
        }

        /// <summary>
        /// After normalization this accepts '#' and the twelve Latin capitals that have Cyrillic
        /// twins in the table. So 'x', 'Х' and 'X' all pass, while 'Z' or a digit fails.
        /// </summary>
        protected static bool ValidateSymbol(char c)
        {
            return SanitizeChar(c)
                is '#'
                or 'A'
                or 'B'
                or 'C'
                or 'E'
                or 'H'
                or 'K'
                or 'M'
                or 'O'
                or 'P'
                or 'T'
                or 'X'
                or 'Y';
        }

        /// <summary>
        /// Only the input is normalized, and mustBe is compared unchanged. A Cyrillic 'А' passed as
        /// mustBe can therefore never match, because the input is turned into Latin 'A'.
        /// </summary>
        protected static bool ValidateSymbol(char c, char mustBe)
        {
            return SanitizeChar(c) == mustBe;
        }

        /// <summary>
        /// Accepts '#' or any char.IsDigit character, with no normalization.
        /// </summary>
        protected static bool ValidateDigit(char c)
        {
            return c is '#' || char.IsDigit(c);
        }

        /// <summary>
        /// Draws characters into the slots in order. Characters past the slot count are left for
        /// RenderRegion, and a shorter plate fills only its leading slots.
        /// </summary>
        protected static void RenderMainPart(
            System.Drawing.Graphics gx,
            System.Drawing.Brush b,
            System.Drawing.RectangleF[] positions,
            string plate)
        {
            int len = plate.Length;
            if (len > positions.Length)
            {
                len = positions.Length;
            }

            for (int i = 0; i < len; i++)
            {
                RenderGlyph(gx, b, plate[i], positions[i]);
            }
        }

      /// <summary>
      /// Draws the characters from regionOffset on. One or two of them use the two-slot row; three
      /// or more use the three-slot row and ignore anything after the third; none draws nothing.
      /// With offset 6, "t262bk116" has length 9 = 6 + 3, so the three-slot row at x 58, 73 and 88
      /// is used.
      /// </summary>
      protected static void RenderRegion(
    System.Drawing.Graphics gx,
    System.Drawing.Brush b,
    string plate,
    int regionOffset)
{
    int len = plate.Length;

    if (len == regionOffset + 1)
    {
        RenderGlyph(gx, b, plate[regionOffset], _2symbolRegionPositions[0]);
    }
    else if (len == regionOffset + 2)
    {
        RenderGlyph(gx, b, plate[regionOffset], _2symbolRegionPositions[0]);
        RenderGlyph(gx, b, plate[regionOffset + 1], _2symbolRegionPositions[1]);
    }
    else if (len >= regionOffset + 3)
    {
        RenderGlyph(gx, b, plate[regionOffset], _3symbolRegionPositions[0]);
        RenderGlyph(gx, b, plate[regionOffset + 1], _3symbolRegionPositions[1]);
        RenderGlyph(gx, b, plate[regionOffset + 2], _3symbolRegionPositions[2]);
    }
}

        /// <summary>
        /// The region starts right after the last main slot, so the slot count doubles as the
        /// region offset.
        /// </summary>
        protected static void RenderPlate(
            System.Drawing.Graphics gx,
            System.Drawing.Brush b,
            System.Drawing.RectangleF[] positions,
            string plate)
        {
            RenderMainPart(gx, b, positions, plate);
            RenderRegion(gx, b, plate, positions.Length);
        }

        /// <summary>
        /// Paints white, blue and red horizontal stripes from the top, then a dark grey rounded
        /// outline around them. Each stripe is (8 - 1) / 3 ≈ 2.33 high but starts only 2 below the
        /// one before. Each later stripe therefore overlaps the one above by about 0.33, and the
        /// paint order decides which colour shows there.
        /// </summary>
        protected static void RenderFlag(System.Drawing.Graphics gx)
        {
            const float x = 85;
            const float y = 49;
            const float width = 13;
            const float height = 8;

            gx.FillRectangle(System.Drawing.Brushes.White, new System.Drawing.RectangleF(x + 0.5f, y + 0.5f + 0, width - 2, (height - 1) / 3));
            gx.FillRectangle(System.Drawing.Brushes.Blue, new System.Drawing.RectangleF(x + 0.5f, y + 0.5f + 2, width - 2, (height - 1) / 3));
            gx.FillRectangle(System.Drawing.Brushes.Red, new System.Drawing.RectangleF(x + 0.5f, y + 0.5f + 4, width - 2, (height - 1) / 3));

            using System.Drawing.Pen borderPen = new(System.Drawing.Color.FromArgb(60, 60, 60), 1);
            DrawRoundedRectangle(gx, borderPen, new System.Drawing.RectangleF(x, y, width, height), 1f);
        }

        /// <summary>
        /// Normalizes as SanitizeChar does, looks the result up in GlyphFont and fills it; a null
        /// glyph draws nothing. The size passed is MainNumberSize for numeric characters and
        /// LetterSize otherwise, whatever the slot rectangle's own size.
        /// </summary>
        protected static void RenderGlyph(
            System.Drawing.Graphics g,
            System.Drawing.Brush b,
            char c,
            System.Drawing.RectangleF pos)
        {
            if (!_charSubstitutionTable.TryGetValue(c, out char substituted))
            {
                substituted = char.ToUpper(c);
            }

            System.Drawing.Drawing2D.GraphicsPath glyph = GlyphFont.GetGlyph(substituted);
            if (glyph is not null)
            {
                FillGlyph(
                    g,
                    b,
                    glyph,
                    char.IsNumber(substituted)
                        ? MainNumberSize
                        : LetterSize,
                    pos);
            }
        }

        /// <summary>
        /// Strokes the shared RUS path with a pen instead of filling it, sized by RusGlyphSize at
        /// pos.
        /// </summary>
        protected static void RenderRUSGlyph(System.Drawing.Graphics g, System.Drawing.Pen p, System.Drawing.RectangleF pos)
        {
            DrawGlyph(
                g,
                p,
                _rusGlyph,
                RusGlyphSize,
                pos);
        }

        /// <summary>
        /// Fills the whole plate; the panels painted afterwards leave only a 1.7 unit rim of this
        /// brush visible.
        /// </summary>
        protected static void RenderBorderBackground(System.Drawing.Graphics gx, System.Drawing.Brush b)
        {
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        protected static void RenderMainPartBackground(System.Drawing.Graphics gx, System.Drawing.Brush b)
        {
            FillRoundedRectangle(
                gx,
                b,
                new System.Drawing.RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
                InnerRoundingRadius);
        }

        /// <summary>
        /// Uses one brush for both the main panel and the region box.
        /// </summary>
        protected static void RenderBorderWithRegionSeparator(
            System.Drawing.Graphics gx,
            System.Drawing.Brush borderBrush,
            System.Drawing.Brush backgroundBrush)
        {
            RenderBorderWithRegionSeparator(
                gx,
                borderBrush,
                backgroundBrush,
                backgroundBrush);
        }

        /// <summary>
        /// Fills come before the separator strokes, so the lines are not covered by a later fill.
        /// </summary>
        protected static void RenderBorderWithRegionSeparator(
            System.Drawing.Graphics gx,
            System.Drawing.Brush borderBrush,
            System.Drawing.Brush mainBackgroundBrush,
            System.Drawing.Brush regionBackgroundBrush)
        {
            RenderBorderBackground(
                gx,
                borderBrush);
            RenderMainPartBackground(
                gx,
                mainBackgroundBrush);
            // Intersecting with the main panel trims the region box to a 48.594 by 27.734 box at
            // (53.706, 30.566), ending at the panel bottom 58.3.
            FillRoundedRectangle(
                gx,
                regionBackgroundBrush,
                System.Drawing.RectangleF.Intersect(
                    new System.Drawing.RectangleF(RegionLeftOffset, RegionTopOffset, RegionWidth, RegionHeight),
                    new System.Drawing.RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight)),
                InnerRoundingRadius);

            System.Drawing.Drawing2D.GraphicsPath s = new ();
            System.Drawing.Drawing2D.GraphicsPath v = new();

            // Separator strokes are black at the border thickness, whatever the border brush is.
            System.Drawing.Pen borderPen = new(System.Drawing.Color.Black, BorderSize);

           

            v.AddLine(SeparatorLineYstartX, SeparatorLineYstartY, SeparatorLineYendX, SeparatorLineYendY);
            
                
            s.AddLine(SeparatorLineXstartX, SeparatorLineXstartY, SeparatorLineXendX, SeparatorLineXendY);

            gx.DrawPath(borderPen, s);
            gx.DrawPath(borderPen, v);
            // Quarter circle centred (57.206, 34.066), from (53.706, 34.066) to (57.206, 30.566);
            // it rounds the inside corner where the two separators meet.
            gx.DrawArc(borderPen, XCoordinateArc, YCoordinateArc, WidthAcr, HeightAcr, StartAngleAcr, SweepAngleAcr);
            // Centre (50.206, 54.63), from 0 to 90 degrees: a fillet left of the vertical line,
            // ending near the panel bottom at y 58.13.
            gx.DrawArc(borderPen, XCoordinateRoundAcrYleft, YCoordinateRoundArcYleft, WidthAcr, HeightAcr, 0f, SweepAngleAcr);


            // Centre (57.206, 54.63), from 90 to 180 degrees: the matching fillet right of the
            // vertical line.
            gx.DrawArc(
                borderPen,
                XCoordinateRoundAcrYRight,
                YCoordinateRoundArcYRight,
                WidthAcr,
                HeightAcr,
                SweepAngleAcr,
                SweepAngleAcr);

            // Centre (98.63, 34.066), from 270 to 360 degrees: a fillet below the horizontal line,
            // ending near the panel's right edge at x 102.13.
            gx.DrawArc(
                borderPen,
                XCoordinateRoundAcrXBottom,
                YCoordinateRoundArcXBottom,
                WidthAcr,
                HeightAcr,
                270f,
                SweepAngleAcr);

            // Centre (98.63, 27.066), from 0 to 90 degrees: the matching fillet above the
            // horizontal line.
            gx.DrawArc(
                borderPen,
                XCoordinateRoundAcrXTop,
                YCoordinateRoundArcXTop,
                WidthAcr,
                HeightAcr,
                0f,
                SweepAngleAcr);
        }

        /// <summary>
        /// Same outer fill and inner panel as RenderBorderBackground followed by
        /// RenderMainPartBackground, with no region box or separators.
        /// </summary>
        protected static void RenderBorderWithoutRegionSeparator(
            System.Drawing.Graphics gx,
            System.Drawing.Brush borderBrush,
            System.Drawing.Brush backgroundBrush)
        {
            RenderBorderBackground(gx, borderBrush);

            FillRoundedRectangle(
                gx,
                backgroundBrush,
                new System.Drawing.RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
                InnerRoundingRadius);
        }

        protected static void FixPaintRect(ref System.Drawing.Rectangle targetRect)
        {
            // Passes the design aspect ratio 104 / 60 ≈ 1.733 to the base overload.
            FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
        }

        /// <summary>
        /// Only the width sets the scale, which is applied to both axes; a 208 wide rect gives 2.
        /// Matrix calls prepend by default, so points are scaled first and then offset. In that
        /// example (104, 60) maps to (X + 208, Y + 120).
        /// </summary>
        protected static System.Drawing.Drawing2D.Matrix SetScale(System.Drawing.Rectangle rect)
        {
            float scaleFactor = rect.Width / DrawRegionWidth;
            System.Drawing.Drawing2D.Matrix m = new();

            if ((rect.X != 0) || (rect.Y != 0))
            {
                m.Translate(rect.X, rect.Y);
            }

            if (scaleFactor != 1)
            {
                m.Scale(scaleFactor, scaleFactor);
            }

            return m;
        }

        /// <summary>
        /// Builds the RUS mark as open strokes spanning about x 0 to 14.4 and y -0.5 to 5.4.
        /// StartFigure before each later letter keeps the path from joining it to the end of the
        /// previous one.
        /// </summary>
        private static System.Drawing.Drawing2D.GraphicsPath CreateRUSGlyph()
        {
            System.Drawing.Drawing2D.GraphicsPath glyph = new();

            // Р
            glyph.AddLines(
                new[]
                {
                        new System.Drawing.PointF(0, 5.4f),
                        new System.Drawing.PointF(0, 0),
                        new System.Drawing.PointF(1, 0)
                });
            // Half circle on the 3 by 3 box from the top (1.5, 0) round the right to (1.5, 3); the
            // path joins (1, 0) to the arc start.
            glyph.AddArc(0, 0, 3, 3, -90, StartAngleAcr);
            glyph.AddLines(
                new[]
                {
                        new System.Drawing.PointF(0, 3),
                        new System.Drawing.PointF(2, 3),
                        new System.Drawing.PointF(zoneAcr, 5),
                        new System.Drawing.PointF(zoneAcr, 5.4f)
                });

            // У
            glyph.StartFigure();
            glyph.AddLine(9, -.5f, 9, 2);
            // Half circle on the box (5, 1, 4, 4) from (9, 3) clockwise through the bottom to (5,
            // 3). The next line is joined from that end point.
            glyph.AddArc(5, 1, 4, 4, 0, StartAngleAcr);
            glyph.AddLine(5, -0.5f, 5, 2);

            // С
            glyph.StartFigure();
            glyph.AddLine(14.4f, 0, 13, 0);
            const float glyphAcrs = 2;
            // The first arc runs counter-clockwise from (12, 0) to (12, 2.5). The second runs
            // clockwise from (13, 2.5) to (13, 5), where the bottom stroke starts.
            glyph.AddArc(11f, 0, glyphAcrs, InnerRoundingRadius, -90, -180);
            glyph.AddArc(12, InnerRoundingRadius, glyphAcrs, InnerRoundingRadius, -90, StartAngleAcr);
            glyph.AddLine(13, 5, 10.6f, 5);

            return glyph;
        }
    }
}
