using System.Collections.Generic;
using System.Text;

namespace Recar2.Controls.Stencils
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Dalledor;
    using Dalledor.Framework;

    internal class FiStencilImpl : BaseFiStencil
    {
        #region Private fields
        /// <summary>
        /// Slot rectangles in design units, one per laid-out segment character in order. They are
        /// built once in the constructor and read by RenderPlate.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

        /// <summary>
        /// Left strip inside the 1.2 border: it starts at 1.2 and is 29.6 tall, so it matches the
        /// inner part's height.
        /// </summary>
        private static readonly GraphicsPath[] FlagRects =
        {
            GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.6f), 1.5f, true, false,
                true, false),
        };

        /// <summary>
        /// Built once and shared by every instance, because the field is static.
        /// </summary>
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();
        #endregion

        #region Внутренний метод
        /// <summary>
        /// The first part is 12 dots of diameter 1 on a circle of radius 4 centred at (7.7, 10).
        /// The second part is three closed outlines in the band x 1.9–13.4, y 19–25.8, below the
        /// circle.
        /// </summary>
        private static GraphicsPath GetFlagForeground()
        {
            var gp = new GraphicsPath();
            for (var i = 0; i < 12; ++i)
            {
                // At i = 0 this gives x = 11.7, y = 10. At i = 3 the angle is 90°, giving x = 7.7,
                // y = 14.
                var x = (float) (7.7 + Math.Cos((2 * Math.PI) * i / 12d) * 4d);
                var y = (float) (10d + Math.Sin((2 * Math.PI) * i / 12d) * 4d);
                gp.AddEllipse(x - 0.5f, y - 0.5f, 1f, 1f);
            }

            gp.AddLines(new PointF[]
            {
                new PointF(6.3f, 19f),
                new PointF(1.9f, 19f),
                new PointF(1.9f, 25.8f),
                new PointF(3.1f, 25.8f),
                new PointF(3.1f, 23f),
                new PointF(6.3f, 23f),
                new PointF(6.3f, 21.8f),
                new PointF(3.1f, 21.8f),
                new PointF(3.1f, 20.2f),
                new PointF(6.3f, 20.2f),
                new PointF(6.3f, 19f),
            });
            // Closing each outline keeps it a separate figure, so the next AddLines does not join
            // onto it.
            gp.CloseFigure();
            gp.AddLines(new PointF[]
            {
                new PointF(6.8f, 19f),
                new PointF(8f, 19f),
                new PointF(8f, 25.8f),
                new PointF(6.8f, 25.8f),
            });
            gp.CloseFigure();
            gp.AddLines(new PointF[]
            {
                new PointF(8.6f, 19f),
                new PointF(9.8f, 19f),
                new PointF(12.2f, 23.4f),
                new PointF(12.2f, 19f),
                new PointF(13.4f, 19f),
                new PointF(13.4f, 25.8f),
                new PointF(12.2f, 25.8f),
                new PointF(9.8f, 21.4f),
                new PointF(9.8f, 25.8f),
                new PointF(8.6f, 25.8f),
            });
            gp.CloseFigure();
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
        public bool IsEuFlagPresent { get; set; }
        #endregion
        #region PlateType
        /// <summary>
        /// Последовательность символов в здмере номера
        /// </summary>
        public int PlateType { get; set; }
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

        #region public constructor .ctor
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="parameters">Параметры заменителя</param>
        /// <exception cref="ArgumentNullException">Параметры - ссылка nil</exception>
        public FiStencilImpl(FiStencilParameters parameters)
        {
            // Order matters here: Segments must be assigned before GetCharPositions and
            // GetSamplePlate run, since both read it.
            Verify.Argument.IsNotNull(parameters, nameof(parameters));

            // The gradient replaces the brush only when the reference is exactly Brushes.White,
            // which is the parameters' default. A separately created white brush is kept as it is.
            // The gradient runs from (251,251,251) at the top to (227,227,227) at the bottom over
            // the 152×32 area.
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

            // This call also sets PlateType as a side effect.
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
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
        new protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            // If the font has no glyph for the character, nothing is drawn.
            var gp = GlyphFont.GetGlyph(c);
            if (gp != null)
            {
                SizeF s;
                // Size choice: a dash uses 21×17 and is moved 3 units right, a digit uses 13×21,
                // and anything else uses the letter size 14×17.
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

        #region MatchPosition  (private static method)
        /// <summary>
        /// Сверка позиции (внутренний метод)
        /// </summary>
        /// <param name="type">Тип позиции 9 - цифра, Х - буква, # - буква или цифра, - тире</param>
        /// <param name="plateSymbol">Символ в номере</param>
        /// <returns>признак согласованности</returns>
        private static bool MatchPosition(char type, char plateSymbol)
        {
            // A '#' in the plate is a wildcard that matches any position type. For example,
            // "A#C-1#3" matches XXX-999.
            if (plateSymbol == '#')
                return true;

            // Position types '-', '9' and 'X' are checked. Any other type gives false.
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
        #endregion

        #region Validate  (public method)
        /// <summary>
        /// Сверка номера с заменителем
        /// </summary>
        /// <param name="plate">Проверяемый номер</param>
        /// <returns>признак согласованности</returns>
        public override bool Validate(string plate)
        {
            // A null plate or null segments never validates.
            if (Segments is null || plate is null)
                return false;

            // Only plates of 6 or 7 characters can pass. For example, "ABC123" is checked without
            // the dash and "ABC-123" is checked with it.
            switch (plate.Length)
            {
                case 6:
                    // Dash segments are skipped, so "ABC123" is compared as X,X,X,9,9,9.
                    var pi1 = 0;
                    foreach (var segment in Segments)
                        if (segment.Type != '-')
                            for (var i = 0; i < segment.Length; i++)  
                            {
                                if (pi1 >= plate.Length)
                                    return false;
                                if (!MatchPosition(segment.Type, plate[pi1]))
                                    return false;
                                pi1++;
                            }
                    return true;
                // At length 7 a dash segment must meet a literal '-'. For example, "ABC1234" fails
                // at its fourth character.
                case 7:
                    {
                        var pi = 0;
                        foreach (var segment in Segments)
                        {
                            for (var i = 0; i < segment.Length; i++)
                            {
                                // For length 7 the text is compared position by position with the
                                // dash included.
                                if (pi >= plate.Length)
                                    return false;
                                if (!MatchPosition(segment.Type, plate[pi]))
                                    return false;
                                pi++;
                            }
                        }
                        return true;
                    }
                default:
                    return false;
            }
        }
        #endregion

        #region GetSamplePlate  (private method)
        /// <summary>
        /// Получить 'образец номера', который может вставиться на данный шаблон
        /// </summary>
        private string GetSamplePlate()
        {
            // Each segment's type character is repeated Length times. Segments (3,'X'), ('-'),
            // (3,'9') give "XXX-999" when the dash segment has length one.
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
        /// Without segments the result is an empty array, so RenderPlate finds no slots.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments is null)
                return Preallocated<RectangleF>.EmptyArray;

            // k counts slots laid out so far. k1 is the x of the first slot. type is the index of
            // the current segment.
            var k = 0;
            var l = new List<RectangleF>();
            var k1 = 25f;
            var type = 0;
            // Segment equality is checked with ==. If the pattern does not match, PlateType is
            // still 0 at construction, nothing is added, and the array comes back empty.
            if (Segments.Count == 3 && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment('-') && Segments[2] == new PlateSegment(3, '9'))
                PlateType = 1;
            foreach (var segment in Segments)
            {
                // All three branches place each slot 15 units after the previous one, at top 5.5,
                // with size 13×21. For seven slots the x values are 25, 40, 55, 70, 85, 100 and
                // 115; the last slot ends at 128, inside the 150.8 inner edge.
                if (PlateType == 1) // XXX-999
                {
                    if (type == 0) // XXX
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            l.Add(new RectangleF(
                                new PointF((k1 + 15f*k), MainTextTopAlign),
                                SymbolSize));
                            k++;
                        }
                    }
                    else if (type == 1) // -
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            l.Add(new RectangleF(
                                new PointF((k1 + 15f * k), MainTextTopAlign),
                                SymbolSize));
                            k++;
                        }
                    }
                    else if (type == 2) // 999
                    {
                        for (var i = 0; i < segment.Length; i++)
                        {
                            l.Add(new RectangleF(new PointF(k1 + (15f * k), MainTextTopAlign), SymbolSize));
                            k++;
                        }
                    }
                }
                // Advances per segment, so the three branches see the segments as 0, 1 and 2.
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
            // Fills the whole 152×32 design area with corners of radius 2.5.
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
            // This is inset by 1.2 on each side (1.2 + 149.6 = 150.8 and 1.2 + 29.6 = 30.8), so a
            // 1.2-wide ring of the border brush stays visible.
            FillRoundedRectangle(
                gx,
                b,
                new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
                InnerRoundingRadius);
        }
        #endregion
        #region RenderPlate
        /// <summary>
        /// Рендеринг номера
        /// <param name="gx">В каком рисуем "трафарет"</param>
        /// <param name="plate">Номер</param>
        /// </summary>
        protected void RenderPlate(Graphics gx, string plate)
        {
            // Dashes, spaces and underscores are stripped, so "ABC-123", "ABC 123" and "ABC123"
            // draw the same. The dash glyph comes from the segment, not from the text.
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");
            var j = 0;
            var kp = 0;
            foreach (var segment in Segments)
            {
                // Dash segments draw a '-' in their slot and do not consume plate text.
                if (segment.Type == '-')
                    for (var i = 0; i < segment.Length; i++)
                    {
                        RenderGlyph(gx, ForegroundBrush!, '-', _charPositions![kp++]);
                    }
                else
                    for (var i = 0; i < segment.Length; i++)
                    {
                        // Characters fill slots in order regardless of which segment they belong
                        // to. For example, "AB12" puts A at 25, B at 40 and 1 at 55, draws the
                        // dash at 70 (shown at 73), puts 2 at 85, and leaves the last two slots
                        // empty.
                        if (j < plate.Length && _charPositions!.Length >= kp + 1)
                        {
                            RenderGlyph(gx, ForegroundBrush!, plate[j++], _charPositions![kp]);
                        }
                        // The slot index advances even when there is no character left, so the
                        // text never shifts into a later segment's slot.
                        kp++;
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
            // With a border brush, the outer shape takes the border colour and the inset shape
            // takes the background. Without one, the whole outer shape takes the background.
            if (BorderBrush is not null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush!);
            }
            else
                RenderBorderBackground(gx, BackgroundBrush!);
            // The flag is painted after the background and regardless of whether a border brush is
            // set.
            if (IsEuFlagPresent)
            {
                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                gx.FillPath(Brushes.White, FlagForegroundPath);
            }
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
            // The rectangle is adjusted before the scale is taken from its width.
            FixPaintRect(ref targetRect);

            // Применяем зум-фокус
            var prevTransform = gx.Transform;
            // The scale is the width divided by 152 and is applied to both axes. For example, a
            // rectangle 304 wide at (10, 20) scales by 2 and shifts by (10, 20), so the design
            // lands in 304×64 at that corner.
            gx.Transform = SetScale(targetRect);
            try
            {
                RenderBackground(gx);
                // Empty text draws only the background and flag.
                if (!string.IsNullOrEmpty(plate))
                    if (_charPositions is not null)
                        RenderPlate(gx, plate);
            }
            finally
            {
                // Restoring the caller's transform in finally means an exception while drawing
                // does not leave gx scaled.
                gx.Transform = prevTransform;
            }
        }
        #endregion
    }
}
