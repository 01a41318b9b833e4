/*
 * Finds resource roots in the container whose names begin with either of two folder prefixes,
 * reads each root's model.xml, and turns it into an OpenVinoModelDescription. The constructor runs
 * the whole scan at once and stores the results as a read-only list, so any parsing error surfaces
 * from the constructor. A root with no model.xml, or whose document has no Model root element, is
 * skipped. A Model element without an Id stops construction with a ModelFormatException. Each
 * description receives the container, the root path, the shared decoder, two icon stream sources
 * and everything parsed from the XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Dalledor;
using Recar2.Algorithms;

namespace Recar2.Models
{
    public class OpenVinoModelLoader : IOpenVinoModelsLoader
    {
        /// <summary>
        /// Both prefixes are tested with StartsWith, so any resource root beneath either folder
        /// name qualifies.
        /// </summary>
        private static readonly IReadOnlyList<string> ModelResourcesFolders = new[] { "Recar2.Models.openvino", "Recar2.Models.Noenc.openvino" };

        public OpenVinoModelLoader(IModelResourcesContainer container, IDecoder decoder)
        {
            Verify.Argument.IsNotNull(container, nameof(container));
            Verify.Argument.IsNotNull(decoder, nameof(decoder));

            Container = container;
            Decoder = decoder;
            // ToList forces the lazy iterator here, so each model.xml is read once, during
            // construction, rather than on every enumeration of ModelDescriptions.
            ModelDescriptions = FindModelDescriptions()
                                .ToList()
                                .AsReadOnly();
        }

        [NotNull]
        private IModelResourcesContainer Container { get; }

        [NotNull]
        private IDecoder Decoder { get; }

        public IReadOnlyList<OpenVinoModelDescription> ModelDescriptions { get; }

        private IEnumerable<OpenVinoModelDescription> FindModelDescriptions()
        {
            var modelsFolders = Container
                                .EnumerateModelRoots()
                                .Where(res => ModelResourcesFolders.Any(folder => res.StartsWith(folder)));

            foreach (var resourceName in modelsFolders)
            {
                var model = LoadModelDescriptionFromResource(resourceName);

                // Null means the root had no model.xml or no Model element, and that root is left
                // out without any error.
                if (model != null)
                {
                    yield return model;
                }
            }
        }

        private OpenVinoModelDescription LoadModelDescriptionFromResource(string resourcesRoot)
        {
            // The descriptor stream is disposed when the using block ends, after XDocument.Load
            // has read it.
            using (var modelDescriptor = Container.Open(Container.CombineUri(resourcesRoot, "model.xml"), true))
            {
                if (modelDescriptor == null)
                    return null;

                var document = XDocument.Load(modelDescriptor);

                var modelRootNode = document.Element(XName.Get("Model"));
                if (modelRootNode == null)
                    return null;

                // Icon sources are taken from a fixed icons subfolder of the same root, and no
                // existence check is made here.
                IStreamSource icon16X = Container.GetStreamSource(resourcesRoot, "icons", "16x16.png");
                IStreamSource icon32X = Container.GetStreamSource(resourcesRoot, "icons", "32x32.png");

                ExtractModelIdAndVersion(modelRootNode, out var id, out var version,
                                         out var plateLineType, out var vocabulary,
                                         out var replaceSymbols, out var modelDecoderType, out var modelNameSource,
                                         out var stencilsCollection, out var modelRegex);

                return new OpenVinoModelDescription(Container, resourcesRoot, Decoder, id, version,
                                                    plateLineType, modelNameSource, icon16X, icon32X, vocabulary, replaceSymbols, modelDecoderType,
                                                    stencilsCollection, modelRegex);
            }
        }

        /// <summary>
        /// Fills every out value from attributes and child elements of the Model element. Optional
        /// items fall back to Undefined, Default, empty collections or a null regex when absent.
        /// Assignments run in order, so a throw part way through ends the whole load.
        /// </summary>
        private static void ExtractModelIdAndVersion(XElement modelRootNode, 
            out string id, out string version, out PlateLineType plateLineType, out IReadOnlyCollection<string> vocabulary,
            out IReadOnlyDictionary<string, string> replaceSymbols, out OpenVinoModelDecoderType modelDecoderType, out Dalledor.Localization.IStringSource modelNameSource, out IReadOnlyDictionary<string, IOpenVinoStencil> stencilsCollection, out System.Text.RegularExpressions.Regex modelRegex)
        {
            id = (string)modelRootNode.Attribute("Id");
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ModelFormatException("Model ID is missing.");
            }

            // The trimmed id serves both as the model id and as the key for the localized model
            // name below.
            id = id.Trim();

            var localizationScope = new Dalledor.Localization.LocalizationScope("Recar2.Models.LPRModels");
            modelNameSource = new Dalledor.Localization.LocalizedString(localizationScope.GetFullStringId(id));

            version = (((string)modelRootNode.Attribute("version"))).Trim();

            // Enum.TryParse here is case-sensitive and also accepts numeric text. A missing
            // attribute gives null, which fails the parse and falls back to Undefined.
            if (Enum.TryParse(modelRootNode.Attribute("PlateLineType")?.Value, out PlateLineType pltype))
            {
                plateLineType = pltype;
            }
            else
            {
                plateLineType = PlateLineType.Undefined;
            }

            if (Enum.TryParse(modelRootNode.Attribute("decoder")?.Value, out OpenVinoModelDecoderType decoderType))
            {
                modelDecoderType = decoderType;
            }
            else
            {
                modelDecoderType = OpenVinoModelDecoderType.Default;
            }

            var globalModelVocabulary = new System.Collections.ObjectModel.Collection<string>();
            var globalReplaceSymbols = new Dictionary<string, string>();
            var globalModelVocabularyNode = modelRootNode.Element(XName.Get("Vocabulary"));
            if (globalModelVocabularyNode != null)
            {
                foreach (var vocabularyNode in globalModelVocabularyNode.Elements())
                {
                    string vocabularyKeyword = vocabularyNode.Attribute("key")?.Value;
                    string vocabularyReplace = vocabularyNode.Attribute("replace")?.Value;

                    // Example: key="A" replace="B" adds A to the vocabulary and maps A to B, while
                    // key="C" with no replace adds only C to the vocabulary. Entries with a blank
                    // key are dropped entirely.
                    if (!string.IsNullOrWhiteSpace(vocabularyKeyword))
                    {
                        globalModelVocabulary.Add(vocabularyKeyword);
                        // The vocabulary collection keeps duplicate keys, but Dictionary.Add
                        // throws if a repeated key carries a replace value a second time.
                        if (!string.IsNullOrWhiteSpace(vocabularyReplace))
                            globalReplaceSymbols.Add(vocabularyKeyword, vocabularyReplace);
                    }
                }
            }
            vocabulary = globalModelVocabulary;
            replaceSymbols = globalReplaceSymbols;

            var globalStencils = new Dictionary<string, IOpenVinoStencil>();
            var globalStencilsNode = modelRootNode.Element(XName.Get("Stencils"));
            if (globalStencilsNode != null)
            {
                foreach (var stencils in globalStencilsNode.Elements())
                {
                    var stencil = new OpenVinoStencil();
                    stencil.Load(stencils);

                    // Stencil ids must be unique because Add throws on a repeat. Stencils without
                    // an Id attribute all get the empty id, so two of them collide.
                    globalStencils.Add(stencil.Id, stencil);
                }
            }
            stencilsCollection = globalStencils;
            modelRegex = null;

            var modelRegexNode = modelRootNode.Element(XName.Get("ModelRegex"));
            if (modelRegexNode != null)
            {
                var regexAttr = modelRegexNode.Attribute("Value");
                if (regexAttr != null)
                {
                    // The regex stays null when ModelRegex or its Value attribute is missing.
                    // RegexOptions.Compiled makes construction slower in exchange for faster
                    // matching.
                    modelRegex = new System.Text.RegularExpressions.Regex(regexAttr.Value,
                        System.Text.RegularExpressions.RegexOptions.Compiled);
                }
            }
        }
    }
}
