/*
 * Two-valued selection mode, None or All, passed to CedeFocusHandler callbacks.
 */
namespace Dalledor.Controls
{
	internal enum Selection
	{
		None,
		All
	}
}
