/*
 * Supplies the layout and drawing primitives for a two-line plate whose geometry is fixed in an 84
 * by 60 unit space, with a region box in the lower right. Constants and static rectangles say
 * where the border, main field, region field, flag stripes and glyph slots sit in that space.
 * Derived classes map that space onto the target (FixPaintRect, then SetScale) and call the Render
 * methods with background layers first. Characters pass through the same folding as SanitizeChar,
 * which turns Cyrillic lookalikes and lowercase into uppercase Latin, before validation or glyph
 * lookup. RenderPlate splits a plate string into main-part characters and trailing region
 * characters by the length of the positions array.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
#pragma warning disable 0649


namespace Recar2.Controls
{
    /// <summary>
    /// Validate, Draw and SamplePlate remain for subclasses; everything else is static layout data
    /// and helpers, except the flag brushes, RenderFlag and RenderRsoGlyph, which are instance
    /// members.
    /// </summary>
    public abstract class BaseTwoLinesOsStencil : BasePlateControlStencil
    {
        #region internal fields

        /// <summary>
        /// All geometry below is in these plate units; SetScale later maps the 84-unit width onto
        /// the target width.
        /// </summary>
        protected const float DrawRegionWidth = 84;
        protected const float DrawRegionHeight = 60;
        protected const float OuterRoundingRadius = 4.5f;
        protected const float InnerRoundingRadius = 2.5f;
        protected const float BorderSize = 1.7f;
        /// <summary>
        /// The main field is the plate less the border on both sides: 84 - 2*1.7 = 80.6 wide and 60
        /// - 2*1.7 = 56.6 tall, placed at (1.7, 1.7).
        /// </summary>
        protected const float MainPartWidth = 80.6f;
        protected const float MainPartHeight = 56.6f;
        /// <summary>
        /// RegionLeftOffset + RegionWidth = 82.3, which is the main field's right edge. The
        /// region's bottom, 30.566 + 31.266, overshoots the main field's bottom at 58.3, so
        /// RenderBorderWithRegionSeparator intersects the two rectangles, leaving a region 27.734
        /// tall.
        /// </summary>
        protected const float RegionHeight = 31.265999f;
        protected const float RegionTopOffset = 30.566f;
        protected const float RegionLeftOffset = 43.506f;
        protected const float RegionWidth = 38.794f;
        protected const float RegionTextTopAlign = 36;
        protected const float RegionTextSpacing = 15;
        protected const float MainTextNumberTopAlign = 5.5f;
        protected const float MainTextNumberSpacing = 17;
        protected const float MainTextSymbolTopAlign = 9.5f;
        protected const float MainTextSymbolTopAlignSecond = 36;
        protected const float MainTextSymbolSpacing = 16;
        protected const float zoneAcr = 3.5f;
        protected const float SeparatorLineYstartX = 43.506f;
        protected const float SeparatorLineYstartY = 58.3f;
        protected const float SeparatorLineYendX = 43.506f;
        protected const float SeparatorLineYendY = 33.866f;
        protected const float SeparatorLineXstartX = 82.3f;
        protected const float SeparatorLineXstartY = 30.566f;
        protected const float SeparatorLineXendX = 46.806f;
        protected const float SeparatorLineXendY = 30.566f;
        protected const float XCoordinateArc = 43.506f;
        protected const float YCoordinateArc = 30.566f;
        protected const float WidthAcr = 7;
        protected const float HeightAcr = 7;
        protected const float StartAngleAcr = 180;
        protected const float SweepAngleAcr = 90;
        protected const float XCoordinateRoundAcrYleft = 36.506f;
        protected const float YCoordinateRoundArcYleft = 51.13f;
        protected const float XCoordinateRoundAcrYRight = 43.506f;
        protected const float YCoordinateRoundArcYRight = 51.13f;
        protected const float XCoordinateRoundAcrXBottom = 75.13f;
        protected const float YCoordinateRoundArcXBottom = 30.566f;
        protected const float XCoordinateRoundAcrXTop = 75.13f;
        protected const float YCoordinateRoundArcXTop = 23.566f;

        /// <summary>
        /// Integer and float forms of the full plate area at the origin; TwoLinesOsStencil uses the
        /// integer form as its gradient bounds.
        /// </summary>
        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

        private static readonly float indent = 42;
        private static readonly float HeightBackground = DrawRegionHeight - (indent * 2)- 1.7f * 2;
        private static readonly float WeightBackground = 14;

        /// <summary>
        ///   Letters size in millimeters
        /// </summary>
        protected static readonly SizeF LetterSize = new SizeF(12, 17);

        /// <summary>
        /// Glyph sizes are the units each glyph path is drawn in. RenderGlyph picks MainNumberSize
        /// for numeric characters and LetterSize for all others, and FillGlyph rescales that size
        /// to the slot's own size.
        /// </summary>
        protected static readonly SizeF MainNumberSize = new SizeF(13, 21);
        protected static readonly SizeF RegionNumberSize = new SizeF(12, 17);

        /// <summary>
        /// The white stripe starts at (47.7, 33.7), and each stripe is 30 by 5. Each following
        /// stripe starts 4 units lower and overlaps the one above by 1 unit, so the three bands
        /// cover y 33.7 to 46.7 with no gaps.
        /// </summary>
        private static readonly float FlagWhitePosX = BorderSize + indent + 4;
        private static readonly float FlagWhitePosY = BorderSize + indent - 10;
        private static readonly float FlagWhiteWidth = 30;
        private static readonly float FlagWhiteHeight = 5;

        private static readonly float FlagRedPosX = FlagWhitePosX;
        private static readonly float FlagRedPosY = FlagWhitePosY + FlagWhiteHeight - 1;
        private static readonly float FlagRedWidth = FlagWhiteWidth;
        private static readonly float FlagRedHeight = FlagWhiteHeight;

        private static readonly float FlagYellowPosX = FlagWhitePosX;
        private static readonly float FlagYellowPosY = FlagRedPosY + FlagRedHeight - 1;
        private static readonly float FlagYellowWidth = FlagRedWidth;
        private static readonly float FlagYellowHeight = FlagRedHeight;

        private static readonly RectangleF FlagWhiteRects = new RectangleF(FlagWhitePosX, FlagWhitePosY, FlagWhiteWidth, FlagWhiteHeight);

        private static readonly RectangleF FlagRedRects = new RectangleF(FlagRedPosX, FlagRedPosY, FlagRedWidth, FlagRedHeight);

        private static readonly RectangleF FlagYellowRects = new RectangleF(FlagYellowPosX, FlagYellowPosY, FlagYellowWidth, FlagYellowHeight);


        /// <summary>
        /// Each property access creates a new SolidBrush.
        /// </summary>
        public Brush FlagOsWhiteBrush => new SolidBrush(Color.White);

        public Brush FlagOsRedBrush => new SolidBrush(Color.Red);

        public Brush FlagOsYellowBrush => new SolidBrush(Color.FromArgb(255, 223, 0));

        /// <summary>
        ///   Plate contains the symbols from the set:
        ///     {
        ///         1, 2, 3, 4, 5, 6, 7, 8, 9, 0,
        ///         A, B, C, E, H, K, M, O, P, T, X, Y
        ///     }
        ///   The cyrillic symbols must be replaced with latin lookalike symbols according
        ///   to the substitution table:
        ///       "cyr4lat" : {'а' : 'A', 'в' : 'B', 'е' : 'E', 'к' : 'K', 'м' : 'M', 'н' : 'H', 'о' : 'O', 'р' : 'P', 'с' : 'C', 'т' : 'T', 'у' : 'Y', 'х' : 'X',
        ///                    'А' : 'A', 'В' : 'B', 'Е' : 'E', 'К' : 'K', 'М' : 'M', 'Н' : 'H', 'О' : 'O', 'Р' : 'P', 'С' : 'C', 'Т' : 'T', 'У' : 'Y', 'Х' : 'X' 
        ///
        /// </summary>
        private static readonly Dictionary<char, char> _charSubstitutionTable = new Dictionary<char, char>()
        {
            { 'а', 'A' }, { 'в', 'B' },  { 'е', 'E' }, { 'к', 'K' }, { 'м', 'M' }, { 'н', 'H' }, { 'о', 'O' }, { 'р', 'P' },
            { 'с', 'C' }, { 'т', 'T' },  { 'у', 'Y' }, { 'х', 'X' },
            { 'А', 'A' }, { 'В', 'B' },  { 'Е', 'E' }, { 'К', 'K' }, { 'М', 'M' }, { 'Н', 'H' }, { 'О', 'O' }, { 'Р', 'P' },
            { 'С', 'C' }, { 'Т', 'T' },  { 'У', 'Y' }, { 'Х', 'X' },
        };

        /// <summary>
        /// Slots for up to two region characters on the lower line, at x 50 and 65 and y 36; a
        /// single region character uses index 0.
        /// </summary>
        protected static readonly RectangleF[] _2symbolRegionPositions =
            {
                new RectangleF(new PointF(50, 36), RegionNumberSize),
                new RectangleF(new PointF(65, 36), RegionNumberSize)
            };

        private static readonly SizeF RsoGlyphSize = new SizeF(32, 18);

        private const float _2symbolRegionLeftOffset = 50;

        /// <summary>
        /// The position size equals RsoGlyphSize, so DrawGlyph only translates the path to (51.5,
        /// 48.5) and adds no scaling.
        /// </summary>
        private static readonly RectangleF RsoGlyphPos = new RectangleF(new PointF(51.5f, 48.5f), RsoGlyphSize);

        /// <summary>
        /// Built once when the type initialises and shared by every instance through
        /// RenderRsoGlyph.
        /// </summary>
        private static readonly GraphicsPath _rsoGyph = CreateRsoGlyph();

        #endregion


        #region utility methods

        /// <summary>
        /// The table lookup takes priority, so Cyrillic lookalikes become Latin capitals. Any other
        /// character is upper-cased with the current culture, so 'm' becomes 'M' and '5' stays
        /// unchanged.
        /// </summary>
        protected static char SanitizeChar(char c)
        {
            if (!_charSubstitutionTable.TryGetValue(c, out char res))
                res = char.ToUpper(c);
            return res;
        }

        /// <summary>
        /// Accepts '#' and the twelve Latin letters listed below, after sanitising; digits are
        /// rejected here and checked by ValidateDigit instead.
        /// </summary>
        protected static bool ValidateSymbol(char c)
        {
            switch (SanitizeChar(c))
            {
                case '#':
                case 'A':
                case 'B':
                case 'C':
                case 'E':
                case 'H':
                case 'K':
                case 'M':
                case 'O':
                case 'P':
                case 'T':
                case 'X':
                case 'Y':
                    return true;
                default:
                    return false;
            }
        }

        protected static bool ValidateSymbol(char c, char mustBe)
        {
            return SanitizeChar(c) == mustBe;
        }

        /// <summary>
        /// The character is not sanitised: this accepts '#' or anything char.IsDigit treats as a
        /// decimal digit, which includes non-ASCII Unicode digits.
        /// </summary>
        protected static bool ValidateDigit(char c)
        {
            return c == '#' || char.IsDigit(c);
        }

        /// <summary>
        /// Draws min(plate length, slot count) characters into successive slots, so a short plate
        /// leaves trailing slots empty and extra characters are left to RenderRegion.
        /// </summary>
        protected static void RenderMainPart(Graphics gx, Brush b, RectangleF[] positions, string plate)
        {
            int len = plate.Length;
            if (len > positions.Length)
                len = positions.Length;
            for (int i = 0; i < len; i++)
                RenderGlyph(gx, b, plate[i], positions[i]);
        }

        /// <summary>
        /// Draws region characters only when exactly one or two follow regionOffset; any other
        /// plate length draws no region glyph here.
        /// </summary>
        protected static void RenderRegion(Graphics gx, Brush b, string plate, int regionOffset)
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
        }

        /// <summary>
        /// Region characters are read from the index equal to the number of main slots, so the main
        /// part has to fill every slot for the region to line up.
        /// </summary>
        protected static void RenderPlate(Graphics gx, Brush b, RectangleF[] positions, string plate)
        {
            RenderMainPart(gx, b, positions, plate);
            RenderRegion(gx, b, plate, positions.Length);
        }

        #region stencil-specific methods to be reused by derived classes


        /// <summary>
        /// Folds the character the same way SanitizeChar does, and the numeric test on the folded
        /// character chooses the source glyph size. When GlyphFont returns null, the slot stays
        /// empty.
        /// </summary>
        protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            if (!_charSubstitutionTable.TryGetValue(c, out char uc))
                uc = char.ToUpper(c);
            var glyph = GlyphFont.GetGlyph(uc);
            if (glyph != null)
                FillGlyph(g, b, glyph, char.IsNumber(uc) ? MainNumberSize : LetterSize, pos);
        }

        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b,
                new RectangleF(
                    BorderSize,
                    BorderSize,
                    MainPartWidth,
                    MainPartHeight),
                InnerRoundingRadius);
        }

        /// <summary>
        /// Paints in layers, so the order matters: the whole plate in the border brush, then the
        /// inset main field, then the clipped region field, then two black separator lines of
        /// border width on top. The vertical line runs at x 43.506 from y 58.3 up to 34.866, and
        /// the horizontal one runs at y 30.566 from x 82.3 to 46.806. Both stop 3.3 units short of
        /// the region's top-left corner.
        /// </summary>
        protected static void RenderBorderWithRegionSeparator(Graphics gx, Brush borderBrush, Brush mainBackgroundBrush, Brush regionBackgroundBrush)
        {
            RenderBorderBackground(gx, borderBrush);
            RenderMainPartBackground(gx, mainBackgroundBrush);
            FillRoundedRectangle(gx, regionBackgroundBrush,
                RectangleF.Intersect(new RectangleF(RegionLeftOffset, RegionTopOffset, RegionWidth, RegionHeight),
                    new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight)), InnerRoundingRadius);
            var rctPath = new GraphicsPath();
            var pen = new Pen(Color.Black, BorderSize);

            //line between the left and the right side of plate
            var crcPath = new GraphicsPath();
            crcPath.AddLine(new PointF(SeparatorLineYstartX, SeparatorLineYstartY), new PointF(SeparatorLineYstartX, 34.866f));
            rctPath.AddLine(new PointF(SeparatorLineXstartX, SeparatorLineXstartY), new PointF(SeparatorLineXendX, SeparatorLineXendY));
            gx.DrawPath(pen, rctPath);
            gx.DrawPath(pen, crcPath);
        }

        /// <summary>
        /// Fills the stripes top to bottom, so each lower stripe covers the 1-unit overlap of the
        /// one above; all corner flags are false, which gives square-cornered bands. The thin gray
        /// outline that follows places its right and bottom edges 1 unit inside the stripe
        /// rectangles.
        /// </summary>
        protected void RenderFlag(Graphics g)
        {

            GraphicsPath whiteRgn = GetRoundedRectangle(FlagWhiteRects, InnerRoundingRadius, false,false, false, false);
            GraphicsPath redRgn = GetRoundedRectangle(FlagRedRects, InnerRoundingRadius, false, false, false, false);
            GraphicsPath yellowRgn = GetRoundedRectangle(FlagYellowRects, InnerRoundingRadius, false, false, false, false);

            g.FillPath(FlagOsWhiteBrush, whiteRgn);
            g.FillPath(FlagOsRedBrush, redRgn);
            g.FillPath(FlagOsYellowBrush, yellowRgn);

            Pen pen = new Pen(Color.Gray, 0.17f);
            g.DrawLine(pen, new PointF(FlagWhitePosX, FlagWhitePosY), new PointF(FlagWhitePosX + FlagWhiteWidth-1, FlagWhitePosY));//White-top
            g.DrawLine(pen, new PointF(FlagYellowPosX, FlagYellowPosY + FlagYellowHeight-1), new PointF(FlagYellowPosX + FlagYellowWidth-1, FlagYellowPosY + FlagYellowHeight-1)); //bottom
            g.DrawLine(pen, new PointF(FlagWhitePosX, FlagWhitePosY), new PointF(FlagWhitePosX, FlagYellowPosY + FlagYellowHeight-1));//left
            g.DrawLine(pen, new PointF(FlagWhitePosX + FlagWhiteWidth-1, FlagWhitePosY), new PointF(FlagYellowPosX + FlagYellowWidth-1, FlagYellowPosY + FlagYellowHeight-1));//right
        } 

        /// <summary>
        /// The path coordinates fit inside the 32 by 18 glyph box. StartFigure before the second
        /// and third parts keeps GDI+ from joining them to the previous figure with a connecting
        /// line. The last part is a full 360-degree arc inside (16, -0.2, 6, 7.2).
        /// </summary>
        private static GraphicsPath CreateRsoGlyph()
        {
            var res = new GraphicsPath();

            res.AddLines(new PointF[]
            {
                new PointF(0,7.2f) , //bl
                new PointF(0, 0), //tl
                new PointF(2,0), //tr

            });
            res.AddArc(new RectangleF(1, 0, 3, 4), -90, 180);
            res.AddLines(new PointF[]
            {
                new PointF(0,4), //br
                new PointF(2,4), //bl
                new PointF(4.5f,6), //tl
                new PointF(4.5f,7.2f) //tr

            });
            res.StartFigure();
            res.AddLine(13, 0, 10, 0);
            res.AddArc(new RectangleF(8, 0, 3, zoneAcr), -90, -180);// tl
            res.AddArc(new RectangleF(10, zoneAcr, 3, zoneAcr), -90, 180);//tr
            res.AddLine(10, 7, 8, 7);
            res.StartFigure();
            res.AddArc(new RectangleF(16, -0.2f, 6, 7.2f), 0, 360); // s

            return res;
        }

        /// <summary>
        /// Draws the glyph as an outline rather than a fill, using a 1.5-unit pen that scales with
        /// the current transform.
        /// </summary>
        protected void RenderRsoGlyph(Graphics g)
        {
            var pn = new Pen(Pens.Black.Color, 1.5f);
            DrawGlyph(g, pn, _rsoGyph, RsoGlyphSize, RsoGlyphPos);
        }

        #endregion // stencil-specific methods to be reused by derived classes


        #endregion // utility methods


        /// <summary>
        /// Uses the plate's 84:60 ratio (1.4), so the scale SetScale derives from the width also
        /// fits the height.
        /// </summary>
        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
        }

        /// <summary>
        /// Scales uniformly by target width / 84, which matches the height scale only after
        /// FixPaintRect. Matrix operations prepend by default, so points are scaled first and then
        /// offset. Example: a 168x120 rectangle at (10, 20) gives scale 2, which maps plate point
        /// (84, 60) to (178, 140).
        /// </summary>
        protected static Matrix SetScale(Rectangle rect)
        {
            float squareSize = rect.Width / DrawRegionWidth;
            Matrix mx = new Matrix();
            if ((rect.X != 0) || (rect.Y != 0))
                mx.Translate(rect.X, rect.Y);
            if (squareSize != 1.0F)
                mx.Scale(squareSize, squareSize);
            return mx;
        }

    }
}
#pragma warning restore 0649
