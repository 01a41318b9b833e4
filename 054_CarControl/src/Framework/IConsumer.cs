/*
 * A named consumer of T objects, with a void ConsumeAsync entry point.
 */
namespace CarControl.Framework
{
    public interface IConsumer<in T>
    {
        string Name { get; }

        void ConsumeAsync(T consumableObject);
    }
}
