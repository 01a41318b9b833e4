namespace Dalledor.Http.Content
{
	using System.IO;

	/// <summary>
	/// Content transformation.
	/// </summary>
	public interface IContentTransform
	{
		/// <summary>
		/// Transforms content metadata.
		/// </summary>
		/// <param name="contentMetadata">Metadata to transform.</param>
		/// <returns>Transformed content metadata.</returns>
		ContentMetadata TransformMetadata(ContentMetadata contentMetadata);

		/// <summary>
		/// Transforms content data stream.
		/// </summary>
		/// <param name="contentStream">Content stream to transform.</param>
		/// <returns>Transformed content stream.</returns>
		Stream TransformContent(Stream contentStream);
	}
}
