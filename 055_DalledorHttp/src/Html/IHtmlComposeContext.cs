namespace Dalledor.Http.Html
{
	/// <summary>
	/// HTML compose context.
	/// </summary>
	public interface IHtmlComposeContext
	{
		/// <summary>
		/// Tries to get content string by identifier.
		/// </summary>
		/// <param name="contentId">Content identifier.</param>
		/// <param name="content">Result content string.</param>
		/// <returns>Whether content is found.</returns>
		bool TryGetContent(string contentId, out string content);
	}
}
