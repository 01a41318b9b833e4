/*
 * Defers opening a container resource until GetStream runs. Each call asks the container to open
 * the resource as required.
 */
using System;
using System.IO;

namespace Recar2.Models
{
	internal sealed class ContainerStreamSource : IStreamSource
	{
		public ContainerStreamSource(IModelResourcesContainer container, String resourceUri)
		{
			Container = container;
			ResourceUri = resourceUri;
		}

		public IModelResourcesContainer Container { get; }

		public String ResourceUri { get; }

		public Stream GetStream()
		{
			return Container.Open(ResourceUri, true);
		}
	}
}
