namespace Dalledor.Controls.Helpers;

/// <summary>
/// Represents the method that will handle the <see cref="CVSTabStrip.ItemSourceChanged"/> 
/// event.
/// </summary>
public delegate void CollectionChange( int index, object value );
