/*
 * Adapts one existing object to ThreadSafeValueSource: Allocate returns that same instance on
 * every call, and Free passes it to the release callback given at construction.
 */
using System;

namespace Dalledor.Framework;

internal sealed class ObjectAsValueSource<T> : ThreadSafeValueSource<T>
    where T : class
{
    public ObjectAsValueSource(T instance, Action<T> onRelease)
    {
        Instance = instance;
        _onRelease = onRelease;
    }

    protected override T Allocate()
    {
        return Instance;
    }

    protected override void Free(T value)
    {
        _onRelease(value);
    }

    private T Instance { get; }

    private readonly Action<T> _onRelease;
}
