using Dalledor.Verify;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Provides storage for setting's value, based on custom delegates.
/// </summary>
/// <typeparam name="T">Type of setting's value.</typeparam>
public sealed class VirtualSettingStorage<T> : ISettingValueStorage<T>
{
    /// <summary>
    /// Both delegates are required, so Value never has to check for a missing accessor.
    /// </summary>
    private readonly Func<T> _get;
    private readonly Action<T> _set;
    /// <summary>
    /// Initializes a new instance of the <see cref="VirtualSettingStorage{T}"/> class with given accessors.
    /// </summary>
    /// <param name="getFunc">The delegate which gets a current setting's value.</param>
    /// <param name="setFunc">The delegate that sets/applies new value for this setting.</param>
    /// <exception cref="ArgumentNullException"><paramref name="getFunc"/> or <paramref name="setFunc"/> is null.</exception>
    public VirtualSettingStorage(Func<T> getFunc, Action<T> setFunc)
    {
        Argument.IsNotNull(getFunc, nameof(getFunc));
        Argument.IsNotNull(setFunc, nameof(setFunc));
        _get = getFunc;
        _set = setFunc;
    }

    /// <summary>
    /// The untyped setter casts to T; null for a value type T or a value of another type throws
    /// InvalidCastException or NullReferenceException here.
    /// </summary>
    object? ISettingValueStorage.Value { get => _get(); set => _set((T)value!); }
    /// <summary>
    /// Gets or sets the value represented by the storage.
    /// </summary>
    public T Value { get => _get(); set => _set(value); }
}
