/*
 * Merges the additional decisions of several generators into one enumerator, combining each
 * generator's result in the order given.
 */
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Recar2.Algorithms;

namespace Recar2.ProcessUnit
{
    internal sealed class CompositeAdditionalDecisionsGenerator : IAdditionalDecisionsGenerator
    {
        #region Fields
        private readonly IReadOnlyList<IAdditionalDecisionsGenerator> _decisionGenerators;
        #endregion

        #region Constructor Distructor
        public CompositeAdditionalDecisionsGenerator(params IAdditionalDecisionsGenerator[] decisionsGenerators)
        {
            Verify.Argument.IsNotNull(decisionsGenerators, nameof(decisionsGenerators));

            // Null entries are dropped here so the loop below needs no checks; an empty list is
            // allowed.
            _decisionGenerators = decisionsGenerators
                .Where(g => g != null)
                .ToList();
        }
        #endregion

        #region Functions
        public IDecisionsEnumerator GenerateAdditionalDecisions(GenerateDecisionData data)
        {
            // Starting from Empty means that with no generators the result is an empty enumerator
            // rather than null.
            var decisions = DecisionsEnumerator.Empty;

            foreach (var generator in _decisionGenerators)
                decisions = DecisionsEnumerator.Combine(decisions, generator.GenerateAdditionalDecisions(data));

            return decisions;
        }
        #endregion
    }
}
