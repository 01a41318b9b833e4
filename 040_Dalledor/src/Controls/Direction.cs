/*
 * Forward or backward direction, passed to a CedeFocusHandler callback.
 */
namespace Dalledor.Controls;

internal enum Direction
{
    Forward,
    Backward,
}
