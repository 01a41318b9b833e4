/*
 * Event data that pairs a changed tab strip item with the kind of change.
 */
namespace Dalledor.Controls;

public class TabStripItemChangedEventArgs : EventArgs
{
    public TabStripItemChangedEventArgs(TabStripItem item, TabStripItemChangeTypes type)
    {
        ChangeType = type;
        Item = item;
    }

    public TabStripItemChangeTypes ChangeType { get; }

    public TabStripItem Item { get; }
}
