namespace Dalledor.Http.Content
{
	/// <summary>
	/// Provider of content metadata and content stream.
	/// </summary>
	public interface IContentSource
	{
		/// <summary>
		/// Opens content stream.
		/// </summary>
		/// <param name="metadataOnly">Whether to open metadata only.</param>
		/// <returns>Content stream.</returns>
		IContentStream OpenContentStream(bool metadataOnly = false);
	}
}
