/*
 * Selection mode, None or All, passed to a CedeFocusHandler callback.
 */
namespace Dalledor.Controls;

internal enum Selection
{
    None,
    All,
}
