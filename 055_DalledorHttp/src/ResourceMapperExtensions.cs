using System;
using Dalledor.Http.Content;

namespace Dalledor.Http
{
	/// <summary>
	/// Defines extension methods for <see cref="IResourceMapper" /> interface.
	/// </summary>
	public static class ResourceMapperExtensions
	{
		/// <summary>
		/// Maps URI patterns to all matching resources specified in current assembly. The target resources should be
		/// declared as 'embedded resources'.
		/// </summary>
		/// <param name="mapper">
		/// <see cref="IResourceMapper" /> that this method applies to.
		/// </param>
		/// <param name="resourceNamePattern">
		/// A resource name pattern that defines assembly resources that should be mapped.
		/// </param>
		/// <param name="resourceUriPattern">
		/// An URI pattern at which resources found should be available.
		/// </param>
		/// <param name="transform">
		/// A transformation to be applied on requested only.
		/// </param>
		/// <param name="cacheControl">
		/// Value, being passed within a HTTP response.
		/// </param>
		/// <param name="cacheConfiguration">
		/// Resource caching configuration.
		/// </param>
		/// <param name="compression">
		/// Specifies whether content compression should be applied.
		/// </param>
		/// <returns>
		/// Current <see cref="IResourceMapper" />.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <para>- or -</para>
		/// <para><paramref name="mapper" /> is <b>null</b>.</para>
		/// <para>- or -</para>
		/// <para><paramref name="resourceNamePattern" /> is <b>null</b>.</para>
		/// <para>- or -</para>
		/// <para><paramref name="resourceUriPattern" /> is <b>null</b>.</para>
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <para>- or -</para>
		/// <para><paramref name="resourceNamePattern" /> is empty.</para>
		/// <para>- or -</para>
		/// <para><paramref name="resourceUriPattern" /> is empty.</para>
		/// </exception>
		public static IResourceMapper MapAll(this IResourceMapper mapper,
			string resourceNamePattern,
			string resourceUriPattern,
			IContentTransform transform = null,
			CacheControl cacheControl = null,
			ContentCacheConfiguration cacheConfiguration = null,
			ContentCompression compression = ContentCompression.Default)
		{
			Verify.Argument.IsNotNull(mapper, "mapper");
			Verify.Argument.IsNeitherNullNorEmpty(resourceNamePattern, "resourceNamePattern");
			Verify.Argument.IsNeitherNullNorEmpty(resourceUriPattern, "resourceUriPattern");

			// Every embedded resource name in the mapper's assembly is a candidate. If there are
			// none, nothing is mapped and the mapper is returned unchanged.
			string[] resourceNames = mapper.ResourcesAssembly.GetManifestResourceNames();

			if (resourceNames != null && resourceNames.Length != 0)
			{
				// The mapper rewrites the name pattern before it is compiled. The URI pattern is
				// used as given.
				resourceNamePattern = mapper.FormatResourceName(resourceNamePattern);

				var namePattern = new WildcardPattern(resourceNamePattern);
				var uriPattern = new WildcardPattern(resourceUriPattern);

				foreach (string originalResourceName in resourceNames)
				{
					string[] match = namePattern.Match(originalResourceName);

					if (match != null)
					{
						string uriMatch = uriPattern.Format(match);
						// Drops as many leading characters as ResourcesRoot has, so the mapped
						// name is relative to that root.
						string resourceName = mapper.ResourcesRoot != null
							? originalResourceName.Substring(mapper.ResourcesRoot.Length) : originalResourceName;

						// Every matching resource gets the same transform, caching and compression
						// settings.
						mapper.Map(resourceName, uriMatch, null, transform, cacheControl, cacheConfiguration,
							compression);
					}
				}
			}

			return mapper;
		}
	}
}
