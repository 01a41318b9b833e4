using System;
using System.Linq;
using System.Xml.Linq;
using Dalledor;
using Dalledor.Localization;
using Recar2.Algorithms;

namespace Recar2.Models
{
	/// <summary>
	/// Provides a set of static methods for loading dynamic models.
	/// </summary>
	internal static class ModelsLoaderUtility
	{
		/// <summary>
		/// Model filename.
		/// </summary>
		public const string ModelFileName = "model.xml";

		/// <summary>
		/// Gets model metadata root node.
		/// </summary>
		/// <param name="container">Resource container.</param>
		/// <param name="resourceUri">Resource URI.</param>
		/// <returns>Model root node.</returns>
		[CanBeNull]
		public static XElement GetModelMetadataRootNode([NotNull] IModelResourcesContainer container, [NotNull] string resourceUri)
		{
			// Same contract as the loader's private copy: null when the resource is missing or has
			// no "Model" root.
			using (var stream = container.Open(resourceUri, true))
				return stream != null ? XDocument.Load(stream).Element("Model") : null;
		}

		/// <summary>
		/// Loads stencil name (localized display name) from model description document.
		/// </summary>
		/// <param name="modelId">Stencil model identifier.</param>
		/// <param name="stencilId">Stencil identifier.</param>
		/// <param name="nameNode">Name node.</param>
		/// <returns>Stencil name.</returns>
		[NotNull]
		private static IStringSource LoadStencilName([NotNull] string modelId, [NotNull] string stencilId, [CanBeNull] XElement nameNode)
		{
			string value = null;
			if (nameNode != null)
				value = (string) nameNode.Attribute("Value");

			IStringSource stencilName;
			// A Name element without a Value attribute, or no Name element, falls back to the
			// stencil id; an empty Value is kept as an empty constant name.
			if (value == null)
			{
				stencilName = new ConstantString(stencilId);
			}
			else if (value.Length > 2 && value.StartsWith("%") && value.EndsWith("%"))
			{
				var stencilScope = new LocalizationScope("Recar2.Models." + modelId + ".Stencils");
				stencilName = new LocalizedString(stencilScope.GetFullStringId(value.Substring(1, value.Length - 2)), null);
			}
			else
			{
				stencilName = new ConstantString(value);
			}
			return stencilName;
		}

		/// <summary>
		/// Loads stencil group name from a node.
		/// </summary>
		/// <param name="groupNode">Group node.</param>
		/// <returns>Group name.</returns>
		private static string LoadStencilGroupName([CanBeNull] XElement groupNode)
		{
			// A Group element lacking a Value attribute yields null, not an empty string; only a
			// null node maps to empty.
			return groupNode == null
				? string.Empty
				: (string) groupNode.Attribute("Value");
		}

		/// <summary>
		/// Loads string with sample value from a given sample node.
		/// </summary>
		/// <param name="sampleNode">Source node.</param>
		/// <returns>Sample value.</returns>
		[CanBeNull]
		private static string LoadStencilSample([CanBeNull] XElement sampleNode)
		{
			return sampleNode != null ? (string) sampleNode.Attribute("Value") : null;
		}

		/// <summary>
		/// Loads polarity information from model description document.
		/// </summary>
		/// <param name="stencilId">Stencil identifier.</param>
		/// <param name="polarityNode">Polarity node.</param>
		/// <returns>Stencil polarity.</returns>
		/// <exception cref="ModelFormatException">Description document contains incorrect polarity information.</exception>
		private static StencilPolarity LoadStencilPolarity(string stencilId, [CanBeNull] XElement polarityNode)
		{
			StencilPolarity result;

			// An absent Polarity element defaults to BlackOnWhite (dark symbols), but a present one must parse or loading
			// fails.
			if (polarityNode != null)
			{
				var stencilPolarity = (string) polarityNode.Attribute("Value");
				// Enum.TryParse also accepts numeric strings and is case-sensitive here, so "blackonwhite"
				// is rejected while "0" is not.
				if (stencilPolarity == null || !Enum.TryParse(stencilPolarity, out result))
					throw new ModelFormatException("Model stencil description '" + stencilId + "' contains incorrect polarity description.");
			}
			else
			{
				result = StencilPolarity.BlackOnWhite;
			}

			return result;
		}

		/// <summary>
		/// Loads default weight information from model description document.
		/// </summary>
		/// <param name="stencilId">Stencil identifier.</param>
		/// <param name="defaultWeightNode">Default weight node.</param>
		/// <returns>Stencil default weight.</returns>
		/// <exception cref="ModelFormatException">Description document contains incorrect default weight information.</exception>
		private static double LoadStencilDefaultWeight(string stencilId, [CanBeNull] XElement defaultWeightNode)
		{
			// Without a DefaultWeight element the weight is 1, the top of the allowed range.
			var result = 1d;

			if (defaultWeightNode != null)
			{
				try
				{
					// The XAttribute conversion parses in invariant culture, so "0.5" works and
					// "0,5" raises FormatException; a missing Value attribute on a present element
					// throws differently, not as ModelFormatException.
					result = (double) defaultWeightNode.Attribute("Value");
				}
				catch (FormatException ex)
				{
					throw new ModelFormatException("Model stencil description '" + stencilId + "' contains invalid default weight value.", ex);
				}
				// The weight must lie in [0, 1]; NaN is rejected explicitly because both
				// comparisons are false for it.
				if (double.IsNaN(result) || result < 0d || result > 1d)
					throw new ModelFormatException("Model stencil description '" + stencilId + "' contains invalid default weight value.");
			}

			return result;
		}

		/// <summary>
		/// Loads stencil description from a node.
		/// </summary>
		/// <param name="stencilRootNode">Stencil node.</param>
		/// <param name="modelId">Model identifier.</param>
		/// <returns>Stencil description.</returns>
		/// <exception cref="ModelFormatException">Description document contains incorrect stencil information.</exception>
		public static StencilDescription LoadStencilDescription(XElement stencilRootNode, string modelId)
		{
			var stencilId = (string) stencilRootNode.Attribute("Id");
			if (string.IsNullOrWhiteSpace(stencilId))
				throw new ModelFormatException("Model stencil description not contains id.");

			// Every Group child contributes one entry, duplicates included, in document order.
			var groupIds = stencilRootNode.Elements("Group").Select(LoadStencilGroupName).ToArray();
			// Argument order fixes the checks: polarity is validated before the default weight, so
			// a stencil with both bad reports polarity.
			return new StencilDescription(
				stencilId,
				LoadStencilName(modelId, stencilId, stencilRootNode.Element("Name")),
				groupIds,
				LoadStencilPolarity(stencilId, stencilRootNode.Element("Polarity")),
				LoadStencilSample(stencilRootNode.Element("Sample")),
				LoadStencilDefaultWeight(stencilId, stencilRootNode.Element("DefaultWeight")));
		}
	}
}
