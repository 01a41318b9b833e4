using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Localization;
using Dalledor.Verify;

namespace Recar2.Models
{
	/// <summary>
	/// Loader of model descriptions.
	/// </summary>
	public class ModelsLoader: IModelsLoader
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ModelsLoader"/> class.
		/// </summary>
		/// <param name="container">Container of resources.</param>
		/// <param name="decoder">Models decoder.</param>
		/// <exception cref="ArgumentNullException"><paramref name="container"/> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="decoder"/> is <see langword="null" />.</exception>
		public ModelsLoader([NotNull] IModelResourcesContainer container, [NotNull] IDecoder decoder)
		{
			Argument.IsNotNull(container, "container");
			Argument.IsNotNull(decoder, "decoder");

			Container = container;
			Decoder = decoder;

			// Capacities only presize the lists; any number of descriptions is accepted.
			var descriptions = new List<ModelDescription>(100);
			var mathDescriptions = new List<MathModelDescription>(4);

			// Each description lands in at most one list: ModelDescription is tried first, and a
			// description of neither type is dropped silently.
			foreach (var modelDescription in FindModelDescriptions())
				if (!AddIfMatchesType(descriptions, modelDescription))
					AddIfMatchesType(mathDescriptions, modelDescription);

			// The lists are wrapped read-only so callers cannot add or remove descriptions after
			// construction.
			ModelDescriptions = descriptions.AsReadOnly();
			MathModelDescriptions = mathDescriptions.AsReadOnly();
		}

		/// <summary>
		/// Gets models container.
		/// </summary>
		[NotNull]
		private IModelResourcesContainer Container { get; }

		/// <summary>
		/// Gets model decoder.
		/// </summary>
		[NotNull]
		private IDecoder Decoder { get; }

		/// <summary>
		/// Gets a collection of descriptions of loaded models.
		/// </summary>
		/// <value>
		/// A collection of descriptions of loaded models.
		/// </value>
		[NotNull]
		public IReadOnlyList<ModelDescription> ModelDescriptions { get; }

		/// <summary>
		/// Gets math model descriptions.
		/// </summary>
		/// <value>
		/// Math model descriptions.
		/// </value>
		[NotNull]
		public IReadOnlyList<MathModelDescription> MathModelDescriptions { get; }

		/// <summary>
		/// Adds value to list only when it is a TK; returns false without touching the list
		/// otherwise, so callers can chain attempts by type.
		/// </summary>
		private static bool AddIfMatchesType<TK, TV>([NotNull] ICollection<TK> list, [NotNull] TV value) where TK: class where TV: class
		{
			var target = value as TK;
			if (target == null)
				return false;
			list.Add(target);
			return true;
		}

		/// <summary>
		/// Lazily yields descriptions for model roots under one of ModelResourcesFolders; roots
		/// without a readable model.xml are skipped, but a malformed one throws and stops the whole
		/// constructor.
		/// </summary>
		private IEnumerable<ModelDescriptionBase> FindModelDescriptions()
		{
			// StartsWith here uses the current culture and is case-sensitive, so a root must begin
			// with a listed folder name exactly.
			foreach (var modelRootResource in Container.EnumerateModelRoots()
				.Where(res => ModelResourcesFolders.Any(folder => res.StartsWith(folder))))
			{
				var modelDescription = LoadModelDescriptionFromResource(modelRootResource);
				if (modelDescription != null)
					yield return modelDescription;
			}
		}

		/// <summary>
		/// Returns null when the resource cannot be opened or has no root "Model" element; invalid
		/// XML still throws from XDocument.Load.
		/// </summary>
		[CanBeNull]
		private XElement GetModelMetadataRootNode([NotNull] string resourceUri)
		{
			// ReSharper disable once AssignNullToNotNullAttribute
			using (var stream = Container.Open(resourceUri, true))
				return stream != null ? XDocument.Load(stream).Element("Model") : null;
		}

		/// <summary>
		/// Builds a full ModelDescription when model.xml has a usable name, otherwise a
		/// MathModelDescription; returns null only when model.xml is absent.
		/// </summary>
		[CanBeNull]
		private ModelDescriptionBase LoadModelDescriptionFromResource([NotNull] string resourcesRoot)
		{
			var rootNode = GetModelMetadataRootNode(Container.CombineUri(resourcesRoot, "model.xml"));
			if (rootNode == null)
				return null;

			string modelId;
			IStringSource modelNameSource;
			// Throws ModelFormatException on a missing or blank Id, so the country-code check
			// below always has a trimmed id for its messages.
			ExtractModelIdAndName(rootNode, out modelId, out modelNameSource);

			CountryNameCodes countryNameCodes;
			// Country codes are required even for math models, although only ModelDescription
			// receives them.
			ExtractCountryNameCodes(modelId, rootNode, out countryNameCodes);

			// A missing or blank Name marks a math model; it gets a synthetic name such as
			// "RU_mathModel" for id "RU".
			if (modelNameSource == null)
			{
				var mathDescriptionNameSource = new LocalizedString(modelId + "_mathModel", modelId + "_mathModel");
				return new MathModelDescription(Container, resourcesRoot, Decoder, modelId, mathDescriptionNameSource);
			}

			// Icons are taken from "icons/16x16.png" and "icons/32x32.png" under the model root.
			var smallIcon = Container.GetStreamSource(resourcesRoot, "icons", "16x16.png");
			var largeIcon = Container.GetStreamSource(resourcesRoot, "icons", "32x32.png");

			var stencilRootNode = rootNode.Element("Stencils");
			// A model without a Stencils element gets the shared empty array rather than null.
			var stencils = stencilRootNode != null
				? stencilRootNode
					.Elements("Stencil")
					.Select(node => ModelsLoaderUtility.LoadStencilDescription(node, modelId))
					.ToArray()
				: Preallocated<StencilDescription>.EmptyArray;

			return new ModelDescription(Container, resourcesRoot, Decoder, modelId, countryNameCodes, modelNameSource, smallIcon, largeIcon, stencils);
		}

		/// <summary>
		/// Extracts model ID and name from meta data XML file (model.xml) and creates name source.
		/// </summary>
		/// <param name="modelRootNode">Model root node (stored in model.xml).</param>
		/// <param name="modelId">Model ID.</param>
		/// <param name="modelNameSource">Model name source.</param>
		/// <exception cref="ModelFormatException">Model ID in XML document is absent or blank.</exception>
		private static void ExtractModelIdAndName([NotNull] XElement modelRootNode, [CanBeNull] out string modelId, [CanBeNull] out IStringSource modelNameSource)
		{
			// The explicit string conversion yields null for a missing attribute instead of
			// throwing.
			modelId = (string) modelRootNode.Attribute("Id");
			if (string.IsNullOrWhiteSpace(modelId))
				throw new ModelFormatException("Model ID is missing.");

			// The id is trimmed after validation, so " RU " and "RU" name the same model and
			// localization scope.
			modelId = modelId.Trim();

			var nameNode = modelRootNode.Element("Name");
			if (nameNode == null)
			{
				modelNameSource = null;
				return;
			}

			var nameValue = (string) nameNode.Attribute("Value");

			if (string.IsNullOrWhiteSpace(nameValue))
			{
				modelNameSource = null;
				return;
			}

			// A value wrapped in percent signs is a localization key: "%Name%" becomes key "Name"
			// in scope "Recar2.Models.<id>". The length test keeps "%%" and "%" as literal names.
			if (nameValue.Length > 2 && nameValue.StartsWith("%") && nameValue.EndsWith("%"))
			{
				var scope = new LocalizationScope("Recar2.Models." + modelId);
				modelNameSource = new LocalizedString(scope.GetFullStringId(nameValue.Substring(1, nameValue.Length - 2)), null);
			}
			else
			{
				modelNameSource = new ConstantString(nameValue);
			}
		}

		/// <summary>
		/// Extracts <see cref="CountryNameCodes"/> from meta data XML file (model.xml).
		/// </summary>
		/// <param name="modelId">Model ID.</param>
		/// <param name="modelRootNode">Model root node (stored in model.xml).</param>
		/// <param name="countryNameCodes">Extracted country name codes.</param>
		/// <exception cref="ModelFormatException">Model dose not contain <see cref="CountryNameCodes"/> or some country name codes is absent or blank.</exception>
		private static void ExtractCountryNameCodes([NotNull] string modelId, [NotNull] XElement modelRootNode, [CanBeNull] out CountryNameCodes countryNameCodes)
		{
			var countryCodesNode = modelRootNode.Element("CountryNameCodes");
			if (countryCodesNode == null)
				throw new ModelFormatException("Model '" + modelId + "' does not contain CountryNameCodes.");

			// All three ISO 3166-1 codes must be present and non-blank; their values are passed on
			// untrimmed and unchecked for format.
			var iso3166_1_Alpha2 = (string) countryCodesNode.Attribute("ISO3166-1_Alpha2");
			var iso3166_1_Alpha3 = (string) countryCodesNode.Attribute("ISO3166-1_Alpha3");
			var iso3166_1_Numeric = (string) countryCodesNode.Attribute("ISO3166-1_Numeric");

			if (string.IsNullOrWhiteSpace(iso3166_1_Alpha2))
				throw new ModelFormatException("Model '" + modelId + "' does not contain ISO3166-1 Alpha-2.");

			if (string.IsNullOrWhiteSpace(iso3166_1_Alpha3))
				throw new ModelFormatException("Model '" + modelId + "' does not contain ISO3166-1 Alpha-3.");

			if (string.IsNullOrWhiteSpace(iso3166_1_Numeric))
				throw new ModelFormatException("Model '" + modelId + "' does not contain ISO3166-1 Numeric.");

			countryNameCodes = new CountryNameCodes(iso3166_1_Alpha2, iso3166_1_Alpha3, iso3166_1_Numeric);
		}

		/// <summary>
		/// Gets a list of names (root folders in resources) which contains models.
		/// </summary>
		private static readonly IReadOnlyList<string> ModelResourcesFolders = new[]
		{
			"Recar2.Models.countries",
			"Recar2.Models.Noenc.countries",
			"Recar2.Models.special",
			"Recar2.Models.Noenc.special"
		};
	}
}
