/*
 * Supplies outline shapes for single characters as GraphicsPath objects, in coordinates with the
 * origin at the top left and y growing downward. Digits are drawn by hand from lines, arcs, pies
 * and ellipses inside a 13 by 21 box, and uppercase letters inside a box up to 14 wide and 17
 * tall; '*', '#' and '?' are traced from a bold generic sans-serif font instead. All of these are
 * stored in one static dictionary when the class is first used. GetGlyph reads from that
 * dictionary and, for any other character, traces it from the font once and keeps the result, so
 * GlyphPresent reports whether a character is built in or has already been requested.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Recar2.Controls
{
    /// <summary>
    /// Returned paths are the dictionary's own instances, not copies, so the class owns them: a
    /// caller that transforms one changes that glyph for every later caller, and one that disposes
    /// it leaves a disposed path in the cache.
    /// </summary>
    public static class GlyphFont
    {
        /// <summary>
        /// The value 14 serves both as a width (O, Q, G, M, W) and as a y-coordinate or height (A's
        /// crossbar, inner edges of D, E, L and Z, the lower loop of 8), so changing it moves
        /// horizontal and vertical edges of those glyphs together.
        /// </summary>
        private const float LetterSlotWidth = 14f;

        /// <summary>
        /// Built once by the static initializer; every factory runs at type load, including the
        /// font-based ones, so a failing font lookup surfaces as a type initialization error.
        /// </summary>
        private static readonly Dictionary<char, GraphicsPath> _glyphs = new()
        {
            {'0', CreateGlyph0() }, {'1', CreateGlyph1()}, {'2', CreateGlyph2()}, {'3', CreateGlyph3()}, {'4', CreateGlyph4()}, 
            {'5', CreateGlyph5()}, {'6', CreateGlyph6()}, {'7', CreateGlyph7()}, {'8', CreateGlyph8()}, {'9', CreateGlyph9()},
            {'A', CreateGlyphA()}, {'B', CreateGlyphB()}, {'C', CreateGlyphC()}, {'D', CreateGlyphD()}, {'E', CreateGlyphE()}, 
            {'F', CreateGlyphF()}, {'G', CreateGlyphG()}, {'H', CreateGlyphH()}, {'I', CreateGlyphI()}, {'J', CreateGlyphJ()}, 
            {'K', CreateGlyphK()}, {'L', CreateGlyphL()}, {'M', CreateGlyphM()}, {'N', CreateGlyphN()}, {'O', CreateGlyphO()}, 
            {'P', CreateGlyphP()}, {'Q', CreateGlyphQ()}, {'R', CreateGlyphR()}, {'S', CreateGlyphS()}, {'T', CreateGlyphT()}, 
            {'U', CreateGlyphU()}, {'V', CreateGlyphV()}, {'W', CreateGlyphW()}, {'X', CreateGlyphX()}, {'Y', CreateGlyphY()}, 
            {'Z', CreateGlyphZ()},
            {'*', CreateGlyphAsterisk()}, {'#', CreateGlyphSharp()}, {'?', CreateGlyphFromFont('?')}, {'-', CreateGlyphMinus()},
        };


        /// <summary>
        /// Lookups are case sensitive: 'a' misses the prebuilt 'A', so it gets its own font-traced
        /// glyph, stored under 'a'.
        /// </summary>
        public static GraphicsPath GetGlyph(char c)
        {
            if (!_glyphs.TryGetValue(c, out var glyph))
            {
                // Only reached on a miss, so the Add below never meets an existing key and the
                // font is consulted once per character.
                glyph = CreateGlyphFromFont(c);
                _glyphs.Add(c, glyph);
            }
            return glyph;
        }

        /// <summary>
        /// Checks only the dictionary, so the answer depends on earlier calls: GlyphPresent('a') is
        /// false until GetGlyph('a') has run, and true afterwards.
        /// </summary>
        public static bool GlyphPresent(char c)
            => _glyphs.ContainsKey(c);

        #region GlyphCreation
        /// <summary>
        /// An outer ellipse fills the 13 by 21 digit box, and an inner 7 by 15 ellipse is inset by
        /// 3 on each side; under the path's default alternate fill mode, the inner one becomes the
        /// hole when the path is filled.
        /// </summary>
        private static GraphicsPath CreateGlyph0()
        {
            var glyph0 = new GraphicsPath();
            glyph0.AddEllipse(0, 0, 13, 21);
            glyph0.AddEllipse(3, 3, 7, 15);
            return glyph0;
        }
        /// <summary>
        /// Traces the one as a single polygon: the stem from x 9 to 12 down to the baseline at 21,
        /// then the short diagonal flag back up to (8,0). The last point repeats the first.
        /// </summary>
        private static GraphicsPath CreateGlyph1()
        {
            var glyph1 = new GraphicsPath();
            glyph1.AddLines(new PointF[]{
                new (12,0),
                new (12,21),
                new (9,21),
                new (9,4),
                new (8,4),
                new (3.5f, 8.5f),
                new (2.5f, 7.5f),
                new (1.5f, 6.5f),
                new (8,0),
                new (12,0) });
            glyph1.CloseFigure();
            return glyph1;
        }
        /// <summary>
        /// Within one figure, GraphicsPath joins the end of each added piece to the start of the
        /// next with a straight line. So the outer top arc, the stroke down to the base bar between
        /// y 18 and 21, and the small 6 by 4 inner arc form one outline, which CloseFigure ends
        /// back at the first point.
        /// </summary>
        private static GraphicsPath CreateGlyph2()
        {
            var glyph2 = new GraphicsPath();
            glyph2.AddArc(0, 0, 12, 10, 0, -180);
            glyph2.AddLines(new PointF[] {
                new (12,5),
                new (12,6.5f),
                new (11,8.8f),
                new (5,17),
                new (5,18),
                new (12,18),
                new (12,21),
                new (0,21),
                new (0,19.5f),
                new (1,17.5f),
                new (8,8),
                new (9,6),
                new (9,5)});
            glyph2.AddArc(3, 3, 6, 4, 0, -180);
            glyph2.CloseFigure();
            return glyph2;
        }
        /// <summary>
        /// A 253-degree lower arc and a 290-degree inner arc cover most of the bowl in single
        /// calls. The polyline between them draws the flat top bar from y 0 to 3 and the diagonal
        /// from (9.5,3) down to the bowl.
        /// </summary>
        private static GraphicsPath CreateGlyph3()
        {
            var glyph3 = new GraphicsPath();
            glyph3.AddArc(0, 9, 13, 12, -180, -253);
            glyph3.AddLines(new PointF[] {
                new (5,12),
                new (4,12),
                new (4,10),
                new (9.5f,3),
                new (0,3),
                new (0,0),
                new (13,0),
                new (13,3),
                new (8,9.5f)});
            glyph3.AddArc(3, 11.5f, 7, 6.5f, -110, 290);
            glyph3.CloseFigure();
            return glyph3;
        }
        /// <summary>
        /// One polyline that returns to its start (12,9): the stem at x 9 to 12, the crossbar
        /// between y 12 and 15, and the diagonal rising to the top edge at x 7 to 10.
        /// </summary>
        private static GraphicsPath CreateGlyph4()
        {
            var glyph4 = new GraphicsPath();
            glyph4.AddLines(new PointF[] {
                new (12,9),
                new (12,21),
                new (9,21),
                new (9,15),
                new (0,15),
                new (0,12),
                new (7,0),
                new (10,0),
                new (3,12),
                new (9,12),
                new (9,9),
                new (12,9)});
            return glyph4;
        }
        /// <summary>
        /// The lower bowl arc starts at y 7, the polyline forms the stem at x 1 to 4 and the top
        /// bar between y 0 and 3, and a 260-degree inner arc traces the inside of the bowl, all
        /// joined into one figure.
        /// </summary>
        private static GraphicsPath CreateGlyph5()
        {
            var glyph5 = new GraphicsPath();
            glyph5.AddArc(0, 7, 13, 14, -190, -260);
            glyph5.AddLines(new PointF[] {
                new (4,7),
                new (4,3),
                new (12.5f,3),
                new (12.5f,0),
                new (1,0),
                new (1f,10),
                new (5,10)});
            glyph5.AddArc(3, 10, 7, 8, -90, 260);
            glyph5.CloseFigure();
            return glyph5;
        }
        /// <summary>
        /// The first figure joins two arcs of large ellipses, whose centres (20,15) and (23,14.5)
        /// lie right of the digit box, into the curved left stroke and then the 13 by 14 lower
        /// bowl. The second figure, a full 7 by 8 ellipse, becomes the counter under alternate
        /// fill.
        /// </summary>
        private static GraphicsPath CreateGlyph6()
        {
            var q = new GraphicsPath();
            q.AddArc(0, -5, 40, 40, -131.5f, -48);
            q.AddArc(0, 7, 13, 14, -190, -270);
            q.AddArc(3, -4, 40, 37, -158.8f, 28);
            q.CloseFigure();
            // The CloseFigure above makes this arc start a new figure, and a 360-degree sweep
            // gives a whole ellipse.
            q.AddArc(3, 10, 7, 8, -90, 360);
            q.CloseFigure();
            return q;
        }
        /// <summary>
        /// One polyline back to (0,0): the top bar between y 0 and 3 and the slanted stem reaching
        /// the baseline between x 3 and 6.5.
        /// </summary>
        private static GraphicsPath CreateGlyph7()
        {
            var glyph7 = new GraphicsPath();
            glyph7.AddLines(new PointF[] {
                new (0,0),
                new (13,0),
                new (13,4.5f),
                new (6.5f,21),
                new (3,21f),
                new (10,3.5f),
                new (10,3),
                new (0,3),
                new (0,0)});
            return glyph7;
        }
        /// <summary>
        /// Two 276-degree arcs, in an 11 by 12 box on top and a 13 by 14 box below, outline both
        /// loops in one figure. A 5 by 5 circle and a 7 by 8 ellipse follow, each closed as its own
        /// figure, as the two holes.
        /// </summary>
        private static GraphicsPath CreateGlyph8()
        {
            var glyph8 = new GraphicsPath();
            glyph8.AddArc(1, 0, 11, 12, 138, 276);
            // The height is LetterSlotWidth, so this loop spans y 7.5 to 21.5.
            glyph8.AddArc(0, 7.5f, 13, LetterSlotWidth, 312, 276);
            glyph8.CloseFigure();
            glyph8.AddArc(4, 3, 5, 5, 0, 360);
            glyph8.CloseFigure();
            glyph8.AddArc(3, 10.5f, 7, 8, 0, 360);
            glyph8.CloseFigure();
            return glyph8;
        }
        /// <summary>
        /// Matrix operations prepend by default, so the rotation applies before the translation:
        /// (x, y) maps to (13 − x, 21 − y). For example, the six's counter corner (3,10) goes to
        /// (10,11) and (0,0) goes to (13,21), keeping the glyph in the same box. CreateGlyph6
        /// returns a new path, so the '6' entry is untouched.
        /// </summary>
        private static GraphicsPath CreateGlyph9()
        {
            var glyph9 = CreateGlyph6();
            var transform = new Matrix();
            transform.Translate(13, 21);
            transform.Rotate(180);
            glyph9.Transform(transform);
            return glyph9;
        }
        /// <summary>
        /// The outer figure has legs ending at y 17, with a notch between y 14 and 17 under the
        /// crossbar. The second figure, a trapezoid between y 5.5 and 11, is the opening above the
        /// crossbar and becomes a hole under alternate fill.
        /// </summary>
        private static GraphicsPath CreateGlyphA()
        {
            var glyphA = new GraphicsPath();
            glyphA.AddLines(new PointF[] {
                new (3,17),
                new (0,17),
                new (5,0),
                new (8,0),
                new (13,17),
                new (10.35f,17),
                new (9.5f,LetterSlotWidth),
                new (3.5f,LetterSlotWidth),
                new (2.65f,17)});
            glyphA.CloseFigure();
            glyphA.AddLines(new PointF[] {
                new (4.5f,11),
                new (6,5.5f),
                new (7,5.5f),
                new (8.5f,11)});
            glyphA.CloseFigure();
            return glyphA;
        }
        /// <summary>
        /// The outer figure joins two right-hand arcs through the left stem at x 0. Each of the two
        /// inner figures, a short polyline plus a half-ellipse, forms one counter.
        /// </summary>
        private static GraphicsPath CreateGlyphB()
        {
            var glyphB = new GraphicsPath();
            glyphB.AddArc(3, 0.3f, 9, 9.5f, 53, -148);
            glyphB.AddLines(new PointF[] {
                new (7.5f,0.3f),
                new (0,0.3f),
                new (0,17),
                new (7.5f,17)});
            glyphB.AddArc(3, 7.5f, 9, 9.5f, 97, -148);
            glyphB.CloseFigure();
            glyphB.AddLines(new PointF[] {
                new (6,3),
                new (2.5f,3),
                new (2.5f,7.5f),
                new (6,7.5f)});
            glyphB.AddArc(5.5f, 3, 4, 4.5f, 90, -180);
            glyphB.CloseFigure();
            glyphB.AddLines(new PointF[] {
                new (6,10),
                new (2.5f,10),
                new (2.5f,14.5f),
                new (6,14.5f)});
            glyphB.AddArc(5.5f, 10, 4, 4.5f, 90, -180);
            glyphB.CloseFigure();
            return glyphB;
        }
        /// <summary>
        /// Both pies share the centre (7, 8.5), start at 55 degrees and sweep 250, so each ends at
        /// 305 and leaves a 110-degree opening on the right. Each AddPie is its own closed figure,
        /// and under alternate fill the smaller pie cancels the inside of the larger, leaving only
        /// the band between them filled.
        /// </summary>
        private static GraphicsPath CreateGlyphC()
        {
            var glyphC = new GraphicsPath();
            glyphC.AddPie(0, 0, 14, 17, 55, 250);
            glyphC.AddPie(3, 3, 8, 11, 55, 250);
            glyphC.CloseFigure();
            return glyphC;
        }
        /// <summary>
        /// The outer figure is a half-ellipse on the right of the 12 by 17 box joined to the stem
        /// at x 0. The inner figure, a 6 by 11 half-ellipse closed by lines reaching back to x 1.5,
        /// is the counter.
        /// </summary>
        private static GraphicsPath CreateGlyphD()
        {
            var glyphD = new GraphicsPath();
            glyphD.AddArc(0, 0, 12, 17, 90, -180);
            glyphD.AddLines(new PointF[] {
                new (4.5f,0),
                new (0,0),
                new (0,17),
                new (4.5f,17f)});
            glyphD.CloseFigure();
            glyphD.AddArc(3, 3, 6, 11, 90, -180);
            glyphD.AddLines(new PointF[] {
                new (1.5f,3),
                new (3,3),
                new (3,LetterSlotWidth),
                new (1.5f,LetterSlotWidth)});
            glyphD.CloseFigure();
            return glyphD;
        }
        /// <summary>
        /// One polyline: the stem at x 0 to 3, with arms between y 0 and 3, 7 and 10, and 14 and
        /// 17, all ending at x 11.
        /// </summary>
        private static GraphicsPath CreateGlyphE()
        {
            var glyphE = new GraphicsPath();
            glyphE.AddLines(new PointF[] {
                new (11,0),
                new (0,0),
                new (0,17),
                new (11,17),
                new (11,LetterSlotWidth),
                new (3,LetterSlotWidth),
                new (3,10),
                new (11,10),
                new (11,7),
                new (3,7),
                new (3,3f),
                new (11,3),
                new (11,0)});
            glyphE.CloseFigure();
            return glyphE;
        }
        /// <summary>
        /// The same outline as E without the bottom arm: the stem runs straight to (3,17) and back
        /// up to the middle arm.
        /// </summary>
        private static GraphicsPath CreateGlyphF()
        {
            var glyphF = new GraphicsPath();
            glyphF.AddLines(new PointF[] {
                new (11, 0),
                new (0, 0),
                new (0, 17),
                new (3, 17),
                new (3, 10),
                new (11, 10),
                new (11, 7),
                new (3, 7),
                new (3, 3),
                new (11, 3),
                new (11, 0)});
            glyphF.CloseFigure();
            return glyphF;
        }
        private static GraphicsPath CreateGlyphG()
        {
            var glyphG = new GraphicsPath();
            // The arc starts at -50 degrees and sweeps back 260 through the top, left and bottom
            // to 50 degrees at the lower right. From there the polyline draws the inward bar
            // between y 7.5 and 10.5, and the 9 by 11 inner arc returns toward the start.
            glyphG.AddArc(0, 0, LetterSlotWidth, 17, -50, -260);
            glyphG.AddLines(new PointF[] {
                new (12,7.5f),
                new (7,7.5f),
                new (7,10.5f),
                new (9.5f,10.5f)});
            glyphG.AddArc(2.5f, 3, 9, 11, 65, 245);
            glyphG.CloseFigure();
            return glyphG;
        }
        /// <summary>
        /// One polygon: stems at x 0 to 3 and 9 to 12, joined by the crossbar between y 7 and 10.
        /// </summary>
        private static GraphicsPath CreateGlyphH()
        {
            var glyphH = new GraphicsPath();
            glyphH.AddLines(new PointF[] {
                new (0,0),
                new (3,0),
                new (3,7),
                new (9,7),
                new (9,0),
                new (12,0),
                new (12,17),
                new (9,17),
                new (9,10),
                new (3,10),
                new (3,17),
                new (0,17),
                new (0,0)});
            glyphH.CloseFigure();
            return glyphH;
        }
        private static GraphicsPath CreateGlyphI()
        {
            var glyphI = new GraphicsPath();
            glyphI.AddLines(new PointF[] {
                new (5,0),
                new (8,0),
                new (8,17),
                new (5,17)});
            glyphI.CloseFigure();
            return glyphI;
        }
        /// <summary>
        /// The inner 6 by 6 half-circle runs from (4,11) through (7,14) to (10,11), then up the
        /// stem's inside to (10,0) and down its outside to (13,11). The outer 12 by 12 half-circle
        /// leads back through (7,17) to (1,11), and CloseFigure joins that to (4,11) as the hook's
        /// end.
        /// </summary>
        private static GraphicsPath CreateGlyphJ()
        {
            var glyphJ = new GraphicsPath();
            glyphJ.AddArc(4, 8, 6, 6, 180, -180);
            glyphJ.AddLines(new PointF[] {
                new (10,0),
                new (13,0),
                new (13,11)});
            glyphJ.AddArc(1, 5, 12, 12, 0, 180);
            glyphJ.CloseFigure();
            return glyphJ;
        }
        private static GraphicsPath CreateGlyphK()
        {
            var glyphK = new GraphicsPath();
            glyphK.AddLines(new PointF[] {
                new (0,0),
                new (3,0),
                new (3,6),
                new (3.5f,6),
                new(9,0),
                new(12,0),
                new(12,0.5f),
                new(6.2f, 7.2f),
                new(12,16.5f),
                new(12,17),
                new(9,17),
                new(4.1f, 9.2f),
                new(3, 10.5f),
                new(3,17),
                new(0,17),
                new(0,0)});
            glyphK.CloseFigure();
            return glyphK;
        }
        private static GraphicsPath CreateGlyphL()
        {
            var glyphL = new GraphicsPath();
            glyphL.AddLines(new PointF[] {
                new (5,0),
                new (2,0),
                new (2,17),
                new (12,17),
                new (12,LetterSlotWidth),
                new (5,LetterSlotWidth),
                new (5,0)});
            glyphL.CloseFigure();
            return glyphL;
        }
        /// <summary>
        /// One polygon 14 wide: outer stems at x 0 to 3 and 11 to 14, with the V at x 7 reaching y
        /// 5.5 on its upper edge and 10.71 on its lower edge.
        /// </summary>
        private static GraphicsPath CreateGlyphM()
        {
            var glyphM = new GraphicsPath();
            glyphM.AddLines(new PointF[] {
                new (3,17),
                new (0,17),
                new (0,0),
                new (3,0),
                new (7, 5.5f),
                new (11, 0),
                new (LetterSlotWidth,0),
                new (LetterSlotWidth,17),
                new (11,17),
                new (11,4.5f),
                new (7, 10.71f),
                new (3, 4.5f)});
            glyphM.CloseFigure();
            return glyphM;
        }
        /// <summary>
        /// Stems at x 1 to 4 and 10 to 13, linked by a diagonal band from the top left to the
        /// bottom right.
        /// </summary>
        private static GraphicsPath CreateGlyphN()
        {
            var glyphN = new GraphicsPath();
            glyphN.AddLines(new PointF[] {
                new (1,0),
                new (4,0),
                new (10,11),
                new (10,0),
                new (13,0),
                new (13,17),
                new (10,17),
                new (4,6),
                new (4,17),
                new (1,17)});
            glyphN.CloseFigure();
            return glyphN;
        }
        /// <summary>
        /// An 8 by 11 inner ellipse inset by 3 on every side of the 14 by 17 outer one becomes the
        /// hole, as in the zero.
        /// </summary>
        private static GraphicsPath CreateGlyphO()
        {
            var glyphO = new GraphicsPath();
            glyphO.AddEllipse(0, 0, LetterSlotWidth, 17);
            glyphO.AddEllipse(3, 3, 8, 11);
            return glyphO;
        }
        /// <summary>
        /// The outer figure is a 10 by 10 half-circle joined to the stem at x 1 to 4. The second
        /// figure, a 4 by 4 half-circle closed by the line at x 4 from y 3 to 7, is the counter.
        /// </summary>
        private static GraphicsPath CreateGlyphP()
        {
            var glyphP = new GraphicsPath();
            glyphP.AddArc(3, 0, 10, 10, 90, -180);
            glyphP.AddLines(new PointF[] {
                new (1,0),
                new (1,17),
                new (4,17),
                new (4,10)});
            glyphP.CloseFigure();
            glyphP.AddArc(6, 3, 4, 4, 90, -180);
            glyphP.AddLines(new PointF[] {
                new (4,3),
                new (4,7),});
            glyphP.CloseFigure();
            return glyphP;
        }
        private static GraphicsPath CreateGlyphQ()
        {
            var glyphQ = new GraphicsPath();
            // Starting at 50 degrees and sweeping back 337, the arc ends at 73 degrees, leaving a
            // small gap at the lower right. The lines along the baseline to (14,17) form the tail
            // before closing to the start.
            glyphQ.AddArc(0, 0, LetterSlotWidth, 17, 50, -337);
            glyphQ.AddLines(new PointF[] {
                new (11, 17),
                new (LetterSlotWidth,17)});
            glyphQ.CloseFigure();
            glyphQ.AddEllipse(3, 3, 8, 11);
            return glyphQ;
        }
        /// <summary>
        /// The same construction as P, with both arcs 1 unit further left. The leg from (5.5,10)
        /// down to (9,17) and (12,17) is added before the figure closes at the bowl.
        /// </summary>
        private static GraphicsPath CreateGlyphR()
        {
            var glyphR = new GraphicsPath();
            glyphR.AddArc(2, 0, 10, 10, 90, -180);
            glyphR.AddLines(new PointF[] {
                new (1,0),
                new (1,17),
                new (4,17),
                new (4,10),
                new (5.5f,10),
                new (9,17),
                new (12,17),
                new (8.5f,10)});
            glyphR.CloseFigure();
            glyphR.AddArc(5, 3, 4, 4, 90, -180);
            glyphR.AddLines(new PointF[] {
                new (4,3),
                new (4,7),});
            glyphR.CloseFigure();
            return glyphR;
        }
        /// <summary>
        /// Four arcs chained in one figure: the outer top curve, the small inner lower curve, the
        /// outer bottom curve and the small inner upper curve, each joined to the next by a
        /// straight line.
        /// </summary>
        private static GraphicsPath CreateGlyphS()
        {
            var glyphS = new GraphicsPath();
            glyphS.AddArc(1,0,11,10,0,-240);
            glyphS.AddArc(4, 10, 5, 4, -45, 225);
            glyphS.AddArc(1, 7, 11, 10, 180, -240);
            glyphS.AddArc(4, 3, 5, 4, 135, 225);
            glyphS.CloseFigure();
            return glyphS;
        }
        private static GraphicsPath CreateGlyphT()
        {
            var glyphT = new GraphicsPath();
            glyphT.AddLines(new PointF[] {
                new (1, 0),
                new (12,0),
                new (12,3),
                new (8,3),
                new (8,17),
                new (5,17),
                new (5,3f),
                new (1,3),
                new (1,0)});
            glyphT.CloseFigure();
            return glyphT;
        }
        /// <summary>
        /// J's construction with a left stem added: the first two points set the stem top from
        /// (1,0) to (4,0). The implicit join down to the arc start (4,11) forms the stem's inner
        /// edge, and CloseFigure from (1,11) back to (1,0) forms its outer edge.
        /// </summary>
        private static GraphicsPath CreateGlyphU()
        {
            var glyphU = new GraphicsPath();
            glyphU.AddLines(new PointF[] {
                new (1,0),
                new (4,0)});
            glyphU.AddArc(4, 8, 6, 6, 180, -180);
            glyphU.AddLines(new PointF[] {
                new (10,0),
                new (13,0),
                new (13,11)});
            glyphU.AddArc(1, 5, 12, 12, 0, 180);
            glyphU.CloseFigure();
            return glyphU;
        }
        private static GraphicsPath CreateGlyphV()
        {
            var glyphV = new GraphicsPath();
            // The outer edges run from the top corners at x 1 and 12 to (6.5,17), and the inner
            // notch ends at y 17 / 2.2, about 7.73.
            glyphV.AddLines(new PointF[] {
                new (1,0),
                new (4,0),
                new (6.5f,17/2.2f),
                new (9,0),
                new (12,0),
                new (6.5f,17)});
            glyphV.CloseFigure();
            return glyphV;
        }
        private static GraphicsPath CreateGlyphW()
        {
            var glyphW = new GraphicsPath();
            glyphW.AddLines(new PointF[] {
                new (0,0),
                new (3,0),
                new (4.5f,9),
                new (7,5),
                new (9.5f,9),
                new (11,0),
                new (LetterSlotWidth,0),
                new (11,17),
                new (7,11),
                new (3,17)});
            glyphW.CloseFigure();
            return glyphW;
        }
        /// <summary>
        /// One polygon, symmetric about x 6, whose four arms meet in a central block from x 4 to 8.
        /// The notches between the arms reach y 5.5 at the top and 10.5 at the bottom.
        /// </summary>
        private static GraphicsPath CreateGlyphX()
        {
            var glyphX = new GraphicsPath();
            glyphX.AddLines(new PointF[] {
                new (0,.5f),
                new (0,0),
                new (2.5f,0),
                new (5.6f,5.5f),
                new (6.4f,5.5f),
                new (9.5f,0),
                new (12,0),
                new (12,.5f),
                new (8,7.4f),
                new (8,8.6f),
                new (12,16.5f),
                new (12,17),
                new (9.5f,17),
                new (6.4f,10.5f),
                new (5.6f,10.5f),
                new (2.5f,17),
                new (0,17),
                new (0,16.5f),
                new (4,8.6f),
                new (4,7.4f),
                new (0,.5f)});
            glyphX.CloseFigure();
            return glyphX;
        }
        private static GraphicsPath CreateGlyphY()
        {
            var glyphY = new GraphicsPath();
            // The right arm continues as the stroke to the baseline between x 2.5 and 5, while the
            // left arm ends where it meets that stroke, between y 10 and 11.
            glyphY.AddLines(new PointF[] {
                new (0,.5f),
                new (0,0),
                new (2.5f,0),
                new (6,7),
                new (6.5f,7),
                new (6.5f,7),
                new (9.5f,0),
                new (12,0),
                new (12,.5f),
                new (5, 17),
                new (2.5f, 17),
                new (5, 11),
                new (5, 10),
                new (0,.5f)});
            glyphY.CloseFigure();
            return glyphY;
        }
        private static GraphicsPath CreateGlyphZ()
        {
            var glyphZ = new GraphicsPath();
            // Bars between y 0 and 3 and between y 14 and 17, from x 1 to 12, joined by a diagonal
            // from the upper right to the lower left.
            glyphZ.AddLines(new PointF[] {
                new (1,0),
                new (12,0),
                new (12,3),
                new (4,LetterSlotWidth),
                new (12,LetterSlotWidth),
                new (12,17),
                new (1,17),
                new (1,LetterSlotWidth),
                new (9,3),
                new (1,3)});
            glyphZ.CloseFigure();
            return glyphZ;
        }
        /// <summary>
        /// Taken from the font rather than drawn by hand, as '?' is in the initializer.
        /// </summary>
        private static GraphicsPath CreateGlyphAsterisk()
            => CreateGlyphFromFont('*');
        private static GraphicsPath CreateGlyphSharp()
            => CreateGlyphFromFont('#');


        /// <summary>
        /// The extent of the result follows the font's metrics and layout at an em size of 18, not
        /// the hand-drawn boxes. Each call creates and disposes its own font family and format, and
        /// only the path outlives the call.
        /// </summary>
        private static GraphicsPath CreateGlyphFromFont(char c)
        {
            var p = new GraphicsPath();
            using var fontFam = new FontFamily(GenericFontFamilies.SansSerif);
            using var format = new StringFormat(StringFormat.GenericDefault);
            // AddString takes the style as an int, hence the cast. The size is the em height in
            // path units, not in points.
            p.AddString(c.ToString(), fontFam, (int)FontStyle.Bold, 18, PointF.Empty, format);

            return p;
        }
        /// <summary>
        /// An 8 by 2 bar between y 7.5 and 9.5, drawn as one closed rectangle.
        /// </summary>
        private static GraphicsPath CreateGlyphMinus()
        {
            var glyphAsterisk = new GraphicsPath();
            glyphAsterisk.AddLines(new PointF[] {
                new (0,7.5f),
                new (8,7.5f),
                new (8,9.5f),
                new (0,9.5f),
                new (0,7.5f)});
            glyphAsterisk.CloseFigure();
            return glyphAsterisk;
        }
        #endregion GlyphCreation
    }
}
