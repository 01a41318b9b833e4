using System;

namespace Dalledor.Framework;

/// <summary>
/// Holds one counted value of an <see cref="IValueSource{T}"/>. The value is freed when its last
/// reference lets go of it, so copies share a value without owning it alone.
/// </summary>
public sealed class Reference<T> : IReadOnlyReference<T>, IDisposable
{
    public T Value => _value;

    public bool HasValue => _valueSource != null;

    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Takes a hold on the value of <paramref name="valueSource"/> and lets go of the one held
    /// before.
    /// </summary>
    public void ReferenceValue(IValueSource<T> valueSource)
    {
        Verify.Argument.IsNotNull(valueSource, nameof(valueSource));
        Verify.State.IsNotDisposed(this, IsDisposed);

        // The new hold is taken first, so referencing the same source again never frees its value
        // in between.
        var value = valueSource.AddReference();
        var previous = _valueSource;

        _valueSource = valueSource;
        _value = value;

        previous?.Release();
    }

    /// <summary>
    /// Lets go of the held value; does nothing when there is none.
    /// </summary>
    public void UnreferenceValue()
    {
        var previous = _valueSource;
        if (previous == null)
        {
            return;
        }

        _valueSource = null;
        _value = default!;

        previous.Release();
    }

    public Reference<T> Copy()
    {
        var copy = new Reference<T>();
        CopyTo(copy);
        return copy;
    }

    public void CopyTo(Reference<T> target)
    {
        Verify.Argument.IsNotNull(target, nameof(target));

        var valueSource = _valueSource;
        if (valueSource != null)
        {
            target.ReferenceValue(valueSource);
        }
        else
        {
            target.UnreferenceValue();
        }
    }

    /// <summary>
    /// Hands the held value over to <paramref name="target"/>; this reference is left empty.
    /// </summary>
    public void MoveTo(Reference<T> target)
    {
        // The target holds the value before this reference lets go, so it is never freed in
        // between.
        CopyTo(target);
        UnreferenceValue();
    }

    /// <summary>
    /// Takes over the value of <paramref name="source"/>, which is left empty.
    /// </summary>
    public void MoveFrom(Reference<T> source)
    {
        Verify.Argument.IsNotNull(source, nameof(source));

        source.MoveTo(this);
    }

    /// <summary>
    /// Takes over the value of <paramref name="source"/>, whose value type derives from
    /// <typeparamref name="T"/>; the source is left empty.
    /// </summary>
    public void MoveFrom<TSource>(Reference<TSource> source)
        where TSource : T
    {
        Verify.Argument.IsNotNull(source, nameof(source));

        var valueSource = source._valueSource;
        if (valueSource != null)
        {
            ReferenceValue(new DerivedValueSource<TSource>(valueSource));
        }
        else
        {
            UnreferenceValue();
        }

        source.UnreferenceValue();
    }

    public void Dispose()
    {
        if (!IsDisposed)
        {
            UnreferenceValue();
            IsDisposed = true;
        }
    }

    /// <summary>
    /// Holds a value source of a derived type as a source of <typeparamref name="T"/>.
    /// </summary>
    private sealed class DerivedValueSource<TSource> : IValueSource<T>
        where TSource : T
    {
        public DerivedValueSource(IValueSource<TSource> valueSource)
        {
            _valueSource = valueSource;
        }

        public T AddReference() => _valueSource.AddReference();

        public void Release() => _valueSource.Release();

        private readonly IValueSource<TSource> _valueSource;
    }

    private IValueSource<T>? _valueSource;
    private T _value = default!;
}
