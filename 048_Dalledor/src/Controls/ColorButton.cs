/*
 * A WinForms button that paints a color swatch, an etched separator and a down arrow, and on click
 * opens a drop-down holding a color selector. Setting Color repaints the button, raises
 * ColorChanged and pushes the value into the selector once one exists. A pick in the selector
 * writes Color back and closes the popup. The selector and popup are built on the first click,
 * reused afterwards and disposed with the button.
 */
using System.Drawing;
using System.Windows.Forms;
using Dalledor.GdiPlus;
using Dalledor.Layout;
using System.ComponentModel;
using System.Runtime.Versioning;

namespace Dalledor.Controls;

[DesignerCategory("")]
[SupportedOSPlatform("windows")]
public class ColorButton : Button
{
    private PopupHelper? _popupHelper;
    private ColorSelector? _colorSelector;

    /// <summary>
    /// Key for this event's handler in the inherited Events list; being static, every instance uses
    /// the same key.
    /// </summary>
    private static readonly Object ColorChangedEvent = new();
    private Color _color;

    public Color Color
    {
        get => _color;
        set
        {
            // An unchanged value causes no repaint and raises no event.
            if (_color != value)
            {
                _color = value;
                if (_colorSelector != null)
                    _colorSelector.Color = value;
                Invalidate();
                OnColorChanged(EventArgs.Empty);
            }
        }
    }

    public event EventHandler ColorChanged
    {
        add => Events.AddHandler(ColorChangedEvent, value);
        remove => Events.RemoveHandler(ColorChangedEvent, value);
    }

    protected virtual void OnColorChanged(EventArgs e)
    {
        ((EventHandler?) Events[ColorChangedEvent])?.Invoke(this, e);
    }

    /// <summary>
    /// Hover and release change how the base button draws, so the swatch and arrow are repainted on
    /// top of the new state.
    /// </summary>
    protected override void OnMouseEnter(EventArgs e)
    {
        Invalidate();
        base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        Invalidate();
        base.OnMouseLeave(e);
    }

    protected override void OnMouseUp(MouseEventArgs mevent)
    {
        Invalidate();
        base.OnMouseUp(mevent);
    }

    /// <summary>
    /// Hides the inherited DeviceDpi so the scaling in OnPaint uses the value from DeviceDpiOf.
    /// </summary>
    private new int DeviceDpi => Diagnostics.ExceptionForm.DeviceDpiOf(this);

    private static uint ToNative(Color color)
    {
        return Native.Macro.RGB(color.R, color.G, color.B);
    }

    private static unsafe void Arrow(IntPtr hdc, Rectangle clientBounds, int offset, int arrowSize)
    {
        var hBlackBrush = Native.Gdi32.GetStockObject(Native.StockObject.BLACK_BRUSH);
        Native.Gdi32.BeginPath(hdc);
        // Keeps the arrow size odd. For width 100, offset 12 and size 3: x = 100 - (12 + 6) / 2 =
        // 91, the base runs 91..96 and the tip is at 93.
        if (arrowSize % 2 == 0) arrowSize++;
        var x = clientBounds.Width - (offset + arrowSize * 2) / 2;
        var y = (clientBounds.Height - arrowSize) / 2;
        // The three points go on the stack and reach Polyline as a raw pointer. The open figure is
        // closed when FillPath fills the path.
        Native.POINT* points = stackalloc Native.POINT[] { new(x, y), new Native.POINT(x + arrowSize * 2 - 1, y), new Native.POINT(x + arrowSize - 1, y + arrowSize) };
        Native.Gdi32.Polyline(hdc, points, 3);
        Native.Gdi32.EndPath(hdc);
        Native.Gdi32.SelectObject(hdc, hBlackBrush);
        Native.Gdi32.FillPath(hdc);
    }

    protected override void OnPaint(PaintEventArgs pevent)
    {
        base.OnPaint(pevent);
        var graphics = pevent.Graphics;
        var clientBounds = ClientRectangle;

        var boxOffset = 4;
        var pixelOfset = 15;
        var arrowOffset = 12;
        var arrowSize = 3;

        // Scale adjusts the fixed pixel constants for the control's DPI before any geometry is
        // worked out.
        boxOffset = boxOffset.Scale(DeviceDpi);
        pixelOfset = pixelOfset.Scale(DeviceDpi);
        arrowOffset = arrowOffset.Scale(DeviceDpi);
        arrowSize = arrowSize.Scale(DeviceDpi);

        // Mono maps gdi32 to libgdiplus, which has no GDI pens, brushes or paths: there GDI+ draws
        // the same swatch, separator and arrow.
        if (Widgets.DpiSystemInformation.IsMono)
        {
            // The swatch is inset by boxOffset on the top, left and bottom, and leaves pixelOfset
            // on the right. For width 80: x = 4, width 61, ending at 65, left of the separator at
            // 68.
            var box = new Rectangle(clientBounds.X + boxOffset, clientBounds.Y + boxOffset, clientBounds.Width - boxOffset - pixelOfset, clientBounds.Height - boxOffset * 2);
            using var brush = new SolidBrush(Color.FromArgb(_color.R, _color.G, _color.B));
            graphics.FillRectangle(brush, box);
            // Width and height are reduced by one because DrawRectangle also paints the right and
            // bottom edge pixels.
            graphics.DrawRectangle(Pens.Black, box.X, box.Y, box.Width - 1, box.Height - 1);
            // A dark line with a light line one pixel to its right forms the etched separator.
            graphics.DrawLine(SystemPens.ControlDark, clientBounds.Width - arrowOffset, boxOffset, clientBounds.Width - arrowOffset, clientBounds.Height - boxOffset - 1);
            graphics.DrawLine(SystemPens.ControlLightLight, clientBounds.Width - arrowOffset + 1, boxOffset, clientBounds.Width - arrowOffset + 1, clientBounds.Height - boxOffset - 1);
            if (arrowSize % 2 == 0) arrowSize++;
            var x = clientBounds.Width - (arrowOffset + arrowSize * 2) / 2;
            var y = (clientBounds.Height - arrowSize) / 2;
            graphics.FillPolygon(Brushes.Black, new Point[] { new(x, y), new(x + arrowSize * 2 - 1, y), new(x + arrowSize - 1, y + arrowSize) });
            return;
        }

        // While the HDC is held, the Graphics object must not be used, so ReleaseHdc sits in
        // finally and runs even if a GDI call throws.
        var hdc = graphics.GetHdc();
        try
        {
            Gdi.FillRectangle(hdc, _color, Color.Black, new Rectangle(clientBounds.X + boxOffset, clientBounds.Y + boxOffset, clientBounds.Width - boxOffset - pixelOfset, clientBounds.Height - boxOffset * 2));
            Gdi.Line(hdc, SystemColors.ControlDark, clientBounds.Width - arrowOffset, boxOffset, clientBounds.Width - arrowOffset, clientBounds.Height - boxOffset);
            Gdi.Line(hdc, SystemColors.ControlLightLight, clientBounds.Width - arrowOffset + 1, boxOffset, clientBounds.Width - arrowOffset + 1, clientBounds.Height - boxOffset);
            Arrow(hdc, clientBounds, arrowOffset, arrowSize);
        }
        finally
        {
            graphics.ReleaseHdc(hdc);
        }
    }

    protected override void OnClick(EventArgs e)
    {
        base.OnClick(e);

        if (_popupHelper == null)
        {
            // The selector starts with the button's current color.
            _colorSelector = new ColorSelector { Color = Color };
            _colorSelector.ColorSelected += (s, _) =>
            {
                Color = _colorSelector.Color;
                _popupHelper?.Close(ToolStripDropDownCloseReason.ItemClicked);
            };

            _colorSelector.CloseRequested += (s, _) =>
                _popupHelper?.Close(ToolStripDropDownCloseReason.ItemClicked);

            _popupHelper = new PopupHelper(_colorSelector);
        }

        // This point is in the button's client coordinates, so the popup opens at the button's
        // bottom edge, one pixel in from its left.
        var point = new Point(1, Height);
        _popupHelper.Show(this, point);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _popupHelper?.Dispose();
            _colorSelector?.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Wraps a control in a ToolStripControlHost so that it can be shown as a drop-down.
    /// </summary>
    private class PopupHelper : ToolStripDropDown
    {
        public PopupHelper(Control control)
        {
            var host = new ToolStripControlHost(control);
            Items.Add(host);
        }
    }
}
