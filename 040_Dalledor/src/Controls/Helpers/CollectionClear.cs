namespace Dalledor.Controls.Helpers;

/// <summary>
/// Represents the method that will handle the <see cref="CVSTabStrip.ItemSourceCleared"/> 
/// event.
/// </summary>
public delegate void CollectionClear();
