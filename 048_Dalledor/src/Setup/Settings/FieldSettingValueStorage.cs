/*
 * Lets a setting keep its value in a field of an object, or in a static field, reading and writing
 * it through reflection on every access. The static factory builds the generic storage for the
 * field's declared type at run time, for callers that have only a FieldInfo or a field name. The
 * generic class does the actual reads and writes. Nothing is cached, so the setting and the field
 * never hold separate copies of the value.
 */
using System.Reflection;

namespace Dalledor.Setup.Settings;

public static class FieldSettingValueStorage
{
    /// <summary>
    /// This goes through the constructor that takes an object and a FieldInfo, which accepts a null
    /// object only for a static field.
    /// </summary>
    static ISettingValueStorage _create(object obj, FieldInfo field)
    {
        return (ISettingValueStorage)typeof(FieldSettingValueStorage<>)
            .MakeGenericType(field.FieldType)
            .GetConstructor(new Type[] { typeof(object), typeof(FieldInfo) })!
            .Invoke(new object[] { obj, field });
    }

    /// <summary>
    /// This uses the FieldInfo-only constructor, which requires a static field.
    /// </summary>
    static ISettingValueStorage _create(FieldInfo field)
    {
        return (ISettingValueStorage)typeof(FieldSettingValueStorage<>)
            .MakeGenericType(field.FieldType)
            .GetConstructor(new Type[] { typeof(FieldInfo) })!
            .Invoke(new object[] { field });
    }

    public static ISettingValueStorage Create(object obj, FieldInfo field)
    {
        Verify.Argument.IsNotNull(obj, nameof(obj));
        Verify.Argument.IsNotNull(field, nameof(field));

        return _create(obj, field);
    }

    public static ISettingValueStorage Create(FieldInfo field)
    {
        Verify.Argument.IsNotNull(field, nameof(field));
        // A non-static field is rejected here because no instance is given.
        Verify.Argument.IsTrue(field.IsStatic, nameof(field), "Field must be static.");

        return _create(field);
    }

    public static ISettingValueStorage Create(Type type, string fieldName)
    {
        Verify.Argument.IsNotNull(type, nameof(type));
        Verify.Argument.IsNeitherNullNorWhitespace(fieldName, nameof(fieldName));

        // Type.GetField with a name finds only public fields, so a non-public field is reported as
        // not found.
        var field = type.GetField(fieldName);

        Verify.Argument.IsTrue(field != null, nameof(fieldName), "Field not found.");
        Verify.Argument.IsTrue(field!.IsStatic, nameof(fieldName), "Field must be static.");

        return _create(field);
    }

    public static ISettingValueStorage Create<T>(string fieldName)
    {
        Verify.Argument.IsNeitherNullNorWhitespace(fieldName, nameof(fieldName));

        // This performs the same public static field lookup as the Type overload, using T as the
        // declaring type.
        var field = typeof(T).GetField(fieldName);

        Verify.Argument.IsTrue(field != null, nameof(fieldName), "Field not found.");
        Verify.Argument.IsTrue(field!.IsStatic, nameof(fieldName), "Field must be static.");

        return _create(field);
    }

    public static ISettingValueStorage Create(object obj, string fieldName)
    {
        Verify.Argument.IsNotNull(obj, nameof(obj));
        Verify.Argument.IsNeitherNullNorWhitespace(fieldName, nameof(fieldName));

        // The field is looked up among the public fields of the object's runtime type, not its
        // declared type.
        var field = obj.GetType().GetField(fieldName);

        return _create(obj, field!);
    }
}

/// <summary>
/// Typed storage that reads and writes one field through its FieldInfo.
/// </summary>
public sealed class FieldSettingValueStorage<T> : ISettingValueStorage<T>
{
    public FieldSettingValueStorage(FieldInfo fieldInfo)
    {
        Verify.Argument.IsNotNull(fieldInfo, nameof(fieldInfo));
        Verify.Argument.IsTrue(fieldInfo.IsStatic, nameof(fieldInfo), "Field must be static.");

        FieldInfo = fieldInfo;
    }

    public FieldSettingValueStorage(Type type, string fieldName)
    {
        Verify.Argument.IsNotNull(type, nameof(type));
        Verify.Argument.IsNeitherNullNorWhitespace(fieldName, nameof(fieldName));

        var field = type.GetField(fieldName);

        Verify.Argument.IsTrue(field != null, nameof(fieldName), "Field not found.");
        Verify.Argument.IsTrue(field!.IsStatic, nameof(fieldName), "Field must be static.");

        FieldInfo = field!;
    }

    public FieldSettingValueStorage(object obj, FieldInfo fieldInfo)
    {
        Verify.Argument.IsNotNull(fieldInfo, nameof(fieldInfo));
        // A null object is allowed only for a static field, where reflection ignores the instance.
        Verify.Argument.IsFalse(obj == null && !fieldInfo.IsStatic, nameof(obj), "Object instance required for non-static field.");

        Object = obj;
        FieldInfo = fieldInfo;
    }

    public FieldSettingValueStorage(object obj, string fieldName)
    {
        Verify.Argument.IsNotNull(obj, nameof(obj));
        Verify.Argument.IsNeitherNullNorWhitespace(fieldName, nameof(fieldName));

        Object = obj;
        // An unknown name is rejected right away, so FieldInfo is never null.
        FieldInfo = obj.GetType().GetField(fieldName) ?? throw new ArgumentException("Field not found.", nameof(fieldName));
    }

    public object Object { get; }
    public FieldInfo FieldInfo { get; }

    object? ISettingValueStorage.Value
    {
        get => FieldInfo.GetValue(Object);
        // Boxed values go straight to reflection, and FieldInfo.SetValue rejects a value that
        // cannot be assigned to the field's type.
        set => FieldInfo.SetValue(Object, value);
    }

    public T Value
    {
        // The cast expects T to match the field's type, which the factory guarantees by building
        // the storage from the FieldType.
        get => (T)FieldInfo.GetValue(Object)!;
        set => FieldInfo.SetValue(Object, value);
    }
}
