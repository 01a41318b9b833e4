namespace Dalledor.Framework;

/// <summary>
/// Factory methods let the reference's type argument be inferred.
/// </summary>
public static class Reference
{
    public static Reference<T> Create<T>(IValueSource<T> valueSource)
    {
        var reference = new Reference<T>();
        reference.ReferenceValue(valueSource);
        return reference;
    }

    /// <summary>
    /// A reference to an instance handed over to it: when the last reference lets go, the instance
    /// is disposed, if it is disposable.
    /// </summary>
    public static Reference<T> FromInstance<T>(T instance)
        where T : class
    {
        return Create(ValueSource.FromInstance(instance));
    }

    /// <summary>
    /// Returns a new reference to the same value, or <see langword="null"/> for a null reference.
    /// </summary>
    [CanBeNull]
    public static Reference<T>? Copy<T>([CanBeNull] IReadOnlyReference<T>? reference)
    {
        return reference?.Copy();
    }
}
