using System;

namespace Dalledor.Controls;


/// <summary>
/// Represents the <see cref="TabStripItemClosingHandler"/> event.
/// </summary>
public class TabStripItemClosingEventArgs : EventArgs
{
    public TabStripItemClosingEventArgs( TabStripItem item )
    {
        // Closing goes ahead unless a handler sets Cancel to true.
        Cancel = false;
        Item = item;
    }

    public TabStripItem Item { get; set; }

    /// <summary>
    /// If the value is true, the operation is cancelled.
    /// </summary>
    public bool Cancel { get; set; }
}
