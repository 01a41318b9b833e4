namespace Dalledor.Framework;

/// <summary>
/// A shared value that <see cref="Reference{T}"/> objects hold by count: the value lives while at
/// least one reference holds it.
/// </summary>
public interface IValueSource<T>
{
    /// <summary>
    /// Adds a holder and returns the value.
    /// </summary>
    T AddReference();

    /// <summary>
    /// Drops a holder; the last one frees the value.
    /// </summary>
    void Release();
}
