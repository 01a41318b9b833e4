namespace Dalledor.Controls
{
	/// <summary>
	/// Represents a method that handles the <see cref="TabStrip.TabStripItemChanged" /> event.
	/// </summary>
	public delegate void TabStripItemChangedHandler(TabStripItemChangedEventArgs e);
}
