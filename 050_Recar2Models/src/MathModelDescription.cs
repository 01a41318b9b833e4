/*
 * Describes a standalone math model stored under a resource root, with no icons. Load opens the
 * resource named "data" plus the decoder's postfix and decodes that stream. It deserializes a
 * model from the decoded stream and disposes both streams afterwards.
 */
using System;
using System.Globalization;

using Dalledor;
using Dalledor.Localization;
using Dalledor.Modeling;

namespace Recar2.Models
{
	public sealed class MathModelDescription : ModelDescriptionBase
	{
		internal MathModelDescription(IModelResourcesContainer container, String resourcesRoot, IDecoder decoder, String id, IStringSource nameSource)
			: base(container, resourcesRoot, decoder, id, nameSource, null, null)
		{

		}

		public Dalledor.Modeling.Model Load()
		{
			var modelUri = Container.CombineUri(ResourcesRoot, "data" + Decoder.GetPostfix());
			using (var encoded = Container.Open(modelUri, true))
			using (var stream = Decoder.Decode(encoded))
			{
				return new ModelSerializer().Load(stream);
			}
		}

		public override String ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "{0}", Id);
		}
	}
}
