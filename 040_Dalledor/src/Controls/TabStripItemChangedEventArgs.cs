using System;

namespace Dalledor.Controls;

/// <summary>
/// Represents the <see cref="TabStripItemChangedHandler"/> event.
/// </summary>
public class TabStripItemChangedEventArgs : EventArgs
{
    /// <param name="item">The changed <see cref="TabStripItem"/>.</param>
    /// <param name="type">The type of change.</param>
    public TabStripItemChangedEventArgs( TabStripItem item, TabStripItemChangeTypes type )
    {
        // Both values are fixed here. The properties have no setters, so handlers cannot change
        // the reported change.
        ChangeType = type;
        Item = item;
    }

    /// <summary>
    /// Gets the type of change.
    /// </summary>
    public TabStripItemChangeTypes ChangeType { get; }

    /// <summary>
    /// Gets the changed <see cref="TabStripItem"/>.
    /// </summary>
    public TabStripItem Item { get; }
}
