/*
 * Four screen corners; default value zero is BottomRight.
 */
namespace Dalledor.Diagnostics.Logs;

public enum NotifyPosition
{
	BottomRight,
	BottomLeft,
	TopRight,
	TopLeft
}
