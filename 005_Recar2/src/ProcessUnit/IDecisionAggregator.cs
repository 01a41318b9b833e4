using System;

using Recar2.Algorithms;
using Recar2.Core;

namespace Recar2.ProcessUnit
{
    /// <summary>
    /// Общий интерфейс для регистрации и агрегирования вердиктов
    /// </summary>
    internal interface IDecisionAggregator
    {
        /// <summary>
        /// keep is how long a decision is held; Reset drops everything aggregated so far.
        /// </summary>
        void AddDecision(IVideoChannel channel, Decision decision, TimeSpan keep, int frozenCounter);
        void Reset();
    }
}
