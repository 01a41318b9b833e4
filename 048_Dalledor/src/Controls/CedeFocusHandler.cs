/*
 * Delegate signature receiving a field id, a Direction and a Selection, and returning a bool.
 */
namespace Dalledor.Controls;

internal delegate bool CedeFocusHandler(int fieldId, Direction direction, Selection selection);
