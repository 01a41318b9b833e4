using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Реализация графического воплощения однострочного номерного знака LU
    /// </summary>
    internal class BaseLuStencilImpl : BaseLuStencil
    {
        // положение каждого символа в уже заполненном плане
        private readonly RectangleF[] _charPositions;

        // получить изображение флага ЕС (звёзды и код страны)
        private static GraphicsPath GetFlagForeground()
        {
            // The star ring is centred at (7.7, 10) to fit the 32-unit-high plate. The single
            // outline below forms the country code.
            GraphicsPath path = new GraphicsPath();

            // Twelve stars are spaced 30 degrees apart on a radius of 4. For example, i = 0 gives
            // (11.7, 10).
            for (int i = 0; i < 12; i++)
            {
                float x = (float)(7.7f + Math.Cos(Math.PI * 2 * i / 12) * 4);
                float y = (float)(10.0f + Math.Sin(Math.PI * 2 * i / 12) * 4);
                path.AddEllipse(x - 0.5f, y - 0.5f, 1, 1);
            }

            // MainTextTopAlign (5.5) is used here as an x coordinate, so changing that constant
            // also moves this outline.
            path.AddLines(new PointF[] {
                new PointF(6.7f, 19f),
                new PointF(MainTextTopAlign, 19f),
                new PointF(MainTextTopAlign, 25.8f),
                new PointF(9.5f, 25.8f),
                new PointF(9.5f, 24.6f),
                new PointF(6.7f, 24.6f),
                new PointF(6.7f, 19f),
            });

            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Получить/установить кисть фона
        /// </summary>
        public Brush BackgroundBrush { get; set; }

        /// <summary>
        /// Получить/установить кисть символов
        /// </summary>
        public Brush ForegroundBrush { get; set; }

        /// <summary>
        /// Получить/установить кисть границы
        /// </summary>
        public Brush BorderBrush { get; set; }

        /// <summary>
        /// Получить/установить цвет символов
        /// </summary>
        public Color ForegroundColor { get; set; }

        /// <summary>
        /// Получить/установить наличие флага ЕС
        /// </summary>
        public bool IsEuFlagPresent { get; set; }
        
        /// <summary>
        /// Тип номера (Type 1, Type 1.1 и т.д.)
        /// </summary>
        public int PlateType { get; set; }

        /// <summary>
        /// Получить сегменты рисования.
        /// </summary>
        protected IReadOnlyList<PlateSegment> Segments { get; }

        /// <summary>
        /// Получить пример номерного знака
        /// </summary>
        public override string SamplePlate { get; }


        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="parameters"></param>
        public BaseLuStencilImpl(LuStencilParameters parameters)
        {
            // The parameters must not be null; every brush and the segment list are read from
            // them.
            Dalledor.Verify.Argument.IsNotNull(parameters, nameof(parameters));
            // This is a reference comparison: only the shared Brushes.White instance is swapped
            // for the grey gradient.
            if (parameters.BackgroundBrush == Brushes.White)
                BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            else
                BackgroundBrush = parameters.BackgroundBrush;
            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;
            IsEuFlagPresent = parameters.IsEuFlagPresent;
            // Segments must be set before the positions and the sample are computed.
            Segments = parameters.Segments;
            // This call also sets PlateType as a side effect.
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }

        #region Статические методы

        /// <summary>
        /// Подогнать тип номерного знака для прорисовки
        /// </summary>
        /// <param name="type">Тип номерного знака</param>
        /// <param name="plateSymbol">Тип символа номерного знака</param>
        /// <returns></returns>
        private static bool MatchPosition(char type, char plateSymbol)
        {
            // A '#' in the input matches any segment type.
            if (plateSymbol == '#')
                return true;
            switch (type)
            {
                case '-':
                    return plateSymbol == '-';

                case '9':
                    return Char.IsNumber(plateSymbol);

                case 'X':
                    return Char.IsLetter(plateSymbol);

                default:
                    return false;
            }
        }
        #endregion

        /// <summary>
        /// Проверить номер
        /// </summary>
        /// <param name="plate">Номерной знак (строка)</param>
        /// <returns>Прошел/не прошел валидацию номер</returns>
        public override bool Validate(string plate)
        {
            if (Segments != null && plate != null)
            {
                int plateLength = plate.Length;
                // An input of any length other than 8 skips dash segments; an 8-character input must
                // match every segment, dashes included; either way no character may be left over.
                if (plateLength != 8)
                {
                    int symPos = 0;
                    foreach (PlateSegment segment in Segments)
                    {
                        if (segment.Type != '-')
                            for (int i = 0; i < segment.Length; i++)
                            {
                                if (symPos >= plate.Length)
                                    return false;
                                if (!MatchPosition(segment.Type, plate[symPos]))
                                    return false;
                                symPos += 1;
                            }
                    }
                    if (symPos != plate.Length)
                        return false;
                }
                else
                {
                    int symPos = 0;
                    foreach (PlateSegment segment in Segments)
                    {
                        for (int i = 0; i < segment.Length; i++)
                        {
                            if (symPos >= plate.Length)
                                return false;
                            if (!MatchPosition(segment.Type, plate[symPos]))
                                return false;
                            symPos += 1;
                        }
                    }
                    if (symPos != plate.Length)
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Сгенерировать пример номера
        /// </summary>
        /// <returns>Номерной знак (пример в виде паттерна)</returns>
        private string GetSamplePlate()
        {
            // The sample is the pattern itself. For example, (2,'X') followed by (4,'9') gives
            // "XX9999".
            if (Segments != null)
            {
                StringBuilder result = new StringBuilder();
                foreach (PlateSegment segment in Segments)
                {
                    for (int i = 0; i < segment.Length; i++)
                    {
                        result.Append(segment.Type);
                    }
                }
                return result.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Заполнить позиции расположения символов
        /// </summary>
        /// <returns></returns>
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                int charsCount = 0;
                List<RectangleF> result = new List<RectangleF>();
                // This is the base offset. The factors 1.35, 1.65, 1.6 and 1.75 below place each
                // layout on the 152-unit plate.
                float borderSize = 28.0f;

                // PlateType is derived from the segments. A list that matches none of the three
                // layouts leaves it unchanged (0 by default), so no positions are produced.
                if (Segments.Count == 2 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(4, '9'))
                {
                    PlateType = 1;
                }

                if (Segments.Count == 1 && Segments[0] == new PlateSegment(5, '9'))
                {
                    PlateType = 2;
                }
                if (Segments.Count == 1 && Segments[0] == new PlateSegment(4, '9'))
                {
                    PlateType = 3;
                }

                int lineID = 0; // ид линии (0 для первой линии) надо для множества типов в одном файле
                foreach (var segment in Segments)
                {
                    if (PlateType == 1) //если две буквы и четыре цифры
                    {
                        if (lineID == 0)    //если первая линия
                        {
                            // добавление нужного кол-ва символов в коллекцию
                            for (int i = 0; i < segment.Length; i++)
                            {
                                // Type 1 letters sit at x = 37.8 + 15n with their top at 5.5.
                                result.Add(new RectangleF(new PointF(borderSize * 1.35f + MainTextNumberSpacing * charsCount, MainTextTopAlign),
                                    SymbolSize));
                                charsCount++;
                            }
                        }
                        else if (lineID == 1)  //если вторая линия
                        {
                            // добавление нужного кол-ва символов в коллекцию
                            for (int i = 0; i < segment.Length; i++)
                            {
                                // charsCount continues from the letters, so the first digit sits
                                // at 46.2 + 15 * 2 = 76.2.
                                result.Add(new RectangleF(new PointF(borderSize * 1.65f + MainTextNumberSpacing * charsCount, MainTextTopAlign),
                                    SymbolSize));
                                charsCount++;
                            }
                        }
                    }
                    else if (PlateType == 2) //если пятисимвольная
                    {
                        if (lineID == 0)    //если первая линия
                        {
                            // добавление нужного кол-ва символов в коллекцию
                            for (int i = 0; i < segment.Length; i++)
                            {
                                // Type 2 puts its five digits at x = 44.8 + 15n.
                                result.Add(new RectangleF(new PointF(borderSize*1.6f + MainTextNumberSpacing*charsCount, MainTextTopAlign), SymbolSize));
                                charsCount++;
                            }
                        }
                    }
                    else if (PlateType == 3) //если четырёхсимвольная
                    {
                        if (lineID == 0)    //если первая линия
                        {
                            // добавление нужного кол-ва символов в коллекцию
                            for (int i = 0; i < segment.Length; i++)
                            {
                                // Type 3 puts its four digits at x = 49 + 15n.
                                result.Add(new RectangleF(new PointF(borderSize*1.75f + MainTextNumberSpacing*charsCount, MainTextTopAlign), SymbolSize));
                                charsCount++;
                            }
                        }
                    }
                    // Only the first segment, or the first two for type 1, receive positions.
                    lineID++;
                }
                return result.ToArray();
            }
            return Array.Empty<RectangleF>();
        }

        /// <summary>
        /// Отрисовать пустую рамку номерного знака
        /// </summary>
        /// <param name="gx">Графический объект</param>
        /// <param name="b">Кисть</param>
        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        /// <summary>
        /// Отрисовать графику слева-снизу (без номерного знака)
        /// </summary>
        /// <param name="gx">Графический объект</param>
        /// <param name="b">Кисть</param>
        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
        }

        /// <summary>
        /// Отрисовать номерной знак
        /// </summary>
        /// <param name="gx">Графический объект</param>
        /// <param name="plate">Номерной знак</param>
        protected void RenderPlate(Graphics gx, string plate)
        {
            #region Замены
            // Separators are removed so that input characters map only onto non-dash positions.
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");
            #endregion

            int plateCharPos = 0;
            int charPos = 0;
            foreach (PlateSegment segment in Segments)
            {
                if (segment.Type == '-')
                    for (int i = 0; i < segment.Length; ++i)
                    {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[charPos++]);
                    }
                else
                    for (int i = 0; i < segment.Length; ++i)
                    {
                        // Drawing stops when the input or the positions are exhausted, and extra
                        // characters are ignored.
                        if (plateCharPos < plate.Length && _charPositions.Length >= charPos + 1)
                        {
                            RenderGlyph(gx, ForegroundBrush, plate[plateCharPos++], _charPositions[charPos++]);
                        }
                    }
            }
        }

        /// <summary>
        /// Отрисовать глиф
        /// </summary>
        /// <param name="g">Графический объект</param>
        /// <param name="b">Кисть</param>
        /// <param name="c">Глиф</param>
        /// <param name="pos">Позиция глифа</param>
        protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            // A character with no glyph is skipped, but its position is still consumed.
            GraphicsPath path = GlyphFont.GetGlyph(c);
            if (path != null)
            {
                SizeF size;
                if (c == '-')
                {
                    size = DashSize;
                    // The dash is shifted 3 units right within its slot.
                    pos.X += 3;
                }
                else
                    size = (char.IsNumber(c)) ? SymbolSize : LetterSize;
                FillGlyph(g, b, path, size, pos);
            }
        }

        /// <summary>
        /// Отрисовать фон номерного знака
        /// </summary>
        /// <param name="gx">Графический объект</param>
        private void RenderBackground(Graphics gx)
        {
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }
            // Unlike the two-line stencil, the flag here depends only on IsEuFlagPresent and is
            // drawn above both background variants.
            if (IsEuFlagPresent)
            {
                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                gx.FillPath(Brushes.White, FlagForegroundPath);
            }
        }

        /// <summary>
        /// Отрисовать плашку номерного знака
        /// </summary>
        /// <param name="gx">Графический объект</param>
        /// <param name="targetRect">Прямоугольник, описывающий пространство рисования</param>
        /// <param name="plate">Номерной знак</param>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // The rectangle is fitted to 152:32 before the width-based scale is taken.
            FixPaintRect(ref targetRect);
            // The caller's transform is restored in finally, even if rendering throws.
            Matrix originalTransform = gx.Transform;
            gx.Transform = SetScale(targetRect);
            try
            {
                RenderBackground(gx);
                if (!string.IsNullOrEmpty(plate) && _charPositions != null)
                {
                    RenderPlate(gx, plate);
                }

            }
            finally
            {
                gx.Transform = originalTransform;
            }
        }

        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

        /// <summary>
        /// The strip is 29.6 high, which matches MainPartHeight (32 - 2 * 1.2), so it fills the
        /// inner height.
        /// </summary>
        private static readonly GraphicsPath[] FlagRects = new GraphicsPath[]
        {
            GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.6f), 1.5f, true, false, true, false),
        };

        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();
    }
}
