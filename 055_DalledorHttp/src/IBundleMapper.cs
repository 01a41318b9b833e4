namespace Dalledor.Http
{
	using System;

	using Dalledor.Http.Content;

	/// <summary>
	/// Bundle mapper interface.
	/// </summary>
	public interface IBundleMapper
	{
		/// <summary>
		/// Maps combination of static CSS resources to combined CSS content.
		/// </summary>
		/// <param name="relativeUri">Target relative URI.</param>
		/// <param name="transform">Maps CSS content transform.
		/// If <c>NULL</c>, default content transform is used.</param>
		/// <param name="cacheControl">Cache control.
		/// If <c>NULL</c>, default cache control is used.</param>
		/// <param name="cacheConfiguration">Cache configuration.
		/// If <c>NULL</c>, default cache configuration is used.</param>
		/// <param name="compression">Compression.</param>
		/// <returns>Bundle mapper.</returns>
		IBundleMapper MapGlobalCss
			(
				String relativeUri,
				IContentTransform transform = null,
				CacheControl cacheControl = null,
				ContentCacheConfiguration cacheConfiguration = null,
				ContentCompression compression = ContentCompression.Default
			);
		/// <summary>
		/// Maps combination of static JavaScript resources to combined JavaScript content.
		/// </summary>
		/// <param name="relativeUri">Target relative URI.</param>
		/// <param name="transform">Maps script content transform.
		/// If <c>NULL</c>, default content transform is used.</param>
		/// <param name="cacheControl">Cache control.
		/// If <c>NULL</c>, default cache control is used.</param>
		/// <param name="cacheConfiguration">Cache configuration.
		/// If <c>NULL</c>, default cache configuration is used.</param>
		/// <param name="compression">Compression.</param>
		/// <returns>Bundle mapper.</returns>
		IBundleMapper MapGlobalScripts
			(
				String relativeUri,
				IContentTransform transform = null,
				CacheControl cacheControl = null,
				ContentCacheConfiguration cacheConfiguration = null,
				ContentCompression compression = ContentCompression.Default
			);

		/// <summary>
		/// Maps combination of specified resources to combined content.
		/// </summary>
		/// <param name="relativeUri">Target relative URI.</param>
		/// <param name="resourceUris">Resource relative URIs. Content of resources is combined in specified order.</param>
		/// <param name="transform">Content transform.
		/// If <c>NULL</c>, default content transform is used.</param>
		/// <param name="cacheControl">Cache control.
		/// If <c>NULL</c>, default cache control is used.</param>
		/// <param name="cacheConfiguration">Cache configuration.
		/// If <c>NULL</c>, default cache configuration is used.</param>
		/// <param name="compression">Compression.</param>
		/// <returns>Bundle mapper.</returns>
		IBundleMapper Map
			(
				String relativeUri,
				String[] resourceUris,
				IContentTransform transform = null,
				CacheControl cacheControl = null,
				ContentCacheConfiguration cacheConfiguration = null,
				ContentCompression compression = ContentCompression.Default
			);
	}
}
