namespace Dalledor.Controls
{
	/// <summary>
	/// Represents a method that handles the <see cref="TabStrip.Closing" /> event.
	/// </summary>
	public delegate void TabStripItemClosingHandler(TabStripItemClosingEventArgs e);
}
