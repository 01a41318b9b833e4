namespace Dalledor.Controls.Helpers
{
	/// <summary>
	/// Represents a method that handles an event where collection has cleared.
	/// </summary>
	public delegate void CollectionClear();
}
