namespace Dalledor.Http
{
	using System;

	using Dalledor.Http.Content;

	/// <summary>
	/// File mapper interface.
	/// </summary>
	public interface IFileMapper
	{
		/// <summary>
		/// Gets root directory for mapped files.
		/// </summary>
		String RootDirectory { get; }

		/// <summary>
		/// Maps file to relative URI using HTTP content mapping.
		/// </summary>
		/// <param name="fileName">File name (relative to root directory).</param>
		/// <param name="relativeUri">Target URI.</param>
		/// <param name="metadata">Content metadata.
		/// If <c>NULL</c>, content type is autodetected by MIME type detector.
		/// Status code is set to <see cref="ResponseStatusCodeConstants.Ok"/>.</param>
		/// <param name="transform">Content transform.
		/// If <c>NULL</c>, default content transform is used.</param>
		/// <param name="cacheControl">Cache control.
		/// If <c>NULL</c>, default cache control is used.</param>
		/// <param name="cacheConfiguration">Cache configuration.
		/// If <c>NULL</c>, default cache configuration is used.</param>
		/// <param name="compression">Compression.</param>
		/// <returns>File mapper.</returns>
		IFileMapper Map
			(
				String fileName,
				String relativeUri,
				ContentMetadata metadata = null,
				IContentTransform transform = null,
				CacheControl cacheControl = null,
				ContentCacheConfiguration cacheConfiguration = null,
				ContentCompression compression = ContentCompression.Default
			);
	}
}
