using System.Drawing;
using System.Windows.Forms;
namespace Dalledor.Controls;

/// <summary>
/// Extension methods for the <see cref="ButtonBase"/> class.
/// </summary>
public static class ButtonBaseExtensions
{
    /// <summary>
    /// Binds the <see cref="ButtonBase.Image"/> property to an <see cref="IIconResource"/> to provide the full icon
    /// range.
    /// </summary>
    public static IIconResourceController BindIcon(
        this ButtonBase button,
        IIconResource? iconResource,
        int defaultIconSize = 16)
    {
        Verify.Argument.IsNotNull(button, nameof(button));
        // A zero or negative size would make every scaled icon request zero or negative.
        Verify.Argument.IsPositive(defaultIconSize, nameof(defaultIconSize));
        // The button's event handlers hold the controller, so it keeps working until the button is
        // disposed even if the result is discarded.
        return new ButtonBaseImageController(button, iconResource, defaultIconSize);
    }
}
