/*
 * Internal callback that passes a field id and the field's new text.
 */
namespace Dalledor.Controls;

internal delegate void TextChangedHandler( int fieldId, string newText );
