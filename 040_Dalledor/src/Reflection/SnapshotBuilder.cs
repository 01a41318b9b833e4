/*
 * Produces a modified copy of an immutable object whose public properties each pair with one
 * parameter of its single public constructor. For each type T, the property-to-parameter mapping
 * is worked out once and kept in static fields shared by all builders. Each builder captures the
 * instance's property values into an array laid out in constructor-parameter order. The SetValue
 * overloads overwrite entries by name, PropertyInfo or lambda. Build passes the array to the
 * constructor, or returns the original instance when nothing changed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Dalledor.Reflection
{
	public static class SnapshotBuilder
	{
		public static SnapshotBuilder<T> Create<T>(T instance) where T : class
		{
			return new SnapshotBuilder<T>(instance);
		}
	}

	public class SnapshotBuilder<T> where T : class
	{
		private static readonly object _offsetsLock = new object();
		/// <summary>
		/// Maps each public property to its constructor parameter index; shared by all builders of
		/// T and filled once by EnsureOffsetsInitialized.
		/// </summary>
		private static Dictionary<PropertyInfo, int>? _offsets;
		private static ConstructorInfo? _ctor;
		/// <summary>
		/// One slot per constructor parameter, holding the captured values and any edits in
		/// argument order.
		/// </summary>
		private readonly object?[] _values;

		[MemberNotNull(nameof(_offsets))]
        private static void EnsureOffsetsInitialized()
        {
            // This fast path skips the lock once the mapping exists; the second check inside the
            // lock handles threads that raced past this one.
            if (_offsets != null)
            {
                return;
            }
            lock (_offsetsLock)
            {
                if (_offsets != null)
                {
                    return;
                }
                var type = typeof(T);
                var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public);
                // The single constructor defines the layout. For example, a type with both a
                // public parameterless constructor and a public full one is rejected.
                if (ctors.Length != 1)
                    throw new InvalidOperationException("Specified instance does not look like a valid snapshot type (must have exactly 1 public constructor).");
                var ctor = ctors[0];
                var offsets = new Dictionary<PropertyInfo, int>();
                // A copy: mono hands out the constructor's own array, which the loop below changes.
                var ctorParameters = (ParameterInfo?[])ctor.GetParameters().Clone();
                var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                foreach (var property in properties)
                {
                    var found = false;
                    for (var i = 0; i < ctorParameters.Length; i++)
                    {
                        var parameter = ctorParameters[i];
                        if (parameter == null)
                            continue;
                        // A pair needs the exact same type and a name that is equal ignoring case.
                        // For example, property Id of type int pairs with parameter id of type
                        // int, but not with id of type long.
                        if (parameter.ParameterType == property.PropertyType && string.Equals(parameter.Name, property.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            // Nulling the slot stops a second property from claiming the same
                            // parameter.
                            ctorParameters[i] = null;
                            offsets.Add(property, i);
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        throw new InvalidOperationException($"Specified instance does not look like a valid snapshot type (failed to match property '{property.Name}' with constructor parameter).");
                }
                // Every parameter must have been claimed, so no constructor argument is left
                // without a property to supply it.
                if (ctorParameters.Any(p => p != null))
                    throw new InvalidOperationException("Specified instance does not look like a valid snapshot type (have unmatched constructor parameters).");
                // These are assigned only after all checks pass, so a type that fails validation
                // leaves them null and throws again on every later attempt.
                _offsets = offsets;
                _ctor = ctor;
            }
        }

        [MemberNotNull(nameof(_offsets))]
        private static object?[] CaptureValues(T snapshot)
        {
            EnsureOffsetsInitialized();
            // After validation the property count equals the parameter count, so every pair.Value
            // is a valid index into this array.
            var values = new object?[_offsets.Count];
            foreach (var pair in _offsets)
            {
                values[pair.Value] = pair.Key.GetValue(snapshot);
            }
            return values;
        }

		public SnapshotBuilder(T snapshot)
		{
			Verify.Argument.IsNotNull(snapshot, nameof(snapshot));
			// A type that fails validation surfaces here as an InvalidOperationException thrown
			// from this constructor.
			_values = CaptureValues(snapshot);
			Initial = snapshot;
		}

		[NotNull]
		public T Initial { get; }

		public bool IsModified { get; private set; }

		private void SetValue(int index, object? value)
		{
			// Values are compared with object.Equals, so assigning an equal value, such as a boxed
			// 5 over a boxed 5, leaves IsModified false. Once true, it stays true even if a later
			// call restores the original value.
			if (!object.Equals(_values[index], value))
			{
				_values[index] = value;
				IsModified = true;
			}
		}

        private static int RequireProperty(PropertyInfo propertyInfo)
        {
            // This relies on _offsets already being filled, which constructing a builder
            // guarantees.
            if (!_offsets.TryGetValue(propertyInfo, out var index))
            {
                // The fallback matches on name and exact type, so a PropertyInfo that differs only
                // by its ReflectedType still resolves.
                foreach (var propEntry in _offsets)
                {
                    if (propEntry.Key.Name != propertyInfo.Name)
                        continue;
                    if (propEntry.Key.PropertyType != propertyInfo.PropertyType)
                        continue;
                    return propEntry.Value;
                }
                throw new ArgumentException("Unable to find the specified property.", nameof(propertyInfo));
            }
            return index;
        }

        private static void EnsureCanAssign(PropertyInfo propertyInfo, object? value)
        {
            if (value != null)
            {
                if (!propertyInfo.PropertyType.IsAssignableFrom(value.GetType()))
                    throw new ArgumentException("Invalid value type.", nameof(value));
            }
            else
            {
                // Null is refused only for value types that are not Nullable. For example, int
                // rejects null, while int? and string accept it.
                if (propertyInfo.PropertyType.IsValueType && Nullable.GetUnderlyingType(propertyInfo.PropertyType) == null)
                    throw new ArgumentException($"Cannot assign null to {propertyInfo.Name}.", nameof(value));
            }
        }

		public void SetValue(string propertyName, object? value)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(propertyName, nameof(propertyName));
            // This name match is exact and case-sensitive, unlike the case-insensitive pairing of
            // properties with parameters.
            foreach (var propEntry in _offsets)
            {
                if (propEntry.Key.Name == propertyName)
                {
                    EnsureCanAssign(propEntry.Key, value);
                    SetValue(propEntry.Value, value);
                    return;
                }
            }
            throw new ArgumentException("Unable to find the specified property.", nameof(propertyName));
		}

		public void SetValue(PropertyInfo propertyInfo, object? value)
		{
			Verify.Argument.IsNotNull(propertyInfo, nameof(propertyInfo));
            var index = RequireProperty(propertyInfo);
            EnsureCanAssign(propertyInfo, value);
            SetValue(index, value);
		}

        public void SetValue<V>(Expression<Func<T, V>> property, V value)
        {
            Verify.Argument.IsNotNull(property, nameof(property));
            // This accepts x => x.Prop, and also the form where the compiler wraps the member
            // access in a Convert node because V differs from the property type, such as object
            // for an int property.
            var propertyInfo = (((property.Body as MemberExpression)?.Member ?? ((property.Body as UnaryExpression)?.Operand as MemberExpression)?.Member) as PropertyInfo);
            if (propertyInfo == null)
                throw new ArgumentException("Unable to extract property info from the specified expression.", nameof(property));
            var index = RequireProperty(propertyInfo);
            SetValue(index, value);

        }

		public T Build()
		{
			if (!IsModified)
				return Initial;
			// The constructor gets every captured value, including any edits, in parameter order,
			// producing a new instance.
			return (T)_ctor.Invoke(_values);
		}
	}
}
