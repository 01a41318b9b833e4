/*
 * Creates an FPS widget anchored bottom-left and backed by its own counter, and Increment forwards
 * to that counter. Whenever the widget gets a host, it is placed a DPI-scaled 5-unit margin from
 * the host control's bottom-left corner.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.Widgets;
using Dalledor.Widgets;

namespace Recar2.Algorithms.UI;

public sealed class FpsController: IDisposable
{
    private static readonly Size Padding = new(
        DpiConverter.DefaultToCurrent.RescaleX(5),
        DpiConverter.DefaultToCurrent.RescaleY(5));

    private readonly FpsCounter _fpsCounter;

    [NotNull]
    public FpsWidget FpsWidget { get; }

    public FpsController()
    {
        FpsWidget = new FpsWidget
        {
            IsVisible = true,
            IsEnabled = true,
            Layout = new WidgetLayout { Anchor = AnchorStyles.Bottom | AnchorStyles.Left },
            FpsCounter = _fpsCounter = new FpsCounter(),
        };

        FpsWidget.HostChanged += OnFpsWidgetHostChanged;
    }

    public void Increment()
    {
        _fpsCounter.Increment();
    }
        
    private void OnFpsWidgetHostChanged(object? sender, EventArgs e)
    {
        if (FpsWidget?.Host?.Control is { } control)
        {
            // The position is computed only on a host change, from the host's height at that
            // moment, and not on later resizes.
            FpsWidget.Location = new Point(Padding.Width, control.Height - FpsWidget.Height - Padding.Height);
        }
    }

    public bool IsDisposed { get; private set; }

    public void Dispose()
    {
        // Repeated Dispose calls do nothing, and the widget itself is not disposed here.
        if(!IsDisposed)
        {
            FpsWidget.HostChanged -= OnFpsWidgetHostChanged;
            _fpsCounter?.Dispose();

            IsDisposed = true;
        }
    }
}
