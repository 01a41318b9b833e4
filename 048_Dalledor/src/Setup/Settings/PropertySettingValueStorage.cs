using Dalledor.Verify;

using System.Reflection;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Builds a PropertySettingValueStorage{T} closed over a property's runtime type, so callers that
/// only have a PropertyInfo still get a typed ISettingValueStorage.
/// </summary>
public static class PropertySettingValueStorage
{
    /// <summary>
    /// Looks up the (object, PropertyInfo) constructor by exact parameter types; Invoke passes obj
    /// even when it is null, which the constructor accepts only for static properties.
    /// </summary>
    private static ISettingValueStorage _create(object obj, PropertyInfo property)
    {
        // A missing constructor gives a null ConstructorInfo, and the null-conditional turns that
        // into an InvalidOperationException rather than a NullReferenceException.
        return (ISettingValueStorage?)
            typeof(PropertySettingValueStorage<>)
            .MakeGenericType(property.PropertyType)
            .GetConstructor(new Type[] { typeof(object), typeof(PropertyInfo) })?
            .Invoke(new object[] { obj, property })
            ?? throw new InvalidOperationException("Unable to find constructor.");
    }
    /// <summary>
    /// Creates storage that is not bound to any object, so every read and write goes to a static
    /// property.
    /// </summary>
    private static ISettingValueStorage _create(PropertyInfo property)
    {
        // The object?[] argument array lets the single PropertyInfo argument be passed to the
        // one-parameter constructor.
        return (ISettingValueStorage?)
            typeof(PropertySettingValueStorage<>).
            MakeGenericType(property.PropertyType)
            .GetConstructor(new Type[] { typeof(PropertyInfo) })?
            .Invoke(new object?[] { property })
            ?? throw new InvalidOperationException("Unable to find constructor.");
    }

    /// <summary>
    /// Creates and returns a new <see cref="PropertySettingValueStorage{T}"/> using reflection.
    /// </summary>
    /// <param name="obj">Object that contains <paramref name="property"/>.</param>
    /// <param name="property">The property which will be wrapped by the created storage.</param>
    /// <returns>A new instance of <see cref="PropertySettingValueStorage{T}"/>.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="property"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="property"/> is for a non-static property and <paramref name="obj"/> is null.</exception>
    public static ISettingValueStorage Create(object obj, PropertyInfo property)
    {
        Argument.IsNotNull(property, nameof(property));
        // A property without a public getter makes GetGetMethod return null, so this check throws
        // for write-only or non-public-get properties before the rule is even tested.
        Argument.IsFalse(obj is null && !property.GetGetMethod()!.IsStatic, nameof(obj), "Object instance is required for non-static property.");
        return _create(obj, property);
    }

    /// <summary>
    /// Creates and returns a new <see cref="PropertySettingValueStorage{T}"/> using reflection.
    /// </summary>
    /// <param name="property">The property which will be wrapped by the created storage.</param>
    /// <returns>A new instance of <see cref="PropertySettingValueStorage{T}"/>.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="property"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="property"/> is not a static property.</exception>
    public static ISettingValueStorage Create(PropertyInfo property)
    {
        Argument.IsNotNull(property, nameof(property));
        // Only static properties are allowed here, because the created storage carries no instance
        // to read from.
        Argument.IsTrue(property.GetGetMethod()!.IsStatic, nameof(property), "Property must be static.");
        return _create(property);
    }

    /// <summary>
    /// Creates and returns a new <see cref="PropertySettingValueStorage{T}"/> using reflection.
    /// </summary>
    /// <param name="type">Type that contains <paramref name="propertyName"/>.</param>
    /// <param name="propertyName">The name of static property which will be wrapped by the created storage.</param>
    /// <returns>A new instance of <see cref="PropertySettingValueStorage{T}"/>.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="type"/> is null.</exception>
    /// <exception cref="ArgumentException">Property not found; property is not static.</exception>
    public static ISettingValueStorage Create(Type type, string propertyName)
    {
        Argument.IsNotNull(type, nameof(type));
        Argument.IsNeitherNullNorWhitespace(propertyName, nameof(propertyName));
        // GetProperty finds only public properties by default and throws AmbiguousMatchException
        // when several match the name, for example overloaded indexers.
        var property = type.GetProperty(propertyName)!;
        // The null check comes after the lookup because GetProperty returns null for an unknown
        // name, and the following line would otherwise dereference it.
        Argument.IsTrue(property is not null, nameof(propertyName), "Property not found.");
        Argument.IsTrue(property.GetGetMethod()!.IsStatic, nameof(propertyName), "Property must be static.");
        return _create(property);
    }

    /// <summary>
    /// Creates and returns a new <see cref="PropertySettingValueStorage{T}"/> using reflection.
    /// </summary>
    /// <typeparam name="T">Type that contains <paramref name="propertyName"/>.</typeparam>
    /// <param name="propertyName">The name of static property which will be wrapped by the created storage.</param>
    /// <returns>A new instance of <see cref="PropertySettingValueStorage{T}"/>.</returns>
    /// <exception cref="ArgumentException">Property not found; property is not static.</exception>
    public static ISettingValueStorage Create<T>(string propertyName)
    {
        Argument.IsNeitherNullNorWhitespace(propertyName, nameof(propertyName));
        // Same lookup as the Type overload, with the containing type fixed at compile time through
        // T.
        var property = typeof(T).GetProperty(propertyName)!;
        Argument.IsTrue(property is not null, nameof(propertyName), "Property not found.");
        Argument.IsTrue(property.GetGetMethod()!.IsStatic, nameof(propertyName), "Property must be static.");
        return _create(property);
    }

    /// <summary>
    /// Creates and returns a new <see cref="PropertySettingValueStorage{T}"/> using reflection.
    /// </summary>
    /// <param name="obj">Object that contains <paramref name="propertyName"/>.</param>
    /// <param name="propertyName">The name of property which will be wrapped by the created storage.</param>
    /// <returns>A new instance of <see cref="PropertySettingValueStorage{T}"/>.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
    /// <exception cref="ArgumentException">Property not found.</exception>
    public static ISettingValueStorage Create(object obj, string propertyName)
    {
        Argument.IsNotNull(obj, nameof(obj));
        Argument.IsNeitherNullNorWhitespace(propertyName, nameof(propertyName));
        // The runtime type of obj is searched, so properties declared only on a derived class are
        // found even when obj is passed as a base type.
        var property = obj.GetType().GetProperty(propertyName)!;
        Argument.IsTrue(property is not null, nameof(propertyName), "Property not found.");
        return _create(obj, property);
    }
}
