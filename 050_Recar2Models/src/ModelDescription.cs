/*
 * Describes a model identified by country codes and reads its model.xml in two stages.
 * Construction parses the file only far enough to take the generic math model's Mapping attribute
 * as the Alphabet, so a malformed description fails when it is created. Load rereads the file and
 * passes the MathModels, NeuroNetRecognizers, AlphabetGroups and Stencils elements, in that order,
 * to a ModelLoadContext. That context then builds the Model. On any exception the context is
 * cancelled and the exception rethrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml.Linq;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Math;
using Dalledor.Modeling;


namespace Recar2.Models
{
	public sealed class ModelDescription : ModelDescriptionBase
	{
		[NotNull]
		public CountryNameCodes CountryNameCodes { get; }

		[NotNull]
		public IReadOnlyList<StencilDescription> Stencils { get; }

		internal ModelDescription([NotNull] IModelResourcesContainer container,
								  [NotNull] String resourcesRoot,
								  [NotNull] IDecoder decoder,
								  [NotNull] String id,
								  [NotNull] CountryNameCodes countryNameCodes,
								  [NotNull] IStringSource nameSource,
								  [CanBeNull] IStreamSource smallIcon,
								  [CanBeNull] IStreamSource largeIcon,
								  [NotNull] StencilDescription[] stencils)
			: base(container, resourcesRoot, decoder, id, nameSource, smallIcon, largeIcon)
		{
			Verify.Argument.IsNotNull(countryNameCodes, nameof(countryNameCodes));
			Verify.Argument.IsNotNull(nameSource, nameof(nameSource));
			Verify.Argument.IsNotNull(stencils, nameof(stencils));

			this.CountryNameCodes = countryNameCodes;
			this.Stencils = stencils;

			// Runs last because it reads Container, ResourcesRoot and NameSource, which the base
			// constructor has already set.
			LoadAlphabet();
		}

		private void LoadAlphabet()
		{
			// With a root "X", the assembly container yields "X.model.xml".
			var modelUri = Container.CombineUri(ResourcesRoot, "model.xml");

			XElement modelRoot = ModelsLoaderUtility.GetModelMetadataRootNode(Container, modelUri);
			if (modelRoot == null)
				throw new ModelFormatException($"Resource '{modelUri}' not found in container '{Container}'.");

			XElement mathModelsNode = modelRoot.Element("MathModels");
			if (mathModelsNode == null)
				throw new ModelFormatException("Описание модели не содержит элемента описания математических моделей MathModels.");

			XElement head = mathModelsNode.Element("Generic");
			if (head == null)
				throw new ModelFormatException($"Не найдена общая математическая модель для модели '{NameSource.Value}'.");

			// The Id is checked and trimmed but used only in the error message below.
			String id = (String)head.Attribute("Id");
			if (String.IsNullOrWhiteSpace(id))
				throw new ModelFormatException(String.Format(CultureInfo.InvariantCulture, "В определении математической модели в контейнере '{0}' не указан идентификатор.", Container.ToString()));
			id = id.Trim();

			String value = (String)head.Attribute("Mapping");
			if (String.IsNullOrWhiteSpace(value))
				throw new ModelFormatException(String.Format(CultureInfo.InvariantCulture, "Для математической модели '{0}' в контейнере '{1}' не указано соответствие символов выходам.", id, Container.ToString()));

			String[] symbols = LoadSymbolsList(value);

			this.Alphabet = new Collection<String>(symbols);
		}

		private static String[] LoadSymbolsList(String value)
		{
			if (String.IsNullOrWhiteSpace(value))
				throw new ModelFormatException(String.Format(CultureInfo.InvariantCulture, "Список символов не может быть пустым.", Array.Empty<Object>()));

			// Items are split on commas and are not trimmed. "A,B,C" gives three symbols and "A,
			// B" keeps " B". "A,,B" or a trailing comma leaves a blank item and throws.
			String[] symbols = value.Split(new Char[] { ',' });
			String[] result = new String[symbols.Length];

			for (Int32 i = 0; i < symbols.Length; i++)
			{
				String item = symbols[i];
				if (String.IsNullOrWhiteSpace(item))
					throw new ModelFormatException(String.Format(CultureInfo.InvariantCulture, "Список символов неверно сформирован: {0}.", value));
				result[i] = item;
			}
			return result;
		}

		public Model Load()
		{
			var modelUri = Container.CombineUri(ResourcesRoot, "model.xml");

			XElement modelRoot = ModelsLoaderUtility.GetModelMetadataRootNode(Container, modelUri);
			if (modelRoot == null)
				throw new ModelFormatException($"Resource '{modelUri}' not found in container '{Container}'.");

			// The context receives the decoder and this description.
			var loadContext = new ModelLoadContext(Decoder, this);
			try
			{
				XElement mathModelsNode = modelRoot.Element("MathModels");
				if (mathModelsNode == null)
					throw new ModelFormatException("Описание модели не содержит элемента описания математических моделей MathModels.");
				loadContext.LoadMathModels(mathModelsNode);

				XElement neuroNetRecognizersNode = modelRoot.Element("NeuroNetRecognizers");
				// NeuroNetRecognizers and AlphabetGroups may be absent; their null elements are
				// passed on as they are. MathModels and Stencils, by contrast, must exist.
				loadContext.LoadNeuroNetRecognizerDefinitions(neuroNetRecognizersNode);

				XElement alphabetGroupsNode = modelRoot.Element("AlphabetGroups");
				loadContext.LoadGlobalAlphabetGroups(alphabetGroupsNode);

				XElement stencilsNode = modelRoot.Element("Stencils");
				if (stencilsNode == null)
					throw new ModelFormatException("Описание модели не содержит элемента описания шаблонов Stencils.");
				loadContext.LoadStencils(stencilsNode);

				return loadContext.BuildModel();
			}
			catch
			{
				loadContext.Cancel();
				throw;
			}
		}

		public override String ToString()
		{
			// Produces "Id (Name)". A null name gives an empty pair of parentheses.
			return String.Format(CultureInfo.InvariantCulture, "{0} ({1})", Id, Name);
		}
	}
}
