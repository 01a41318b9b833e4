using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;

using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils {
    /// <summary>
    /// Трафарет для бланка с регионом Евросоюза
    /// </summary>
    internal class RoStencilImpl : BaseRoStencil {
        /// <summary>
        /// Задний фон флага
        /// </summary>
        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
        /// <summary>
        /// Прямоугольник флага
        /// </summary>
        private static readonly GraphicsPath[] FlagRects = new GraphicsPath[] {
            GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14, 29.6f), 1.5f, true, false, true, false)
        };
        /// <summary>
        /// Передний план флага
        /// </summary>
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

        /// <summary>
        /// Координаты всех символов должны вычисляться динамически, так как в общем случае
        /// могут различаться для разных регионов.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        /// <summary>
        /// Возвращает переднюю часть флага - 12 звезд и код страны
        /// </summary>
        /// <returns>Готовый глиф</returns>
        private static GraphicsPath GetFlagForeground() {
            GraphicsPath result = new GraphicsPath();

            // Круг из маленьких звездочек
            for (int iter = 0; iter < 12; iter++) {
                // Twelve dots of diameter 1 are placed 30 degrees apart on a circle of radius 4
                // centred at (7.7, 10); iteration 0 lands at (11.7, 10) and iteration 3 at (7.7,
                // 14).
                float centerX = (float)(7.7f + (Math.Cos((2 * Math.PI * iter) / 12) * 4));
                float centerY = (float)(10 + (Math.Sin((2 * Math.PI * iter) / 12) * 4));
                result.AddEllipse(centerX - 0.5f, centerY - 0.5f, 1f, 1f);
            }

            // The first figure is the outer outline of the R: the arc is the bowl, and the lines
            // run down the stem and along the leg before the figure is closed.
            result.AddArc(2.4499998f, 19f, 4.5f, 4.5f, 90, -180);
            result.AddLines(new PointF[] {      //Буква R
                    new PointF(2, 19),
                    new PointF(2, 26.65f),
                    new PointF(3.35f, 26.65f),
                    new PointF(3.35f, 23.5f),
                    new PointF(4.0249996f, 23.5f),
                    new PointF(5.6f, 26.65f),
                    new PointF(6.95f, 26.65f),
                    new PointF(5.3749995f, 23.5f)
            });
            result.CloseFigure();
            // The inner bowl of the R is a separate closed figure inside the outer one, so under
            // the default alternate fill mode it is left unfilled and shows as a hole.
            result.AddArc(3.7999997f, 20.35f, 1.8000002f, 1.8000002f, 90, -180);
            result.AddLines(new PointF[] {      //Внутренняя часть буквы R
                new PointF(3.35f, 20.35f),
                new PointF(3.35f, 22.15f)
            });
            result.CloseFigure();
            // The inner ellipse lies inside the outer one, so the alternate fill turns the pair
            // into a ring rather than a solid disc.
            result.AddEllipse(7.4f, 19f, 5.85f, 7.6499996f);     //Буква O
            result.AddEllipse(8.525f, 20.125f, 3.6f, 5.3999996f); //Буква O
            return result;
        }

        /// <summary>
        /// Показывает, есть ли на трафарете ЕС-флаг.
        /// Это может быть надо, к примеру, при скалировании трафарета.
        /// </summary>
        public bool IsEuFlagPresent { get; set; }

        /// <summary>
        /// Цвет притрафареловки и цвет непритрафареленых символов
        /// </summary>
        public Brush BackgroundBrush { get; set; }

        /// <summary>
        /// Цвет символов
        /// </summary>
        public Brush ForegroundBrush { get; set; }

        /// <summary>
        /// "Рамка" вокруг основной части трафарета.
        /// </summary>
        public Brush BorderBrush { get; set; }
        public Color ForegroundColor { get; set; }
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        /// <summary>
        /// Правильный образец номерного знака
        /// </summary>
        public override string SamplePlate { get; }

        public int PlateType { get; set; }

        public RoStencilImpl(RoStencilParameters parameters) {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));
            // This is a reference comparison with the shared Brushes.White instance. Only that
            // default is replaced by the vertical light-grey gradient; any other brush, including
            // another white one, is used as it is.
            if (parameters.BackgroundBrush == Brushes.White) {
                this.BackgroundBrush = new LinearGradientBrush(DefaultPaintRect,
                    Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            }
            else {
                this.BackgroundBrush = parameters.BackgroundBrush;
            }
            this.ForegroundBrush = parameters.ForegroundBrush;
            this.BorderBrush = parameters.BorderBrush;
            this.IsEuFlagPresent = parameters.IsEuFlagPresent;
            this.Segments = parameters.Segments;
            // Segments must be assigned before this call and before GetSamplePlate, because both
            // read them. GetCharPositions also sets PlateType as a side effect.
            this._charPositions = GetCharPositions();
            this.SamplePlate = GetSamplePlate();
        }

        /// <summary>
        /// A '#' in the plate matches any segment type. A segment type other than '-', '9' or 'X'
        /// never matches anything except '#'.
        /// </summary>
        private static bool MatchPosition(char type, char plateSymbol) {
            if (plateSymbol == '#') {
                return true;
            }
            switch (type) {
                case '-':
                    return plateSymbol == '-';
                case '9':
                    return char.IsNumber(plateSymbol);
                case 'X':
                    return char.IsLetter(plateSymbol);
            }
            return false;
        }

        public override bool Validate(string plate) {
            if (this.Segments != null && plate != null) {
                // With the non-dash total length, '-' segments are skipped and the input is
                // compared against the other segments only. With the full total length, every
                // segment, dashes included, takes a position. For example, the 1+2+3 layout sums to
                // 6 characters, so it is accepted only with a length of 6. Any other length is
                // rejected.
                if (plate.Length == this.SamplePlate.Replace("-", "").Length) {
                    int index = 0;
                    foreach (var segment in this.Segments) {
                        if (segment.Type == '-') {
                            continue;
                        }
                        for (int j = 0; j < segment.Length; j++) {
                            if (index >= plate.Length) {
                                return false;
                            }
                            if (!MatchPosition(segment.Type, plate[index])) {
                                return false;
                            }
                            index++;
                        }
                    }
                }
                else if (plate.Length == this.SamplePlate.Length) {
                    int index = 0;
                    foreach (var segment in this.Segments) {
                        for (int j = 0; j < segment.Length; j++) {
                            if (index >= plate.Length) {
                                return false;
                            }
                            if (!MatchPosition(segment.Type, plate[index])) {
                                return false;
                            }
                            index++;
                        }
                    }
                }
                else {
                    return false;
                }
                // The length checks above ensure that every character has been compared against
                // a segment position.
                return true;
            }
            return false;
        }

        /// <summary>
        /// The sample is the segment type characters repeated, so X,9,9,X,X,X is produced for
        /// segments (1,'X'),(2,'9'),(3,'X').
        /// </summary>
        private string GetSamplePlate() {
            if (this.Segments != null) {
                var sb = new StringBuilder();
                foreach (var segment in this.Segments) {
                    for (int j = 0; j < segment.Length; j++) {
                        sb.Append(segment.Type);
                    }
                }
                return sb.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Составить список размеров и координат всех переменных частей регистрационного знакак
        /// </summary>
        private RectangleF[] GetCharPositions() {
            if (this.Segments != null) {
                int charPosition = 0;
                List<RectangleF> rects = new List<RectangleF>();
                // Column x = spacing × factor + 16 × charPosition, where charPosition counts
                // across all segments. For type 1 the groups start at 19, 38 + 16 = 54 and 53.2 +
                // 48 = 101.2.
                float spacing = 19;
                int spacingIndex = 0;
                // PlateSegment values are compared with ==, so PlateType is set only for these
                // three exact layouts. For any other layout PlateType stays 0, no rectangles are
                // built, and nothing is drawn.
                if (Segments.Count == 3 && Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(2, '9') && Segments[2] == new PlateSegment(3, 'X')) {
                    PlateType = 1;   
                }
                else if (Segments.Count == 3 && Segments[0] == new PlateSegment(2, 'X') && Segments[1] == new PlateSegment(2, '9') && Segments[2] == new PlateSegment(3, 'X')) {
                    PlateType = 2;
                }
                else if (Segments.Count == 3 && Segments[0] == new PlateSegment(1, 'X') && Segments[1] == new PlateSegment(3, '9') && Segments[2] == new PlateSegment(3, 'X')) {
                    PlateType = 3;
                }
                foreach (var segment in Segments) {
                    if (PlateType == 1) {
                        if (spacingIndex == 0) {
                            for (int j = 0; j < segment.Length; j++) {
                                rects.Add(new RectangleF(
                                                new PointF(spacing + 16 * charPosition, MainTextTopAlign),
                                                SymbolSize
                                                ));
                                charPosition++;
                            }
                        }
                        else if (spacingIndex == 1) {
                            for (int j = 0; j < segment.Length; j++) {
                                rects.Add(new RectangleF(
                                                new PointF((spacing * 2) + 16 * charPosition, MainTextTopAlign),
                                                SymbolSize
                                                ));
                                charPosition++;
                            }
                        }
                        else if (spacingIndex == 2) {
                            for (int j = 0; j < segment.Length; j++) {
                                rects.Add(new RectangleF(
                                                new PointF((spacing * 2.8f) + 16 * charPosition, MainTextTopAlign),
                                                SymbolSize
                                                ));
                                charPosition++;
                            }
                        }
                    }
                    else if (PlateType == 2 || PlateType == 3) {
                        if (spacingIndex == 0) {
                            for (int j = 0; j < segment.Length; j++) {
                                rects.Add(new RectangleF(
                                                new PointF(spacing + 16 * charPosition, MainTextTopAlign),
                                                SymbolSize
                                                ));
                                charPosition++;
                            }
                        }
                        else if (spacingIndex == 1) {
                            for (int j = 0; j < segment.Length; j++) {
                                rects.Add(new RectangleF(
                                                new PointF((spacing * 1.8f) + 16 * charPosition, MainTextTopAlign),
                                                SymbolSize
                                                ));
                                charPosition++;
                            }
                        }
                        else if (spacingIndex == 2) {
                            for (int j = 0; j < segment.Length; j++) {
                                rects.Add(new RectangleF(
                                                new PointF((spacing * 1.8f) + 16 * charPosition, MainTextTopAlign),
                                                SymbolSize
                                                ));
                                charPosition++;
                            }
                        }
                    }
                    spacingIndex++;
                }
                return rects.ToArray();
            }
            return Preallocated<RectangleF>.EmptyArray;
        }

        /// <summary>
        /// Рендер темного фона - самой рамки трафарета
        /// </summary>
        /// <param name="gx">Контекст графики</param>
        protected static void RenderBorderBackground(Graphics gx, Brush b) {
            // The border fill covers the whole 152×32 region, and the main part is painted on top
            // of it, so this call must come first.
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        /// <summary>
        /// Рендер внутренней части трафарета. Он отображается (в бластере, к примеру) не так, как темная рамка:
        /// светлой краской на темном фоне.
        /// </summary>
        /// <param name="gx">Контекст графики</param>
        protected static void RenderMainPartBackground(Graphics gx, Brush b) {
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize,
                    MainPartWidth, MainPartHeight), InnerRoundingRadius);
        }

        /// <summary>
        /// Отрисовывает символ в указанной позиции
        /// </summary>
        /// <param name="g">Контекст графики</param>
        /// <param name="b">Кисть, которой отрисовывается буква или цифра</param>
        /// <param name="c">Символ, который требуется отрендерить</param>
        protected static void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos) {
            GraphicsPath glyph = GlyphFont.GetGlyph(c);
            if (glyph != null) {
                SizeF glyphSize;
                // The dash glyph is shifted 3 units to the right and drawn at DashSize, not at the
                // character cell size.
                if (c == '-') {
                    glyphSize = DashSize;
                    pos.X += 3;
                }
                else {
                    // Letters use LetterSize from the base class, and digits use the 13×21
                    // SymbolSize.
                    glyphSize = char.IsNumber(c) ? SymbolSize : LetterSize;
                }
                FillGlyph(g, b, glyph, glyphSize, pos);
            }
        }

        /// <summary>
        /// Отрисовка регистрационного знака указанного бласта
        /// </summary>
        /// <param name="gx">Контекст графики</param>
        /// <param name="plate">Номер для отрисовки</param>
        protected void RenderPlate(Graphics gx, string plate) {
            // Separators are stripped so that the plate text maps one-to-one onto the non-dash
            // segment cells. Dash segments draw their own glyph without using any plate
            // characters.
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");
            int plateCursor = 0;
            int posCursor = 0;
            foreach (var segment in Segments) {
                if (segment.Type == '-') {
                    for (int j = 0; j < segment.Length; j++) {
                        // This index is not bounds-checked, unlike the path below. A dash segment
                        // needs a rectangle at posCursor to exist.
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[posCursor++]);
                    }
                }
                else {
                    for (int j = 0; j < segment.Length; j++) {
                        // Extra characters beyond the available cells are ignored. A short plate
                        // leaves the remaining cells empty.
                        if (plateCursor < plate.Length && _charPositions.Length >= posCursor + 1) {
                            RenderGlyph(gx, ForegroundBrush, plate[plateCursor++], _charPositions[posCursor++]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Отрисовка области трафарета, отображающей версию бласта (с Евросоюзным флагом и без него)
        /// и "задней" рамки трафарета
        /// </summary>
        /// <param name="gx">Контекст графики</param>
        private void RenderBackground(Graphics gx) {
            // With a border brush, the border brush fills the outer rectangle and the background
            // brush fills the inset main part. Without one, the background brush fills the whole
            // region.
            if (this.BorderBrush != null) {
                RenderBorderBackground(gx, this.BorderBrush);
                RenderMainPartBackground(gx, this.BackgroundBrush);
            }
            else {
                RenderBorderBackground(gx, this.BackgroundBrush);
            }
            if (IsEuFlagPresent) {   //Если регион трафарета соответствует стандартам ЕС
                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                gx.FillPath(Brushes.White, FlagForegroundPath);
                gx.FillPath(Brushes.White, FlagForegroundPath);
            }
        }

        /// <summary>
        /// Отрисовка трафарета для указанного бласта
        /// </summary>
        /// <param name="gx">Контекст графики</param>
        /// <param name="targetRect">Область в которой надо отрисовать трафарет</param>
        /// <param name="plate">Номер для отрисовки</param>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate) {
            // FixPaintRect adjusts the target so that its shape matches the stencil, and SetScale
            // then maps the 152-unit width onto it.
            FixPaintRect(ref targetRect);
            var savedTransform = gx.Transform;
            gx.Transform = SetScale(targetRect);
            try {
                RenderBackground(gx);
                if (!string.IsNullOrEmpty(plate) && this._charPositions != null) {
                    RenderPlate(gx, plate);
                }
            }
            finally {
                // The caller's transform is restored even if rendering throws.
                gx.Transform = savedTransform;
            }
        }
    }
}
