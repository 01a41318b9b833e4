namespace Dalledor.Http.Html
{
	/// <summary>
	/// Serializes HTML dynamic content object into string based on current locale.
	/// </summary>
	public interface IHtmlDynamicContent
	{
		/// <summary>
		/// Composes HTML fragment for current locale.
		/// </summary>
		/// <returns>Composed HTML string.</returns>
		string Compose();
	}
}
