/*
 * An object that can be frozen: Freeze returns a T and IsFrozen reports the state.
 */
namespace CarControl
{
    public interface IFreezable<T>
    {
        bool IsFrozen { get; }

        T Freeze();
    }
}
