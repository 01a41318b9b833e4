namespace Dalledor.Framework;

/// <summary>
/// Counts the holders under a lock: the first one allocates the value, the last one frees it. Once
/// freed, the next holder allocates again.
/// </summary>
public abstract class ThreadSafeValueSource<T> : IValueSource<T>
{
    public T AddReference()
    {
        lock (_syncRoot)
        {
            // The count goes up only after a successful Allocate, so a throwing Allocate leaves the
            // source unheld.
            if (_referenceCount == 0)
            {
                _value = Allocate();
            }

            ++_referenceCount;
            return _value;
        }
    }

    public void Release()
    {
        lock (_syncRoot)
        {
            Verify.State.IsTrue(_referenceCount > 0, "Value is not referenced.");

            if (--_referenceCount == 0)
            {
                var value = _value;
                _value = default!;

                // Free runs under the lock, so a new holder cannot get the value before it is
                // freed.
                Free(value);
            }
        }
    }

    protected abstract T Allocate();

    protected abstract void Free(T value);

    private readonly object _syncRoot = new object();
    private int _referenceCount;
    private T _value = default!;
}
