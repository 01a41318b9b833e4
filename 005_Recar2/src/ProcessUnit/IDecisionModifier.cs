using Dalledor.Framework;

using Recar2.Algorithms;

namespace Recar2.ProcessUnit
{
    /// <summary>
    /// Обработчик-моледь процедуры модификации вердиктов
    /// </summary>
    public interface IDecisionModifier
    {
        /// <returns>was modified?</returns>
        bool ModifyDecision(Reference<Decision> decision);
    }
}
