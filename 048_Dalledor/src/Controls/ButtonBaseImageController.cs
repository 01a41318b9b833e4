/*
 * Keeps a button's Image in step with an icon resource and with the button's current DPI. The
 * constructor, the IconResource setter and, outside Mono, each DpiChangedAfterParent event all go
 * through UpdateImage. UpdateImage scales DefaultImageSize by the device DPI and asks the resource
 * for an icon of that size. When the button is disposed, the handlers this controller added are
 * removed again.
 */
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Layout;
namespace Dalledor.Controls;

/// <summary>
/// Controls icon binding to a <see cref="ButtonBase"/> or subclass.
/// </summary>
internal sealed class ButtonBaseImageController : IIconResourceController
{
    /// <summary>
    /// The <see cref="ButtonBase"/> instance.
    /// </summary>
    private ButtonBase Button { get; }

    private IIconResource? _iconResource;

    /// <summary>
    /// The <see cref="IIconResource"/> instance.
    /// </summary>
    public IIconResource? IconResource
    {
        get => _iconResource;
        set
        {
            // The check compares references only, so assigning the same resource instance again
            // does not rebuild the image.
            if (!ReferenceEquals(_iconResource, value))
            {
                _iconResource = value;
                UpdateImage();
            }
        }
    }

    /// <summary>
    /// An icon size at 1x resolution in DpiUnit.
    /// </summary>
    private int DefaultImageSize { get; }

    public ButtonBaseImageController(ButtonBase button, IIconResource? iconResource, int defaultImageSize = 16)
    {
        Verify.Argument.IsNotNull(button, nameof(button));
        Button = button;
        IconResource = iconResource;
        DefaultImageSize = defaultImageSize;
        // Mono's WinForms has no DPI events: there none is attached.
        if (!Widgets.DpiSystemInformation.IsMono)
            AttachDpi(button);
        button.Disposed += OnButtonDisposed;
        // This call repeats the update now that DefaultImageSize is set; the earlier call from the
        // IconResource setter ran while it was still zero.
        UpdateImage();
    }

    /// <summary>
    /// The event is kept in its own non-inlined method, so DpiChangedAfterParent is reached only on
    /// the non-Mono path.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void AttachDpi(ButtonBase button) => button.DpiChangedAfterParent += OnDpiChangedAfterParent;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void DetachDpi(ButtonBase button) => button.DpiChangedAfterParent -= OnDpiChangedAfterParent;

    private void OnDpiChangedAfterParent(object? sender, EventArgs e)
    {
        UpdateImage();
    }

    private void OnButtonDisposed(object? sender, EventArgs e)
    {
        if (!Widgets.DpiSystemInformation.IsMono)
            DetachDpi(Button);
        // The Disposed handler removes itself, so the button holds no reference back to this
        // controller.
        Button.Disposed -= OnButtonDisposed;
    }

    private void UpdateImage()
    {
        // A late DPI event or resource change after disposal must not touch the disposed button.
        if (Button.IsDisposed)
            return;
        int deviceDpi = Diagnostics.ExceptionForm.DeviceDpiOf(Button);
        // Integer math scales the size, so the result is truncated: default size 16 at twice
        // DefaultDpi asks for 32. With no resource, Image becomes null.
        Button.Image = IconResource?.GetIcon(DefaultImageSize * deviceDpi / DpiUtility.DefaultDpi);
    }
}
