/*
 * Draws and checks single-line Estonian plates described by a list of segments. The constructor
 * stores brushes, the flag switch and segments, then precomputes one rectangle per position and a
 * sample plate. Draw scales the 152 by 32 drawing space onto the target, paints border, background
 * and, if enabled, the EU flag band at the left, then RenderPlate writes the plate's characters
 * into the precomputed rectangles. Validate stands apart from drawing.
 */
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
    /// Реализация трафарета Эстонии.
    /// </summary>
    internal class EstStencilImpl : BaseEstStencil
    {
        /// <summary>
        /// Positions exist only for the 3 9 + 3 X and 3 9 + 2 X layouts; any other segment list
        /// gives an empty array.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush { get; set; }
        public Color ForegroundColor { get; set; }

        public Boolean IsEuFlagPresent { get; set; }

        protected IReadOnlyList<PlateSegment> Segments { get; }

        public override String SamplePlate { get; }

        public EstStencilImpl(EstStencilParameters parameters)
        {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));
            // Only the shared Brushes.White instance, compared by reference, is swapped for the
            // grey gradient over the 152 by 32 rectangle.
            if (parameters.BackgroundBrush == Brushes.White)
            {
                BackgroundBrush = new LinearGradientBrush(
                    DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);
            }
            else
            {
                BackgroundBrush = parameters.BackgroundBrush;
            }

            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush     = parameters.BorderBrush;
            IsEuFlagPresent = parameters.IsEuFlagPresent;
            Segments        = parameters.Segments;


            // Segments must be set first; both calls read it.
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }
        /// <summary>
        /// Сверяет позицию с шаблоном позиции
        /// </summary>
        /// <param name="type">"9" - цифры; "X" - буквы; "#" - любое; "-" - тире.</param>
        /// <param name="plateSymbol"></param>
        private static Boolean MatchPosition(Char type, Char plateSymbol)
        {
            // A '#' in the plate passes at any position, so with 3 9 + 3 X segments "12#abc"
            // passes Validate.
            if (plateSymbol == '#') return true;
            switch (type)
            {
                case '-':
                    return plateSymbol == '-';
                case '9':
                    return Char.IsNumber(plateSymbol);
                case 'X':
                    return Char.IsLetter(plateSymbol);
                case '#':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Проверяет, соответствует ли номер описанию в трафарете.
        /// </summary>
        public override Boolean Validate(String? plate)
        {
            // A null plate or null Segments gives false.
            if (Segments != null && plate != null)
            {
                var length = plate.Length;
                switch (length)
                {
                    // Any length but eight means no dashes are given, so dash segments are skipped.
                    // For example, with 3 9 and 3 X, "123abc" passes.
                    default: // обычный
                        {
                            var symbol = 0;
                            foreach (var seg in Segments)
                            {
                                if (seg.Type != '-')
                                {
                                    for (var i = 0; i < seg.Length; i++)
                                    {
                                        if (symbol >= plate.Length) return false;
                                        if (!MatchPosition(seg.Type, plate[symbol])) return false;
                                        symbol++;
                                    }
                                }
                            }
                            if (symbol != plate.Length) return false;
                            break;
                        }
                    // With eight characters every segment, dashes included, is matched; the
                    // segments registered for this class total six or five positions, so no
                    // eight-character plate passes.
                    case 8: // длинный
                        {
                            var symbol = 0;
                            foreach (var seg in Segments)
                            {
                                for (var i = 0; i < seg.Length; i++)
                                {
                                    if (symbol >= plate.Length) return false;
                                    if (!MatchPosition(seg.Type, plate[symbol])) return false;
                                    symbol++;
                                }
                            }
                            if (symbol != plate.Length) return false;
                            break;
                        }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Получает образец совпадающего номера согласно трафарету.
        /// </summary>
        private String GetSamplePlate()
        {
            // For 3 9 + 3 X this gives "999XXX", which itself passes Validate since 'X' is a
            // letter and '9' a digit.
            if (Segments != null)
            {
                var sb = new StringBuilder();
                foreach (var seg in Segments)
                    for (var i = 0; i < seg.Length; i++)
                        sb.Append(seg.Type);
                return sb.ToString();
            }
            return String.Empty;
        }

        /// <summary>
        /// Установить позиции символов.
        /// </summary>
        private RectangleF[] GetCharPositions()
        {
            if (Segments != null)
            {
                var i = 0;
                var list = new List<RectangleF>();
                var left = 23f;
                var first = 0;
                var second = 0;
                // first selects the layout: 1 for 3 9 + 3 X, 3 for 3 9 + 2 X; any other list
                // leaves it 0 and adds no positions.
                if (Segments.Count == 2 && Segments[0] == new PlateSegment(3, '9') && Segments[1] == new PlateSegment(3, 'X'))
                {
                    first = 1;
                }
                else if (Segments.Count == 2 && Segments[0] == new PlateSegment(3, '9') && Segments[1] == new PlateSegment(2, 'X'))
                {
                    first = 3;
                }


                // second is the segment index and i the running position index, so later segments
                // carry the earlier count in 15 * i.
                foreach (var seg in Segments)
                {
                    if (first == 1)
                    {
                        if (second == 0)
                        {
                            for (var j = 0; j < seg.Length; j++)
                            {
                                // Digits at x = 23 * 1.2 + 15 * i, giving 27.6, 42.6 and 57.6, all
                                // at y 5.5 with SymbolSize.
                                list.Add(new RectangleF(new PointF(left * BorderSize + 15.0f * i, MainTextTopAlign), SymbolSize));
                                i++;
                            }
                        }
                        else if (second == 1)
                        {
                            for (var j = 0; j < seg.Length; j++)
                            {
                                // Letters for i = 3 to 5 at 48.3 + 15 * i, giving 93.3, 108.3 and
                                // 123.3.
                                list.Add(new RectangleF(new PointF(left * 2.1f + 15.0f * i, MainTextTopAlign), SymbolSize));
                                i++;
                            }
                        }
                    }
                    else if (first == 3)
                    {
                        if (second == 0)
                        {
                            for (var j = 0; j < seg.Length; j++)
                            {
                                // Digit positions are the same as in the six-position layout; only
                                // the letters move.
                                list.Add(new RectangleF(new PointF(left * BorderSize + 15.0f * i, MainTextTopAlign), SymbolSize));
                                i++;
                            }
                        }
                        else if (second == 1)
                        {
                            for (var j = 0; j < seg.Length; j++)
                            {
                                // With two letters the start moves right: 59.8 + 15 * i for i = 3
                                // and 4 gives 104.8 and 119.8.
                                list.Add(new RectangleF(new PointF(left * 2.6f + 15.0f * i, MainTextTopAlign), SymbolSize));
                                i++;
                            }
                        }
                    }
                    second++;
                }

                return list.ToArray();
            }
            return Preallocated<RectangleF>.EmptyArray;
        }

        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            // Inset by 1.2 on every side so the border brush painted beneath shows as a 1.2-wide
            // frame.
            FillRoundedRectangle(gx, b,
                new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
        }

        /// <summary>
        /// Отрисовка символа <paramref name="c"/> кисть <paramref name="b"/> в регионе <paramref name="pos"/>.
        /// </summary>
        protected static void RenderGlyph(Graphics g, Brush b, Char c, RectangleF pos)
        {
            // Static, so letters take the base 14 by 17 LetterSize; digits use 13 by 21 and dashes
            // 21 by 17 shifted 3 right. When GetGlyph returns null nothing is drawn.
            var glyph = GlyphFont.GetGlyph(c);
            if (glyph != null)
            {
                SizeF size;
                if (c == '-')
                {
                    size = DashSize;
                    pos.X += 3;
                }
                else
                {
                    size = Char.IsNumber(c) ? SymbolSize : LetterSize;
                }
                FillGlyph(g, b, glyph, size, pos);
            }
        }

        protected void RenderPlate(Graphics gx, String plate)
        {
            // Separators are removed first, so "123 ABC" and "123-ABC" both fill the six positions
            // with 1, 2, 3, A, B, C.
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");
            var i = 0;

            var j = 0;
            foreach (var seg in Segments)
            {
                if (seg.Type == '-')
                {
                    // Dash segments place a dash at each of their positions without using plate
                    // characters.
                    for (var ii = 0; ii < seg.Length; ii++)
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[j++]);
                    continue;
                }
                else
                {
                    for (var ii = 0; ii < seg.Length; ii++)
                    {
                        // Characters past the last position are dropped and a short plate leaves
                        // positions empty; types are not checked here.
                        if ((i < plate.Length) && (_charPositions.Length >= (j + 1)))
                            RenderGlyph(gx, ForegroundBrush, plate[i++], _charPositions[j++]);
                    }
                }
            }
        }

        private void RenderBackground(Graphics gx)
        {
            // Without a border brush the rounded outline is filled with the background brush and
            // the flag is skipped.
            if (BorderBrush != null)
            {
                // Основная подложка.
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);
                if (IsEuFlagPresent)
                {
                    // Blue band first, then the white stars and letters over it; in the reverse
                    // order the band would cover the white path.
                    gx.FillPath(FlagBackgroundBrush, FlagRects[0]);

                    gx.FillPath(Brushes.White, FlagForegroundPath);
                }
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }
        }

        /// <summary>
        /// Отрисовка номера <paramref name="plate"/> в <paramref name="gx"/> в области <paramref name="targetRect"/>.
        /// </summary>
        public override void Draw(Graphics gx, Rectangle targetRect, String plate)
        {
            // FixPaintRect passes the 152:32 ratio to the base overload and SetScale builds the
            // transform; the caller's transform is restored in finally even if drawing throws.
            FixPaintRect(ref targetRect);

            var oldTransform = gx.Transform;
            gx.Transform = SetScale(targetRect);
            try
            {
                RenderBackground(gx);

                // A null or empty plate draws only the background and flag.
                if (!String.IsNullOrEmpty(plate) && _charPositions != null)
                {
                    RenderPlate(gx, plate);
                }
            }
            finally
            {
                gx.Transform = oldTransform;
            }
        }
        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));
        /// <summary>
        /// A 14 by 29.6 rounded band just inside the left border, from x 1.2 to 15.2.
        /// </summary>
        private static readonly GraphicsPath[] FlagRects = new[]{
            GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 29.6f), InnerRoundingRadius, true, false, true, false)
    };
        /// <summary>
        /// Built once when the type is first used and shared by all instances.
        /// </summary>
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();
        static GraphicsPath GetFlagForeground()
        {
            // Звёзды флага ЕС - белый цвет
            var p = new GraphicsPath();
            // Twelve dots of diameter 1 every 30 degrees on a circle of radius 4 around (7.7, 10);
            // i = 0 gives (11.7, 10) and i = 3 gives (7.7, 14).
            for (var i = 0; i < 12; i++)
            {
                var xx = (Single)(7.7f + Math.Cos((Math.PI * 2 * i) / 12) * 4);
                var yy = (Single)(10 + Math.Sin((Math.PI * 2 * i) / 12) * 4);
                p.AddEllipse(xx - 0.5f, yy - 0.5f, 1.0f, 1.0f);
            }

            // Буквы EST - белый цвет
            p.AddLines(new[]
            {
                new PointF(5.3f, 19f),
                new PointF(2f, 19f),
                new PointF(2f, 24.1f),
                new PointF(5.3f, 24.1f),
                new PointF(5.3f, 23.2f),
                new PointF(2.9f, 23.2f),
                new PointF(2.9f, 22f),
                new PointF(5.3f, 22f),
                new PointF(5.3f, 21.1f),
                new PointF(2.9f, 21.1f),
                new PointF(2.9f, 19.9f),
                new PointF(5.3f, 19.9f),
                new PointF(5.3f, 19f)
            });
            p.CloseFigure();
            // The middle letter is one closed figure of four arcs, two larger and two smaller,
            // which the path joins end to end.
            p.AddArc(6f, 19f, 3.3f, 3f, 0, -240);
            p.AddArc(6.9f, 22f, InnerRoundingRadius, BorderSize, -45, 225);
            p.AddArc(6f, 21.1f, 3.3f, 3f, 180, -240);
            p.AddArc(6.9f, 19.9f, InnerRoundingRadius, BorderSize, 135, 225);
            p.CloseFigure();
            p.AddLines(new[]{
                new PointF(10f, 19f),
                new PointF(13.3f, 19f),
                new PointF(13.3f, 19.9f),
                new PointF(12.1f, 19.9f),
                new PointF(12.1f, 24.1f),
                new PointF(11.2f, 24.1f),
                new PointF(11.2f, 19.9f),
                new PointF(10f, 19.9f),
                new PointF(10f, 19f)
            });
            p.CloseFigure();
            return p;
        }
    }
}
