/*
 * Contract for an object that accepts Decision values through one method.
 */
using Recar2.Algorithms;

namespace Recar2.Core
{
    public interface IVSDecisionReceiver
    {
        void ProcessDecison(Decision decision);
    }
}
