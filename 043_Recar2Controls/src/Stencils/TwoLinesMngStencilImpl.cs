using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Collections.Generic;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

/// <summary> Реализация трафарета <b>ДВНЗ</b>. </summary>
internal class TwoLinesMngStencilImpl : TwoLinesMngStencil
{
    private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
    private readonly RectangleF[] _charPositions;

    public Brush BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }

    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    public MngFlagType FlagType { get; set; }

    public bool IsTwoLinePlate { get; set; }

    public bool IsRegionLine { get; set; }

    public SizeF LetterSize { get; set; }

    /// <summary> Пример заполнения трафарета (для определения допустимых символов). </summary>
    public override string SamplePlate { get; }

    public IReadOnlyList<PlateSegment> Segments { get; set; }

    /// <summary> Создает экземпляр объекта трафарета для вывода знака на государственном регистрационном номере транспортного средства. </summary>
    /// <param name="parameters">Параметры трафарета.</param>
    public TwoLinesMngStencilImpl(MngStencilParameters parameters)
    {
        // Fails early on null parameters, because every property below is copied from them before
        // the positions and the sample are derived.
        Argument.IsNotNull(parameters, nameof(parameters));

        BackgroundBrush = parameters.BackgroundBrush;
        ForegroundBrush = parameters.ForegroundBrush;
        BorderBrush = parameters.BorderBrush;
        ForegroundColor = parameters.ForegroundColor;
        FlagType = parameters.FlagType;
        LetterSize = parameters.LetterSize;
        Segments = parameters.Segments;
        // Positions are computed once here, so changing Segments or FlagType later does not move
        // the character boxes.
        _charPositions = GetCharPositions();
        // The sample repeats each segment's type character for its length. For example, segments
        // 4×'9' and 3×'X' give "9999XXX".
        SamplePlate = GetSamplePlate();
    }

    private static bool MatchPosition(char type, char plateSymbol)
    {
        // A '#' in the plate string matches any template position.
        if(plateSymbol == '#') return true;
        return type switch
        {
            '-' => plateSymbol == '-',
            '9' => char.IsNumber(plateSymbol),
            'X' => char.IsLetter(plateSymbol),
            _ => false,
        };
    }

    /// <summary>
    ///    Проверяет, соответствует ли строка с номером машины шаблону номера.
    /// </summary>
    /// <param name="plate">Строка с номером машины.</param>
    public override bool Validate(string? plate)
    {
        // A 6-character plate is checked against the non-dash segments only; a 7- or 8-character
        // plate must cover every segment, dashes included.
        if(Segments == null || plate == null) return false;

        switch(plate.Length)
        {
            case 6:
            {
                var i = 0;
                foreach(var segment in Segments)
                {
                    // Dash segments are skipped here, so a 6-character plate carries no
                    // separators.
                    if(segment.Type == '-') continue;
                    for(var j = 0; j < segment.Length; j++, i++)
                    {
                        // Guards against segments that add up to more characters than the plate
                        // has.
                        if(i >= plate.Length) return false;
                        if(!MatchPosition(segment.Type, plate[i])) return false;
                    }
                }
                // Returns true even if the segments cover fewer characters than the plate length.
                return true;
            }
            case 7:
            case 8:
            {
                var i = 0;
                foreach(var segment in Segments)
                {
                    for(var j = 0; j < segment.Length; j++, i++)
                    {
                        if(i >= plate.Length) return false;
                        if(!MatchPosition(segment.Type, plate[i])) return false;
                    }
                }
                return i == plate.Length;
            }
            default:
                return false;
        }
    }

    /// <summary> Генерирует пример правильно заполнения номерного знака с учетом введенных параметров. </summary>  
    private string GetSamplePlate()
    {
        if(Segments != null)
        {
            var builder = new StringBuilder();
            foreach(PlateSegment segment in Segments)
            {
                for(int i = 0; i < segment.Length; i++)
                    builder.Append(segment.Type);
            }
            return builder.ToString();
        }
        return string.Empty;
    }

    /// <summary> Генерирует разметку областей символов номерного знака с учетом введенных параметров. </summary> 
    private RectangleF[] GetCharPositions()
    {
        if(Segments != null)
        {
            var pos = 0;
            var result = new List<RectangleF>();
            var flagSize = 10f;
            var layout = 0;
            var line = 0;
            // Reads Segments[0] and Segments[1], so the list needs at least two entries. Only a
            // 4-digit then 3-letter pattern gets a layout: 2 with the abbreviation flag, 3
            // with an empty flag. Any other combination yields no positions.
            if(Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(3, 'X') && FlagType == MngFlagType.IsMngAbbreviation)
                layout = 2;
            else
            {
                if(Segments[0] == new PlateSegment(4, '9') && Segments[1] == new PlateSegment(3, 'X') && FlagType == MngFlagType.None)
                    layout = 3;
            }

            foreach(PlateSegment segment in Segments)
            {
                // In layout 2 the first line starts at x = 11.2 + 15·pos, giving 11.2, 26.2, 41.2
                // and 56.2 for four digits. The second line starts at 16.8, which is flagSize plus
                // 6.8.
                if(layout == 2)
                {
                    if(line == 0)
                    {
                        for(int i = 0; i < segment.Length; i++)
                        {
                            result.Add(new RectangleF(new PointF(11.2f + 15f * pos, 5f), SymbolSize));
                            pos++;
                        }
                    }
                    else if(line == 1)
                    {
                        // Each line restarts its own column count; only the y coordinate, 5 or 32,
                        // separates the two lines.
                        pos = 0;
                        for(int i = 0; i < segment.Length; i++)
                        {
                            result.Add(new RectangleF(new PointF(flagSize + 6.8f + 15f * pos, 32f), SymbolSize));
                            pos++;
                        }  
                    }
                }
                else if(layout == 3)
                {
                    // In layout 3 the first line starts at x = 10. The second starts at 24.5 (10 ×
                    // 2.45), so the letters sit further right.
                    if(line == 0)
                    {
                        for(int i = 0; i < segment.Length; i++)
                        {
                            result.Add(new RectangleF(new PointF(flagSize + 15f*pos, 5f), SymbolSize));
                            pos++;
                        }
                    }
                    else if(line == 1)
                    {
                        pos = 0;
                        for(int i = 0; i < segment.Length; i++)
                        {
                            result.Add(new RectangleF(new PointF(flagSize*2.45f + 15f * pos, 32f), SymbolSize));
                            pos++;
                        }
                    }
                }
                // Segments past the second one produce no positions, since only line 0 and line 1
                // are laid out.
                line++;
                
            }
            return result.ToArray();
        }
        // With no segments, Draw renders the background only, because RenderPlate then has no
        // positions to fill.
        return Preallocated<RectangleF>.EmptyArray;
    }

    /// <summary> Метод отвечает за отрисовку главного бэкграунда символов. </summary>  
    protected static void RenderBorderBackground(Graphics gx, Brush b) =>
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);

    /// <summary> Метод отвечает за отрисовку второстепенного бэкграунда символов. </summary>  
    protected static void RenderMainPartBackground(Graphics gx, Brush b) =>
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
            InnerRoundingRadius);

    /// <summary> Метод отвечает за отрисовку символа (буквы, цифры или дефиса). </summary>  
    protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        GraphicsPath? glyph = GlyphFont.GetGlyph(c);

        if(glyph != null)
        {
            SizeF sz;

            // A dash uses its own size and is shifted 3 units right inside its box. Digits and
            // letters are scaled to different sizes.
            if(c == '-')
            {
                sz = DashSize;
                pos.X += 3;
            }
            else sz = char.IsNumber(c) ? SymbolSize : LetterSize;

            FillGlyph(g, b, glyph, sz, pos);
        }
    }

    /// <summary> Метод отвечает за отрисовку обозначения на номерном знаке из списка допустимых символов. </summary>  
    protected void RenderPlate(Graphics gx, string plate)
    {
        // Separators are removed so plate indices advance only over real characters. Dash segments
        // draw their own '-' without consuming any plate character.
        plate = plate.Replace("-", "");
        plate = plate.Replace(" ", "");
        plate = plate.Replace("_", "");

        var plateChar = 0;
        var posChar = 0;

        foreach(PlateSegment segment in Segments)
        {
            if(segment.Type == '-')
                for(var i = 0; i < segment.Length; i++)
                    RenderGlyph(gx, ForegroundBrush, '-', _charPositions[posChar++]);
            else
            {
                for(var j = 0; j < segment.Length; j++)
                {
                    // Stops once the plate text or the laid-out positions run out, so a short
                    // plate leaves the trailing boxes empty.
                    if(plateChar < plate.Length && _charPositions.Length >= posChar + 1)
                        RenderGlyph(gx, ForegroundBrush, plate[plateChar++], _charPositions[posChar++]);
                }
            }
        }
    }

    private void RenderBackground(Graphics gx)
    {
        // Without a border brush, the whole plate is filled with the background brush and no flag
        // images are drawn.
        if(BorderBrush != null)
        {
            RenderBorderBackground(gx, BorderBrush);

            RenderMainPartBackground(gx, BackgroundBrush);

            Bitmap region = MngStencilResources.SvgMngAbbreviation.Value;
            // The resolution set here decides the drawn size of the bitmap in plate units.
            region.SetResolution(500, 500);
            gx.DrawImage(region, 3.2f, 30.2f);
            
            if(FlagType == MngFlagType.IsMngAbbreviation)
            {
                Bitmap mng = MngStencilResources.SvgMngAbbreviation.Value;
                mng.SetResolution(600, 600);
                gx.DrawImage(mng, 64.2f, 40.2f);
            }
        }
        else
            RenderBorderBackground(gx, BackgroundBrush);
    }

    /// <summary> Отрисовка трафарета. </summary>  
    /// <param name="gx">Графическое устройство.</param>
    /// <param name="targetRect">Область вывода изображения на графическом устройстве.</param>
    /// <param name="plate">Номер для вывода на трафарете.</param>
    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
        // The caller's transform is saved and restored in finally, so an exception while painting
        // leaves the Graphics as it was.
        FixPaintRect(ref targetRect);
        Matrix matrix = gx.Transform;
        // All layout values are in plate units of 152×32 and are scaled to targetRect by this
        // matrix.
        gx.Transform = SetScale(targetRect);
        try
        {
            RenderBackground(gx);

            if(!string.IsNullOrEmpty(plate) && _charPositions != null)
                RenderPlate(gx, plate);
        }
        finally
        {
            gx.Transform = matrix;
        }
    }
}
