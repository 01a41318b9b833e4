/*
 * Draws one coloured bar per matrix scale, stacked upward from the widget's bottom edge, with
 * default scales in translucent green and the rest shaded by their index. Block height and width
 * are scaled by the graphics DPI over 96.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Dalledor;
using Dalledor.Widgets;
using Recar2.Algorithms.Preprocessing;

namespace Recar2.Algorithms.Extra.Widgets;

internal sealed class MatricesCountWidget : Widget
{
    private IReadOnlyList<Scale>? _matrixScales;
    public IReadOnlyList<Scale>? MatrixScales
    {
        get => _matrixScales;
        set 
        {
            // Reference comparison: only a new list instance triggers Invalidate.
            if (_matrixScales != value) 
            {
                _matrixScales = value;
                Invalidate();
            }
        }
    }
    public int BlockHeight { get; set; } = 20;

    public MatricesCountWidget(WidgetFlags flags = WidgetFlags.None) : base(flags)
    {
        Size = new Size(25, 100);
    }

    protected override void OnRender(Graphics graphics, Point location, Rectangle clipRectangle)
    {
        if (MatrixScales == null || MatrixScales.Count == 0)
        {
            return;
        }

        float scX = graphics.DpiX / 96f;
        float scY = graphics.DpiY / 96f;
        var blockHeight = (int)(BlockHeight * scY);

        var width = (int)(Width * scX);
        int offset = 0;

        foreach (var scale in _matrixScales)
        {
            // Non-default colours move with the index and are clamped: index 0 gives ARGB (150,
            // 200, 100, 0), index 2 gives (170, 220, 70, 0); red hits 255 from index 6, green 0
            // from index 7.
            using (var brush = new SolidBrush(scale.IsDefault ?
                Color.FromArgb(150, 0, 180, 0) :
                Color.FromArgb(
                    Math.Min(255, 150 + 10 * offset), 
                    Math.Min(255, 200 + 10 * offset), 
                    Math.Max(0, 100 - 15 * offset), 0)))
            {
                // Bar n sits n+1 block-plus-gap steps above the bottom: at 96 DPI, height 100 and
                // block 20, bars start 78 and 56 below the top.
                var offsetY = Location.Y + Size.Height - (offset + 1) * (blockHeight + 2);
                Rectangle rect = new Rectangle(Location.X, offsetY, width, blockHeight);
                graphics.FillRectangle(brush, rect);
            }

            offset++;
        }
    }
}
