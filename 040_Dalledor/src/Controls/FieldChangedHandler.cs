/*
 * Public callback that receives a numeric field id and that field's text.
 */
using Dalledor.Controls.Helpers;

namespace Dalledor.Controls;

public delegate void FieldChangedHandler( int field, string text );
