/*
 * Paints one tab header: a background and, when the colors differ, a 2-pixel accent strip along
 * the top edge, or along the bottom edge when IsOnTop is false. An optional content widget sits
 * inside with 4 pixels of padding on each side. The header's width follows the content's width
 * through its SizeChanged event. Colors are chosen by selection first, then hover, and
 * TabBarWidget sets both IsSelected and the header height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    internal class TabHeaderWidget : Widget
    {
        /// <summary>
        /// The header width is the content width plus twice this padding, e.g. 60 becomes 68.
        /// </summary>
        private const int HPadding = 4;
        private readonly struct TabHeaderColors
        {
            public TabHeaderColors(Color backColor, Color borderColor)
            {
                BackColor = backColor;
                BorderColor = borderColor;
            }

            public Color BackColor { get; }

            public Color BorderColor { get; }
        }

        /// <summary>
        /// Normal colors use the same value for back and border, which OnRender treats as having no
        /// accent strip.
        /// </summary>
        private static readonly TabHeaderColors _normalColors = new TabHeaderColors(Color.FromArgb(227, 228, 230), Color.FromArgb(227, 228, 230));
        private static readonly TabHeaderColors _hoveredColors = new TabHeaderColors(Color.FromArgb(204, 205, 207), Color.FromArgb(163, 164, 166));
        private static readonly TabHeaderColors _selectedColors = new TabHeaderColors(Color.FromArgb(255, 255, 255), Color.FromArgb(10, 132, 255));

        private bool _isSelected;
        public TabHeaderWidget()
            : base(WidgetFlags.None)
        {
            Cursor = Cursors.Hand;
        }

        public TabHeaderWidget(Widget content, bool isOnTop = true)
            : this()
        {
            // IsOnTop is used here to place the content; changing it later only changes where
            // OnRender puts the strip.
            IsOnTop = isOnTop;

            if (content != null)
            {
                Width = content.Width + HPadding * 2;
                // The content sits below the 2-pixel strip when on top and at Y 0 otherwise, 2
                // pixels shorter than the header, and is anchored to the top, bottom and left
                // edges.
                content.Bounds = new Rectangle(HPadding, isOnTop ? 2 : 0, content.Width, Height - 2);
                content.Layout = new WidgetLayout
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left
                };
                content.Parent = this;
                content.Cursor = Cursors.Hand;
                content.HandlesMouseEvents = false;
                content.SizeChanged += OnContentSizeChanged;
            }
        }
        public bool IsOnTop { get; set; }

        private void OnContentSizeChanged(object sender, EventArgs e)
        {
            Width = ((Widget)sender).Width + HPadding * 2;
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;

                    Invalidate();
                }
            }
        }

        protected override void OnIsMouseOverChanged(EventArgs e)
        {
            // Selected colors ignore hover, so a selected header skips this repaint.
            if (!IsSelected)
                Invalidate();

            base.OnIsMouseOverChanged(e);
        }

        private TabHeaderColors GetColors()
        {
            if (IsSelected)
                return _selectedColors;

            if (IsMouseOver)
                return _hoveredColors;

            return _normalColors;
        }

        protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
        {
            var bounds = new Rectangle(location, Size);

            if (context is GdiPlusRenderContext gdiContext)
            {
                var colors = GetColors();

                // Equal colors mean there is no accent, so the whole clipped bounds are filled
                // with one brush.
                if (colors.BackColor == colors.BorderColor)
                {
                    // Each rectangle is clipped first and skipped when the intersection is empty,
                    // so only visible pixels are painted.
                    bounds.Intersect(clipRectangle);

                    if (bounds.Width > 0 && bounds.Height > 0)
                    {
                        using var brush = new SolidBrush(colors.BackColor);

                        gdiContext.Graphics.FillRectangle(brush, bounds);
                    }
                }
                else
                {
                    var rectangle = bounds;

                    // The fill covers all rows but two, and those two rows take the border color
                    // instead.
                    rectangle.Height -= 2;

                    if (IsOnTop)
                    {
                        // On top, the fill starts 2 rows down and the strip is the first 2 rows; a
                        // 24-pixel header gets rows 2 to 23 filled and rows 0 and 1 as the strip.
                        rectangle.Y += 2;
                        rectangle.Intersect(clipRectangle);

                        if (rectangle.Width > 0 && rectangle.Height > 0)
                        {
                            using var brush = new SolidBrush(colors.BackColor);

                            gdiContext.Graphics.FillRectangle(brush, rectangle);
                        }

                        var borderRectangle = bounds;

                        borderRectangle.Height = 2;
                        borderRectangle.Intersect(clipRectangle);

                        if (borderRectangle.Width > 0 && borderRectangle.Height > 0)
                        {
                            using var brush = new SolidBrush(colors.BorderColor);

                            gdiContext.Graphics.FillRectangle(brush, borderRectangle);
                        }
                    }
                    else
                    {
                        rectangle.Intersect(clipRectangle);

                        if (rectangle.Width > 0 && rectangle.Height > 0)
                        {
                            using var brush = new SolidBrush(colors.BackColor);

                            gdiContext.Graphics.FillRectangle(brush, rectangle);
                        }

                        var borderRectangle = bounds;

                        // Below, the fill takes the upper Height - 2 rows and the strip takes the
                        // last 2.
                        borderRectangle.Y = bounds.Bottom - 2;
                        borderRectangle.Height = 2;
                        borderRectangle.Intersect(clipRectangle);

                        if (borderRectangle.Width > 0 && borderRectangle.Height > 0)
                        {
                            using var brush = new SolidBrush(colors.BorderColor);

                            gdiContext.Graphics.FillRectangle(brush, borderRectangle);
                        }
                    }
                }
            }
        }
    }
}
