using System.Drawing;
using System.Windows.Forms;
using Dalledor.Layout;
namespace Dalledor.Controls;

/// <summary>
/// Controls icon binding to a <see cref="ToolStripItem"/>.
/// </summary>
internal sealed class ToolStripImageController : IIconResourceController
{
    /// <summary>
    /// The <see cref="ToolStripItem"/> instance.
    /// </summary>
    private ToolStripItem Item { get; }

    /// <summary>
    /// The item has no DPI of its own, so DPI changes are taken from the ToolStrip that owns it.
    /// </summary>
    private ToolStrip? _owner;

    /// <summary>
    /// The owner of the <see cref="ToolStripItem"/>.
    /// </summary>
    private ToolStrip? Owner
    {
        get => _owner;
        set
        {
            // The handler moves from the old owner to the new one. Only the current owner then
            // triggers redraws, and a former owner keeps no handler pointing here. Mono's WinForms
            // has no DPI events: there none is attached.
            if (!ReferenceEquals(_owner, value))
            {
                if (_owner is not null && !Widgets.DpiSystemInformation.IsMono)
                    DetachDpi(_owner);
                _owner = value;
                if (_owner is not null && !Widgets.DpiSystemInformation.IsMono)
                    AttachDpi(_owner);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void AttachDpi(ToolStrip owner) => owner.DpiChangedAfterParent += OnOwnerDpiChangedAfterParent;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void DetachDpi(ToolStrip owner) => owner.DpiChangedAfterParent -= OnOwnerDpiChangedAfterParent;

    private IIconResource? _iconResource;

    /// <summary>
    /// The <see cref="IIconResource"/> instance.
    /// </summary>
    public IIconResource? IconResource
    {
        get => _iconResource;
        set
        {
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

    public ToolStripImageController(ToolStripItem item, IIconResource? iconResource, int defaultImageSize = 16)
    {
        Verify.Argument.IsNotNull(item, nameof(item));
        Item = item;
        IconResource = iconResource;
        DefaultImageSize = defaultImageSize;
        item.OwnerChanged += OnItemOwnerChanged;
        item.Disposed += OnItemDisposed;
        // Owner may still be null. OwnerChanged attaches the DPI handler once the item is added.
        Owner = item.Owner;
        UpdateImage();
    }

    private void OnOwnerDpiChangedAfterParent(object? sender, EventArgs e)
    {
        UpdateImage();
    }

    private void OnItemDisposed(object? sender, EventArgs e)
    {
        Item.OwnerChanged -= OnItemOwnerChanged;
        Item.Disposed -= OnItemDisposed;
        // Detaches from the owner's DPI event as well.
        Owner = null;
    }

    private void OnItemOwnerChanged(object? sender, EventArgs e)
    {
        if (Item.IsDisposed)
            return;
        Owner = Item.Owner;
        UpdateImage();
    }

    private void UpdateImage()
    {
        if (Item.IsDisposed)
            return;
        // Without an owner there is no DPI to scale by, so the image stays as it is until an owner
        // is set.
        if (Item.Owner is null)
            return;
        int deviceDpi = Diagnostics.ExceptionForm.DeviceDpiOf(Item.Owner);
        // For example, 16 at 192 DPI gives 32. A null resource clears the image.
        Item.Image = IconResource?.GetIcon(DefaultImageSize * deviceDpi / DpiUtility.DefaultDpi);
    }
}
