/*
 * Event data for a closing tab; handlers set Cancel to true to stop it.
 */
namespace Dalledor.Controls;

public class TabStripItemClosingEventArgs : EventArgs
{
    public TabStripItemClosingEventArgs(TabStripItem item)
    {
        Cancel = false;
        Item = item;
    }

    public TabStripItem Item { get; set; }
    public bool Cancel { get; set; }
}
