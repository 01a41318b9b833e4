using System;

namespace Dalledor.Framework;

/// <summary>
/// A strong or weak reference to a delegate (see <see cref="DelegateReference"/>).
/// </summary>
public interface IDelegateReference<out T>
    where T : Delegate
{
    /// <summary>
    /// Gets the delegate, or <see langword="null"/> once a weakly held subscriber was collected.
    /// </summary>
    [CanBeNull]
    T Target { get; }
}
