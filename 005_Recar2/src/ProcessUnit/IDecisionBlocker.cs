using Recar2.Algorithms;

namespace Recar2.ProcessUnit
{
    /// <summary>
    /// Обработчик-блокировщик вердиктов, который управляет необходимостью публикации вердиктов дальше
    /// </summary>
    public interface IDecisionBlocker
    {
        /// <summary>
        /// A true result stops the decision from being published, and reason explains why.
        /// </summary>
        bool ShouldBlock(Decision decision, out string reason);
    }
}
