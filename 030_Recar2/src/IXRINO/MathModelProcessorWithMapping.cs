/*
 * Wraps a model entry as a ModelProcessor built from its math model, keeping the entry's Id and
 * character Mapping beside it. The implicit conversion lets an instance stand where a
 * ModelProcessor is expected and turns null into null.
 */
using System.Collections.Generic;
using Dalledor.Modeling;
using Dalledor.Verify;
using Recar2.Models;

namespace Recar2.IXRINO
{
    internal sealed class MathModelProcessorWithMapping
    {
        public MathModelProcessorWithMapping(MathModelWithMapping mathModel)
        {
            Argument.IsNotNull(mathModel, nameof(mathModel));

            Id = mathModel.Id;
            Mapping = mathModel.Mapping;
            MathModelProcessor = new ModelProcessor(mathModel.MathModel);
        }

        public string Id { get; }

        public ModelProcessor MathModelProcessor { get; }

        public IReadOnlyList<char> Mapping { get; }

        public static implicit operator ModelProcessor(MathModelProcessorWithMapping processor)
        {
            return processor?.MathModelProcessor;
        }
    }
}
