namespace Dalledor.Http
{
	using System;
	using System.Reflection;

	using Dalledor.Http.Content;

	/// <summary>
	/// Resource mapper interface.
	/// </summary>
	public interface IResourceMapper
	{
		/// <summary>
		/// Gets resources assembly.
		/// </summary>
		Assembly ResourcesAssembly { get; }
		/// <summary>
		/// Gets resources root.
		/// </summary>
		String ResourcesRoot { get; }

		/// <summary>
		/// Formats resource name to be obtained by <see cref="Assembly.GetManifestResourceStream(String)"/> method.
		/// </summary>
		/// <param name="resourceName">Resource name from the root namespace.</param>
		/// <returns>Formatted resource name.</returns>
		String FormatResourceName(String resourceName);
		/// <summary>
		/// Maps resource to relative URI using HTTP content mapping.
		/// </summary>
		/// <param name="resourceName">Name of the resource from the <see cref="ResourcesRoot"/> namespace.
		/// Absolute resource name is constructed by concatenating '<see cref="ResourcesRoot"/>.<paramref name="resourceName"/>'.</param>
		/// <param name="relativeUri">Target URI.</param>
		/// <param name="metadata">Content metadata.
		/// If <c>NULL</c>, content type is autodetected by mime type detector.
		/// Status code is set to <see cref="ResponseStatusCodeConstants.Ok"/>.</param>
		/// <param name="transform">Content transform.
		/// If <c>NULL</c>, default content transform is used.</param>
		/// <param name="cacheControl">Cache control.
		/// If <c>NULL</c>, default cache control is used.</param>
		/// <param name="cacheConfiguration">Cache configuration.
		/// If <c>NULL</c>, default cache configuration is used.</param>
		/// <param name="compression">Compression.</param>
		/// <returns>Resource mapper.</returns>
		IResourceMapper Map
			(
				String resourceName,
				String relativeUri,
				ContentMetadata metadata = null,
				IContentTransform transform = null,
				CacheControl cacheControl = null,
				ContentCacheConfiguration cacheConfiguration = null,
				ContentCompression compression = ContentCompression.Default
			);
	}
}
