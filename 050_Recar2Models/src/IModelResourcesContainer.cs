/*
 * Abstracts a store of model resources: listing model roots, building URIs and opening streams.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Recar2.Models
{
	public interface IModelResourcesContainer
	{
		IEnumerable<String> EnumerateModelRoots();

		String CombineUri(params String[] parts);

		Stream Open(String resourceUri, Boolean isRequired);
	}
}
