namespace Dalledor.Controls;

/// <summary>
/// Handler for the <see cref="TabStrip.ItemClosing"/> event.
/// </summary>
public delegate void TabStripItemClosingHandler( TabStripItemClosingEventArgs e );
