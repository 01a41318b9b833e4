/*
 * Builds one processor per model in the collection, keyed by Id, and records which processor
 * belongs to the collection's Generic model by reference identity rather than by Id. Enumeration
 * yields the processors in the dictionary's value order.
 */
using System.Collections;
using System.Collections.Generic;
using Dalledor.Verify;
using Recar2.Models;

namespace Recar2.IXRINO
{
    internal sealed class MathModelProcessorsSet : IEnumerable<MathModelProcessorWithMapping>
    {
        private readonly Dictionary<string, MathModelProcessorWithMapping> _processors;
        
        public MathModelProcessorsSet(MathModelsCollection mathModels)
        {
            Argument.IsNotNull(mathModels, nameof(mathModels));

            _processors = new Dictionary<string, MathModelProcessorWithMapping>(mathModels.Count);
            foreach (MathModelWithMapping mathModel in mathModels)
            {
                var processor = new MathModelProcessorWithMapping(mathModel);
                if (Generic == null &&
                    ReferenceEquals(mathModel, mathModels.Generic))
                {
                    Generic = processor;
                }
                // Dictionary.Add throws on a duplicate key, so two models sharing an Id stop
                // construction.
                _processors.Add(processor.Id, processor);
            }
        }

        public MathModelProcessorWithMapping Generic { get; }

        /// <summary>
        /// An unknown id returns null instead of throwing, while a null id makes TryGetValue throw.
        /// </summary>
        public MathModelProcessorWithMapping TryGetProcessor(string id)
        {
            if (_processors.TryGetValue(id, out MathModelProcessorWithMapping processor))
            {
                return processor;
            }

            return null;
        }

        public IEnumerator<MathModelProcessorWithMapping> GetEnumerator()
        {
            return _processors.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _processors.Values.GetEnumerator();
        }
    }
}
