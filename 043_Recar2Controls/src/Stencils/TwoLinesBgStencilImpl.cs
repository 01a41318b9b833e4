/*
 * Draws a two-row plate, meaning its background, an optional flag panel and the plate characters,
 * into a Graphics context, and checks plate strings against a segment layout. The constructor
 * copies the brushes, the flag switch and the segment list from the parameters. From the segments
 * it then derives one rectangle per character and a sample string. GetCharPositions also sets
 * PlateType, which RenderBackground later reads to choose the flag shape. Draw adjusts the target
 * rectangle, installs the SetScale transform so all drawing uses fixed layout units, renders the
 * background and flag, then the glyphs, and finally restores the caller's transform. Validate uses
 * only the segment list.
 */
using Dalledor.Verify;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    ///     Задний фон двухрядных гос. номеров.
    ///     Предоставляет функции рисования заднего фона двухрядных гос. номеров.
    /// </summary>
    /// <seealso cref="Recar2.Controls.Stencils.TwoLinesBgStencil" />
    internal class TwoLinesBgStencilImpl : TwoLinesBgStencil
    {
        /// <summary>
        ///     Фоновая кисть.
        /// </summary>
        private static readonly Brush FlagBackgroundBrush = new SolidBrush(Color.FromArgb(38, 98, 161));

        /// <summary>
        ///     Прямоугольники фонов EU флагов.
        /// </summary>
        private static readonly GraphicsPath[] FlagRects =
        {
            GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 25f), 1.5f, true, false, false, false)
        };

        /// <summary>
        ///     Прямоугольники фонов EU флагов.
        /// </summary>
        private static readonly GraphicsPath[] LongFlagRects =
        {
            GetRoundedRectangle(new RectangleF(1.2f, 1.2f, 14f, 52.8f), 1.5f, true, false, true, false)
        };

        /// <summary>
        ///     The flag foreground path.
        /// </summary>
        private static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

        /// <summary>
        ///     The long flag foreground path.
        /// </summary>
        private static readonly GraphicsPath FlagForegroundLongPath = GetLongFlagForeground();

        /// <summary>
        ///     The character positions.
        /// </summary>
        private readonly RectangleF[] _charPositions;

        /// <summary>
        ///     Gets the flag foreground.
        /// </summary>
        /// <returns>GraphicsPath.</returns>
        private static GraphicsPath GetFlagForeground()
        {
            // Builds, in layout units, the white foreground of the short flag panel: a ring of
            // dots followed by several closed outline figures. The path is built once into a
            // static field and shared by every instance.
            var gp = new GraphicsPath();

            // Places twelve dots 30 degrees apart (angle 2π·i/12) on a circle of radius 4 around
            // (7.7, 9). For i = 3 the angle is 90°, so x ≈ 7.7 and y = 13. Each dot is a 1×1
            // ellipse centred on its point.
            for (int i = 0; i < 12; ++i)
            {
                float x = (float)(7.7f + Math.Cos(2.0d * Math.PI * i / 12d) * 4.0d);
                float y = (float)(9.0d + Math.Sin(2.0d * Math.PI * i / 12d) * 4.0d);

                gp.AddEllipse(x - 0.5f, y - 0.5f, 1.0f, 1.0f);
            }

            // Within one figure, each AddLines or AddArc is joined by a straight segment to the
            // end of the previous one, so the call order shapes the outline. CloseFigure ends the
            // figure, and the next call starts a new one.
            gp.AddArc(3.9099998f, 17.111f, 3.33f, 3.515f, 53, -148);
            gp.AddLines(new[]
            {
                new PointF(5.575f, 17.111f),
                new PointF(2.8f, 17.111f),
                new PointF(2.8f, 23.29f),
                new PointF(5.575f, 23.29f),
            });
            gp.AddArc(3.9099998f, 19.775f, 3.33f, 3.515f, 97, -148);
            gp.CloseFigure();
            // This figure lies inside the one just closed. With the path's default alternate fill
            // mode, the overlap is left unfilled when the path is filled.
            gp.AddLines(new[]
            {
                new PointF(5.02f, 18.11f),
                new PointF(3.725f, 18.11f),
                new PointF(3.725f, 19.775f),
                new PointF(5.02f, 19.775f),
            });
            gp.AddArc(4.835f, 18.11f, 1.48f, 1.665f, 90, -180);
            gp.CloseFigure();
            gp.AddLines(new[]
            {
                new PointF(5.02f, 20.7f),
                new PointF(3.725f, 20.7f),
                new PointF(3.725f, 22.365f),
                new PointF(5.02f, 22.365f),
            });
            gp.AddArc(4.835f, 20.7f, 1.48f, 1.665f, 90, -180);
            gp.CloseFigure();
            // Starts a separate figure with a 260° arc, continues it with lines and a second arc,
            // then closes it.
            gp.AddArc(8f, 17f, 5.1800003f, 6.29f, -50, -260);
            gp.AddLines(new[]
            {
                new PointF(12.440001f, 19.145f),
                new PointF(10.59f, 19.145f),
                new PointF(10.59f, 20.255001f),
                new PointF(11.515001f, 20.255001f),
            });
            gp.AddArc(8.924999f, 18.11f, 3.3300004f, 4.0699997f, 65, 245);
            gp.CloseFigure();

            return gp;
        }

        /// <summary>
        ///     Gets the long flag foreground.
        /// </summary>
        /// <returns>GraphicsPath.</returns>
        private static GraphicsPath GetLongFlagForeground()
        {
            // Uses the same construction as GetFlagForeground for the taller flag panel. The dot
            // ring's centre moves from y = 9 to y = 15, and every figure below it moves down 20
            // units (17.111 becomes 37.111, 19.775 becomes 39.775). All x coordinates are
            // unchanged.
            var gp = new GraphicsPath();

            for (int i = 0; i < 12; ++i)
            {
                float x = (float)(7.7f + Math.Cos(2.0d * Math.PI * i / 12d) * 4.0d);
                float y = (float)(15.0d + Math.Sin(2.0d * Math.PI * i / 12d) * 4.0d);

                gp.AddEllipse(x - 0.5f, y - 0.5f, 1.0f, 1.0f);
            }

            gp.AddArc(3.9099998f, 37.111f, 3.33f, 3.515f, 53, -148);
            gp.AddLines(new[]
            {
                new PointF(5.575f, 37.111f),
                new PointF(2.8f, 37.111f),
                new PointF(2.8f, 43.29f),
                new PointF(5.575f, 43.29f),
            });
            gp.AddArc(3.9099998f, 39.775f, 3.33f, 3.515f, 97, -148);
            gp.CloseFigure();
            gp.AddLines(new[]
            {
                new PointF(5.02f, 38.11f),
                new PointF(3.725f, 38.11f),
                new PointF(3.725f, 39.775f),
                new PointF(5.02f, 39.775f),
            });
            gp.AddArc(4.835f, 38.11f, 1.48f, 1.665f, 90, -180);
            gp.CloseFigure();
            gp.AddLines(new[]
            {
                new PointF(5.02f, 40.7f),
                new PointF(3.725f, 40.7f),
                new PointF(3.725f, 42.365f),
                new PointF(5.02f, 42.365f),
            });
            gp.AddArc(4.835f, 40.7f, 1.48f, 1.665f, 90, -180);
            gp.CloseFigure();
            gp.AddArc(8f, 37f, 5.1800003f, 6.29f, -50, -260);
            gp.AddLines(new[]
            {
                new PointF(12.440001f, 39.145f),
                new PointF(10.59f, 39.145f),
                new PointF(10.59f, 40.255f),
                new PointF(11.515001f, 40.255f),
            });
            gp.AddArc(8.924999f, 38.11f, 3.3300004f, 4.0699997f, 65, 245);
            gp.CloseFigure();

            return gp;
        }

        /// <summary>
        ///     Способ заливки фона гос. номера.
        /// </summary>
        /// <value>The background brush.</value>
        /// <remarks>Если метод заливки не определен, то используется сплошная заливка. Цвет заливки определяется свойством <see cref="P:Recar2.Controls.Stencils.TwoLinesBgStencilImpl.BackgroundBrush" />.</remarks>
        public Brush BackgroundBrush { get; set; }

        /// <summary>
        ///     Способ заливки цифр и букв рамки.
        /// </summary>
        /// <value>The foreground brush.</value>
        /// <remarks>Если метод заливки не определен, то используется сплошная заливка. Цвет заливки определяется свойством <see cref="P:Recar2.Controls.Stencils.TwoLinesBgStencilImpl.ForegroundColor" />.</remarks>
        public Brush ForegroundBrush { get; set; }

        /// <summary>
        ///     Gets or sets the border brush.
        /// </summary>
        /// <value>The border brush.</value>
        public Brush BorderBrush { get; set; }

        /// <summary>
        ///     Цвет цифр и букв рамки.
        /// </summary>
        /// <value>The color of the foreground.</value>
        /// <remarks>DEPRECATED! Используйте свойство <see cref="P:Recar2.Controls.Stencils.TwoLinesBgStencilImpl.ForegroundBrush" />. Свойство будет удалено в следующей версии.</remarks>
        public Color ForegroundColor { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is eu flag present.
        /// </summary>
        /// <value><c>true</c> if this instance is eu flag present; otherwise, <c>false</c>.</value>
        public bool IsEuFlagPresent { get; set; }

        /// <summary>
        /// GetCharPositions sets this to 3, 4 or 5 when the three segments match a recognised
        /// layout; otherwise a new instance keeps 0. GetCharPositions reads it to choose positions,
        /// and RenderBackground reads it to choose the long flag for type 5. Setting it after
        /// construction changes only the flag choice, because _charPositions has already been
        /// computed.
        /// </summary>
        public int PlateType { get; set; }

        /// <summary>
        ///     Gets the segments.
        /// </summary>
        /// <value>The segments.</value>
        protected IReadOnlyList<PlateSegment> Segments { get; }

        /// <summary>
        ///     Пример номера.
        /// </summary>
        /// <value>The sample plate.</value>
        public override string SamplePlate { get; }

        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="T:Recar2.Controls.Stencils.TwoLinesBgStencilImpl" />.
        /// </summary>
        /// <param name="parameters">Параметры трафарета заднего фона.</param>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="parameters" /> содержит <see langword="null" />.</exception>
        public TwoLinesBgStencilImpl(BgStencilParameters parameters)
        {
            // Throws for null parameters before any of their properties are read.
            Argument.IsNotNull(parameters, nameof(parameters));

            BackgroundBrush = parameters.BackgroundBrush;
            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;
            IsEuFlagPresent = parameters.IsEuFlagPresent;
            // Segments may be null. GetCharPositions, GetSamplePlate and Validate each check for
            // that case.
            Segments = parameters.Segments;

            // GetCharPositions must run in the constructor because it assigns PlateType as a side
            // effect. GetSamplePlate depends only on Segments.
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }

        /// <summary>
        ///     Matches the position.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="plateSymbol">The plate symbol.</param>
        /// <returns><c>true</c> if the symbol fits the position type, <c>false</c> otherwise.</returns>
        private static bool MatchPosition(char type, char plateSymbol)
        {
            // A '#' in the plate is accepted at any position, whatever the segment type.
            if (plateSymbol == '#')
            {
                return true;
            }

            // Type '-' accepts only a dash, '9' accepts anything Char.IsNumber accepts, and 'X'
            // accepts anything Char.IsLetter accepts. Any other type code rejects every character
            // except '#'. For example, ('9', '7') returns true and ('X', '7') returns false.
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

        /// <summary>
        ///     Проверяет соответствие строки номера формату номера.
        /// </summary>
        /// <param name="plate">Номерной знак.</param>
        /// <returns><see langword="true" /> если строка номера соответствует формату номера; иначе <see langword="false" />.</returns>
        public override bool Validate(string plate)
        {
            // A missing segment list, or a null or empty plate, is rejected at once.
            if (Segments == null || string.IsNullOrEmpty(plate)) return false;

            // Only 6-, 7- and 8-character input is checked. For length 6, dash segments are skipped,
            // so the input must omit dashes; for lengths 7 and 8, every segment, including dashes,
            // consumes input characters, and the input must end with the last segment.
            switch (plate.Length)
            {
                case 6:
                    // Example with segments X×2, '-'×1, 9×4: "AB1234" (6 characters) skips the
                    // dash segment and matches all six characters. "AB-1234" (7 characters) takes
                    // the second branch, where the dash segment consumes the '-'.
                    int loopIdx = 0;

                    foreach (PlateSegment segment in Segments)
                    {
                        if (segment.Type == '-')
                        {
                            continue;
                        }

                        for (int idx = 0; idx < segment.Length; ++idx)
                        {
                            // Rejects the input when it runs out before the non-dash segments are
                            // exhausted, for example segments that need seven characters against a
                            // six-character input.
                            if (loopIdx >= plate.Length)
                            {
                                return false;
                            }

                            // Input characters are consumed strictly in segment order, one per
                            // position, with no lookahead.
                            if (!MatchPosition(segment.Type, plate[loopIdx]))
                            {
                                return false;
                            }

                            ++loopIdx;
                        }
                    }

                    break;
                case 7:
                case 8:
                    int loopIdx2 = 0;

                    foreach (PlateSegment segment in Segments)
                    {
                        for (int idx = 0; idx < segment.Length; ++idx)
                        {
                            // Rejects the input when it is shorter than the total length of all
                            // segments.
                            if (loopIdx2 >= plate.Length)
                            {
                                return false;
                            }

                            if (!MatchPosition(segment.Type, plate[loopIdx2]))
                            {
                                return false;
                            }

                            ++loopIdx2;
                        }
                    }

                    // Input with characters left over after the last segment is rejected, so the
                    // segment total must equal the input length exactly. For example, segments
                    // X×2, 9×4, X×1 accept "AB1234C" but reject "AB1234CD".
                    if (loopIdx2 != plate.Length)
                    {
                        return false;
                    }

                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        ///     Gets the sample plate.
        /// </summary>
        /// <returns>System.String.</returns>
        private string GetSamplePlate()
        {
            // Without segments the sample is empty.
            if (Segments == null)
            {
                return String.Empty;
            }

            // Repeats each segment's type code Length times. For example, X×1, 9×4, X×2 gives
            // "X9999XX".
            var sb = new System.Text.StringBuilder();

            foreach (PlateSegment seg in Segments)
            {
                for (int i = 0; i < seg.Length; ++i)
                {
                    sb.Append(seg.Type);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        ///     Gets the char positions.
        /// </summary>
        /// <returns>RectangleF[].</returns>
        private RectangleF[] GetCharPositions()
        {
            // Without segments, no positions are computed.
            if (Segments == null)
            {
                return Preallocated<RectangleF>.EmptyArray;
            }

            int posCnt = 0;
            var rects = new List<RectangleF>();

            // x = 17 is the base for every horizontal offset below.
            var x = 17f;
            int segmentIndex = 0;

            // Only a three-segment list matching one of these letter/digit/letter layouts gets a
            // PlateType. The loop below adds rectangles only for types 3, 4 and 5, so any other
            // list yields an empty array.
            if (Segments.Count == 3)
            {
                if (Segments[0] == new PlateSegment(1, 'X') &&
                    Segments[1] == new PlateSegment(4, '9') &&
                    Segments[2] == new PlateSegment(2, 'X'))
                {
                    PlateType = 3;
                }
                else if (Segments[0] == new PlateSegment(2, 'X') &&
                         Segments[1] == new PlateSegment(4, '9') &&
                         Segments[2] == new PlateSegment(2, 'X'))
                {
                    PlateType = 4;
                }
                else if (Segments[0] == new PlateSegment(2, 'X') &&
                         Segments[1] == new PlateSegment(4, '9') &&
                         Segments[2] == new PlateSegment(1, 'X'))
                {
                    PlateType = 5;
                }
            }

            // segmentIndex selects the origin for each segment's group. posCnt restarts at 0 for
            // segments 1 and 2, so each group steps from its own origin.
            foreach (PlateSegment segment in Segments)
            {
                switch (PlateType)
                {
                    case 3:
                    {
                        switch (segmentIndex)
                        {
                            case 0:
                                for (int idx = 0; idx < segment.Length; ++idx)
                                {
                                    // Type 3, first segment: a letter on the top row at x = 17 + 8
                                    // = 25, y = 5 − 3 = 2, with later ones 16 units apart.
                                    rects.Add(new RectangleF(new PointF((x + 8f) + 16f * posCnt, 5f - 3f),
                                        SymbolSize));
                                    ++posCnt;
                                }

                                break;
                            case 1:
                                posCnt = 0;

                                for (int idx = 0; idx < segment.Length; ++idx)
                                {
                                    // The second segment goes on the lower row at y = 32 − 3 = 29
                                    // in 15-unit steps, so four digits sit at x = 17, 32, 47 and
                                    // 62.
                                    rects.Add(new RectangleF(new PointF((x) + 15f * posCnt, 32f - 3f), SymbolSize));
                                    ++posCnt;
                                }

                                break;
                            case 2:
                                posCnt = 0;

                                for (int idx = 0; idx < segment.Length; ++idx)
                                {
                                    // The last segment returns to the top row starting at 17 × 2.8
                                    // = 47.6 in 16-unit steps, so two letters sit at x = 47.6 and
                                    // 63.6.
                                    rects.Add(new RectangleF(new PointF(x * 2.8f + 16f * posCnt, 5f - 3f),
                                        SymbolSize));
                                    ++posCnt;
                                }

                                break;
                        }

                        break;
                    }
                    case 4:
                    {
                        switch (segmentIndex)
                        {
                            case 0:
                                for (int idx = 0; idx < segment.Length; ++idx)
                                {
                                    // Type 4 starts its two leading letters at x = 17 in 15-unit
                                    // steps (17 and 32), on the top row at y = 2.
                                    rects.Add(new RectangleF(new PointF((x) + 15f * posCnt, 5f - 3f), SymbolSize));
                                    ++posCnt;
                                }

                                break;
                            case 1:
                                posCnt = 0;

                                for (int idx = 0; idx < segment.Length; ++idx)
                                {
                                    rects.Add(new RectangleF(new PointF((x) + 15f * posCnt, 32f - 3f), SymbolSize));
                                    ++posCnt;
                                }

                                break;
                            case 2:
                                posCnt = 0;

                                for (int idx = 0; idx < segment.Length; ++idx)
                                {
                                    // Type 4's last two letters use the same top-row start as type
                                    // 3: x = 47.6 and 63.6.
                                    rects.Add(new RectangleF(new PointF(x * 2.8f + 16f * posCnt, 5f - 3f),
                                        SymbolSize));
                                    ++posCnt;
                                }

                                break;
                        }

                        break;
                    }
                    case 5:
                    {
                        switch (segmentIndex)
                        {
                            case 0:
                                for (int idx = 0; idx < segment.Length; ++idx)
                                {
                                    rects.Add(new RectangleF(new PointF((x) + 15f * posCnt, 5f - 3f), SymbolSize));
                                    ++posCnt;
                                }

                                break;
                            case 1:
                                posCnt = 0;

                                for (int idx = 0; idx < segment.Length; ++idx)
                                {
                                    rects.Add(new RectangleF(new PointF((x) + 15f * posCnt, 32f - 3f), SymbolSize));
                                    ++posCnt;
                                }

                                break;
                            case 2:
                                posCnt = 0;

                                for (int idx = 0; idx < segment.Length; ++idx)
                                {
                                    // Type 5 places its single last letter further right, at x =
                                    // 17 × 3.7 = 62.9 on the top row.
                                    rects.Add(new RectangleF(new PointF(x * 3.7f + 16f * posCnt, 5f - 3f),
                                        SymbolSize));
                                    ++posCnt;
                                }

                                break;
                        }

                        break;
                    }
                }

                ++segmentIndex;
            }

            // Rectangles appear in segment order, one per character, which is the order in which
            // RenderPlate consumes them.
            return rects.ToArray();
        }

        #region Rendering

        protected static void RenderBorderBackground(Graphics gx, Brush b)
        {
            // Fills the default paint rectangle with the outer rounding radius. Under the
            // transform set by Draw, this covers the target area.
            FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
        }

        protected static void RenderMainPartBackground(Graphics gx, Brush b)
        {
            // Insets the fill by BorderSize on every side and uses the smaller inner radius. The
            // border fill painted first therefore stays visible as a frame.
            FillRoundedRectangle(gx, b, new RectangleF(BorderSize, BorderSize, MainPartWidth, MainPartHeight),
                InnerRoundingRadius);
        }

        protected void RenderGlyph(Graphics g, Brush b, char c, RectangleF pos)
        {
            // If GlyphFont returns no outline for the character, nothing is drawn in that slot.
            GraphicsPath gp = GlyphFont.GetGlyph(c);

            if (gp == null)
            {
                return;
            }

            SizeF size;

            // A dash uses DashSize and is shifted 3 units right within its slot. Digits use
            // SymbolSize, and all other characters use LetterSize.
            if (c == '-')
            {
                size = DashSize;
                pos.X += 3;
            }
            else
            {
                size = Char.IsNumber(c) ? SymbolSize : LetterSize;
            }

            FillGlyph(g, b, gp, size, pos);
        }

        protected void RenderPlate(Graphics gx, string plate)
        {
            // Dashes, spaces and underscores are stripped, so plate holds only the characters for
            // non-dash segments; dash glyphs are drawn from the segments instead. For example,
            // "AB-1234" becomes "AB1234".
            plate = plate.Replace("-", "");
            plate = plate.Replace(" ", "");
            plate = plate.Replace("_", "");

            // charCnt indexes the stripped plate and posCnt indexes _charPositions. The two
            // diverge once a dash segment has consumed positions.
            int charCnt = 0, posCnt = 0;

            foreach (PlateSegment segment in Segments)
            {
                if (segment.Type == '-')
                {
                    for (int i = 0; i < segment.Length; ++i)
                    {
                        RenderGlyph(gx, ForegroundBrush, '-', _charPositions[posCnt++]);
                    }
                }
                else
                {
                    for (int i = 0; i < segment.Length; ++i)
                    {
                        // When input characters or position slots run out, the remaining slots
                        // stay blank; the loop continues but draws nothing.
                        if (charCnt >= plate.Length || _charPositions.Length < posCnt + 1)
                        {
                            continue;
                        }

                        RenderGlyph(gx, ForegroundBrush, plate[charCnt++], _charPositions[posCnt++]);
                    }
                }
            }
        }

        private void RenderBackground(Graphics gx)
        {
            // With a border brush, the full rectangle takes the border brush and the inset main
            // part takes the background. Without one, the background brush fills everything.
            if (BorderBrush != null)
            {
                RenderBorderBackground(gx, BorderBrush);
                RenderMainPartBackground(gx, BackgroundBrush);
            }
            else
            {
                RenderBorderBackground(gx, BackgroundBrush);
            }

            if (!IsEuFlagPresent)
            {
                return;
            }

            // Type 5 uses the taller flag panel and its shifted foreground, and every other type,
            // including 0, uses the short one. The blue panel is filled first so the white
            // foreground lands on top of it.
            if (PlateType == 5)
            {
                gx.FillPath(FlagBackgroundBrush, LongFlagRects[0]);
                gx.FillPath(Brushes.White, FlagForegroundLongPath);
            }
            else
            {
                gx.FillPath(FlagBackgroundBrush, FlagRects[0]);
                gx.FillPath(Brushes.White, FlagForegroundPath);
            }
        }

        /// <summary>
        ///     Рендерит номер гос. номера в указанный графический контекст.
        /// </summary>
        /// <param name="gx">Графический контекст для рисования.</param>
        /// <param name="targetRect">Прямоугольник для заливки трафарета фигурой.</param>
        /// <param name="plate">Номер.</param>
        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            // FixPaintRect adjusts the target through ref before the transform is derived from it.
            FixPaintRect(ref targetRect);

            // The SetScale matrix replaces the caller's transform rather than combining with it.
            // The saved transform is restored in finally, so an exception during rendering does
            // not leave gx scaled.
            Matrix gxTransform = gx.Transform;
            gx.Transform = SetScale(targetRect);

            try
            {
                RenderBackground(gx);

                // A null or empty plate draws only the background.
                if (!String.IsNullOrEmpty(plate) && _charPositions != null)
                {
                    RenderPlate(gx, plate);
                }
            }
            finally
            {
                gx.Transform = gxTransform;
            }
        }

        #endregion
    }
}
