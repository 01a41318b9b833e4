/*
 * A disposable source of decisions that TryGetNext writes, one at a time, into a reference the
 * caller supplies.
 */
using System;
using Dalledor.Framework;

namespace Recar2.Algorithms
{
    public interface IDecisionsEnumerator : IDisposable
    {
        int Count { get; }
        bool TryGetNext(Reference<Decision> decisionReference);
    }
}
