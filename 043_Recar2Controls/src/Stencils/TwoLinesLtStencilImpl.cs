using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Реализация графического воплощения двухстрочного номерного знака
    /// </summary>
    internal class TwoLinesLtStencilImpl : TwoLinesLtStencil
    {
        // положение каждого символа в уже заполненном плане
        private readonly RectangleF[] _charPositions;

        // получить изображение флага ЕС (звёзды и код страны)
        private static GraphicsPath GetFlagForeground()
        {
            // Stars and country-code outlines are built in reference units as separate figures of
            // one path, so a single FillPath call paints all of them.
            GraphicsPath path = new GraphicsPath();

            // Twelve stars are placed evenly, 30 degrees apart, on a circle of radius 4 centred at
            // (7.7, 18).
            for (int i = 0; i < 12; i++)
            {
                // For example, i = 0 gives (11.7, 18), and i = 3 gives about (7.7, 22), because
                // the Y axis points down.
                float x = (float)(7.7f + Math.Cos(Math.PI * 2 * i / 12) * 4);
                float y = (float)(18.0f + Math.Sin(Math.PI * 2 * i / 12) * 4);
                // Each star is a 1 x 1 circle centred on the computed point, so the offset of 0.5
                // keeps the centre on the ring.
                path.AddEllipse(x - 0.5f, y - 0.5f, 1, 1);
            }

            // This is the first outline of the country code. The last point repeats the first, so
            // the polygon is closed.
            path.AddLines(new PointF[] {
                new PointF(4.2f, 31),
                new PointF(2.85f, 31),
                new PointF(2.85f, 38.65f),
                new PointF(7.35f, 38.65f),
                new PointF(7.35f, 37.3f),
                new PointF(4.2f, 37.3f),
                new PointF(4.2f, 31),
            });

            // CloseFigure ends this figure so the next AddLines starts a new outline instead of
            // joining the previous one with a line.
            path.CloseFigure();

            // This is the second outline of the country code, a T-shaped polygon that is also
            // closed by repeating its first point.
            path.AddLines(new PointF[] {
                new PointF(7.75f, 31),
                new PointF(12.7f, 31),
                new PointF(12.7f, 32.35f),
                new PointF(10.9f, 32.35f),
                new PointF(10.9f, 38.65f),
                new PointF(9.55f, 38.65f),
                new PointF(9.55f, 32.35f),
                new PointF(7.75f, 32.35f),
                new PointF(7.75f, 31),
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
        /// Получает/устанавливает тип и цвет флага
        /// </summary>
        public LtFlagType FlagType { get; set; }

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
        public TwoLinesLtStencilImpl(LtStencilParameters parameters)
        {
            // The parameters must not be null; every brush and the segment list are read from
            // them.
            Dalledor.Verify.Argument.IsNotNull(parameters, nameof(parameters));
            // This is a reference comparison. Only the shared Brushes.White instance is replaced
            // by a grey vertical gradient (251 to 227) across DefaultPaintRect; any other white
            // brush is used as given.
            if (parameters.BackgroundBrush == Brushes.White)
                BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            else
                BackgroundBrush = parameters.BackgroundBrush;
            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;
            IsEuFlagPresent = parameters.IsEuFlagPresent;
            // Segments must be assigned before the two calls below, because both read it.
            Segments = parameters.Segments;
            // Character positions are computed once here. Later changes to the segment list do not
            // move them.
            _charPositions = GetCharPositions();
            // The sample is computed once from the segments at construction time.
            SamplePlate = GetSamplePlate();
            FlagType = parameters.FlagType;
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
            // A '#' in the input matches any segment type, so it acts as a wildcard.
            if (plateSymbol == '#')
                return true;
            switch (type)
            {
                case '-':
                    return plateSymbol == '-';

                case '9':
                    // Char.IsNumber accepts any Unicode numeric character, not only ASCII digits.
                    return Char.IsNumber(plateSymbol);

                case 'X':
                    // Char.IsLetter accepts letters from any script.
                    return Char.IsLetter(plateSymbol);

                // A segment type other than '-', '9' or 'X' rejects every character except '#'.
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
            // If either the segments or the input are null, the result is false.
            if (Segments != null && plate!=null)
            {
                int plateLength = plate.Length;
                // An input of any length other than 8 is the compact form: dash segments are
                // skipped, so the characters are matched only against letter and digit segments.
                // Either way no character may be left over.
                if (plateLength != 8)
                {
                    int symPos = 0;
                    foreach (PlateSegment segment in Segments)
                    {
                        // Dash segments take no input characters in the compact form.
                        if (segment.Type != '-')
                            for (int i = 0; i < segment.Length; i++)
                            {
                                // If the input runs out before the pattern does, validation fails.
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
            // The sample is the pattern itself, each Type repeated Length times. For example,
            // (3,'X') followed by (3,'9') gives "XXX999". Null segments give an empty string.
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
                // This is the base horizontal offset. Each layout multiplies it by its own factor.
                float borderSize = 15.0f; // высота рамки

                int lineType = 0; // 0 - обычная, 2 - двухсимвольная вторая линия 6 -десятисимвольная обычная линия
                // PlateSegment values are compared with ==. Only these two layouts get positions;
                // any other segment list gives an empty array, so no characters are drawn.
                if (Segments.Count == 2 && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(3, '9'))
                {
                    lineType = 2;
                }
                else if (Segments.Count == 2 && Segments[0] == new PlateSegment(3, '9') && Segments[1] == new PlateSegment(2, 'X'))
                {
                    lineType = 6;
                }

                // lineID counts segments. Only the first two segments get positions.
                int lineID = 0; // ид линии (0 для первой линии) надо для множества типов в одном файле

                foreach (var segment in Segments)
                {
                    if (lineType == 2) //если двусимвольная
                    {
                        if (lineID == 0)    //если первая линия
                        {
                            // добавление нужного кол-ва символов в коллекцию
                            for (int i = 0; i < segment.Length; i++)
                            {
                                // The first line starts at 15 * 1.1 = 16.5 with a 13-unit step, so
                                // the characters sit at x = 16.5, 29.5 and 42.5, all at y = 12.
                                result.Add(new RectangleF(new PointF(borderSize * 1.1f + 13f * charsCount, 12f),
                                    SymbolSize));
                                charsCount++;
                            }
                        }
                        else if (lineID==1)  //если вторая линия
                        {
                            // добавление нужного кол-ва символов в коллекцию
                            for (int i = 0; i < segment.Length; i++)
                            {
                                // charsCount is not reset, so the second line continues the same x
                                // run: 15 * 1.15 + 13 * 3 = 56.25 for its first character.
                                result.Add(new RectangleF(new PointF(borderSize*1.15f + 13f*charsCount, 12),
                                    SymbolSize));
                                charsCount++;
                            }
                        }
                    }
                    else if(lineType == 6) //если десятисимвольная
                    {
                        if (lineID == 0)    //если первая линия
                        {
                            // добавление нужного кол-ва символов в коллекцию
                            for (int i = 0; i < segment.Length; i++)
                            {
                                // The offset is scaled by the inherited BorderSize constant, not
                                // by a literal factor.
                                result.Add(new RectangleF(new PointF(borderSize*BorderSize + 13f*charsCount, 12), SymbolSize));
                                charsCount++;
                            }
                        }
                        else if (lineID == 1)  //если вторая линия
                        {
                            // добавление нужного кол-ва символов в коллекцию
                            for (int i = 0; i < segment.Length; i++)
                            {
                                // With the factor 2, the first digit of the second segment sits at
                                // 30 + 13 * 3 = 69.
                                result.Add(new RectangleF(new PointF(borderSize*2f + 13f*charsCount, 12),
                                    SymbolSize));
                                charsCount++;
                            }
                        }
                    }
                    lineID++;
                }
                return result.ToArray();
            }
            return Array.Empty<RectangleF>();
        }

        /// <summary>
        /// Отрисовать фон номерного знака
        /// </summary>
        /// <param name="gx">Графический объект</param>
        private void RenderBackground(Graphics gx)
        {
            // The holograms and the flag are drawn only when a border brush is set. Without a
            // border brush, the whole plate is filled with the background brush.
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);

                //голограммы
                var hologram1 = LtStencilResources.SvgLtHologram1.Value;
                // At 350 dpi the bitmap's physical size sets how large DrawImage draws it in the
                // scaled reference units. The shared image is modified on every draw.
                hologram1.SetResolution(350, 350);
                gx.DrawImage(hologram1, 39.2f, 38.2f);

                var hologram2 = LtStencilResources.SvgLtHologram2.Value;
                hologram2.SetResolution(350, 350);
                gx.DrawImage(hologram2, 59.2f, 38.2f);

                // The flag is painted after the main part so it lies on top of it.
                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                gx.FillPath(Brushes.White, FlagForegroundPath);
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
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
            // The rectangle is fitted to the plate's aspect ratio first, because the scale is
            // taken from its width alone.
            FixPaintRect(ref targetRect);
            // The caller's transform is saved and restored in finally, even if rendering throws.
            Matrix originalTransform = gx.Transform;
            gx.Transform = SetScale(targetRect);
            try
            {
                RenderBackground(gx);
                // A null or empty plate draws only the background.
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
            // Separators are stripped so that input characters map one-to-one onto non-dash
            // positions. Dashes are drawn from the segments, not from the input.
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
                        // Dash segments always draw '-', whatever the input holds.
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[charPos++]);
                    }
                else
                    for (int i = 0; i < segment.Length; ++i)
                    {
                        // Drawing stops once the input or the positions run out, and surplus input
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
        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            // A character with no glyph draws nothing, but its position has already been used by
            // the caller.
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
        /// Static brushes and paths are shared by all instances and never disposed.
        /// </summary>
        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

        /// <summary>
        /// This is the blue flag strip down the left edge, 14 x 46.66 reference units, placed
        /// inside the 1.2 border.
        /// </summary>
        private static readonly GraphicsPath[] FlagRects = new GraphicsPath[]
        {
            GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 46.66f), 1.5f, true, false, true, false),
        };

        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();
    }
}
