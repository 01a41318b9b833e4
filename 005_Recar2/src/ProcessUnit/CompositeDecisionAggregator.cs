/*
 * Fans each decision and each reset out to a list of aggregators in the order given, so several
 * aggregators see the same stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Recar2.Algorithms;
using Recar2.Core;

namespace Recar2.ProcessUnit
{
    internal class CompositeDecisionAggregator : IDecisionAggregator
    {
        #region Fields
        private readonly IReadOnlyList<IDecisionAggregator> _decisionAggregators;
        #endregion

        #region Constructor Distructor
        public CompositeDecisionAggregator(params IDecisionAggregator[] decisionAggregators)
        {
            Verify.Argument.IsNotNull(decisionAggregators, nameof(decisionAggregators));

            // Null aggregators are dropped here so the loops below need no checks.
            _decisionAggregators = decisionAggregators
                .Where(a => a != null)
                .ToList();
        }
        #endregion

        #region Functions
        public void AddDecision(IVideoChannel channel, Decision decision, TimeSpan keep, int frozenCounter)
        {
            // An exception from one aggregator ends the loop, so later aggregators do not receive
            // that decision.
            foreach (var aggregator in _decisionAggregators)
                aggregator.AddDecision(channel, decision, keep, frozenCounter);
        }

        public void Reset()
        {
            foreach (var aggregator in _decisionAggregators)
                aggregator.Reset();
        }
        #endregion
    }
}
