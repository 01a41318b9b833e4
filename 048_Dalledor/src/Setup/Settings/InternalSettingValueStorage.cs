/*
 * Keeps a setting's value in memory. Its static factory builds the generic storage for a type
 * known only at run time, starting either at default(T) or at a given value.
 */
namespace Dalledor.Setup.Settings;

public static class InternalSettingValueStorage
{
    static ISettingValueStorage _create(Type type)
    {
        return (ISettingValueStorage)typeof(InternalSettingValueStorage<>)
            .MakeGenericType(type)
            .GetConstructor(Type.EmptyTypes)!
            .Invoke(null);
    }

    static ISettingValueStorage _create(Type type, object value)
    {
        // The lookup asks for a constructor whose single parameter is the given type, so the value
        // must be of that type.
        return (ISettingValueStorage)typeof(InternalSettingValueStorage<>)
            .MakeGenericType(type)
            .GetConstructor(new Type[] { type })!
            .Invoke(new object[] { value });
    }

    public static ISettingValueStorage Create(Type type)
    {
        Verify.Argument.IsNotNull(type, nameof(type));
        return _create(type);
    }

    public static ISettingValueStorage Create(Type type, object value)
    {
        Verify.Argument.IsNotNull(type, nameof(type));
        return _create(type, value);
    }
}

public sealed class InternalSettingValueStorage<T> : ISettingValueStorage<T>
{
    public InternalSettingValueStorage()
    {
    }

    public InternalSettingValueStorage(T value)
    {
        Value = value;
    }

    object? ISettingValueStorage.Value
    {
        get => Value;
        // The non-generic setter casts the object to T, so null works only when T accepts null.
        set => Value = (T)value!;
    }

    /// <summary>
    /// The storage starts at default(T) unless a value is passed to the constructor.
    /// </summary>
    public T Value { get; set; } = default!;
}
