using System.Drawing;
using System.Windows.Forms;
namespace Dalledor.Controls;

/// <summary>
/// Extension methods for the <see cref="ToolStripItem"/> class.
/// </summary>
public static class ToolStripItemExtensions
{
    /// <summary>
    /// Binds the <see cref="ToolStripItem.Image"/> property to an <see cref="IIconResource"/> to provide the full icon
    /// range.
    /// </summary>
    public static IIconResourceController BindIcon(
        this ToolStripItem item,
        IIconResource? iconResource,
        int defaultIconSize = 16)
    {
        Verify.Argument.IsNotNull(item, nameof(item));
        // A zero or negative size would make every scaled icon request zero or negative.
        Verify.Argument.IsPositive(defaultIconSize, nameof(defaultIconSize));
        // The item's event handlers hold the controller, so it keeps working until the item is
        // disposed even if the result is discarded.
        return new ToolStripImageController(item, iconResource, defaultIconSize);
    }
}
