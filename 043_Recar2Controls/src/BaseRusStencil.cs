/*
 * Holds the shared layout, character rules and drawing steps for a 152 by 32 unit plate split into
 * a main part on the left and a region part on the right. Drawing runs in a fixed order: the
 * background panels, an optional small flag, a stroked glyph path from CreateRUSGlyph, then the
 * main characters followed by the region digits. RenderPlate treats every character after the main
 * slots as region code, so the count of main positions also marks where the region starts.
 * Subclasses supply the positions, the colors and GetRegionCode; all state here is static.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using BC = Recar2.Controls.BasePlateControlStencil;

namespace Recar2.Controls;

public abstract class BaseRusStencil : BasePlateControlStencil
{
    #region Constants

    protected const float DrawRegionWidth  = 152;
    protected const float DrawRegionHeight = 32;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;
    protected const float BorderSize          = 2;

    /// <summary>
    /// The main panel spans x 2 to 112.2 and the region panel spans 113.2 to 150, leaving a 1-unit
    /// strip of border brush between them as the separator.
    /// </summary>
    protected const float MainPartWidth  = 110.2f;
    protected const float MainPartHeight = 28;

    protected const float RegionLeftOffset = 113.2f;
    protected const float RegionWidth      = 36.8f;

    protected const float RegionTextTopAlign = 3.5f;
    protected const float RegionTextSpacing  = 10;

    protected const float MainTextNumberTopAlign = 5.5f;
    protected const float MainTextNumberSpacing  = 17;

    protected const float MainTextSymbolTopAlign = 9.5f;
    protected const float MainTextSymbolSpacing  = 16;

    /// <summary>
    /// Equal to the first x of the two-slot and three-slot region tables below.
    /// </summary>
    private const float _2symbolRegionLeftOffset = 122;
    private const float _3symbolRegionLeftOffset = 117;

    protected static readonly Rectangle  DefaultPaintRect  = new(0, 0, 152, 32);
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected static readonly SizeF LetterSize        = new(12, 17);
    protected static readonly SizeF MainNumberSize    = new(13, 21);
    protected static readonly SizeF RegionNumberSize  = new(8,  14);
    /// <summary>
    /// Declared before the two glyph rectangles, just as RegionNumberSize precedes the region
    /// tables. Static initializers run in textual order, so a size declared later would be read as
    /// empty.
    /// </summary>
    protected static readonly SizeF RusGlyphSize      = new(15,  6);

    /// <summary>
    /// Without the flag, the 15-wide glyph spans 124 to 139, centered on the region panel (113.2 to
    /// 150, middle 131.6). With the flag, it moves left to 117 to 132 so the flag at 135 fits
    /// beside it.
    /// </summary>
    protected static readonly RectangleF RusGlyphPosWithFlag = new(new PointF(117, 21), RusGlyphSize);
    protected static readonly RectangleF RusGlyphPosWithoutFlag = new(new PointF(124, 21), RusGlyphSize);

    #endregion

    #region Constructors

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
        { 'У', 'Y' },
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
        { 'у', 'Y' },
        { 'х', 'X' },
    };

    /// <summary>
    /// Builds the glyph outline as three figures in a local space about 14.4 wide and 5.4 tall,
    /// with StartFigure keeping the pen from joining one figure to the next. The third figure
    /// reuses OuterRoundingRadius as its arc height.
    /// </summary>
    private static GraphicsPath CreateRUSGlyph()
    {
        var gradField = new GraphicsPath();
        gradField.AddLines(new[] {
            new PointF(0,   5.4f),
            new PointF(0,   0),
            new PointF(1,   0)});
        gradField.AddArc(0, 0, 3, 3, -90, 180);
        gradField.AddLines(new[] {
            new PointF(0,    3),
            new PointF(2,    3),
            new PointF(3.5f, 5),
            new PointF(3.5f, 5.4f)});

        gradField.StartFigure();
        gradField.AddLine(9, -0.5f, 9, 2);
        gradField.AddArc(5, 1, 4, 4, 0, 180);
        gradField.AddLine(5, -0.5f, 5, 2);

        gradField.StartFigure();
        gradField.AddLine(14.4f,  0,  13, 0);
        gradField.AddArc(11, 0, 2, OuterRoundingRadius, -90, -180);
        gradField.AddArc(12, OuterRoundingRadius, 2, OuterRoundingRadius, -90,  180);
        gradField.AddLine(13, 5, 10.6f, 5);
        return gradField;
    }

    protected BaseRusStencil()
    {
    }

    #endregion

    #region Static methods

    private static readonly GraphicsPath _rusGlyph = CreateRUSGlyph();

    /// <summary>
    /// Two region digits sit 10 units apart starting at x 122. Three shift left to start at 117 so
    /// the last still ends before the panel edge (137 + 8 = 145).
    /// </summary>
    protected static readonly RectangleF[] _2symbolRegionPositions =
    {
        new(new PointF(122, 3.5f), RegionNumberSize),
        new(new PointF(132, 3.5f), RegionNumberSize),
    };

    protected static readonly RectangleF[] _3symbolRegionPositions =
    {
        new(new PointF(117, 3.5f), RegionNumberSize),
        new(new PointF(127, 3.5f), RegionNumberSize),
        new(new PointF(137, 3.5f), RegionNumberSize),
    };

    /// <summary>
    /// Subclasses return the numeric region code, or, as BaseRusStencilWithRegionImpl does, -1 when
    /// none can be read.
    /// </summary>
    public abstract int GetRegionCode(string plate);
    
    protected static char SanitizeChar(char c)
    {
        if (!_charSubstitutionTable.TryGetValue(c, out var charAlter))
            charAlter = char.ToUpper(c);
        return charAlter;
    }

    /// <summary>
    /// Differs from the RSO letter set: 'Y' and its Cyrillic lookalikes are accepted, and 'I' is
    /// not.
    /// </summary>
    protected static bool ValidateSymbol(char c) =>
        SanitizeChar(c) is '#'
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

    protected static bool ValidateSymbol(char c, char mustBe) =>
        SanitizeChar(c) == mustBe;

    /// <summary>
    /// Uses char.IsDigit, so only decimal digits or '#' pass; no sanitizing is applied.
    /// </summary>
    protected static bool ValidateDigit(char c) =>
        c == '#' || char.IsDigit(c);

    /// <summary>
    /// Draws min(plate length, slot count) characters; anything beyond that is left to
    /// RenderRegion.
    /// </summary>
    protected static void RenderMainPart(Graphics gx, Brush b, RectangleF[] positions, string plate)
    {
        var len = plate.Length;
        if (len > positions.Length)
            len = positions.Length;

        for (var i = 0; i < len; ++i)
        {
            RenderGlyph(gx, b, plate[i], positions[i]);
        }
    }

    /// <summary>
    /// The layout depends on how many characters follow regionOffset: one or two use the two-slot
    /// table, three or more use the three-slot table and ignore extras, and none draws nothing. For
    /// example, with 5 main slots, "ab12335" leaves "35" at x 122 and 132.
    /// </summary>
    protected static void RenderRegion(Graphics gx, Brush b, string plate, int regionOffset)
    {
        var len = plate.Length;
        if (len == regionOffset + 1)
        {
            RenderGlyph(gx, b, plate[regionOffset],
                _2symbolRegionPositions[0]);
        }
        else if (len == regionOffset + 2)
        {
            RenderGlyph(gx, b, plate[regionOffset],
                _2symbolRegionPositions[0]);
            RenderGlyph(gx, b, plate[regionOffset + 1],
                _2symbolRegionPositions[1]);
        }
        else if (len >= regionOffset + 3)
        {
            RenderGlyph(gx, b, plate[regionOffset],
                _3symbolRegionPositions[0]);
            RenderGlyph(gx, b, plate[regionOffset + 1],
                _3symbolRegionPositions[1]);
            RenderGlyph(gx, b, plate[regionOffset + 2],
                _3symbolRegionPositions[2]);
        }
    }

    protected static void RenderPlate(Graphics gx, Brush b, RectangleF[] positions, string plate)
    {
        RenderMainPart(gx, b, positions, plate);
        // The number of main positions doubles as the region offset.
        RenderRegion(gx, b, plate, positions.Length);
    }

    /// <summary>
    /// Each stripe is (8 - 1) / 3 ≈ 2.33 tall but starts only 2 below the previous one, so the
    /// later fill covers the 0.33 overlap. The stripes span y 20.5 to about 26.83 and x 135.5 to
    /// 146.5, inside the outline from 135,20 to 148,28. The outline pen is created and disposed on
    /// every call.
    /// </summary>
    protected static void RenderFlag(Graphics gx)
    {
        var x = 135f;
        var y = 20f;
        var width = 13f;
        var height = 8f;

        gx.FillRectangle(Brushes.White, new RectangleF(x + 0.5f, y + 0.5f + 0, width - 2, (height - 1) / 3));
        gx.FillRectangle(Brushes.Blue,  new RectangleF(x + 0.5f, y + 0.5f + 2, width - 2, (height - 1) / 3));
        gx.FillRectangle(Brushes.Red,   new RectangleF(x + 0.5f, y + 0.5f + 4, width - 2, (height - 1) / 3));
        using var p = new Pen(Color.FromArgb(60, 60, 60));
        DrawRoundedRectangle(gx, p, new RectangleF(x, y, width, height), 1);
    }

    /// <summary>
    /// Repeats SanitizeChar inline, and characters without a font glyph are skipped. The size
    /// argument depends on the character alone (MainNumberSize for digits, LetterSize otherwise,
    /// '#' included), while pos comes from the caller's slot.
    /// </summary>
    protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        if (!_charSubstitutionTable.TryGetValue(c, out var charAlter))
            charAlter = char.ToUpper(c);

        var path = GlyphFont.GetGlyph(charAlter);
        if (path is not null)
            FillGlyph(g, b, path, char.IsNumber(charAlter) ? MainNumberSize : LetterSize, pos);
    }

    protected static void RenderRUSGlyph(Graphics g, Pen p, RectangleF pos)
    {
        DrawGlyph(g, p, _rusGlyph, RusGlyphSize, pos);
    }

    protected static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }

    protected static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b,
            new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
    }

    protected static void RenderRegionBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b,
            new RectangleF(RegionLeftOffset, BorderSize, RegionWidth, MainPartHeight), InnerRoundingRadius);
    }

    /// <summary>
    /// Uses the same brush for both panels; the separator strip still shows the border brush.
    /// </summary>
    protected static void RenderBorderWithRegionSeparator(
        Graphics gx,
        Brush borderBrush,
        Brush backgroundBrush
    ) =>
        RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);

    /// <summary>
    /// Order matters: the border is painted first and the two panels over it. The border then
    /// remains only at the edges and in the gap from x 112.2 to 113.2.
    /// </summary>
    protected static void RenderBorderWithRegionSeparator(
        Graphics gx,
        Brush borderBrush,
        Brush mainBackgroundBrush,
        Brush regionBackgroundBrush
    )
    {
        RenderBorderBackground(gx, borderBrush);
        RenderMainPartBackground(gx, mainBackgroundBrush);
        RenderRegionBackground(gx, regionBackgroundBrush);
    }

    /// <summary>
    /// A single panel 148 wide (152 minus both borders) replaces the two, so no separator strip
    /// appears.
    /// </summary>
    protected static void RenderBorderWithoutRegionSeparator(Graphics gx, Brush borderBrush, Brush backgroundBrush)
    {
        RenderBorderBackground(gx, borderBrush);
        FillRoundedRectangle(gx, backgroundBrush,
            new RectangleF(BorderSize, BorderSize, DrawRegionWidth - BorderSize * 2, MainPartHeight),
            InnerRoundingRadius);
    }

    protected static void FixPaintRect(ref Rectangle targetRect) =>
        BC.FixPaintRect(ref targetRect, 4.75f);

    /// <summary>
    /// Width alone sets a uniform scale, and points are scaled before being shifted by the
    /// rectangle's origin; for example, a width of 76 gives scale 0.5.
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

    #endregion
}
