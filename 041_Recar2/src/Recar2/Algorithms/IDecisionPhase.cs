/*
 * A phase that returns decision enumerators for streamed frames, for one standalone frame, or on
 * flush, with optional user data and a reset.
 */
using Dalledor;

namespace Recar2.Algorithms
{
    public interface IDecisionPhase : IPhase
    {
        IDecisionsEnumerator ProcessFrame(FrameData frameData, Dalledor.Framework.IReadOnlyReference<object> userData = null);
        IDecisionsEnumerator Flush();
        IDecisionsEnumerator ProcessSingleFrame(FrameData frameData, Dalledor.Framework.IReadOnlyReference<object> userData = null);
        void Reset();
    }
}
