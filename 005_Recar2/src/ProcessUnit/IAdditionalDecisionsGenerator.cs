using Dalledor.Video;

using Recar2.Algorithms;

namespace Recar2.ProcessUnit
{
    /// <summary>
    /// Обработчик-моледь процедуры генерации доп. вердиктов
    /// </summary>
    public interface IAdditionalDecisionsGenerator
    {
        /// <summary>
        /// Produces extra decisions from the given data as an enumerator.
        /// </summary>
        IDecisionsEnumerator GenerateAdditionalDecisions(GenerateDecisionData data);
    }
}
