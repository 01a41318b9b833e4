/*
 * Draws and validates plates against a layout of segments. The constructor copies brushes, letter
 * size and segments from SeStencilParameters, then precomputes the glyph boxes and a sample string
 * from those segments. Draw sets a transform for the target rectangle, paints the frame, inner
 * panel and flag, and then places the plate's characters into the precomputed boxes in segment
 * order. Validate checks a string against the same segments without drawing. Segments must be set
 * before the positions and sample are computed, and both stay fixed after construction.
 */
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
    internal class BaseSeStencilImpl : BaseAeStencil {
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
                // Dots sit every 30 degrees on a circle of radius 4 around (7.7, 10). For iter 0
                // the centre is (11.7, 10), and for iter 3 it is (7.7, 14).
                float centerX = (float)(7.7f + (Math.Cos((2 * Math.PI * iter) / 12) * 4));
                float centerY = (float)(10 + (Math.Sin((2 * Math.PI * iter) / 12) * 4));
                // Each dot is a 1x1 ellipse, so the 0.5 offset centres it on the computed point.
                result.AddEllipse(centerX - 0.5f, centerY - 0.5f, 1f, 1f);
            }

            // The path joins these four arcs below the ring into one figure. CloseFigure ends that
            // figure so anything added later starts a new one.
            result.AddArc(5.5f, 19, 4.4f, 4.0f, 0, -240);
            result.AddArc(6.7f, 23, 2.0f, 1.6f, -45, 225);
            result.AddArc(5.5f, 21.80f, 4.40f, 4.00f, 180, -240);
            result.AddArc(6.7f, 20.2f, 2.0f, 1.6f, 135, 225);
            result.CloseFigure();
            return result;
        }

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

        /// <summary>
        /// Размер букв в трафарете (для цифр размер единый)
        /// </summary>
        public SizeF LetterSize { get; set; }

        /// <summary>
        /// Показывает, есть ли на трафарете ЕС-флаг.
        /// Это может быть надо, к примеру, при скалировании трафарета.
        /// </summary>
        public bool IsEuFlagPresent { get; set; }

        public bool IsTwoLinePlate { get; set; }

        /// <summary>
        /// Правильный образец номерного знака
        /// </summary>
        public override string SamplePlate { get; }

        /// <summary>
        /// Read by Validate, RenderPlate and the constructor's precomputation. The positions and
        /// SamplePlate are computed once in the constructor, so assigning new segments later leaves
        /// them matching the old layout.
        /// </summary>
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        public BaseSeStencilImpl(SeStencilParameters parameters) {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));
            // Brush == compares references, so only the shared Brushes.White instance (the
            // SeStencilParameters default) is replaced by a vertical gradient from 251 to 227 grey
            // over DefaultPaintRect. Any other white brush is used as given.
            if (parameters.BackgroundBrush == Brushes.White) {
                this.BackgroundBrush = new LinearGradientBrush(DefaultPaintRect,
                    Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            }
            else {
                this.BackgroundBrush = parameters.BackgroundBrush;
            }
            this.ForegroundBrush = parameters.ForegroundBrush;
            this.BorderBrush = parameters.BorderBrush;
            this.LetterSize = parameters.LetterSize;
            // Segments must be assigned before the two calls below, because both read them.
            this.Segments = parameters.Segments;
            this._charPositions = GetCharPositions();
            this.IsEuFlagPresent = parameters.IsEuFlagPresent;
            this.SamplePlate = GetSamplePlate();
        }

        private static bool MatchPosition(char type, char plateSymbol) {
            // A '#' in the input is a wildcard that matches any segment type.
            if (plateSymbol == '#') {
                return true;
            }
            switch (type) {
                case '-':
                    return plateSymbol == '-';
                case '9':
                    // char.IsNumber accepts any Unicode numeric character, not only 0-9, and
                    // char.IsLetter accepts any Unicode letter.
                    return char.IsNumber(plateSymbol);
                case 'X':
                    return char.IsLetter(plateSymbol);
            }
            // A segment type other than '-', '9' or 'X' matches nothing except the wildcard.
            return false;
        }

        public override bool Validate(string plate) {
            // Null segments or a null input return false.
            if (this.Segments != null && plate != null) {
                // A six-character input is compared only against the non-dash segments. For
                // example, with 3 'X' + 3 '9', "ABC123" passes and "AB1123" fails at index 2.
                if (plate.Length == 6) {
                    int index = 0;
                    foreach (var segment in this.Segments) {
                        if (segment.Type == '-') {
                            continue;
                        }
                        for (int j = 0; j < segment.Length; j++) {
                            // Returns false when the segments ask for more characters than the
                            // input holds.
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
                else if (plate.Length == 8) {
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
                    // Rejects input longer than the segments' total. With the 3+3 layout, every
                    // eight-character input ends here with index 6.
                    if (index != plate.Length) {
                        return false;
                    }
                }
                else {
                    // Any other length is rejected outright.
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Repeats each segment's type character Length times, in order, so 3 'X' + 3 '9' gives
        /// "XXX999". Without segments the sample is empty.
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
                float spacing = 24;
                int plateType = 0;
                int spacingIndex = 0;
                // Only the exact layout of 3 'X' followed by 3 '9' (compared with PlateSegment's
                // ==) gets positions. For any other layout the list stays empty and no characters
                // are drawn.
                if (Segments.Count == 2 && Segments[0] == new PlateSegment(3, 'X') && Segments[1] == new PlateSegment(3, '9')) {
                    plateType = 1;
                }
                foreach (var segment in Segments) {
                    if (plateType == 1) {
                        if (spacingIndex == 0) {
                            for (int j = 0; j < segment.Length; j++) {
                                // Letters start at x = 24 and step by 16, giving 24, 40 and 56.
                                rects.Add(new RectangleF(
                                                new PointF(spacing + 16 * charPosition, 5),
                                                SymbolSize
                                                ));
                                charPosition++;
                            }
                        }
                        else if (spacingIndex == 1) {
                            for (int j = 0; j < segment.Length; j++) {
                                rects.Add(new RectangleF(
                                                new PointF((spacing * 2) + 15 * charPosition, 5),
                                                SymbolSize
                                                ));
                                charPosition++;
                            }
                        }
                    }
                    // spacingIndex counts segments so the first and second segments each get their
                    // own offset rule. Segments after the second get no positions.
                    spacingIndex++;
                }
                return rects.ToArray();
            }
            // Without segments, a shared empty array is returned instead of null.
            return Preallocated<RectangleF>.EmptyArray;
        }

        /// <summary>
        /// Рендер темного фона - самой рамки трафарета
        /// </summary>
        /// <param name="gx">Контекст графики</param>
        protected static void RenderBorderBackground(Graphics gx, Brush b) {
            // Fills the whole drawing area with the outer corner radius, and everything drawn
            // afterwards paints on top of it.
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        /// <summary>
        /// Рендер внутренней части трафарета. Он отображается (в бластере, к примеру) не так, как темная рамка:
        /// светлой краской на темном фоне.
        /// </summary>
        /// <param name="gx">Контекст графики</param>
        protected static void RenderMainPartBackground(Graphics gx, Brush b) {
            // Inset by BorderSize at the top and left, so the first fill still shows around it as
            // a frame.
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize,
                    MainPartWidth, MainPartHeight), InnerRoundingRadius);
        }

        /// <summary>
        /// Same as RenderMainPartBackground, but uses the narrower MainPartWidthRegion width.
        /// </summary>
        protected static void RenderMainPartWithRegionBackground(Graphics gx, Brush b) {
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize,
                    MainPartWidthRegion, MainPartHeight), InnerRoundingRadius);
        }

        /// <summary>
        /// Отрисовывает символ в указанной позиции
        /// </summary>
        /// <param name="g">Контекст графики</param>
        /// <param name="b">Кисть, которой отрисовывается буква или цифра</param>
        /// <param name="c">Символ, который требуется отрендерить</param>
        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos) {
            // A character for which GlyphFont returns no path is skipped without drawing anything.
            GraphicsPath glyph = GlyphFont.GetGlyph(c);
            if (glyph != null) {
                SizeF glyphSize;
                // The dash uses DashSize and is shifted 3 units right. pos is a struct copy, so
                // the shift does not change the stored position.
                if (c == '-') {
                    glyphSize = DashSize;
                    pos.X += 3;
                }
                else {
                    // Digits use SymbolSize, and all other characters use the configurable
                    // LetterSize.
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
            // Separators and blanks are removed, so "ABC-123" and "ABC 123" both draw as ABC123.
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");
            int plateCursor = 0;
            int posCursor = 0;
            foreach (var segment in Segments) {
                // Dash segments draw a fixed '-' from the layout and use up a position but no
                // input character.
                if (segment.Type == '-') {
                    for (int j = 0; j < segment.Length; j++) {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[posCursor++]);
                    }
                }
                else {
                    for (int j = 0; j < segment.Length; j++) {
                        // No type check happens here. Input beyond the available positions, and
                        // positions beyond the input, stay undrawn. With the 3+3 layout, "AB12"
                        // fills only the first four boxes, with A, B, 1 and 2.
                        if (plateCursor < plate.Length && _charPositions.Length >= posCursor + 1) {
                            RenderGlyph(gx, ForegroundBrush, plate[plateCursor++], _charPositions[posCursor++]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Отрисовка области трафарета с Евросоюзным флагом
        /// и "задней" рамки трафарета
        /// </summary>
        /// <param name="gx">Контекст графики</param>
        private void RenderBackground(Graphics gx) {
            // With a border brush the layers are painted back to front: frame, inner panel, blue
            // flag area, then the white flag foreground. Here the flag depends only on
            // BorderBrush, not on IsEuFlagPresent.
            if (this.BorderBrush != null) {
                RenderBorderBackground(gx, this.BorderBrush);
                RenderMainPartBackground(gx, this.BackgroundBrush);
                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                gx.FillPath(Brushes.White, FlagForegroundPath);
            }
            else {
                // Without a border brush, the whole rounded area gets the background brush and no
                // flag is drawn.
                RenderBorderBackground(gx, this.BackgroundBrush);
            }
        }

        /// <summary>
        /// Отрисовка трафарета для указанного бласта
        /// </summary>
        /// <param name="gx">Контекст графики</param>
        /// <param name="targetRect">Область в которой надо отрисовать трафарет</param>
        /// <param name="plate">Номер для отрисовки</param>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate) {
            // FixPaintRect adjusts targetRect before the scale is derived from it.
            FixPaintRect(ref targetRect);
            // The caller's transform is saved and then restored in finally, so an exception while
            // painting does not leave gx in stencil coordinates.
            var savedTransform = gx.Transform;
            gx.Transform = SetScale(targetRect);
            try {
                RenderBackground(gx);
                // A null or empty plate draws only the background.
                if (!string.IsNullOrEmpty(plate) && this._charPositions != null) {
                    RenderPlate(gx, plate);
                }
            }
            finally {
                gx.Transform = savedTransform;
            }
        }
    }
}
