/*
 * Builds setting storages that read and write a member of a live object, and collects the settings
 * declared by attributes on an object's public properties. The expression-based CreateStorage
 * compiles a getter and a setter bound to the given instance. CreateStorageByStruct and
 * CreateStorageByRoi pass only member names, which the storages resolve by reflection.
 * StructSettingValueStorage exposes one property inside a struct-typed property: a write copies
 * the struct out, changes the copy and assigns it back to the owner. GetSettings yields one
 * setting per attributed property, logging and skipping those whose creation fails.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq.Expressions;

using Dalledor;
using Dalledor.Verify;
using Dalledor.Diagnostics.Logs;
using Dalledor.Setup.Settings;

using Recar2.Core;
using Dalledor.IPL.Primitives;
#pragma warning disable IDE0060 // Remove unused parameter

namespace Recar2;

internal static class SettingUtility
{
    /// <summary>
    /// Создает хранилище параметра свойства экземпляра объекта <see cref="MemberInfo.MemberType"/> = <see cref="MemberTypes.Property"/>, <see cref="MemberTypes.Field"/>
    /// </summary>
    /// <param name="instance">Экземпляр объекта.</param>
    /// <param name="memberExpression">Выражение свойства или поля.</param>
    public static ISettingValueStorage<TProperty> CreateStorage<TObject, TProperty>(TObject instance, Expression<Func<TObject, TProperty>> memberExpression)
        where TObject : class
    {
        Argument.IsNotNull(instance);
        Argument.IsNotNull(memberExpression);

        // Only the member at the top of the lambda body is used, and the lambda parameter is
        // replaced by the instance as a constant. A body that is not a member access, such as a
        // conversion or a method call, fails this cast.
        var memberInfo = ((MemberExpression)memberExpression.Body).Member;

        Expression member;
        if (memberInfo is PropertyInfo pi)
        {
            member = Expression.Property(Expression.Constant(instance), pi);
        }
        else if (memberInfo is FieldInfo fi)
        {
            member = Expression.Field(Expression.Constant(instance), fi);
        }
        else
        {
            throw new ArgumentException();
        }

        var valueParameter = Expression.Parameter(typeof(TProperty));
        var getter = Expression.Lambda<Func<TProperty>>(member).Compile();
        // Both delegates act on the captured instance at call time, so reads see later changes.
        // Expression.Assign throws for a property without a setter.
        var setter = Expression.Lambda<Action<TProperty>>(Expression.Assign(member, valueParameter), valueParameter).Compile();

        return new VirtualSettingStorage<TProperty>(getter, setter);
    }

    /// <summary>
    /// Создает хранилище параметра по функции установки и получения параметра.
    /// </summary>
    /// <param name="getter">Функция получения параметра.</param>
    /// <param name="setter">Функция установки параметра.</param>
    public static ISettingValueStorage CreateStorage<T>(Func<T> getter, Action<T> setter)
    {
        Argument.IsNotNull(getter);
        Argument.IsNotNull(setter);

        return new GetAndSetSettingValueStorage<T>(getter, setter);
    }

    public static ISettingValueStorage CreateStorageByStruct<TObject, TProperty1, TProperty2>(TObject instance, Expression<Func<TObject, TProperty1>> memberExpression1, Expression<Func<TProperty1, TProperty2>> memberExpression2)
        where TObject : class
        where TProperty1 : struct
    {
        Argument.IsNotNull(instance);
        Argument.IsNotNull(memberExpression1);
        Argument.IsNotNull(memberExpression2);

        // Only the member names survive; the struct storage looks them up again on the runtime
        // types. TProperty2 becomes the stored value type.
        var memberInfo1 = ((MemberExpression)memberExpression1.Body).Member;
        var memberInfo2 = ((MemberExpression)memberExpression2.Body).Member;

        return new StructSettingValueStorage<TProperty1, TProperty2>(instance, memberInfo1.Name, memberInfo2.Name);
    }

    public static ISettingValueStorage CreateStorageByRoi<TObject, TProperty>(TObject instance, Expression<Func<TObject, AreaF>> memberExpression1, Expression<Func<AreaF, TProperty>> memberExpression2)
        where TObject : class
        where TProperty : struct
    {
        Argument.IsNotNull(instance);
        Argument.IsNotNull(memberExpression1);
        Argument.IsNotNull(memberExpression2);

        var memberInfo1 = ((MemberExpression)memberExpression1.Body).Member;
        var memberInfo2 = ((MemberExpression)memberExpression2.Body).Member;

        // TProperty is not passed on; the area storage receives just the two member names.
        return new AreaSettingValueStorage(instance, memberInfo1.Name, memberInfo2.Name);

    }

    public static IEnumerable<ISetting> GetSettings(object obj)
    {
        Argument.IsNotNull(obj);

        // Includes inherited public instance properties; static and non-public ones are never
        // considered.
        foreach (var pi in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            ISetting? sett = null;
            try
            {
                // A property without SettingAttribute gives null and is skipped. Critical
                // exceptions are not caught and end the enumeration.
                sett ??= pi.GetCustomAttribute<SettingAttribute>(true)?.CreateSetting(obj, pi);
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error($"Ошибка регистрации параметра: {pi.Name}.", e);
            }
            if (sett is not null)
                yield return sett;
        }
    }

    /// <summary>
    /// Example: an int 5 with a double default goes through Convert.ChangeType and gives 5.0. A
    /// string "abc" with an int default fails to convert and gives the default.
    /// </summary>
    private static T Unbox<T>(object? val, T def)
    {
        if (val is null)
            return def;

        if (val is T)
            return (T)val;

        try
        {
            return (T)Convert.ChangeType(val, typeof(T));
        }
        catch
        {
            return def;
        }
    }

    private static readonly ILog Log = LogManager.GetLog(typeof(SettingUtility));
}

/// <summary>
/// Хранилище структуры как параметра свойства. Обрабатывает первый уровень структуры.
/// </summary>
internal class StructSettingValueStorage<T, TValue> : ISettingValueStorage<TValue> where T : struct
{
    /// <summary>
    /// The outer property is looked up by name on the instance's runtime type. It must exist and
    /// have exactly type T, or the check below rejects the name.
    /// </summary>
    public StructSettingValueStorage(object instance, string propertyName, string propPropertyName)
    {
        Argument.IsNotNull(instance);
        Argument.IsNeitherNullNorEmpty(propertyName);
        Argument.IsNeitherNullNorEmpty(propPropertyName);

        _instance = instance;
        _propPropertyName = propPropertyName;
        _pi = _instance.GetType().GetProperty(propertyName);
        Argument.IsTrue(_pi?.PropertyType == typeof(T), nameof(propertyName));
    }

    public object? GetValue()
    {
        var obj = _pi.GetValue(_instance);
        // The inner property is resolved on each call; if no such name exists, null is returned.
        var pi = obj.GetType().GetProperty(_propPropertyName);
        return pi?.GetValue(obj);
    }

    public void SetValue(object? value)
    {
        // The unboxed struct is a copy, so changing it cannot reach the owner until it is assigned
        // back.
        var oldObj = (T)_pi.GetValue(_instance);
        var pi = oldObj.GetType().GetProperty(_propPropertyName);
        var obj = CreateNewStruct(pi, oldObj, (TValue)value);
        _pi.SetValue(_instance, obj);
    }

    /// <summary>
    /// PropertyInfo.SetValue on the boxed object changes the box, not the val parameter, so the box
    /// is unboxed and returned. Derived storages can override this to build the new struct another
    /// way.
    /// </summary>
    protected virtual T CreateNewStruct(PropertyInfo pi, T val, TValue value)
    {
        object? obj = val;
        pi.SetValue(obj, value);
        return (T)obj;
    }

    public TValue Value
    {
        get => (TValue)GetValue();
        set => SetValue(value);
    }
    /// <summary>
    /// The non-generic interface forwards to the typed property, casting in both directions.
    /// </summary>
    object? ISettingValueStorage.Value { get => Value; set => Value = (TValue)value!; }

    private readonly object _instance;
    private readonly string _propPropertyName;
    private readonly PropertyInfo _pi;
}
