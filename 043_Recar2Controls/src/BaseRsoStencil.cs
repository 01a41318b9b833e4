/*
 * Provides the shared geometry and drawing steps for a 152 by 32 unit plate stencil with a flag
 * panel on the left and a main text panel on the right. Subclasses map their target rectangle onto
 * this fixed unit space with SetScale. They then paint in order: the border, the two panels, the
 * flag stripes, the glyph path from CreateRsoGlyph, and finally one font glyph per plate character
 * at positions the caller supplies. Characters pass through SanitizeChar both when validated and
 * when drawn, so Cyrillic lookalikes and lowercase input behave like their uppercase Latin forms.
 * All state is static and shared by every instance.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using BC = Recar2.Controls.BasePlateControlStencil;

namespace Recar2.Controls;

public abstract class BaseRsoStencil : BasePlateControlStencil
{
    #region Constants

    /// <summary>
    /// All other coordinates and sizes in this class are in this 152 by 32 unit space; SetScale
    /// derives the scale factor from the width alone.
    /// </summary>
    protected const float DrawRegionWidth  = 152;
    protected const float DrawRegionHeight = 32;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;
    protected const float BorderSize          = 2;

    /// <summary>
    /// The flag panel spans x 2 to 36 (BorderSize plus FlagWidth) and the main part spans 37 to
    /// 150, so a 1-unit strip of border brush shows between them and 2 units remain on the right.
    /// </summary>
    protected const float MainPartLeftOffset = 37;
    protected const float MainPartWidth      = 113;
    protected const float MainPartHeight     = 28;

    protected const float FlagWidth = 34;

    /// <summary>
    /// These match the y and step values in subclass position tables such as DefaultRsoStencil's:
    /// numbers at y 5.5 spaced 17 apart, letters at y 9.5 spaced 16 apart.
    /// </summary>
    protected const float MainTextNumberTopAlign = 5.5f;
    protected const float MainTextNumberSpacing  = 17;

    protected const float MainTextSymbolTopAlign = 9.5f;
    protected const float MainTextSymbolSpacing  = 16;

    protected static readonly Rectangle  DefaultPaintRect  = new(0, 0, 152, 32);
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected static readonly SizeF LetterSize    = new(12, 17);
    protected static readonly SizeF NumberSize    = new(13, 21);
    /// <summary>
    /// Must stay declared before RsoGlyphPos, because static initializers run in textual order and
    /// a later declaration would leave RsoGlyphPos with an empty size.
    /// </summary>
    private static readonly    SizeF RsoGlyphSize = new(24, 8);

    private static readonly RectangleF RsoGlyphPos = new(new PointF(8, 20), RsoGlyphSize);

    #endregion

    #region Constructors

    /// <summary>
    /// Builds the glyph outline as three separate figures in a local space roughly 0 to 22 across
    /// and 0 to 7.2 down. StartFigure keeps the pen from joining the end of one figure to the start
    /// of the next.
    /// </summary>
    private static GraphicsPath CreateRsoGlyph()
    {
        var gradField = new GraphicsPath();
        gradField.AddLines(new[] {
            new PointF(0,   7.2f),
            new PointF(0,   0),
            new PointF(2,   0)});
        gradField.AddArc(1, 0, 3, 4, -90, 180);
        gradField.AddLines(new[] {
            new PointF(0,   4),
            new PointF(2,   4),
            new PointF(4.5f,6),
            new PointF(4.5f,7.2f)});
        gradField.StartFigure();
        gradField.AddLine(13, 0, 10,  0);
        gradField.AddArc(8,   0,    3,   3.5f, -90, -180);
        gradField.AddArc(10, 3.5f,  3,   3.5f, -90,  180);
        gradField.AddLine(10,7,     8,   7);
        gradField.StartFigure();
        gradField.AddArc(16, -0.2f, 6, 7.2f, 0, 360);
        return gradField;
    }

    protected BaseRsoStencil()
    {
    }

    #endregion



    #region Helpers

    /// <summary>
    /// Built once at type initialization and shared by every draw call.
    /// </summary>
    private static readonly GraphicsPath _rsoGyph = CreateRsoGlyph();

    #endregion

    #region Static methods

    /// <summary>
    /// Stripe fills for RenderFlag, used top to bottom in array order.
    /// </summary>
    private static readonly Brush[] FlagBrushes =
    {
        Brushes.White,
        new SolidBrush(Color.FromArgb(215, 42,  44)),
        new SolidBrush(Color.FromArgb(252, 187, 50)),
    };

    /// Подстановва схожих символов
    private static readonly Dictionary<char, char> _charSubstitutionTable = new()
    {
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
        { 'Х', 'X' },
        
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
        { 'х', 'X' },
    };

    /// <summary>
    /// The table is checked first, so Cyrillic lookalikes map to Latin capitals; any other
    /// character is only uppercased. For example, Cyrillic 'с' gives 'C' from the table and 'x'
    /// gives 'X' by uppercasing.
    /// </summary>
    protected static char SanitizeChar(char c)
    {
        if (!_charSubstitutionTable.TryGetValue(c, out var charAlter))
            charAlter = char.ToUpper(c);
        return charAlter;
    }

    protected static bool ValidateSymbol(char c, char mustBe) =>
        SanitizeChar(c) == mustBe;

    /// <summary>
    /// True when the sanitized character equals any of the allowed ones; an empty list gives false.
    /// </summary>
    protected static bool ValidateSymbol(char c, params char[] mustBe) =>
        mustBe.Any(t => SanitizeChar(c) == t);

    /// <summary>
    /// The accepted letter set, plus '#', which passes here and in ValidateNumber alike.
    /// </summary>
    protected static bool ValidateSymbol(char c) =>
        SanitizeChar(c) is '#'
            or 'A'
            or 'B'
            or 'C'
            or 'E'
            or 'H'
            or 'I'
            or 'K'
            or 'M'
            or 'O'
            or 'P'
            or 'T'
            or 'X';

    /// <summary>
    /// Unlike ValidateSymbol this does not sanitize; '#' or any character that char.IsNumber
    /// accepts passes.
    /// </summary>
    protected static bool ValidateNumber(char c) =>
        c == '#' || char.IsNumber(c);

    /// <summary>
    /// Three 4-unit stripes at y 4.5, 8.5 and 12.5 fill 4.5 to 16.5. The gray outline from y 4 to
    /// 17 and x 4 to 33 encloses them with a half-unit margin.
    /// </summary>
    protected static void RenderFlag(Graphics g)
    {
        g.FillRectangle(FlagBrushes[0], new RectangleF(new PointF(4.5f, 4.5f), new SizeF(28.5f, 4)));
        g.FillRectangle(FlagBrushes[1], new RectangleF(new PointF(4.5f, 8.5f), new SizeF(28.5f, 4)));
        g.FillRectangle(FlagBrushes[2], new RectangleF(new PointF(4.5f, 12.5f), new SizeF(28.5f, 4)));
        g.DrawRectangle(Pens.Gray, 4, 4, 29, 13);
    }

    protected static void RenderRsoGlyph(Graphics g, Pen pen)
    {
        BC.DrawGlyph(g, pen, _rsoGyph, RsoGlyphSize, RsoGlyphPos);
    }

    /// <summary>
    /// Repeats SanitizeChar inline. Characters with no font glyph are skipped, leaving their slot
    /// empty. Digits get NumberSize and everything else, '#' included, gets LetterSize.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        if (!_charSubstitutionTable.TryGetValue(c, out var charAlter))
            charAlter = char.ToUpper(c);

        var glpyh = GlyphFont.GetGlyph(charAlter);
        if (glpyh is not null)
            BC.FillGlyph(g, b, glpyh, char.IsNumber(charAlter) ? NumberSize : LetterSize, pos);
    }

    /// <summary>
    /// Draws min(plate length, slot count) characters. A 7-character plate on 6 slots drops the
    /// last character, and a short plate leaves trailing slots blank.
    /// </summary>
    protected static void RenderPlate(Graphics gx, Brush b, RectangleF[] positions, string plate)
    {
        var len = plate.Length;
        if (len > positions.Length)
            len = positions.Length;

        for (var i = 0; i < len; ++i)
        {
            RenderGlyph(gx, b, plate[i], positions[i]);
        }
    }

    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b,
            new RectangleF(MainPartLeftOffset, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
    }

    protected static void RenderFlagBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b,
            new RectangleF(BorderSize, BorderSize, FlagWidth, MainPartHeight), InnerRoundingRadius);
    }

    /// <summary>
    /// Order matters because each fill paints over the previous one. The border brush stays visible
    /// only in the margins and in the gap between panels, and the stripes go on last.
    /// </summary>
    protected static void RenderBorderWithFlag(Graphics gx, Brush borderBrush, Brush backgroundBrush)
    {
        RenderBorderBackground(gx, borderBrush);
        RenderFlagBackground(gx, backgroundBrush);
        RenderMainPartBackground(gx, backgroundBrush);
        RenderFlag(gx);
    }

    /// <summary>
    /// Width alone sets a uniform scale; for example, a rectangle at (10, 20) that is 304 wide
    /// gives scale 2. Scale is prepended after Translate, so points are scaled first and then
    /// shifted, mapping unit x 152 to 10 + 304.
    /// </summary>
    protected static Matrix SetScale(Rectangle rect)
    {
        var scale = rect.Width / DrawRegionWidth;
        Matrix m = new();
        if (rect.X != 0 || rect.Y != 0)
            m.Translate(rect.X, rect.Y);
        if (scale != 1)
            m.Scale(scale, scale);
        return m;
    }

    /// <summary>
    /// Adjusts targetRect in place through the base helper with this layout's constant 4.75. Draw
    /// calls it before SetScale, so the scale is taken from the adjusted width.
    /// </summary>
    protected static void FixPaintRect(ref Rectangle targetRect) =>
        BC.FixPaintRect(ref targetRect, 4.75f);

    #endregion
}
