/*
 * Wraps a math model so that flat shapes can be classified: each shape is turned into a feature
 * vector by CalculateSignsAlg, run through the model's ModelProcessor and reduced to a class by
 * ClassificatorAlg. The feature set is chosen by the model's input count, which must equal
 * ParamsCount or ParamsCountLite. The generic subclass also translates class indices through a
 * mapping with one entry per output, and MathModelClassifiersSet indexes string-mapped classifiers
 * by id while remembering the collection's generic one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Modeling;
using Recar2.Models;
using MV = Dalledor.Verify;
using Model = Dalledor.Modeling.Model;

namespace Recar2.Algorithms
{
    internal class MathModelClassifier
    {
        /// <summary>
        /// Buffers sized from the model and reused for every shape, so calls on one instance must
        /// not run at the same time.
        /// </summary>
        protected readonly double[] _input;
        protected readonly double[] _output;

        public static MathModelClassifier FromMathModel(string id, Model mathModel)
        {
            MV.Argument.IsNotNull(mathModel, nameof(mathModel));
            return new MathModelClassifier(id, mathModel);
        }

        public static MathModelClassifier<string> FromMathModel(MathModelWithMapping mathModel)
        {
            MV.Argument.IsNotNull(mathModel, nameof(mathModel));
            // The model with mapping is passed both as the model and as the source of Id and
            // Mapping.
            return new MathModelClassifier<string>(mathModel.Id, mathModel, mathModel.Mapping);
        }

        public MathModelClassifier(string id, ModelProcessor processor)
        {
            MV.Argument.IsNotNull(processor, nameof(processor));

            Id = id;
            Processor = processor;
            _input = new double[processor.Model.InputsCount];
            _output = new double[processor.Model.OutputsCount];
        }

        public MathModelClassifier(string id, Model mathModel)
        {
            MV.Argument.IsNotNull(mathModel, nameof(mathModel));

            Id = id;
            Processor = new ModelProcessor(mathModel);
            _input = new double[mathModel.InputsCount];
            _output = new double[mathModel.OutputsCount];
        }

        public string Id { get; }

        [NotNull]
        public ModelProcessor Processor { get; }

        /// <summary>
        /// Выполняет классификацию списка плоских фигур с помощью математической модели.
        /// </summary>
        public int[] Classify(IReadOnlyList<FlatObject<VerticalLine>> flatObjects)
        {
            // A null or empty list gives a shared empty array instead of a new one.
            if (flatObjects == null || flatObjects.Count == 0)
            {
                return Preallocated<int>.EmptyArray;
            }

            int[] result = new int[flatObjects.Count];
            for (int i = 0; i < flatObjects.Count; i++)
            {
                // An unsupported input size is only reported here, on the first shape, and not
                // when the classifier is built.
                switch (_input.Length)
                {
                    case CalculateSignsAlg.ParamsCountLite:
                        CalculateSignsAlg.CalculateSignsLite(flatObjects[i], _input);
                        break;
                    case CalculateSignsAlg.ParamsCount:
                        CalculateSignsAlg.CalculateSigns(flatObjects[i], _input);
                        break;
                    default:
                        throw new NotSupportedException("Incorrect input size.");
                }

                Processor.Process(_input, _output);

                // -1 marks a shape for which no output was positive.
                result[i] = ClassificatorAlg.GetClass(_output);
            }
            return result;
        }
    }

    internal sealed class MathModelClassifier<T> : MathModelClassifier
    {
        public MathModelClassifier(string id, ModelProcessor processor, IReadOnlyList<T> mapping)
            : base(id, processor)
        {
            MV.Argument.IsNotNull(mapping, nameof(mapping));
            // The mapping must have exactly one entry per model output, since GetClass indexes it
            // with the winning output index.
            MV.Argument.IsTrue(mapping.Count == processor.Model.OutputsCount, nameof(mapping), "Mapping size mismatch.");

            Mapping = mapping;
        }

        public MathModelClassifier(string id, Model mathModel, IReadOnlyList<T> mapping)
            : base(id, mathModel)
        {
            MV.Argument.IsNotNull(mapping, nameof(mapping));
            MV.Argument.IsTrue(mapping.Count == mathModel.OutputsCount, nameof(mapping), "Mapping size mismatch.");

            Mapping = mapping;
        }

        [NotNull]
        public IReadOnlyList<T> Mapping { get; }

        /// <summary>
        /// Выполняет классификацию и отображение списка плоских фигур с помощью математической модели.
        /// </summary>
        public T[] ClassifyAndMap(IReadOnlyList<FlatObject<VerticalLine>> flatObjects)
        {
            if (flatObjects == null || flatObjects.Count == 0)
            {
                return Preallocated<T>.EmptyArray;
            }

            T[] result = new T[flatObjects.Count];
            for (int i = 0; i < flatObjects.Count; i++)
            {
                switch (_input.Length)
                {
                    case CalculateSignsAlg.ParamsCountLite:
                        CalculateSignsAlg.CalculateSignsLite(flatObjects[i], _input);
                        break;
                    case CalculateSignsAlg.ParamsCount:
                        CalculateSignsAlg.CalculateSigns(flatObjects[i], _input);
                        break;
                    default:
                        throw new NotSupportedException("Incorrect input size.");
                }

                Processor.Process(_input, _output);

                // Shapes with no positive output get default(T), which is null for the string
                // classifiers built by FromMathModel.
                result[i] = ClassificatorAlg.GetClass(_output, Mapping);
            }
            return result;
        }
    }
    
    internal sealed class MathModelClassifiersSet : IEnumerable<MathModelClassifier<string>>
    {
        /// <summary>
        /// Classifiers keyed by Id; Dictionary.Add throws when two models share an id.
        /// </summary>
        private readonly Dictionary<string, MathModelClassifier<string>> classifiers;

        public MathModelClassifiersSet(MathModelsCollection mathModels)
        {
            MV.Argument.IsNotNull(mathModels, nameof(mathModels));

            classifiers = new Dictionary<string, MathModelClassifier<string>>(mathModels.Count);

            foreach (var mathModel in mathModels)
            {
                var mathModelClassifier = MathModelClassifier.FromMathModel(mathModel);

                // Generic is the classifier built from the same instance as mathModels.Generic; it
                // stays null when no model matches.
                if (Generic == null && ReferenceEquals(mathModel, mathModels.Generic))
                {
                    Generic = mathModelClassifier;
                }

                classifiers.Add(mathModelClassifier.Id, mathModelClassifier);
            }
        }

        public MathModelClassifier<string> Generic { get; }

        /// <summary>
        /// Returns null when no classifier has this id; a null id makes the dictionary throw.
        /// </summary>
        public MathModelClassifier<string> TryGetClassifier(string id)
        {
            classifiers.TryGetValue(id, out MathModelClassifier<string> classifier);
            return classifier;
        }

        #region IEnumerable<MathModelClassifier<string>> + IEnumerable

        public IEnumerator<MathModelClassifier<string>> GetEnumerator()
        {
            return classifiers.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return classifiers.Values.GetEnumerator();
        }

        #endregion
    }
}
