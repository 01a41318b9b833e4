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
    /// Draws a two-line plate on the shared 152 by 32 canvas: the first segment goes on the upper
    /// line and the second on the lower line, with an optional flag strip on the left.
    /// </summary>
    internal class TwoLinesEUStencil : BaseTwoLinesEUStencil
    {
        #region Private fields
        private readonly RectangleF[] _charPositions;
        #endregion
        #region Private fields
        /// <summary>
        /// Fill colour for the flag strip, shared by every instance because it is static.
        /// </summary>
        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

        /// <summary>
        /// Only the top-left corner is rounded so the strip follows the plate's outer corner. The
        /// strip is 29.6 high, matching the main part inside the 1.2 border.
        /// </summary>
        private static readonly GraphicsPath[] FlagRects =
        {
            GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14.0f, 29.6f), 1.5f, true, false, false, false),
        };

        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();
        #endregion

        #region Внутренний метод
        /// <summary>
        /// Places twelve dots of diameter 1 on a circle of radius 4 centred at (7.7, 10), one every
        /// 30 degrees. For example, i = 0 gives (11.7, 10) and i = 3 gives (7.7, 14).
        /// </summary>
        private static GraphicsPath GetFlagForeground()
        {
            var gp = new GraphicsPath();
            for (var i = 0; i < 12; ++i)
            {
                var x = (float) (7.7 + Math.Cos((2 * Math.PI) * i / 12d) * 4d);
                var y = (float) (10d + Math.Sin((2 * Math.PI) * i / 12d) * 4d);
                gp.AddEllipse(x - 0.5f, y - 0.5f, 1f, 1f);
            }
            return gp;
        }
        #endregion
        #region BackgroundBrush 
        /// <summary>
        /// Цвет заливки фона, Брашь
        /// </summary>
        public Brush? BackgroundBrush { get; set; }

        #endregion
        #region ForegroundBrush 
        /// <summary>
        /// Цвет заливки основного содержимого, Брашь
        /// </summary>
        public Brush? ForegroundBrush { get; set; }

        #endregion
        #region BorderBrush 
        /// <summary>
        /// Цвет заливки границы, Брашь
        /// </summary>
        public Brush? BorderBrush { get; set; }

        #endregion
        #region ForegroundColor 
        /// <summary>
        /// Цвет заливки основного содержимого
        /// </summary>
        public Color ForegroundColor { get; set; }

        #endregion
        #region IsEUFlagPresent
        /// <summary>
        /// Признак наличия флага ЕС
        /// </summary>
        protected bool IsEuFlagPresent { get; }
        #endregion
        #region Segments
        /// <summary>
        /// Группы символов в заменителе
        /// </summary>
        protected IReadOnlyList<PlateSegment> Segments { get; }
        #endregion

        #region SamplePlate
        /// <summary>
        /// Образец номера (который может вставиться на данный шаблон)
        /// </summary>
        public override string SamplePlate { get; }
        #endregion
        #region PlateType
        /// <summary>
        /// Тип трафарета
        /// </summary>
        public int PlateType { get; set; }
        #endregion

        #region public constructor .ctor
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="parameters">Параметры заменителя</param>
        /// <exception cref="ArgumentNullException">Параметры - ссылка nil</exception>
        public TwoLinesEUStencil(EUStencilParameters parameters)
        {
            // Throws when the parameters are null, so no property below is read from a null
            // object.
            Verify.Argument.IsNotNull(parameters, nameof(parameters));

            // Brushes.White is matched by reference, so only that exact shared brush is swapped
            // for a light vertical gradient. A separately created white SolidBrush is kept as it
            // is.
            BackgroundBrush = ReferenceEquals(parameters.BackgroundBrush, Brushes.White)
                ? new LinearGradientBrush(
                    DefaultPaintRect,
                    Color.FromArgb(251, 251, 251),
                    Color.FromArgb(227, 227, 227),
                    LinearGradientMode.Vertical)
                : parameters.BackgroundBrush;
            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;
            IsEuFlagPresent = parameters.IsEuFlagPresent;
            Segments = parameters.Segments;

            // Positions and the sample are computed once, from the segments as they are at
            // construction time. Later changes to the segments are not seen.
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }
        #endregion

        #region MatchPosition  (private static method)
        /// <summary>
        /// Сверка позиции (внутренний метод)
        /// </summary>
        /// <param name="type">Тип позиции 9 - цифра, Х - буква, # - буква или цифра, - тире</param>
        /// <param name="plateSymbol">Символ в номере</param>
        /// <returns>признак согласованности</returns>
        private static bool MatchPosition(char type, char plateSymbol)
        {
            // A '#' in the plate matches any position type, so a plate made only of '#' passes
            // wherever the length check allows it.
            if (plateSymbol == '#')
                return true;

            switch (type)
            {
                case '-':
                    return plateSymbol == '-';

                case '9':
                    // char.IsNumber also accepts Unicode digits and numerals beyond 0 to 9, and
                    // char.IsLetter accepts non-Latin letters.
                    return char.IsNumber(plateSymbol);

                case 'X':
                    return char.IsLetter(plateSymbol);

                case '#':
                    return char.IsLetter(plateSymbol) || char.IsNumber(plateSymbol);

                // Any type other than '-', '9', 'X' or '#' never matches, so a segment of such a type
                // makes Validate fail.
                default:
                    return false;
            }
        }
        #endregion

        #region Validate  (public method)
        /// <summary>
        /// Сверка номера с заменителем
        /// </summary>
        /// <param name="plate">Проверяемый номер</param>
        /// <returns>признак согласованности</returns>
        public override bool Validate(string plate)
        {
            if (Segments is null || plate is null)
                return false;

            // A plate of 6 characters is compared without dashes; any other length must match
            // every segment exactly.
            switch (plate.Length)
            {
                // For length 6 the dash segments are skipped, so the plate is compared without its
                // separators. For example, with segments 3X, -, 3×9, "ABC123" passes.
                case 6:
                    var p1 = 0;
                    foreach (var segment in Segments)
                        if (segment.Type != '-')
                            for (var i = 0; i < segment.Length; i++)  
                            {
                                // The check stops early only when the segments ask for more
                                // characters than the plate has. Extra trailing characters in the
                                // plate are not checked.
                                if (p1 >= plate.Length)
                                    return false;
                                if (!MatchPosition(segment.Type, plate[p1]))
                                    return false;
                                p1++;
                            }
                    return true;
                // For any other length every segment, dashes included, must line up with the
                // plate character by character, with no characters left over.
                default:
                    {
                        var p = 0;
                        foreach (var segment in Segments)
                        {
                            for (var i = 0; i < segment.Length; i++)
                            {
                                if (p >= plate.Length)
                                    return false;
                                if (!MatchPosition(segment.Type, plate[p]))
                                    return false;
                                p++;
                            }
                        }
                        return p == plate.Length;
                    }
            }
        }
        #endregion

        #region GetSamplePlate  (private method)
        /// <summary>
        /// Получить 'образец номера', который может вставиться на данный шаблон
        /// </summary>
        private string GetSamplePlate()
        {
            // With no segments the sample is empty, so callers get "" rather than null.
            if (Segments is not null)
            {
                var sb = new StringBuilder();
                foreach (var segment in Segments)
                    for (var i = 0; i < segment.Length; i++)
                        sb.Append(segment.Type);
                return sb.ToString();
            }
            return string.Empty;
        }
        #endregion
        #region GetCharPositions  (private method)
        /// <summary>
        /// Only the first two segments get boxes: the first on the main line starting at x = 28.75
        /// (12.5 × 2.3) and the second on the second line starting at x = 12.5. Both lines step by
        /// 15, and any further segment gets no box.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments is null)
                return Preallocated<RectangleF>.EmptyArray;

            var k = 0;
            var l = new List<RectangleF>();
            var k1 = 12.5f;
            var type = 0; 
            // PlateType is reset here and never changed, so this layout branch always runs.
            PlateType = 0;
            foreach (var segment in Segments)
            {
                if (PlateType == 0)
                {
                    if (type == 0)
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            l.Add(new RectangleF(
                                new PointF((k1*2.3f + 15f * k), MainTextTopAlign),
                                SymbolSize));
                            k++;
                        }
                    }
                    else if (type == 1)
                    {
                        // Restarts the column so the second line begins at the left again rather
                        // than continuing from the first.
                        k = 0;
                        for (var i = 0; i < segment.Length; i++)
                        {
                            l.Add(new RectangleF(new PointF(k1 + (15f * k), SecondLineTopAlign), SymbolSize));
                            k++;
                        }
                    }
                }
                ++type;
            }

            return l.ToArray();
        }
        #endregion

        #region RenderBorderBackground
        /// <summary>
        /// Рендеринг внешней границы и заполнение фона до контура с радиусами скругления
        /// <param name="gx">В каком рисуем "трафарет"</param>
        /// <param name="b">Кисть этой границы</param>
        /// </summary>
        new protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            // Fills the whole 152 by 32 canvas, which is what shows as the border once the main
            // part is painted over it.
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }
        #endregion
        #region RenderMainPartBackground
        /// <summary>
        /// Рендеринг переднего фона
        /// <param name="gx">В каком рисуем "трафарет"</param>
        /// <param name="b">Кисть переднего фона</param>
        /// </summary>
        new protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            // Covers the canvas except a 1.2 border on each side: 1.2 + 149.6 + 1.2 = 152 wide and
            // 1.2 + 29.6 + 1.2 = 32 high.
            FillRoundedRectangle(
                gx,
                b,
                new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
                InnerRoundingRadius);
        }
        #endregion

        #region RenderGlyph
        /// <summary>
        /// Рендеринг глифа в рисунке
        /// <param name="g">Контекст рисования</param>
        /// <param name="b">Кисть для заполнения</param>
        /// <param name="c">Символ глифа</param>
        /// <param name="pos">Позиция символа</param>
        /// </summary>
        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            // A character with no glyph in the font is skipped silently, but its box has already
            // been taken by the caller.
            var gp = GlyphFont.GetGlyph(c);
            if (gp != null)
            {
                SizeF s;
                if (c == '-')
                {
                    s = DashSize;
                    // Дефис надо немного сместить вправо, для выравнивания 
                    pos.X += 3;
                }
                else
                    s = char.IsNumber(c) ? SymbolSize : LetterSize;

                FillGlyph(g, b, gp, s, pos);
            }
        }
        #endregion
        #region RenderPlate
        /// <summary>
        /// Рендеринг номера
        /// <param name="gx">В каком рисуем "трафарет"</param>
        /// <param name="plate">Номер</param>
        /// </summary>
        protected void RenderPlate(Graphics gx,  string plate)
        {
            // Separators are stripped from the text because dashes are drawn from the segments
            // themselves, not from the text.
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");
            var j = 0;
            var kp = 0;
            foreach (var segment in Segments)
            {
                if (segment.Type == '-')
                    for (var i = 0; i < segment.Length; i++)
                    {
                        // Dashes take a box only while boxes remain. A '-' segment beyond the
                        // second segment gets no box, so nothing is drawn for it.
                        if (_charPositions.Length > kp)
                        {
                            RenderGlyph(gx, ForegroundBrush!, '-', _charPositions[kp++]);
                        }
                    }
                else
                    for (var i = 0; i < segment.Length; i++)
                    {
                        // Stops when either the text or the boxes run out, so a short or long
                        // plate draws a prefix and no error is raised.
                        if (j < plate.Length && _charPositions.Length >= kp + 1)
                        {
                            RenderGlyph(gx, ForegroundBrush!, plate[j++], _charPositions[kp++]);
                        }
                    }
            }
        }
        #endregion
        #region RenderBackground
        /// <summary>
        /// Рендеринг переднего плана(фона и границ трафарета)
        /// <param name="gx">В каком рисуем "трафарет"</param>
        /// </summary>
        private void RenderBackground(Graphics gx)
        {
            // Without a border brush the background brush fills the whole canvas, and the flag is
            // not drawn even when IsEuFlagPresent is set.
            if (BorderBrush is not null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush!);

                if (IsEuFlagPresent)
                {
                    gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                    gx.FillPath(Brushes.White, FlagForegroundPath);
                }
            }
            else
                RenderBorderBackground(gx, BackgroundBrush!);
        }
        #endregion

        #region Draw  (public method)
        /// <summary>
        /// Рисуем заменитель номера
        /// </summary>
        /// <param name="gx">В каком рисуем заменитель</param>
        /// <param name="targetRect">Прямоугольник трафарета</param>
        /// <param name="plate">Текст имитирующий номер</param>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // The rectangle is adjusted before it is used for scaling. The base method receives
            // 4.75 as its second argument.
            FixPaintRect(ref targetRect);

            // Применяем зум-фокус
            var prevTransform = gx.Transform;
            // Drawing from here on uses canvas units. The transform in effect before is put back
            // in the finally block, even if rendering throws.
            gx.Transform = SetScale(targetRect);
            try
            {
                RenderBackground(gx);
                if (!string.IsNullOrEmpty(plate))
                    if (_charPositions is not null)
                        RenderPlate(gx, plate);
            }
            finally
            {
                gx.Transform = prevTransform;
            }
        }
        #endregion
    }
}
