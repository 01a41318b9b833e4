namespace Dalledor.Framework;

/// <summary>
/// A reference that can be read and copied, but not pointed elsewhere.
/// </summary>
public interface IReadOnlyReference<T>
{
    /// <summary>
    /// Gets the value, or the default when the reference holds none.
    /// </summary>
    T Value { get; }

    bool HasValue { get; }

    /// <summary>
    /// Returns a new reference holding the same value (its holder count goes up).
    /// </summary>
    Reference<T> Copy();

    /// <summary>
    /// Makes <paramref name="target"/> hold the same value as this reference, or none.
    /// </summary>
    void CopyTo(Reference<T> target);
}
