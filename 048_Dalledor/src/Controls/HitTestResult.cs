namespace Dalledor.Controls
{
	/// <summary>
	/// Represents hit-test results for <see cref="TabStrip.HitTest(Point)" />.
	/// </summary>
	public enum HitTestResult
	{
		/// <summary>
		/// The mouse pointer is located in the small close button.
		/// </summary>
		CloseButton,

		/// <summary>
		/// The mouse pointer is located in the small menu glyph.
		/// </summary>
		MenuGlyph,

		/// <summary>
		/// The mouse pointer is located in a tab item.
		/// </summary>
		TabItem,

		/// <summary>
		/// The mouse pointer isn't located in any displayed control
		/// element.
		/// </summary>
		None
	}
}
