/*
 * Common state for model descriptions: the resource container, the root under which the model's
 * resources are named, and the decoder for encoded data. It also holds an id, a name source and
 * optional icon sources. Name reads the name source on every access. Alphabet is left for derived
 * classes to set; MathModelDescription never sets it.
 */
using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Localization;

namespace Recar2.Models
{
	public abstract class ModelDescriptionBase : IModelDescription
	{
		[NotNull]
		internal IModelResourcesContainer Container { get; }
		[NotNull]
		internal String ResourcesRoot { get; }
		[NotNull]
		internal IDecoder Decoder { get; }

		[NotNull]
		public String Id { get; }

		[CanBeNull]
		public String Name => NameSource.Value;

		[NotNull]
		public IStringSource NameSource { get; }

		[CanBeNull]
		public IStreamSource SmallIcon { get; }

		[CanBeNull]
		public IStreamSource LargeIcon { get; }

		[NotNull]
		public IReadOnlyCollection<String> Alphabet { get; protected set; }

		internal ModelDescriptionBase([NotNull] IModelResourcesContainer container,
									  [NotNull] String resourcesRoot,
									  [NotNull] IDecoder decoder,
									  [NotNull] String id,
									  [NotNull] IStringSource nameSource,
									  [CanBeNull] IStreamSource smallIcon,
									  [CanBeNull] IStreamSource largeIcon)
		{
			Verify.Argument.IsNotNull(container, nameof(container));
			// The root may be empty but not null, and the id must contain non-whitespace text.
			Verify.Argument.IsNotNull(resourcesRoot, nameof(resourcesRoot));
			Verify.Argument.IsNotNull(decoder, nameof(decoder));
			Verify.Argument.IsNeitherNullNorWhitespace(id, nameof(id));
			Verify.Argument.IsNotNull(nameSource, nameof(nameSource));

			Container = container;
			ResourcesRoot = resourcesRoot;
			Decoder = decoder;

			this.Id = id;
			this.NameSource = nameSource;
			this.SmallIcon = smallIcon;
			this.LargeIcon = largeIcon;
		}
	}


}
