/*
 * Kinds of tab strip item change: added, removed, changed, or selection changed.
 */
namespace Dalledor.Controls
{
	public enum TabStripItemChangeTypes
	{
		Added,
		Removed,
		Changed,
		SelectionChanged
	}
}
