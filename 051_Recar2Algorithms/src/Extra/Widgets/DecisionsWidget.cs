/*
 * Draws a vertical list of plate decisions, one row each: a pale background, a green bar sized by
 * the decision's confidence, and the plate text centred on top. Assigning Decisions calls
 * Invalidate, and OnRender then draws the rows top to bottom from the given location.
 */
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using Dalledor.Widgets;
using Recar2.Algorithms.UI;

namespace Recar2.Algorithms.Extra.Widgets;

internal sealed class DecisionsWidget : Widget
{
    private DecisionInfo[]? _decisions;

    public DecisionInfo[]? Decisions
    {
        get => _decisions;
        set 
        {
            // Arrays compare by reference, so editing the same array in place does not call
            // Invalidate; a new array must be assigned.
            if (_decisions != value)
            {
                _decisions = value;
                Invalidate();
            }
        }
    }

    private readonly Font _fontPlate = new(FontFamily.GenericMonospace, 16, FontStyle.Bold);
    private readonly Brush _brushPlate = new SolidBrush(Color.FromArgb(180, Color.AliceBlue));
    private readonly Brush _brushEstimate = new SolidBrush(Color.FromArgb(100, Color.Green));
    public int BlockHeight { get; set; } = 26;

    public DecisionsWidget(WidgetFlags flags = WidgetFlags.None) : base(flags)
    {
        Size = DpiConverter.DefaultToCurrent.Rescale(new Size(130, 300));
        HandlesMouseEvents = false;
    }

    protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
    {
        // Null or empty decisions draw nothing.
        if (Decisions == null || Decisions.Length == 0)
        {
            return;
        }

        var offsetX = location.X;
        var offsetY = location.Y;

        var width = Width;

        var blockHeight = DpiConverter.DefaultToCurrent.RescaleY(BlockHeight);

        // Any other render context leaves the widget blank.
        if (context is GdiPlusRenderContext gdiCtx) 
        {
            var gr = gdiCtx.Graphics;

            foreach (var decision in Decisions) 
            {
                Rectangle rect = new Rectangle(offsetX, offsetY, width, blockHeight);


                // Confidence scales the full row width: 0.5 in a 130-pixel row gives a 65-pixel
                // bar, truncated by the int cast.
                var confWidth = (int)(decision.Confidence * width);
                Rectangle confRect = new Rectangle(offsetX, offsetY, confWidth, blockHeight);

                // Background, then bar, then text, so the text is drawn over both.
                gr.FillRectangle(_brushPlate, rect);
                gr.FillRectangle(_brushEstimate, confRect);
                
                TextRenderer.DrawText(gr, decision.PlateNumber, _fontPlate, rect, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

                offsetY += DpiConverter.DefaultToCurrent.RescaleY(blockHeight + 2);
            }
        }
    }
}
