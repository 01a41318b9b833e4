/*
 * Exposes an assembly's embedded manifest resources as a model resources container. The
 * constructor accepts only an assembly whose public key matches the one AssemblyVerifier holds,
 * then loads locales from it. Model roots are the names of resources ending in model.xml, with
 * their last two dot-separated segments removed. Resource URIs are built by joining parts with
 * dots, which is how manifest resource names are formed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Localization;
using Dalledor.Math;
using Dalledor.Modeling;

namespace Recar2.Models
{
	public sealed class AssemblyModelResourcesContainer : IModelResourcesContainer
	{
		private const String UriPathSeparator = ".";

		public AssemblyModelResourcesContainer([NotNull] Assembly assembly)
		{
			Verify.Argument.IsNotNull(assembly, "assembly");
			Verify.Argument.IsTrue(AssemblyVerifier.HasRequiredPublicKey(assembly), "assembly", "Assembly is not signed with a proper key.");

			Assembly = assembly;

			Locales.LoadFromAssembly(assembly);
		}

		[NotNull]
		public Assembly Assembly { get; }

		/// <summary>
		/// The caller passes only names ending in model.xml, so at least one dot exists. Example:
		/// "A.B.model.xml" has its last dot before "xml" and the dot before that ahead of "model",
		/// giving "A.B". A bare "model.xml" finds no second dot, so it gives an empty root.
		/// </summary>
		private static String GetResourceRoot(String resourceName)
		{
			Int32 rootEnd = resourceName.LastIndexOf('.');
			rootEnd = resourceName.LastIndexOf('.', rootEnd - 1);
			return rootEnd < 0 ? String.Empty : resourceName.Substring(0, rootEnd);
		}

		public IEnumerable<String> EnumerateModelRoots()
		{
			foreach (var resourceName in Assembly.GetManifestResourceNames())
				if ((resourceName == "model.xml") || resourceName.EndsWith(".model.xml"))
					yield return GetResourceRoot(resourceName);
		}

		public String CombineUri(params String[] parts)
		{
			return String.Join(UriPathSeparator, parts);
		}

		public Stream Open(String resourceUri, Boolean isRequired)
		{
			Verify.Argument.IsNeitherNullNorEmpty(resourceUri, "resourceUri");

			// GetManifestResourceStream returns null when no resource has that name.
			var stream = Assembly.GetManifestResourceStream(resourceUri);
			// When the resource is optional, the null is handed back so callers can test whether
			// it exists.
			if ((stream == null) && isRequired)
				throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Model resource '{0}' is missing.", resourceUri), "resourceUri");

			return stream;
		}

		public override String ToString()
		{
			return Assembly.ToString();
		}
	}
}
