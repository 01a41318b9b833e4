/*
 * Produces a representation as T, optionally within a shared representation context.
 */
namespace CarControl.DataStorage
{
    public interface IRepresentable<out T>
    {
        T Represent(IRepresentationContext context = null);
    }
}
