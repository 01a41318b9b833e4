using Dalledor.Verify;

using System.Reflection;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Provides storage for setting's value, based on <see cref="PropertyInfo"/>.
/// <para/>When a property is static, <see cref="Object"/> is null.
/// </summary>
public sealed class PropertySettingValueStorage<T> : ISettingValueStorage<T>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PropertySettingValueStorage{T}"/> for given property and unbound object.
    /// </summary>
    /// <param name="propertyInfo">The property which represents the storage.</param>
    public PropertySettingValueStorage(PropertyInfo propertyInfo)
    {
        // No static check is done here, so a non-static property reaches GetValue with a null
        // target and fails only on the first read or write.
        Argument.IsNotNull(propertyInfo, nameof(propertyInfo));
        PropertyInfo = propertyInfo;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertySettingValueStorage{T}"/> for static property.
    /// </summary>
    /// <param name="type">Type that contains <paramref name="propertyName"/>.</param>
    /// <param name="propertyName">The name of static property which represents the storage.</param>
    /// <exception cref="ArgumentNullException"><paramref name="type"/> is null.</exception>
    /// <exception cref="ArgumentException">Property not found; property is not static.</exception>
    public PropertySettingValueStorage(Type type, string propertyName)
    {
        Argument.IsNotNull(type, nameof(type));
        Argument.IsNeitherNullNorWhitespace(propertyName, nameof(propertyName));
        // Public properties only; a non-public static property is reported as not found.
        var property = type.GetProperty(propertyName);
        Argument.IsTrue(property is not null, nameof(propertyName), "Property not found.");
        var getMethod = property!.GetGetMethod();
        // Unlike the other constructors, this one also rejects a property without a public getter,
        // instead of throwing NullReferenceException.
        Argument.IsTrue(getMethod is not null && getMethod.IsStatic, nameof(propertyName), "Property must be static.");
        PropertyInfo = property;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertySettingValueStorage{T}"/> for given property and bound object.
    /// </summary>
    /// <param name="obj">Object that contains <paramref name="propertyInfo"/> or null if property is static.</param>
    /// <param name="propertyInfo">The property which represents the storage.</param>
    /// <exception cref="ArgumentNullException"><paramref name="propertyInfo"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="propertyInfo"/> is not static and <paramref name="obj"/> is null.</exception>
    public PropertySettingValueStorage(object? obj, PropertyInfo propertyInfo)
    {
        Argument.IsNotNull(propertyInfo, nameof(propertyInfo));
        // When obj is given for a static property it is kept, and reflection ignores it on static
        // access.
        Argument.IsFalse(obj is null && !propertyInfo.GetGetMethod()!.IsStatic, nameof(obj), "Object instance is required for non-static property.");
        Object = obj;
        PropertyInfo = propertyInfo;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertySettingValueStorage{T}"/> for given property and bound object.
    /// </summary>
    /// <param name="obj">Object that contains <paramref name="propertyName"/>.</param>
    /// <param name="propertyName">The name of property which represents the storage.</param>
    public PropertySettingValueStorage(object obj, string propertyName)
    {
        Argument.IsNotNull(obj, nameof(obj));
        Argument.IsNeitherNullNorWhitespace(propertyName, nameof(propertyName));
        Object = obj;
        // The property is looked up on the runtime type of obj, and an unknown name throws
        // ArgumentException before the instance is usable.
        PropertyInfo = obj.GetType().GetProperty(propertyName) ?? throw new ArgumentException("Property not found.", nameof(propertyName));
    }

    /// <summary>
    /// Gets the object that contains <see cref="PropertyInfo"/>.
    /// <para/>When a property is static, <see cref="Object"/> is null.
    /// </summary>
    public object? Object { get; }
    /// <summary>
    /// Gets the property represented by the storage.
    /// </summary>
    public PropertyInfo PropertyInfo { get; }

    /// <summary>
    /// The untyped accessor skips the cast to T, so a value of the wrong type fails inside
    /// PropertyInfo.SetValue rather than at a cast.
    /// </summary>
    object? ISettingValueStorage.Value { get => PropertyInfo.GetValue(Object, null); set => PropertyInfo.SetValue(Object, value, null); }
    /// <summary>
    /// Gets or sets the property value represented by the storage.
    /// </summary>
    public T Value { get => (T)PropertyInfo.GetValue(Object, null)!; set => PropertyInfo.SetValue(Object, value, null); }
}
