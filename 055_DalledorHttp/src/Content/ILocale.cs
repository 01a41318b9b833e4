namespace Dalledor.Http.Content
{
	/// <summary>
	/// Content provider for a specific locale.
	/// </summary>
	public interface ILocale
	{
		/// <summary>
		/// Gets locale identifier.
		/// </summary>
		string Id { get; }

		/// <summary>
		/// Attempts to get stored content.
		/// </summary>
		/// <param name="contentId">Content identifier.</param>
		/// <param name="content">Returned content. <c>Null</c> if content with given identifier is not found.</param>
		/// <returns>Whether content is found.</returns>
		bool TryGetContent(string contentId, out string content);
	}
}
