/*
 * Generic factory contract, covariant in its phase type, creating phases per requester.
 */
namespace Recar2.Algorithms 
{
    public interface IPhaseFactory<out T> where T : class, IPhase
    {
        T CreatePhase(string requester);
    }
}
