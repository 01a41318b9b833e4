/*
 * Recycles objects while keeping only weak references to the items that were returned, so the
 * garbage collector may reclaim them while they sit in the pool. Take discards references until it
 * finds one whose target is still alive, and calls the factory when none is left. Return wraps the
 * object in a new weak reference and adds it to a concurrent bag.
 */
using System;
using System.Collections.Concurrent;
using Dalledor.Verify;

namespace Recar2.Algorithms.MemoryManagement
{
    /// <summary> 
    /// Thread-safe.
    /// </summary>
    public sealed class WeakReferencedObjectsPool<T> : IObjectsPool<T>
        where T : class
    {
        private readonly Func<T> _factory;
        private readonly ConcurrentBag<WeakReference<T>> _items;


        public WeakReferencedObjectsPool(Func<T> factory)
        {
            Argument.IsNotNull(factory, "factory");
                
            _factory = factory;
            _items = new ConcurrentBag<WeakReference<T>>();
        }


        public T Take()
        {
            WeakReference<T> reference;
            while (_items.TryTake(out reference))
            {
                T value;
                if (reference.TryGetTarget(out value))
                {
                    return value;
                }
            }

            return _factory();
        }


        public void Return(T @object)
        {
            Argument.IsNotNull(@object, "@object");
            _items.Add(new WeakReference<T>(@object));
        }
    }
}
