namespace Dalledor.Controls
{
	/// <summary>
	/// Represents a method that handles a field change.
	/// </summary>
	/// <param name="field">Specify the number of the field that was changed.</param>
	/// <param name="text">Specify the new text of the field.</param>
	public delegate void FieldChangedHandler(int field, string text);
}
