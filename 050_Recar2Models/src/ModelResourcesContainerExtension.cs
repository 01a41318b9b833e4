/*
 * Tests whether a resource exists by opening it as optional and disposing it, returning a deferred
 * source or null.
 */
using System;

namespace Recar2.Models
{
	internal static class ModelResourcesContainerExtension
	{
		internal static IStreamSource GetStreamSource(this IModelResourcesContainer container, params String[] parts)
		{
			var resourceUri = container.CombineUri(parts);
			using (var resource = container.Open(resourceUri, false))
				return resource != null ? new ContainerStreamSource(container, resourceUri) : (IStreamSource)null;
		}
	}
}
