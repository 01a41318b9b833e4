using System.Windows.Forms;
using Dalledor.Widgets;

namespace Dalledor.IPL;

/// <summary>
/// Represents the user interface that provides changes the visibility parameters of axial grid.
/// </summary>
public sealed partial class GridView : UserControl
{
    /// <summary>
    /// Occurs when the visibility of the grid changed.
    /// </summary>
    public event EventHandler<bool>? GridVisibilityChanged;

    /// <summary>
    /// Initializes a new instance of the <see cref="GridView"/> class
    /// using the specified visibility parameters.
    /// </summary>
    /// <param name="gridIsEnabled">Determines whether grid of axial is visible or not.</param>
    public GridView(bool gridIsEnabled = true)
    {
        // Checked is set after InitializeComponent has wired CheckedChanged, so a false argument
        // raises GridVisibilityChanged during construction, before any subscriber can attach; a
        // true one raises nothing if the button starts unchecked.
        InitializeComponent();
        _gridEnableBtn.Image = Images.GridOn;
        _gridEnableBtn.Checked = gridIsEnabled;
    }

    /// <summary>
    /// Handles the change of the checked state of the grid toggle button.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An <see cref="EventArgs"/> object that contains the event data.</param>
    private void GridEnableBtnClicked(object sender, EventArgs e)
    {
        // Wired to CheckedChanged, so it runs whenever Checked changes, from a click or from code.
        OnGridVisibilityChanged(_gridEnableBtn.Checked);
    }

    /// <summary>
    /// Raises the <see cref="GridVisibilityChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> object that contains the event data.</param>
    private void OnGridVisibilityChanged(bool e)
    {
        GridVisibilityChanged?.Invoke(this, e);
    }
}
