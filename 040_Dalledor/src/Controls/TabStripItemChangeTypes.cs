/*
 * Kinds of change reported by TabStripItemChangedEventArgs: added, removed, changed, selection.
 */
namespace Dalledor.Controls;

public enum TabStripItemChangeTypes
{
    Added,
    Removed,
    Changed,
    SelectionChanged,
}
