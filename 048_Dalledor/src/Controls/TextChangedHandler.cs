/*
 * Delegate signature receiving a field id and that field's new text.
 */
namespace Dalledor.Controls;

internal delegate void TextChangedHandler(int fieldId, string newText);
