/*
 * Supplies scroll-bar renderers in two ready-made palettes, dark and light, or in any
 * caller-supplied color table. Each style instance builds seven renderer objects from one color
 * table in its constructor and hands them out by orientation through four lookup methods, which
 * throw ArgumentException for any value other than Horizontal or Vertical. Button renderers fill
 * the background and then draw a triangular arrow whose color follows disabled, pressed and hover
 * state in that priority. Thumb renderers fill a centred strip about half as thick as the widget,
 * and the track renderer fills the whole area. Every renderer draws through GDI+ or immediate-mode
 * OpenGL depending on the render context's type, and draws nothing for any other context.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.OpenGL;
using Dalledor.Widgets.Primitives;

namespace Dalledor.Widgets.Styles
{
    /// <summary>
    /// Представляет стиль прокручиваемой полосы в духе среды Microsoft Visual Studio.
    /// </summary>
    public class MSVSScrollBarStyle : IScrollBarStyle
    {
        /// <summary>
        /// Цветовая палитра, используемая при построении тёмного стиля прокручиваемой полосы.
        /// </summary>
        public static IColorTable DarkColors { get; } = new DarkColorTable();

        /// <summary>
        /// Цветовая палитра, используемая при построении светлого стиля прокручиваемой полосы.
        /// </summary>
        public static IColorTable LightColors { get; } = new LightColorTable();

        /// <summary>
        /// Возвращает экземпляр стиля прокручиваемой полосы с тёмной цветовой палитрой.
        /// </summary>
        public static IScrollBarStyle Dark { get; } = new MSVSScrollBarStyle(DarkColors);

        /// <summary>
        /// Возвращает экземпляр стиля прокручиваемой полосы со светлой цветовой палитрой.
        /// </summary>
        public static IScrollBarStyle Light { get; } = new MSVSScrollBarStyle(LightColors);

        /// <summary>
        /// A lookup returns the same renderer object each time for a given orientation, so
        /// renderers hold only the color table and keep no per-widget state.
        /// </summary>
        private readonly IWidgetRenderer _upButtonRenderer;

        private readonly IWidgetRenderer _downButtonRenderer;

        private readonly IWidgetRenderer _leftButtonRenderer;

        private readonly IWidgetRenderer _rightButtonRenderer;

        private readonly IWidgetRenderer _horizontalThumbRenderer;

        private readonly IWidgetRenderer _verticalThumbRenderer;

        private readonly IWidgetRenderer _trackBarRenderer;

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="MSVSScrollBarStyle"/> с указанной <see cref="IColorTable"/>.
        /// </summary>
        /// <param name="colorTable"><see cref="IColorTable"/>, содержащая цвета части стиля.</param>
        /// <exception cref="ArgumentNullException"><paramref name="colorTable"/> передана пустой ссылкой.</exception>
        public MSVSScrollBarStyle(IColorTable colorTable)
        {
            // Checked before any renderer is built, so a null table fails here with the documented
            // ArgumentNullException rather than inside a nested constructor.
            Verify.Argument.IsNotNull(colorTable, nameof(colorTable));

            // Each arrow direction and each thumb axis gets its own object because the geometry
            // differs. The track uses a single renderer for both axes.
            _upButtonRenderer = new MSVSUpButtonRenderer(colorTable);
            _downButtonRenderer = new MSVSDownButtonRenderer(colorTable);
            _leftButtonRenderer = new MSVSLeftButtonRenderer(colorTable);
            _rightButtonRenderer = new MSVSRightButtonRenderer(colorTable);
            _horizontalThumbRenderer = new MSVSHorizontalThumbRenderer(colorTable);
            _verticalThumbRenderer = new MSVSVerticalThumbRenderer(colorTable);
            _trackBarRenderer = new MSVSTrackBarRenderer(colorTable);
        }

        /// <summary>
        /// Возвращает <see cref="IWidgetRenderer"/>, используемый для отрисовки кнопки уменьшения значения.
        /// </summary>
        /// <param name="orientation"><see cref="Orientation"/>, указывающая ориентацию противоположной кнопки.</param>
        /// <returns><see cref="IWidgetRenderer"/>, используемый для отрисовки кнопки уменьшения значения.</returns>
        /// <exception cref="ArgumentException">
        /// Значение параметра <paramref name="orientation"/> не входит в перечень <see cref="Orientation"/>.
        /// </exception>
        public IWidgetRenderer GetDecreaseButtonRenderer(Orientation orientation)
        {
            // Decrease maps toward smaller coordinates: left for a horizontal bar, up for a
            // vertical one.
            switch (orientation)
            {
                case Orientation.Horizontal:
                    return _leftButtonRenderer;

                case Orientation.Vertical:
                    return _upButtonRenderer;
            }

            // Reached only for an integer cast to Orientation that matches neither member, since
            // the switch has no default branch.
            throw new ArgumentException("Invalid orientation value.", nameof(orientation));
        }

        /// <summary>
        /// Возвращает <see cref="IWidgetRenderer"/>, используемый для отрисовки кнопки увеличения значения.
        /// </summary>
        /// <param name="orientation"><see cref="Orientation"/>, указывающая ориентацию противоположной кнопки.</param>
        /// <returns><see cref="IWidgetRenderer"/>, используемый для отрисовки кнопки увеличения значения.</returns>
        /// <exception cref="ArgumentException">
        /// Значение параметра <paramref name="orientation"/> не входит в перечень <see cref="Orientation"/>.
        /// </exception>
        public IWidgetRenderer GetIncreaseButtonRenderer(Orientation orientation)
        {
            // Increase maps toward larger coordinates: right for a horizontal bar, down for a
            // vertical one.
            switch (orientation)
            {
                case Orientation.Horizontal:
                    return _rightButtonRenderer;

                case Orientation.Vertical:
                    return _downButtonRenderer;
            }

            throw new ArgumentException("Invalid orientation value.", nameof(orientation));
        }

        /// <summary>
        /// Возвращает <see cref="IWidgetRenderer"/>, используемый для отрисовки прорези.
        /// </summary>
        /// <param name="orientation"><see cref="Orientation"/>, указывающая ориентацию прорези.</param>
        /// <returns><see cref="IWidgetRenderer"/>, используемый для отрисовки прорези.</returns>
        /// <exception cref="ArgumentException">
        /// Значение параметра <paramref name="orientation"/> не входит в перечень <see cref="Orientation"/>.
        /// </exception>
        public IWidgetRenderer GetTrackBarRenderer(Orientation orientation)
        {
            // Both orientations share one renderer because the track is a plain fill with no
            // direction-dependent shape.
            switch (orientation)
            {
                case Orientation.Horizontal:
                case Orientation.Vertical:
                    return _trackBarRenderer;
            }

            throw new ArgumentException("Invalid orientation value.", nameof(orientation));
        }

        /// <summary>
        /// Возвращает <see cref="IWidgetRenderer"/>, используемый для отрисовки ползунка.
        /// </summary>
        /// <param name="orientation"><see cref="Orientation"/>, указывающая ориентацию ползунка.</param>
        /// <returns><see cref="IWidgetRenderer"/>, используемый для отрисовки ползунка.</returns>
        /// <exception cref="ArgumentException">
        /// Значение параметра <paramref name="orientation"/> не входит в перечень <see cref="Orientation"/>.
        /// </exception>
        public IWidgetRenderer GetThumbRenderer(Orientation orientation)
        {
            // Horizontal and vertical thumbs differ only in which axis the strip is narrowed
            // along.
            switch (orientation)
            {
                case Orientation.Horizontal:
                    return _horizontalThumbRenderer;

                case Orientation.Vertical:
                    return _verticalThumbRenderer;
            }

            throw new ArgumentException("Invalid orientation value.", nameof(orientation));
        }

        /// <summary>
        /// Base for the four arrow buttons. Subclasses supply only the three triangle vertices,
        /// while the background fill, state color and choice of drawing back end live here.
        /// </summary>
        private abstract class ButtonRenderer : IWidgetRenderer
        {
            /// <summary>
            /// Arrow half-size in pixels. Each triangle spans about twice this value across the
            /// button and this value deep, as traced in the subclasses below.
            /// </summary>
            protected const int ArrowSize = 5;

            public ButtonRenderer(IColorTable colorTable)
            {
                Verify.Argument.IsNotNull(colorTable, nameof(colorTable));

                ColorTable = colorTable;
            }

            private IColorTable ColorTable { get; }

            /// <summary>
            /// Lists the three widget states this renderer's output depends on, matching exactly
            /// the three properties GetArrowColor reads.
            /// </summary>
            public RendererInvalidateFlags InvalidateFlags
            {
                get
                {
                    return RendererInvalidateFlags.IsMouseOver | RendererInvalidateFlags.IsPressed |
                        RendererInvalidateFlags.IsEffectiveEnabled;
                }
            }

            /// <summary>
            /// Given the widget's bounds in context coordinates, returns three vertices. Both back
            /// ends draw them as one filled triangle.
            /// </summary>
            protected abstract Point[] GetArrowPolygon(Rectangle bounds);

            /// <summary>
            /// Disabled wins over pressed and pressed over hover. For example, a disabled button
            /// under a pressed pointer still gets ArrowDisabled, and hover shows only when the
            /// button is enabled and not pressed.
            /// </summary>
            private Color GetArrowColor(Widget widget)
            {
                if (!widget.IsEffectiveEnabled)
                    return ColorTable.ArrowDisabled;

                if (widget.IsPressed)
                    return ColorTable.ArrowPressed;

                if (widget.IsMouseOver)
                    return ColorTable.ArrowHover;

                return ColorTable.ArrowNormal;
            }

            /// <summary>
            /// location places the widget's top-left corner in the context, and clipRectangle
            /// limits only the background fill. The arrow is computed from the full widget bounds
            /// and is not intersected with the clip.
            /// </summary>
            public void Render(Widget widget, IWidgetRenderContext renderContext, Point location, Rectangle clipRectangle)
            {
                Verify.Argument.IsNotNull(widget, nameof(widget));
                Verify.Argument.IsNotNull(renderContext, nameof(renderContext));

                switch (renderContext)
                {
                    case GdiPlusRenderContext gdiPlus:
                        {
                            Graphics graphics = gdiPlus.Graphics;

                            // Bounds are built from location rather than the widget's own
                            // position, so the caller decides where in the context the widget
                            // lands.
                            Rectangle widgetBounds = new Rectangle(location, widget.Size);
                            // Example: clip (0,0,10,10) and widget (5,5,16,16) give fill
                            // (5,5,5,5). A clip that does not overlap the widget yields an empty
                            // rectangle, and the fill is skipped.
                            Rectangle fillBounds = Rectangle.Intersect(clipRectangle, widgetBounds);
                            if (fillBounds.Width > 0 && fillBounds.Height > 0)
                            {
                                // A brush is created for each call and disposed right after the
                                // fill, so nothing GDI-related is kept between renders.
                                using (var brush = new SolidBrush(ColorTable.Background))
                                    graphics.FillRectangle(brush, fillBounds);
                            }

                            using (var brush = new SolidBrush(GetArrowColor(widget)))
                                graphics.FillPolygon(brush, GetArrowPolygon(widgetBounds));
                        }

                        break;

                    // Any render context that is neither GDI+ nor OpenGL falls out of the switch
                    // and nothing is drawn.
                    case OpenGLRenderContext _:
                        {
                            Rectangle widgetBounds = new Rectangle(location, widget.Size);
                            {
                                Rectangle fillBounds = Rectangle.Intersect(clipRectangle, widgetBounds);
                                if (fillBounds.Width > 0 && fillBounds.Height > 0)
                                    Shapes.FillRectangle(fillBounds, ColorTable.Background);
                            }

                            Point[] arrowPolygon = GetArrowPolygon(widgetBounds);
                            {
                                Color arrowColor = GetArrowColor(widget);
                                // The three polygon points form exactly one triangle for the
                                // Triangles primitive.
                                Gl.Begin(PrimitiveType.Triangles);
                                // Byte components are used, so 0–255 maps onto the full color
                                // range. This call takes no alpha channel.
                                Gl.Color3(arrowColor.R, arrowColor.G, arrowColor.B);
                                // Each vertex is submitted as a float shifted by 0.1 on both axes
                                // from its integer point, placing the GL triangle a fraction of a
                                // pixel right and down of the GDI+ one.
                                for (int i = 0; i < arrowPolygon.Length; i++)
                                    Gl.Vertex2(arrowPolygon[i].X + 0.1f, arrowPolygon[i].Y + 0.1f);
                                Gl.End();
                            }
                        }

                        break;
                }
            }
        }

        private sealed class MSVSDownButtonRenderer : ButtonRenderer
        {
            public MSVSDownButtonRenderer(IColorTable colorTable) : base(colorTable)
            { }

            protected override Point[] GetArrowPolygon(Rectangle bounds)
            {
                // Despite its name, this point is the downward tip. With bounds (0,0,16,16), its Y
                // is 16 - (16-5)/2 = 11 and its X is 8. The base corners come out at (13,6) and
                // (4,6).
                Point top = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height - (bounds.Height - ArrowSize) / 2);
                Point right = new Point(top.X + ArrowSize, top.Y - ArrowSize);
                // The +1 moves this base corner one pixel inward, so this arrow's base is one
                // pixel narrower than the up arrow's.
                Point left = new Point(top.X - ArrowSize + 1, top.Y - ArrowSize);
                return new[] { top, right, left };
            }
        }
        private sealed class MSVSUpButtonRenderer : ButtonRenderer
        {
            public MSVSUpButtonRenderer(IColorTable colorTable) : base(colorTable)
            { }

            protected override Point[] GetArrowPolygon(Rectangle bounds)
            {
                // Despite its name, this point is the upward tip. With bounds (0,0,16,16), it
                // lands at (8, (16-5-1)/2) = (8,5), and the base corners are (13,11) and (3,11).
                Point bottom = new Point(bounds.X + bounds.Width / 2, bounds.Y + (bounds.Height - ArrowSize - 1) / 2);
                Point right = new Point(bottom.X + ArrowSize, bottom.Y + ArrowSize + 1);
                Point left = new Point(bottom.X - ArrowSize, bottom.Y + ArrowSize + 1);
                return new[] { bottom, right, left };
            }
        }
        private sealed class MSVSLeftButtonRenderer : ButtonRenderer
        {
            public MSVSLeftButtonRenderer(IColorTable colorTable) : base(colorTable)
            { }

            protected override Point[] GetArrowPolygon(Rectangle bounds)
            {
                // Despite its name, this point is the leftward tip. With bounds (0,0,16,16), it
                // lands at ((16-5)/2, 8) = (5,8), and the base runs along x = 10 from y 3 to y 13.
                Point right = new Point(bounds.X + (bounds.Width - ArrowSize) / 2, bounds.Y + bounds.Height / 2);
                Point top = new Point(right.X + ArrowSize, right.Y - ArrowSize);
                Point bottom = new Point(right.X + ArrowSize, right.Y + ArrowSize);
                return new[] { right, top, bottom };
            }
        }
        private sealed class MSVSRightButtonRenderer : ButtonRenderer
        {
            public MSVSRightButtonRenderer(IColorTable colorTable) : base(colorTable)
            { }

            protected override Point[] GetArrowPolygon(Rectangle bounds)
            {
                // This point is the rightward tip. With bounds (0,0,16,16), it lands at (16 - 5,
                // 8) = (11,8), and the base runs along x = 6 from y 3 to y 13.
                Point left = new Point(bounds.X + bounds.Width - (bounds.Width - ArrowSize) / 2, bounds.Y + bounds.Height / 2);
                Point top = new Point(left.X - ArrowSize, left.Y - ArrowSize);
                Point bottom = new Point(left.X - ArrowSize, left.Y + ArrowSize);
                return new[] { left, top, bottom };
            }
        }
        /// <summary>
        /// Base for the thumb renderers. Subclasses choose the strip inside the widget, and this
        /// class picks the state color and fills that strip clipped to clipRectangle.
        /// </summary>
        private abstract class MSVSThumbRenderer : IWidgetRenderer
        {
            protected MSVSThumbRenderer(IColorTable colorTable)
            {
                Verify.Argument.IsNotNull(colorTable, nameof(colorTable));

                ColorTable = colorTable;
            }

            private IColorTable ColorTable { get; }

            /// <summary>
            /// Tracking is not among these flags. ThumbWidget calls Invalidate itself when it stops
            /// tracking after losing mouse capture.
            /// </summary>
            public RendererInvalidateFlags InvalidateFlags
            {
                get
                {
                    return RendererInvalidateFlags.IsMouseOver | RendererInvalidateFlags.IsPressed |
                        RendererInvalidateFlags.IsEffectiveEnabled;
                }
            }

            /// <summary>
            /// Receives the widget bounds in context coordinates and returns the sub-rectangle that
            /// gets filled.
            /// </summary>
            protected abstract Rectangle GetThumbBounds(Rectangle bounds);

            /// <summary>
            /// As with buttons, disabled state is checked first, so a disabled thumb never shows
            /// pressed or hover colors.
            /// </summary>
            private Color GetThumbColor(Widget widget)
            {
                if (!widget.IsEffectiveEnabled)
                    return ColorTable.ThumbDisabled;

                // The double negation reduces to: the widget is pressed, or it is a ThumbWidget
                // whose IsTracking is true. A dragged thumb therefore keeps the pressed color
                // during the drag even when IsPressed is false.
                if (!(!widget.IsPressed && !(widget is ThumbWidget thumb && thumb.IsTracking)))
                    return ColorTable.ThumbPressed;

                // Reached only for an enabled thumb that is neither pressed nor tracking. Normal
                // is returned unless the pointer is over it.
                if (!widget.IsMouseOver)
                    return ColorTable.ThumbNormal;

                return ColorTable.ThumbHover;
            }

            public void Render(Widget widget, IWidgetRenderContext renderContext, Point location, Rectangle clipRectangle)
            {
                Verify.Argument.IsNotNull(widget, nameof(widget));
                Verify.Argument.IsNotNull(renderContext, nameof(renderContext));

                switch (renderContext)
                {
                    case GdiPlusRenderContext gdiPlus:
                        {
                            Graphics graphics = gdiPlus.Graphics;

                            // Only the thumb strip is filled, not the whole widget, so pixels
                            // beside the strip keep whatever was drawn there before.
                            Rectangle fillBounds = Rectangle.Intersect(GetThumbBounds(new Rectangle(location, widget.Size)), clipRectangle);
                            if (fillBounds.Width > 0 && fillBounds.Height > 0)
                            {
                                using (var brush = new SolidBrush(GetThumbColor(widget)))
                                    graphics.FillRectangle(brush, fillBounds);
                            }
                        }

                        break;

                    case OpenGLRenderContext _:
                        {
                            Rectangle fillBounds = Rectangle.Intersect(GetThumbBounds(new Rectangle(location, widget.Size)), clipRectangle);
                            if (fillBounds.Width > 0 && fillBounds.Height > 0)
                                Shapes.FillRectangle(fillBounds, GetThumbColor(widget));
                        }

                        break;
                }
            }
        }
        private sealed class MSVSHorizontalThumbRenderer : MSVSThumbRenderer
        {
            public MSVSHorizontalThumbRenderer(IColorTable colorTable) : base(colorTable)
            { }

            protected override Rectangle GetThumbBounds(Rectangle bounds)
            {
                // The strip keeps full width and roughly half height, centred vertically. For
                // height 16: half is 8, the Y offset is 4 and the strip height is 16 - 8 = 8. For
                // height 15: half is 7, the offset is 3 and the strip height is 8. The variable
                // named top holds the strip height.
                int height = bounds.Height / 2;
                int top = bounds.Height - height;

                return new Rectangle(bounds.X, bounds.Y + height / 2, bounds.Width, top);
            }
        }
        private sealed class MSVSVerticalThumbRenderer : MSVSThumbRenderer
        {
            public MSVSVerticalThumbRenderer(IColorTable colorTable) : base(colorTable)
            { }

            protected override Rectangle GetThumbBounds(Rectangle bounds)
            {
                // Same centring along the other axis. For width 16: offset 4, strip width 8. For
                // width 15: offset 3, strip width 8. The variable named left holds the strip
                // width.
                int width = bounds.Width / 2;
                int left = bounds.Width - width;

                return new Rectangle(bounds.X + width / 2, bounds.Y, left, bounds.Height);
            }
        }
        /// <summary>
        /// Fills the entire widget area with the background color, clipped to clipRectangle.
        /// </summary>
        private sealed class MSVSTrackBarRenderer : IWidgetRenderer
        {
            public MSVSTrackBarRenderer(IColorTable colorTable)
            {
                Verify.Argument.IsNotNull(colorTable, nameof(colorTable));

                ColorTable = colorTable;
            }

            private IColorTable ColorTable { get; }

            public RendererInvalidateFlags InvalidateFlags
            {
                // None, because the fill uses only the background color and reads no widget state.
                get { return RendererInvalidateFlags.None; }
            }

            public void Render(Widget widget, IWidgetRenderContext renderContext, Point location, Rectangle clipRectangle)
            {
                Verify.Argument.IsNotNull(widget, nameof(widget));
                Verify.Argument.IsNotNull(renderContext, nameof(renderContext));

                switch (renderContext)
                {
                    case GdiPlusRenderContext gdiPlus:
                        {
                            Graphics graphics = gdiPlus.Graphics;

                            // Unlike the thumb, the full widget rectangle is intersected with the
                            // clip, so the whole visible area is painted.
                            Rectangle fillBounds = Rectangle.Intersect(new Rectangle(location, widget.Size), clipRectangle);
                            if (fillBounds.Width > 0 && fillBounds.Height > 0)
                            {
                                using (var brush = new SolidBrush(ColorTable.Background))
                                    graphics.FillRectangle(brush, fillBounds);
                            }
                        }

                        break;

                    case OpenGLRenderContext _:
                        {
                            Rectangle fillBounds = Rectangle.Intersect(new Rectangle(location, widget.Size), clipRectangle);
                            if (fillBounds.Width > 0 && fillBounds.Height > 0)
                                Shapes.FillRectangle(fillBounds, ColorTable.Background);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Представляет набор цветов, записанных значениями <see cref="Color"/>, используемых в
        /// <see cref="MSVSScrollBarStyle"/> для отрисовки.
        /// </summary>
        public interface IColorTable
        {
            /// <summary>
            /// Фоновый цвет.
            /// </summary>
            Color Background { get; }

            /// <summary>
            /// Цвет треугольника на кнопке, рисующего стрелку, в нормальном состоянии.
            /// </summary>
            Color ArrowNormal { get; }

            /// <summary>
            /// Цвет треугольника на кнопке, рисующего стрелку, когда указатель мыши находится непосредственно над
            /// элементом интерфейса.
            /// </summary>
            Color ArrowHover { get; }

            /// <summary>
            /// Цвет треугольника на кнопке, рисующего стрелку, когда он показывает нажатое состояние.
            /// </summary>
            Color ArrowPressed { get; }

            /// <summary>
            /// Цвет треугольника на кнопке, рисующего стрелку, когда она показывает отключённое состояние.
            /// </summary>
            Color ArrowDisabled { get; }

            /// <summary>
            /// Цвет ползунка в нормальном состоянии.
            /// </summary>
            Color ThumbNormal { get; }

            /// <summary>
            /// Цвет ползунка, когда указатель мыши находится непосредственно над элементом интерфейса.
            /// </summary>
            Color ThumbHover { get; }

            /// <summary>
            /// Цвет ползунка, когда он показывает нажатое состояние.
            /// </summary>
            /// <returns>Цвет ползунка, когда он показывает нажатое состояние.</returns>
            Color ThumbPressed { get; }

            /// <summary>
            /// Цвет ползунка, когда он показывает отключённое состояние.
            /// </summary>
            Color ThumbDisabled { get; }
        }

        /// <summary>
        /// The three-argument FromArgb calls give fully opaque colors. The arrow hover and pressed
        /// colors are identical in both palettes, and only the neutral tones differ.
        /// </summary>
        private sealed class DarkColorTable : IColorTable
        {
            public Color Background { get; } = Color.FromArgb(62, 62, 66);

            public Color ArrowNormal { get; } = Color.FromArgb(153, 153, 153);

            public Color ArrowHover { get; } = Color.FromArgb(28, 151, 234);

            public Color ArrowPressed { get; } = Color.FromArgb(0, 122, 204);

            /// <summary>
            /// In each palette the disabled arrow and the disabled thumb share one color.
            /// </summary>
            public Color ArrowDisabled { get; } = Color.FromArgb(85, 85, 88);

            public Color ThumbNormal { get; } = Color.FromArgb(104, 104, 104);

            public Color ThumbHover { get; } = Color.FromArgb(158, 158, 158);

            /// <summary>
            /// In the dark palette, pressed is the lightest thumb tone, brighter than hover, which
            /// is brighter than normal.
            /// </summary>
            public Color ThumbPressed { get; } = Color.FromArgb(239, 235, 239);

            public Color ThumbDisabled { get; } = Color.FromArgb(85, 85, 88);
        }

        private sealed class LightColorTable : IColorTable
        {
            public Color Background { get; } = Color.FromArgb(232, 232, 236);

            public Color ArrowNormal { get; } = Color.FromArgb(134, 137, 153);

            public Color ArrowHover { get; } = Color.FromArgb(28, 151, 234);

            public Color ArrowPressed { get; } = Color.FromArgb(0, 122, 204);

            public Color ArrowDisabled { get; } = Color.FromArgb(202, 203, 211);

            public Color ThumbNormal { get; } = Color.FromArgb(208, 209, 215);

            public Color ThumbHover { get; } = Color.FromArgb(136, 136, 136);

            /// <summary>
            /// In the light palette the order reverses: pressed is the darkest thumb tone, and
            /// hover is darker than normal.
            /// </summary>
            public Color ThumbPressed { get; } = Color.FromArgb(106, 106, 106);

            public Color ThumbDisabled { get; } = Color.FromArgb(202, 203, 211);
        }
    }
}
