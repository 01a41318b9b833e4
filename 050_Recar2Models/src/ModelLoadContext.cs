/*
 * Builds a recognition model from XML description elements and from resource streams held in a
 * container. Math models with their output-to-symbol mappings, neural-network recognizer trees,
 * alphabet groups and plate stencils are each read into a property by a public Load method, and
 * BuildModel combines them. The loaders depend on each other through shared state. Alphabet groups
 * check their recognizer ids against the ids of the loaded math models and network recognizers,
 * and stencils resolve symbol positions against global alphabet groups merged with their own. So
 * math models and network definitions come first, then global groups, then stencils, and
 * BuildModel comes last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Localization;
using Dalledor.Modeling;
using Dalledor.NeuroNet;
using Dalledor.Primitives;
using Dalledor.Verify;
using MathModel = Dalledor.Modeling.Model;

namespace Recar2.Models
{
    using Recar2.Algorithms; // inside the namespace, so its stencil types win over the older copies in namespace Recar2
    /// <summary>
    /// Holds the partial results of one model load, each set by its own Load method. The State
    /// checks make a second load of math models, network definitions or global alphabet groups fail
    /// rather than replace them; Cancel clears them so a new load can start.
    /// </summary>
    internal sealed class ModelLoadContext
    {
        /// <summary>
        /// Both arguments are required. The description supplies the container, resources root, id
        /// and name source. The decoder supplies the file postfix and the stream decoding used for
        /// every resource read.
        /// </summary>
        public ModelLoadContext(IDecoder decoder, ModelDescription modelDescription)
        {
            Argument.IsNotNull(decoder, "decoder");
            Argument.IsNotNull(modelDescription, "modelDescription");
            Decoder = decoder;
            ModelDescription = modelDescription;
        }

        private ModelDescription ModelDescription { get; }
        private IDecoder Decoder { get; }

        public IModelResourcesContainer Container
        {
            get { return ModelDescription.Container; }
        }

        public string ModelId
        {
            get { return ModelDescription.Id; }
        }

        public IStringSource NameSource
        {
            get { return ModelDescription.NameSource; }
        }

        /// <summary>
        /// Set by LoadMathModels; null before that, after a failed load and after Cancel.
        /// </summary>
        public MathModelsCollection MathModels { get; private set; }
        public IReadOnlyDictionary<string, AlphabetGroup> GlobalAlphabetGroups { get; private set; }
        public PlateStencilDataCollection Stencils { get; private set; }
        /// <summary>
        /// Set by LoadNeuroNetRecognizerDefinitions, possibly to an empty array; Cancel disposes
        /// the definitions.
        /// </summary>
        public IReadOnlyList<NeuroNetRecognizerDefinition> NeuroNetRecognizers { get; private set; }

        /// <summary>
        /// Cache of the recognizer ids that alphabet groups may name. Null means not yet computed,
        /// and Cancel resets it through the setter so a later load rebuilds it.
        /// </summary>
        private ISet<string> _availableRecognizers;

        private ISet<string> AvailableRecognizers
        {
            // Ленивые вычисления: доступные распознаватели нельзя вычислить, пока не сделана
            // попытка загрузки, иначе будут сгенерированы исключения, маскирующие ошибки в описаниях.
            get
            {
                if (_availableRecognizers == null)
                {
                    // Both sources must be present before the set is built; a set built from only
                    // one of them would report valid ids of the other kind as undefined.
                    State.IsTrue(MathModels != null, "Математические модели не загружены.");
                    State.IsTrue(NeuroNetRecognizers != null, "Определения нейросетевых распознавателей не загружены.");

                    // Math model ids and network recognizer ids share one set, so an alphabet
                    // group may name either kind; an id present in both collapses to one entry.
                    var result = new HashSet<string>();
                    foreach (MathModelWithMapping mathModel in MathModels)
                    {
                        result.Add(mathModel.Id);
                    }
                    foreach (NeuroNetRecognizerDefinition nnRec in NeuroNetRecognizers)
                    {
                        result.Add(nnRec.Id);
                    }
                    _availableRecognizers = result;
                }
                return _availableRecognizers;
            }
            set { _availableRecognizers = value; }
        }

        /// <summary>
        /// Symbol list of the Generic math model's mapping once LoadAlphabet or LoadMathModels has
        /// run; BuildModel does not pass it on.
        /// </summary>
        public IReadOnlyList<string> Alphabet { get; private set; }

        /// <summary>
        /// Reads the required Generic math model, then every MathModel under the optional
        /// Specialized element. Example: Generic 'g' and Specialized 's1' and 's2' load in that
        /// order. Each load replaces Alphabet, so after the loop Alphabet holds the symbols of 's2'
        /// until the saved Generic list is put back at the end.
        /// </summary>
        public void LoadMathModels(XElement element)
        {
            Argument.IsNotNull(element, "element");
            State.IsTrue(MathModels == null, "Математические модели уже загружены.");

            XElement generalNode = element.Element("Generic");
            if (generalNode == null)
            {
                throw new ModelFormatException("Не найдена общая математическая модель для модели '" + ModelId + "'.");
            }
            MathModelWithMapping generalMathModel = LoadMathModelWithMapping(generalNode);
            // Only the reference is kept; the list built for the Generic model is reused, not
            // copied.
            IReadOnlyList<string> generalAlphabet = Alphabet;

            XElement specialNode = element.Element("Specialized");
            if (specialNode == null)
            {
                // With no Specialized element, Alphabet already holds the Generic mapping, because
                // only one model was read.
                MathModels = new MathModelsCollection(generalMathModel, null);
                return;
            }

            var specialMathModels = new List<MathModelWithMapping>();
            // Seeded with the Generic id, so a Specialized model that reuses it is rejected as a
            // duplicate, as are two Specialized models that share an id.
            var modelIds = new HashSet<string>(new[] { generalMathModel.Id });
            // Only MathModel children are read. An empty Specialized element gives an empty list
            // rather than null.
            foreach (XElement mathModelNode in specialNode.Elements("MathModel"))
            {
                MathModelWithMapping mathModel = LoadMathModelWithMapping(mathModelNode);
                if (!modelIds.Add(mathModel.Id))
                {
                    throw new ModelFormatException(
                        string.Format("Описание модели '{0}' в контейнере '{1}' содержит дублирующий идентификатор математической модели: {2}.",
                            ModelId, Container, mathModel.Id));
                }
                specialMathModels.Add(mathModel);
            }

            Alphabet = generalAlphabet;
            // MathModels is assigned only after every model has loaded, so a failure anywhere
            // leaves it null and the State check allows another attempt.
            MathModels = new MathModelsCollection(generalMathModel, specialMathModels);
        }

        /// <summary>
        /// Reads one math model element, whose Id and Mapping attributes are required. The model
        /// data is loaded from the container, and the mapping length must equal the model's output
        /// count. Example: Mapping 'A,B,C' needs a model with exactly 3 outputs, so a model with 4
        /// outputs makes the element invalid.
        /// </summary>
        private MathModelWithMapping LoadMathModelWithMapping(XElement element)
        {
            string mathModelId = (string)element.Attribute("Id");
            if (string.IsNullOrWhiteSpace(mathModelId))
            {
                throw new ModelFormatException(
                    string.Format(CultureInfo.InvariantCulture, "В определении математической модели в контейнере '{0}' не указан идентификатор.", Container));
            }
            // The trimmed id is both the returned model id and a path segment of the data
            // resource, so ' m1 ' and 'm1' name the same model.
            mathModelId = mathModelId.Trim();

            string values = (string)element.Attribute("Mapping");
            if (string.IsNullOrWhiteSpace(values))
            {
                throw new ModelFormatException(
                    string.Format(CultureInfo.InvariantCulture, "Для математической модели '{0}' в контейнере '{1}' не указано соответствие символов выходам.", mathModelId, Container));
            }

            // LoadSymbolsList keeps each symbol's text untrimmed and rejects empty entries.
            string[] mapping = LoadSymbolsList(values);
            // Alphabet is overwritten on every call. LoadMathModels restores the Generic model's
            // mapping after reading any Specialized models.
            Alphabet = new List<string>(mapping);

            // Model data is read only after both attributes are validated, so a missing Mapping
            // fails before the container is opened.
            var mathModel = LoadMathModel(mathModelId);
            if (mathModel.OutputsCount != mapping.Length)
            {
                throw new ModelFormatException(
                    string.Format(CultureInfo.InvariantCulture, "Для математической модели '{0}' в контейнере '{1}' указано неверное количество символов.", mathModelId, Container));
            }
            return new MathModelWithMapping(mathModelId, mathModel, mapping);
        }

        /// <summary>
        /// Reads only the Generic element's symbol mapping and stores it in Alphabet, without
        /// opening the model data. It repeats the attribute checks of LoadMathModelWithMapping and
        /// is allowed only while math models are not yet loaded. A later LoadMathModels call
        /// replaces Alphabet with a new list built from the same attribute.
        /// </summary>
        public IReadOnlyList<string> LoadAlphabet(XElement element)
        {
            Argument.IsNotNull(element, "element");
            State.IsTrue(MathModels == null, "Математические модели уже загружены.");

            XElement generalNode = element.Element("Generic");
            if (generalNode == null)
            {
                throw new ModelFormatException("Не найдена общая математическая модель для модели '" + ModelId + "'.");
            }
            string mathModelId = (string)generalNode.Attribute("Id");
            if (string.IsNullOrWhiteSpace(mathModelId))
            {
                throw new ModelFormatException(
                    string.Format(CultureInfo.InvariantCulture, "В определении математической модели в контейнере '{0}' не указан идентификатор.", Container));
            }
            mathModelId = mathModelId.Trim();

            string values = (string)generalNode.Attribute("Mapping");
            if (string.IsNullOrWhiteSpace(values))
            {
                throw new ModelFormatException(
                    string.Format(CultureInfo.InvariantCulture, "Для математической модели '{0}' в контейнере '{1}' не указано соответствие символов выходам.", mathModelId, Container));
            }

            string[] mapping = LoadSymbolsList(values);
            Alphabet = new List<string>(mapping);

            return Alphabet;
        }

        /// <summary>
        /// The resource path is built from the resources root, 'models', the model id and a file
        /// named 'data' plus the decoder postfix. The raw stream goes through the decoder and is
        /// parsed by ModelSerializer. Both streams are disposed in reverse order when loading ends,
        /// on failure as well.
        /// </summary>
        private MathModel LoadMathModel(string mathModelId)
        {
            string streamUri = Container.CombineUri(ModelDescription.ResourcesRoot, "models", mathModelId, "data" + Decoder.GetPostfix());
            using (Stream modelStream = Container.Open(streamUri, true))
            using (Stream decodedModelStream = Decoder.Decode(modelStream))
            {
                return new ModelSerializer().Load(decodedModelStream);
            }
        }

        /// <summary>
        /// Loads every NeuroNetRecognizer child into an array. A null root is allowed and yields an
        /// empty array, which still counts as loaded for BuildModel and for the recognizer id set.
        /// </summary>
        public void LoadNeuroNetRecognizerDefinitions(XElement root)
        {
            State.IsTrue(NeuroNetRecognizers == null, "Описания нейросетевых распознавателей уже загружены.");
            if (root == null)
            {
                NeuroNetRecognizers = Preallocated<NeuroNetRecognizerDefinition>.EmptyArray;
                return;
            }

            var definitions = new List<NeuroNetRecognizerDefinition>();
            var loadedDefinitions = new HashSet<string>();
            // On any failure the definitions already built are disposed and NeuroNetRecognizers
            // stays null, so no network data outlives a failed load and the method can be called
            // again.
            try
            {
                foreach (XElement nnNode in root.Elements("NeuroNetRecognizer"))
                {
                    NeuroNetRecognizerDefinition d = LoadNeuroNetRecognizerDefiniton(nnNode);
                    if (!loadedDefinitions.Add(d.Id))
                    {
                        // The duplicate was never added to the list, so it is disposed here; the
                        // catch below disposes only the listed definitions.
                        d.Dispose();
                        throw new ModelFormatException(
                                string.Format(
                                    CultureInfo.InvariantCulture,
                                    "Описание модели в контейнере '{0}' содержит несколько описаний нейросетевых распознавателей с идентификаторорм '{1}'.",
                                    Container,
                                    d.Id));
                    }
                    definitions.Add(d);
                }
                NeuroNetRecognizers = definitions.ToArray();
            }
            catch
            {
                foreach (NeuroNetRecognizerDefinition d in definitions)
                {
                    d.Dispose();
                }
                throw;
            }
        }

        /// <summary>
        /// Builds one recognizer definition from a non-blank Id, integer SymbolWidth and
        /// SymbolHeight, an optional Polarity, an optional NormalizationMethod, and the first
        /// NeuroNet child, which holds the network tree.
        /// </summary>
        private NeuroNetRecognizerDefinition LoadNeuroNetRecognizerDefiniton(XElement element)
        {
            // The id is used untrimmed, unlike math model ids, so an alphabet group's RecognizerId
            // must match it exactly.
            var id = (string)element.Attribute("Id");
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ModelFormatException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Определение нейросетевого распознавателя не содержит идентификатора."));
            }

            int symbolWidth, symbolHeight;
            // A malformed number becomes ModelFormatException. The integer casts also require both
            // attributes to be present.
            try
            {
                symbolWidth = (int)element.Attribute("SymbolWidth");
                symbolHeight = (int)element.Attribute("SymbolHeight");
            }
            catch (FormatException e)
            {
                throw new ModelFormatException(
                    string.Format(CultureInfo.InvariantCulture, "Описание нейросетевого распознавателя '{0}' содержит неверно отформатированные атрибуты размера символа.", id), e);
            }

            XAttribute polarityAttr = element.Attribute("Polarity");
            StencilPolarity polarity;
            if (polarityAttr == null)
            {
                // Without a Polarity attribute the network is taken as trained on dark symbols on a light
                // background; symbols of the other polarity are inverted for it, so it serves both.
                polarity = StencilPolarity.BlackOnWhite;
            }
            else if (!Enum.TryParse(polarityAttr.Value, out polarity))
            {
                // Enum.TryParse is case-sensitive here, so the text must match a StencilPolarity
                // member name exactly; numeric text is also accepted by TryParse.
                throw new ModelFormatException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Недопустимое значение яркости символа относительно фона для нейросетевого распознавателя '{0}': {1}", id, polarityAttr.Value));
            }

            int normalizationMethod;
            var normAttr = element.Attribute("NormalizationMethod");
            try
            {
                // An absent attribute selects method 1. A present value that is not an integer is
                // rejected below.
                normalizationMethod = normAttr == null ? 1 : (int)normAttr;
            }
            catch (FormatException e)
            {
                throw new ModelFormatException(
                    string.Format(CultureInfo.InvariantCulture, "Описание нейросетевого распознавателя '{0}' содержит неверно отформатированный атрибут метода нормализации.", id), e);
            }

            // Only the first NeuroNet child is read; it becomes the root of the tree built by
            // LoadNeuroNetTreeNode.
            XElement netElement = element.Element("NeuroNet");
            if (netElement == null)
            {
                throw new ModelFormatException(
                    string.Format(
                            CultureInfo.InvariantCulture,
                            "Определение нейросетевого распознавателя '{0}' не содержит описания нейронной сети.",
                            id));
            }

            NeuroNetNode net = LoadNeuroNetNode(netElement);
            return new NeuroNetRecognizerDefinition(id, net, polarity, symbolWidth, symbolHeight, normalizationMethod);
        }

        /// <summary>
        /// Loads each child element as a network root, and each child must be a NeuroNet element.
        /// If one fails, the nodes loaded before it are disposed before the exception is rethrown.
        /// </summary>
        private IReadOnlyList<NeuroNetNode> LoadNeuroNets(XElement element)
        {
            var result = new List<NeuroNetNode>();
            foreach (XElement node in element.Elements())
            {
                NeuroNetNode npNode;
                try
                {
                    npNode = LoadNeuroNetNode(node);
                }
                catch
                {
                    foreach (NeuroNetNode n in result)
                    {
                        n.Dispose();
                    }
                    throw;
                }
                result.Add(npNode);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Network data lives under the resources root in 'neuro', in a file named by the resource
        /// id plus the decoder postfix. It is decoded, then read in the RCN storage format.
        /// </summary>
        private NeuroData<double> LoadNeuroData(string resourceId)
        {
            string streamUri = Container.CombineUri(ModelDescription.ResourcesRoot, "neuro", resourceId + Decoder.GetPostfix());
            using (Stream modelStream = Container.Open(streamUri, true))
            using (Stream decodedModelStream = Decoder.Decode(modelStream))
            {
                return NeuroData<double>.LoadFromStream(decodedModelStream, StorageFormats.RCN);
            }
        }

        /// <summary>
        /// The root of a network tree must be a NeuroNet element, so an Output element is rejected
        /// here. For that name LoadNeuroNetTreeNode returns a NeuroNetNode, which makes the cast
        /// below hold.
        /// </summary>
        private NeuroNetNode LoadNeuroNetNode(XElement element)
        {
            if (element.Name.LocalName != "NeuroNet")
            {
                throw new ModelFormatException(string.Format(CultureInfo.InvariantCulture, "Недопустимый элемент: '{0}'.", element.Name.LocalName));
            }
            return (NeuroNetNode)LoadNeuroNetTreeNode(element);
        }

        /// <summary>
        /// Builds the tree recursively. An Output leaf carries a value. A NeuroNet node loads its
        /// network data and then one child per neuron of its last layer. Example: a network whose
        /// last layer has 3 neurons needs exactly 3 child elements, such as one nested NeuroNet and
        /// two Output leaves; 2 or 4 children make the node invalid.
        /// </summary>
        private INeuroNetTreeNode LoadNeuroNetTreeNode(XElement element)
        {
            switch (element.Name.LocalName)
            {
                case "Output":
                    var value = (string)element.Attribute("Value");
                    // Only a missing Value fails; an empty Value is accepted.
                    if (value == null)
                    {
                        throw new ModelFormatException("Элемент Output должен иметь атрибут Value.");
                    }
                    return new NeuroNetOutputNode(value);
                case "NeuroNet":
                    var resId = (string)element.Attribute("ResourceId");
                    if (string.IsNullOrWhiteSpace(resId))
                    {
                        throw new ModelFormatException("Элемент NeuroNet должен иметь атрибут ResourceId с непустым значением.");
                    }
                    // The data is loaded before the children, so each failure path below has to
                    // dispose it.
                    NeuroData<double> neuroData = LoadNeuroData(resId);
                    INeuroNetTreeNode[] children;
                    try
                    {
                        // Children with any other element name fail in the default branch. If any
                        // child fails, this node's data is released before the exception is
                        // rethrown.
                        children = element.Elements().Select(LoadNeuroNetTreeNode).ToArray();
                    }
                    catch
                    {
                        neuroData.Dispose();
                        throw;
                    }
                    // The last entry of Layers is the output layer, and its neuron count must
                    // equal the number of child elements.
                    if (neuroData.Layers[neuroData.Layers.Length - 1].Neurons != children.Length)
                    {
                        neuroData.Dispose();
                        // Children that hold resources are disposed as well, because none of them
                        // will be attached to a node.
                        foreach (var d in children.OfType<IDisposable>())
                        {
                            d.Dispose();
                        }
                        throw new ModelFormatException(
                            string.Format(
                                CultureInfo.InvariantCulture,
                                "Число выходов нейронной сети '{0}' не совпадает с количеством дочерних элементов.",
                                resId));
                    }
                    return new NeuroNetNode(neuroData, children);
                default:
                    throw new ModelFormatException(string.Format(CultureInfo.InvariantCulture, "Недопустимый элемент: '{0}'.", element.Name.LocalName));
            }
        }

        /// <summary>
        /// Loads the model-wide alphabet groups once. A missing element gives an empty dictionary,
        /// and every stencil must then declare its own groups.
        /// </summary>
        public void LoadGlobalAlphabetGroups(XElement alphabetGroupsNode)
        {
            State.IsFalse(GlobalAlphabetGroups != null, "Глобальные алфавитные группы уже загружены.");
            GlobalAlphabetGroups = alphabetGroupsNode == null
                ? (IReadOnlyDictionary<string, AlphabetGroup>)new Dictionary<string, AlphabetGroup>()
                : LoadAlphabetGroups(alphabetGroupsNode);
        }

        /// <summary>
        /// Reads AlphabetGroup children into a dictionary keyed by group id. Each group needs an
        /// Id, a non-empty Symbols list, and a RecognizerId that names a loaded math model or
        /// network recognizer; it may also carry replacement rules. It serves both the global
        /// groups and the groups local to one stencil.
        /// </summary>
        private IReadOnlyDictionary<string, AlphabetGroup> LoadAlphabetGroups(XElement alphabetGroupsNode)
        {
            var result = new Dictionary<string, AlphabetGroup>();
            foreach (XElement groupNode in alphabetGroupsNode.Elements("AlphabetGroup"))
            {
                // A missing Id fails here. The id is used as written, without trimming.
                XAttribute idAttribute = groupNode.Attribute("Id");
                if (idAttribute == null)
                {
                    throw new ModelFormatException(
                        string.Format(CultureInfo.InvariantCulture, "Описание модели '{0}' содержит описание алфавитной группы без идентификатора.", ModelId));
                }

                string groupId;
                try
                {
                    groupId = (string)idAttribute;
                }
                catch (FormatException e)
                {
                    throw new ModelFormatException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Описание модели '{0}' содержит некорректное значение идентификатора алфавитной группы: '{1}'.",
                            ModelId,
                            idAttribute.Value),
                        e);
                }
                // Duplicates are detected only within one AlphabetGroups element. A local group
                // that reuses a global id is not a duplicate here; it overrides the global group
                // when the two are merged.
                if (result.ContainsKey(groupId))
                {
                    throw new ModelFormatException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Описание модели '{0}' содержит дублирующее определение алфавитной группы '{1}'.",
                            ModelId,
                            groupId));
                }

                // Symbols and replacements are parsed before the recognizer check, so a group with
                // both a bad symbol list and no recognizer reports the symbol list error.
                string[] symbols = LoadSymbolsList((string)groupNode.Attribute("Symbols"));
                var recognizerId = (string)groupNode.Attribute("RecognizerId");
                SymbolReplacementTable symbolReplacements = LoadSymbolReplacementTable(groupNode);
                if (string.IsNullOrWhiteSpace(recognizerId))
                {
                    throw new ModelFormatException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Описание модели '{0}' содержит определение алфавитной группы '{1}', не указывающей необходимый распознаватель.",
                            ModelId,
                            groupId));
                }
                // The first access builds the recognizer id set, which is why math models and
                // network definitions must be loaded before any alphabet groups.
                if (!AvailableRecognizers.Contains(recognizerId))
                {
                    throw new ModelFormatException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Описание модели '{0}' содержит определение алфавитной группы '{1}', ссылающееся на неопределенный распознаватель '{2}'.",
                            ModelId,
                            groupId,
                            recognizerId));
                }
                result.Add(groupId, new AlphabetGroup(symbols, recognizerId, symbolReplacements));
            }
            return result;
        }

        /// <summary>
        /// Returns null when the group element has no child elements at all. Otherwise each Replace
        /// child maps its Find text to its With text; for example, Find '0' With 'O' gives the
        /// entry '0' to 'O'. ToDictionary throws when two Replace elements share a Find value.
        /// </summary>
        private static SymbolReplacementTable LoadSymbolReplacementTable(XElement alphabetGroupsNode)
        {
            if (!alphabetGroupsNode.HasElements)
            {
                return null;
            }
            Dictionary<string, string> replacements = alphabetGroupsNode.Elements("Replace").ToDictionary(e => (string)e.Attribute("Find"), e => (string)e.Attribute("With"));
            return new SymbolReplacementTable(replacements);
        }

        /// <summary>
        /// Loads all Stencil children into one collection. There is no already-loaded check here,
        /// so a second call replaces Stencils. Local alphabet groups need the recognizers loaded
        /// first, and stencils without local groups need the global groups.
        /// </summary>
        public void LoadStencils(XElement stencilsRoot)
        {
            Argument.IsNotNull(stencilsRoot, "stencilsRoot");

            var stencils = new List<PlateStencilData>();
            var ids = new HashSet<string>();
            foreach (XElement stencilNode in stencilsRoot.Elements("Stencil"))
            {
                PlateStencilData stencil = LoadStencil(stencilNode);
                // Stencil ids must be unique within the model.
                if (!ids.Add(stencil.Id))
                {
                    throw new ModelFormatException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Описание модели содержит дублирующее определение шаблона '{0}'.",
                            stencil.Id));
                }
                stencils.Add(stencil);
            }

            // Assigned only after every stencil has loaded, so a failure keeps the previous value.
            Stencils = new PlateStencilDataCollection(stencils);
        }

        /// <summary>
        /// Builds one stencil from its description, an optional Regex, its alphabet groups, an
        /// optional Plate and one or more symbol layouts. Each Lines element gives a layout of
        /// several lines, and each SymbolPositions element gives a one-line layout. Lines layouts
        /// come first in the list, then SymbolPositions layouts, each in document order.
        /// </summary>
        private PlateStencilData LoadStencil(XElement stencilNode)
        {
            StencilDescription description = ModelsLoaderUtility.LoadStencilDescription(stencilNode, ModelId);

            string regex = null;
            // Regex is optional; a Regex element without a Value attribute also leaves it null.
            XElement regexNode = stencilNode.Element("Regex");
            if (regexNode != null)
            {
                regex = (string)regexNode.Attribute("Value");
            }

            XElement alphabetGroupsNode = stencilNode.Element("AlphabetGroups");
            // Local groups override global groups of the same id for this stencil only. Their
            // recognizer ids are checked the same way as those of global groups.
            IReadOnlyDictionary<string, AlphabetGroup> alphabetGroups = alphabetGroupsNode != null
                    ? MergeAlphabetGroups(GlobalAlphabetGroups, LoadAlphabetGroups(alphabetGroupsNode))
                    : GlobalAlphabetGroups;

            // A null result occurs when global groups were never loaded and the stencil has no
            // local groups.
            if (alphabetGroups == null || alphabetGroups.Count == 0)
            {
                throw new ModelFormatException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Описание шаблона '{0}' модели '{1}' не содержит описания алфавитных групп (элемент AlphabetGroups), при этом отсутствуют глобальные алфавитные группы.",
                        description.Id,
                        ModelId));
            }

            XElement plateNode = stencilNode.Element("Plate");
            StencilPlate plate = null;
            if (plateNode != null)
            {
                plate = LoadPlate(plateNode, description);
            }
            else
            {
                // A missing plate is allowed and only logged; the stencil then carries a null
                // plate.
                Log.Warn("Model stencil description '" + description.Id + "' not contains plate position.");
            }

            // 'lines' holds SymbolPositions elements and 'layouts' holds Lines elements; both are
            // lazy queries, enumerated again by each loop below.
            IEnumerable<XElement> lines = stencilNode.Elements("SymbolPositions");
            IEnumerable<XElement> layouts = stencilNode.Elements("Lines");

            // Any() checks only presence, so a Lines or SymbolPositions element with no children
            // still passes and yields an empty layout.
            if (!lines.Any() && !layouts.Any())
            {
                throw new ModelFormatException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Описание шаблона '{0}' модели '{1}' не содержит описания позиций символов (элемент SymbolPositions) или строк (элемент Lines).",
                        description.Id,
                        ModelId));
            }

            var symbolLayouts = new List<StencilSymbolLayout>();
            // Symbol count of the first SymbolPositions layout, which later SymbolPositions
            // layouts must match; Lines layouts take no part in this comparison. Example: layouts
            // with 7 and 7 symbols pass, 7 and then 8 fail. A first layout with zero symbols
            // leaves the count unset, so the next layout sets it.
            int symbolsCount = 0;
            foreach (XElement layoutNode in layouts)
            {
                IReadOnlyList<StencilLine> stencilLines = LoadSymbolLines(layoutNode, description, alphabetGroups);
                symbolLayouts.Add(new StencilSymbolLayout(description.Polarity, stencilLines));
            }

            foreach (XElement symbolPositionsNode in lines)
            {
                var stencilLines = new[] { new StencilLine(0, LoadSymbolPositions(symbolPositionsNode, description, alphabetGroups, 0, 0)) };
                if (symbolsCount == 0)
                {
                    symbolsCount = stencilLines.Sum(l => l.Symbols.Count);
                }
                else if (symbolsCount != stencilLines.Sum(l => l.Symbols.Count))
                {
                    throw new ModelFormatException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Описание шаблона '{0}' модели '{1}' содержит разное количество символов в вариантах расположения символов (Layouts).",
                            description.Id,
                            ModelId));
                }
                symbolLayouts.Add(new StencilSymbolLayout(description.Polarity, stencilLines));
            }

            return new PlateStencilData(description.Id, ModelId, plate, symbolLayouts, description.Polarity, description.Group, regex);
        }

        /// <summary>
        /// Copies the global groups and lets local groups replace entries that have the same id.
        /// With no global groups, the local dictionary is returned unchanged. Example: global {A,
        /// B} and local {B', C} merge to {A, B', C}.
        /// </summary>
        private static IReadOnlyDictionary<string, AlphabetGroup> MergeAlphabetGroups(
            IReadOnlyDictionary<string, AlphabetGroup> globalGroups,
            IReadOnlyDictionary<string, AlphabetGroup> localGroups)
        {
            var result = new Dictionary<string, AlphabetGroup>();
            if (globalGroups != null && globalGroups.Count != 0)
            {
                foreach (KeyValuePair<string, AlphabetGroup> g in globalGroups)
                {
                    result.Add(g.Key, g.Value);
                }
            }
            else
            {
                return localGroups;
            }
            if (localGroups != null && localGroups.Count != 0)
            {
                foreach (KeyValuePair<string, AlphabetGroup> g in localGroups)
                {
                    result[g.Key] = g.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the plate rectangle from the required X1, Y1, X2 and Y2 attributes of the given
        /// element. Values go through the XAttribute conversion, which uses XML number format
        /// whatever the current culture, so '0.5' parses and '0,5' does not.
        /// </summary>
        private StencilPlate LoadPlate(XElement node, StencilDescription description)
        {
            // One helper serves all four coordinates, so each error names the coordinate that is
            // missing or malformed.
            Func<string, double> getValue = delegate (string name) {
                var attribute = node.Attribute(name);
                if (attribute == null)
                {
                    throw new ModelFormatException(
                        "'" + description.Id + "' (model '" + ModelId + "') does not contain plate coordinate " + name + " (attribute " + name +
                        " of element PlatePosition).");
                }
                try
                {
                    return (double)attribute;
                }
                catch (FormatException e)
                {
                    throw new ModelFormatException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Invalid plate bounds specification ({0}) in stencil '{1}' model '{2}' (PlatePosition element).",
                            name,
                            description.Id,
                            ModelId),
                        e);
                }
            };
            // Arguments are evaluated left to right, so the first missing coordinate in the order
            // X1, Y1, X2, Y2 is the one reported.
            return new StencilPlate(getValue("X1"), getValue("Y1"), getValue("X2"), getValue("Y2"));
        }

        private IReadOnlyList<StencilLine> LoadSymbolLines(XElement linesNode, StencilDescription description, IReadOnlyDictionary<string, AlphabetGroup> alphabetGroups)
        {
            int lineIndex = 0;
            int symbolOrder = 0;
            var lines = new List<StencilLine>(4);
            foreach (XElement element in linesNode.Elements("Line"))
            {
                StencilSymbol[] symbols = LoadSymbolPositions(element, description, alphabetGroups, symbolOrder, lineIndex);
                var line = new StencilLine(lineIndex, symbols);
                symbolOrder += symbols.Length;
                lines.Add(line);
                lineIndex++;
            }
            return lines.ToArray();
        }

        /// <summary>
        /// Turns each SymbolPosition child into a symbol. An alphabet group and the X1, Y1, X2, Y2
        /// bounds are required; neural-network bounds NX1 to NY2, Order and Inverse are optional.
        /// LinePosition counts the symbols of this element from 0.
        /// </summary>
        private StencilSymbol[] LoadSymbolPositions(XElement symbolPositionsNode, StencilDescription description, 
            IReadOnlyDictionary<string, AlphabetGroup> alphabetGroups, int symbolOrder, int lineIndex)
        {
            // Names the missing required attribute in the error message.
            Action<object, string> require = delegate (object value, string valueDescription) {
                if (value == null)
                {
                    throw new ModelFormatException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "One of symbol positions for stencil '{0}' model '{1}' is missing {2}.",
                            description.Id,
                            ModelId,
                            valueDescription));
                }
            };

            Func<XAttribute, XAttribute, XAttribute, XAttribute, RectangleD> loadBounds = delegate (XAttribute x1, XAttribute y1, XAttribute x2, XAttribute y2) {
                try
                {
                    // The float casts follow XML number rules. Coordinates are passed as left,
                    // top, right and bottom.
                    return RectangleD.FromLTRB((float)x1, (float)y1, (float)x2, (float)y2);
                }
                catch (FormatException e)
                {
                    throw new ModelFormatException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Invalid bounds specification in stencil '{0}' model '{1}' (SymbolPosition element).",
                            description.Id,
                            ModelId),
                        e);
                }
            };

            var symbolTemplates = new List<StencilSymbolTemplate>(12);
            int symbolLinePosition = 0;
            HashSet<int> orders = null;
            foreach (XElement symbolPositionNode in symbolPositionsNode.Elements("SymbolPosition"))
            {
                // The line index comes from the caller, and the position is this SymbolPosition's
                // running index within the element.
                var template = new StencilSymbolTemplate { LineIndex = lineIndex, LinePosition = symbolLinePosition++ };

                XAttribute agAttribute = symbolPositionNode.Attribute("AlphabetGroupId");
                XAttribute orderAttribute = symbolPositionNode.Attribute("Order");
                XAttribute inverseAttribute = symbolPositionNode.Attribute("Inverse");

                XAttribute x1Coordinate = symbolPositionNode.Attribute("X1");
                XAttribute x2Coordinate = symbolPositionNode.Attribute("X2");
                XAttribute y1Coordinate = symbolPositionNode.Attribute("Y1");
                XAttribute y2Coordinate = symbolPositionNode.Attribute("Y2");

                XAttribute nx1Coordinate = symbolPositionNode.Attribute("NX1");
                XAttribute nx2Coordinate = symbolPositionNode.Attribute("NX2");
                XAttribute ny1Coordinate = symbolPositionNode.Attribute("NY1");
                XAttribute ny2Coordinate = symbolPositionNode.Attribute("NY2");

                // Presence is checked before parsing, so a missing attribute is reported by name
                // rather than failing inside a cast.
                require(agAttribute, "alphabet group identifier (attribute AlphabetGroupId of SymbolPosition element)");
                require(x1Coordinate, "X1 coordinate (attribute X1 of SymbolPosition element)");
                require(y1Coordinate, "Y1 coordinate (attribute Y1 of SymbolPosition element)");
                require(x2Coordinate, "X2 coordinate (attribute X2 of SymbolPosition element)");
                require(y2Coordinate, "Y2 coordinate (attribute Y2 of SymbolPosition element)");

                template.Bounded = loadBounds(x1Coordinate, y1Coordinate, x2Coordinate, y2Coordinate);
                // Neural-network bounds are all or nothing: all four attributes set them, none
                // leaves them unset, and any other mix is rejected.
                if (nx1Coordinate != null && ny1Coordinate != null && nx2Coordinate != null && ny2Coordinate != null)
                {
                    template.NeuronetBounded = loadBounds(nx1Coordinate, ny1Coordinate, nx2Coordinate, ny2Coordinate);
                }
                else if (nx1Coordinate != null || ny1Coordinate != null || nx2Coordinate != null || ny2Coordinate != null)
                {
                    throw new ModelFormatException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Incomplete neuronet bounds specification in stencil '{0}' model '{1}' (SymbolPosition element).",
                            description.Id,
                            ModelId));
                }

                var agId = (string)agAttribute;
                AlphabetGroup ag;
                // The group id must exist in the dictionary passed in, which holds the stencil's
                // local groups over the global ones.
                if (!alphabetGroups.TryGetValue(agId, out ag))
                {
                    throw new ModelFormatException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Alphabet group '{0}', specified for one of stencil '{1}' model '{2}' positions was not found..",
                            agId,
                            description.Id,
                            ModelId));
                }
                template.AlphabetGroup = ag;

                if (orderAttribute != null)
                {
                    int order;
                    try
                    {
                        order = (int)orderAttribute;
                    }
                    catch (FormatException e)
                    {
                        throw new ModelFormatException(
                            string.Format(
                                CultureInfo.InvariantCulture,
                                "Invalid order value specified for one of the symbols in stencil '{0}' model '{1}' (SymbolPosition element).",
                                description.Id,
                                ModelId),
                            e);
                    }

                    // Order values must be distinct only within this element. The lines of one
                    // Lines element are checked separately, so two lines may reuse the same Order.
                    if (orders == null)
                    {
                        orders = new HashSet<int>(new[] { order });
                    }
                    else if (!orders.Add(order))
                    {
                        throw new ModelFormatException(
                            string.Format(CultureInfo.InvariantCulture, 
                            "Duplicate order value ({2}) specified for one of the symbols in stencil '{0}' model '{1}' (SymbolPosition element).",
                            description.Id,
                            ModelId,
                            order));
                    }

                    template.Order = order;
                }

                if (inverseAttribute != null)
                {
                    bool inverse;
                    try
                    {
                        // The boolean conversion follows XML rules, which accept 'true', 'false',
                        // '1' and '0'.
                        inverse = (bool)inverseAttribute;
                    }
                    catch (FormatException e)
                    {
                        throw new ModelFormatException(
                            string.Format(
                                CultureInfo.InvariantCulture,
                                "Invalid inverse value specified for one of the symbols in stencil '{0}' model '{1}' (SymbolPosition element).",
                                description.Id,
                                ModelId),
                            e);
                    }

                    template.Inverse = inverse;
                }

                symbolTemplates.Add(template);
            }

            // Automatic numbering applies only when no SymbolPosition in the element had an Order
            // attribute. If at least one did, the others keep the template's initial Order.
            if (orders == null)
            {
                foreach (StencilSymbolTemplate template in symbolTemplates)
                {
                    template.Order = symbolOrder++;
                }
            }

            // Symbols are created only after every element has validated and orders have been
            // assigned.
            var symbols = new StencilSymbol[symbolTemplates.Count];
            for (int i = 0; i < symbols.Length; i++)
            {
                symbols[i] = symbolTemplates[i].CreateSymbol();
            }
            return symbols;
        }

        /// <summary>
        /// Splits a comma-separated symbol list without trimming and rejects a null, blank or
        /// whitespace-only entry. Example: 'A,B,C' gives three symbols; 'A,,B' and 'A,B,' fail; 'A,
        /// B' keeps ' B' with its leading space.
        /// </summary>
        private static string[] LoadSymbolsList(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ModelFormatException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Список символов не может быть пустым."));
            }

            string[] values = value.Split(new[] { ',' }, StringSplitOptions.None);
            var symbols = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                string symbol = values[i];
                if (string.IsNullOrWhiteSpace(symbol))
                {
                    throw new ModelFormatException(string.Format(CultureInfo.InvariantCulture, "Список символов неверно сформирован: {0}.", value));
                }
                symbols[i] = symbol;
            }
            return symbols;
        }

        /// <summary>
        /// Abandons a load. The math models, stencils and alphabet groups are dropped, the
        /// recognizer id cache is cleared, and the network definitions are disposed and dropped.
        /// Alphabet is left as it is.
        /// </summary>
        public void Cancel()
        {
            MathModels = null;
            AvailableRecognizers = null;
            Stencils = null;
            GlobalAlphabetGroups = null;
            if (NeuroNetRecognizers != null)
            {
                foreach (NeuroNetRecognizerDefinition d in NeuroNetRecognizers)
                {
                    d.Dispose();
                }
                NeuroNetRecognizers = null;
            }
        }

        /// <summary>
        /// Requires math models, stencils and network definitions to be loaded. Global alphabet
        /// groups and Alphabet are not part of the built model.
        /// </summary>
        public Model BuildModel()
        {
            State.IsTrue(MathModels != null, "Математические модели не загружены.");
            State.IsTrue(Stencils != null, "Шаблоны номеров не загружены.");
            State.IsTrue(NeuroNetRecognizers != null, "Определения нейросетевых распознавателей не загружены.");

            return new Model(ModelId, NameSource, MathModels, Stencils, NeuroNetRecognizers);
        }

        /// <summary>
        /// Used only to warn about stencils that have no plate.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLog(typeof(ModelLoadContext));
    }
}
