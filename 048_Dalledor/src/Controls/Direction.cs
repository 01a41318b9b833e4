/*
 * Two-valued direction, Forward or Backward, passed to CedeFocusHandler callbacks.
 */
namespace Dalledor.Controls
{
	internal enum Direction
	{
		Forward,
		Backward
	}
}
