/*
 * Delegate that receives the changed item and the change type in one argument.
 */
namespace Dalledor.Controls;

public delegate void TabStripItemChangedHandler( TabStripItemChangedEventArgs e );
