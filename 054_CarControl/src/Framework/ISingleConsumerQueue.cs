/*
 * Accepts items of type T through Enqueue.
 */
namespace CarControl.Framework
{
    public interface ISingleConsumerQueue<in T>
    {
        void Enqueue(T consumableObject);
    }
}
