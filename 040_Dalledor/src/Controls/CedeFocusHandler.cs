/*
 * Delegate that takes a field id, a Direction and a Selection, and returns a bool.
 */
using Dalledor.Controls.Helpers;

namespace Dalledor.Controls;

internal delegate bool CedeFocusHandler( int fieldId, Direction direction, Selection selection );
