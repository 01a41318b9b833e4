using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls;

/// <summary>
/// Plate of any length drawn centred in a 152 by 32 area, with no region part and no validation.
/// </summary>
internal sealed class SimplePlateStencil:BasePlateControlStencil
{
    /// <summary>
    /// Зона отрисовки
    /// </summary>
    private static readonly Rectangle DefaultPaintRect = new(0, 0, 152, 32);
    /// <summary>
    /// Зона отрисовки
    /// </summary>
    private static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);
    /// <summary>
    /// These constants set both the default paint rectangle and the scale: a target 304 wide gives
    /// scale 2.
    /// </summary>
    private const    float  DrawRegionWidth=152f;
    private const    float  DrawRegionHeight=32f;

    /// <summary>
    /// Буквенный символ
    /// </summary>
    private static readonly SizeF LetterSize = new(12f, 17f);
    /// <summary>
    /// Цифровой символ
    /// </summary>
    private static readonly SizeF NumberSize = new(13f, 21f);
    private static readonly Brush        DarkBrush       = Brushes.Black;
    /// <summary>
    /// The gradient is built on the 152 by 32 area, so it spans one plate width before scaling.
    /// </summary>
    private static readonly Brush        LightBrush      = new LinearGradientBrush(DefaultPaintRect,
                                                                                   Color.FromArgb(251, 251, 251),
                                                                                   Color.FromArgb(227, 227, 227),
                                                                                   LinearGradientMode.ForwardDiagonal);
    /// <summary>
    /// Внешнее закругление рамки
    /// </summary>
    private const    float               OuterRoundingRadius=2.5f;
    /// <summary>
    /// Внутреннее закругление рамки
    /// </summary>
    private const    float               InnerRoundingRadius=1.5f;
    /// <summary>
    /// Толщина фрейма вокруг номера
    /// </summary>
    private const    float               BorderSize=2f;
    /// <summary>
    /// Кисть для текста
    /// </summary>
    private readonly Brush               TextBrush;
    /// <summary>
    /// Ширина основной части номера
    /// </summary>
    private const    float               MainPartWidth=148;
    /// <summary>
    /// Высота основной части номера
    /// </summary>
    private const    float               MainPartHeight=28;
    /// <summary>
    /// Верхнее выравнивание буквенных символов
    /// </summary>
    private const    float               MainTextSymbolTopAlign=9.5f;
    /// <summary>
    /// Верхнее выравнивание цифровых символов
    /// </summary>
    private const    float               MainTextNumberTopAlign=5.5f;
    /// <summary>
    /// Шаг цифровых символов
    /// </summary>
    private const    float               MainTextNumberSpacing=15f;
    /// <summary>
    /// Шаг буквенных символов
    /// </summary>
    private const    float               MainTextSymbolSpacing=15f;
    /// <summary>
    /// Кисть для фона
    /// </summary>
    private readonly Brush               BackgroundBrush;
    /// <summary>
    /// Заменяет визуально похожие символы кирилицы на символы латиницы
    /// </summary>
    private static readonly Dictionary<char, char> _charSubstitutionTable = new()
    {
        {'а','A'},{'в','B'},{'е','E'},{'к','K'},{'м','M'},{'н','H'},{'о','O'},
        {'р','P'},{'с','C'},{'т','T'},{'у','Y'},{'х','X'},
        {'А','A'},{'В','B'},{'Е','E'},{'К','K'},{'М','M'},{'Н','H'},{'О','O'},
        {'Р','P'},{'С','C'},{'Т','T'},{'У','Y'},{'Х','X'},
    };

    /// <summary>
    /// Образец номера
    /// </summary>
    public override string SamplePlate =>string.Empty;

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="inverse">Инвертировать ли цветовую схему</param>
    public SimplePlateStencil(bool inverse = false)
    {
        // Inverting only swaps the two brushes; the frame is drawn with the text brush, so it
        // takes the text colour.
        if (inverse)
        {
            TextBrush = LightBrush;
            BackgroundBrush = DarkBrush;
        }
        else
        {
            TextBrush = DarkBrush;
            BackgroundBrush = LightBrush;
        }
    }

    /// <summary>
    /// Проверка строки номера на допустимость
    /// </summary>
    /// <param name="plate">Строка на проверку</param>
    /// <returns>true если номер удовлетворяет ограничениям, или false в противном случае</returns>
    public override bool Validate(string plate)
    {
        // Always false: this stencil accepts no plate as valid.
        return false;
    }
    /// <summary>
    /// Санитизация и приведение к верхнему регистру
    /// посимвольно
    /// </summary>
    private static char SanitizeChar(char c)
    {
        // Cyrillic letters that look like Latin ones are mapped to the Latin glyph; anything else
        // is only upper-cased.
        return _charSubstitutionTable.TryGetValue(c, out var ret)?ret:char.ToUpper(c);
    }
    /// <summary>
    /// Делает то же, что и рендерить глиф, но с приведением
    /// </summary>
    private static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
    {
        // Characters without a glyph in the font are skipped, leaving an empty slot.
        if (!_charSubstitutionTable.TryGetValue(c, out var c1))
            c1 = char.ToUpper(c);
        var gp = GlyphFont.GetGlyph(c1);
        if(gp!=null)
            FillGlyph(g, b, gp, char.IsNumber(c1) ? NumberSize : LetterSize, pos);
    }

    /// <summary>
    /// Отрисовка ТС сиволов и цифр
    /// </summary>
    /// <param name="gx">Графический контекст</param>
    /// <param name="b">Перо</param>
    /// <param name="positions">Позиции для отрисовки глифов</param>
    /// <param name="plate">Номер для отрисовки</param>
    private static void RenderPlate(Graphics gx, Brush b, RectangleF[] positions, string plate)
    {
        var l = plate.Length;
        // Characters beyond the number of positions are not drawn.
        if (l > positions.Length)
            l = positions.Length;
        for (var i = 0; i < l; i++)
            RenderGlyph(gx, b, plate[i], positions[i]);
    }
    /// <summary>
    /// Отрисовать фрейм
    /// </summary>
    /// <param name="gx">Графический контекст</param>
    private static void RenderBorderBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
    }
    /// <summary>
    /// Отрисовать фрейм
    /// </summary>
    /// <param name="gx">Графический контекст</param>
    private static void RenderMainPartBackground(Graphics gx, Brush b)
    {
        FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
                             InnerRoundingRadius);
    }
    /// <summary>
    /// Отрисовать фрейм
    /// </summary>
    /// <param name="gx">Графический контекст</param>
    private static void RenderBorder(Graphics gx, Brush borderBrush, Brush backgroundBrush)
    {
        RenderBorderBackground(gx, borderBrush);
        RenderMainPartBackground(gx, backgroundBrush);
    }
    private static Matrix SetScale(Rectangle rect)
    {
        // Only the width sets the scale, used for both axes, so the aspect ratio stays 152:32
        // regardless of the target height.
        var scale = rect.Width / (DrawRegionWidth);
        var ret = new Matrix();
        // Translation is applied before scaling, so the offset is in target pixels, not in plate
        // units.
        if (rect.X != 0 || rect.Y != 0)
            ret.Translate(rect.X, rect.Y);
        if (scale != 1f)
            ret.Scale(scale, scale);
        return ret;
    }

    private static void FixPaintRect(ref Rectangle targetRect)
    {
        // 4.75 is passed as the adjustment factor for the shared rectangle fix.
        FixPaintRect(ref targetRect, 4.75f);
    }
    /// <summary>
    /// Отрисовка чёрно-белого (или белого на чёрном) номера
    /// </summary>
    /// <param name="gx">Графический контекст</param>
    /// <param name="targetRect">Область отрисовки</param>
    /// <param name="plate">Номер для отрисовки</param>
    public override void Draw(Graphics gx, Rectangle targetRect, string plate)
    {
        FixPaintRect(ref targetRect);
        var old=gx.Transform;
        gx.Transform = SetScale(targetRect);

        RenderBorder(gx, TextBrush, BackgroundBrush);
        if (!string.IsNullOrEmpty(plate))
        {
            // Slot positions are built from the plate itself, since there is no fixed layout.
            var pp=new RectangleF[plate.Length];
            var oo=0f;
            // Gap after a glyph is pitch minus glyph width: 15 - 13 = 2 after a digit, 15 - 12 = 3
            // after a letter.
            var onOfs=MainTextNumberSpacing-NumberSize.Width;
            var ssOfs=MainTextSymbolSpacing-LetterSize.Width;
            for(int i=0;i< plate.Length;i++)
            {
                pp[i].X = oo;
                if(char.IsNumber(plate[i]))
                {
                    oo += NumberSize.Width;
                    pp[i].Size = NumberSize;
                    pp[i].Y = MainTextNumberTopAlign;
                    // No gap is added after the last glyph, so the total is the exact text width
                    // used for centring.
                    if (i != plate.Length-1)
                        oo += onOfs;
                }
                else
                {
                    oo += LetterSize.Width;
                    pp[i].Size = LetterSize;
                    pp[i].Y = MainTextSymbolTopAlign;
                    if (i != plate.Length-1)
                        oo += ssOfs;
                }
            }
            // Centres the text: for "123" the width is 13+2+13+2+13 = 43, so each slot shifts
            // right by (152 - 43) / 2 = 54.5.
            oo = (DrawRegionWidth - oo) / 2;
            for(int i=0;i< plate.Length;i++)
                pp[i].X += oo;

            // The local positions array has one slot per character, so every character is drawn.
            RenderPlate(gx, TextBrush,pp, plate);
        }

        gx.Transform = old;

    }
    /// <summary>
    /// Строковое представление трафарета
    /// </summary>
    public override string ToString()
    {
        // Inversion is reported from whether the text brush is the shared light brush.
        return $"{nameof(SimplePlateStencil)}, inverse:{ReferenceEquals(TextBrush,  LightBrush)}";
    }

}
