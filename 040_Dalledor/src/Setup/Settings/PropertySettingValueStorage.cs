/*
 * Adapts a property, reached through reflection, to the setting storage interface. The static
 * factory picks the generic storage type at run time by closing PropertySettingValueStorage<T>
 * over the property's own type and invoking the matching constructor. As a result, callers that
 * only hold a PropertyInfo still get storage whose T equals the property type. The generic class
 * reads and writes the property on Object, which stays null for static properties, and passes a
 * null index on every get and set.
 */
using System;
using System.Reflection;

namespace Dalledor.Setup.Settings
{
	public static class PropertySettingValueStorage
	{
		private static ISettingValueStorage _create(object obj, PropertyInfo property)
		{
			// Closes the generic type over the property type (for example, an int property yields
			// PropertySettingValueStorage<int>), then finds the (object, PropertyInfo) constructor
			// and invokes it.
			Type type = typeof(PropertySettingValueStorage<>).MakeGenericType(property.PropertyType);
			var ctor = type.GetConstructor(new[] {typeof(object), typeof(PropertyInfo)});
			return (ISettingValueStorage)ctor.Invoke(new[] {obj, property});
		}

		private static ISettingValueStorage _create(PropertyInfo property)
		{
			Type type = typeof(PropertySettingValueStorage<>).MakeGenericType(property.PropertyType);
			var ctor = type.GetConstructor(new[] {typeof(PropertyInfo)});
			return (ISettingValueStorage)ctor.Invoke(new[] {property});
		}

		public static ISettingValueStorage Create(object obj, PropertyInfo property)
		{
			Verify.Argument.IsNotNull(property, "property");
			// A null obj passes only when the getter is static; GetGetMethod returns only a public
			// getter.
			Verify.Argument.IsFalse(obj == null && property.GetGetMethod().IsStatic == false, "obj", "Object instance is required for non-static property.");

			return _create(obj, property);
		}

		public static ISettingValueStorage Create(PropertyInfo property)
		{
			Verify.Argument.IsNotNull(property, "property");
			Verify.Argument.IsTrue(property.GetGetMethod().IsStatic, "property", "Property must be static.");

			return _create(property);
		}

		public static ISettingValueStorage Create(Type type, string propertyName)
		{
			Verify.Argument.IsNotNull(type, "type");
			Verify.Argument.IsNeitherNullNorWhitespace(propertyName, "propertyName");

			var property = type.GetProperty(propertyName);
			Verify.Argument.IsTrue(property != null, "propertyName", "Property not found.");
			Verify.Argument.IsTrue(property.GetGetMethod().IsStatic, "propertyName", "Property must be static.");

			return _create(property);
		}

		/// <summary>
		/// Here T is the type that declares the static property, not the value type; the value type
		/// still comes from the property itself.
		/// </summary>
		public static ISettingValueStorage Create<T>(string propertyName)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(propertyName, "propertyName");

			var property = typeof(T).GetProperty(propertyName);
			Verify.Argument.IsTrue(property != null, "propertyName", "Property not found.");
			Verify.Argument.IsTrue(property.GetGetMethod().IsStatic, "propertyName", "Property must be static.");

			return _create(property);
		}

		/// <summary>
		/// Looks up the property on the runtime type of obj, so a public property declared on that
		/// concrete type is found even when the caller holds obj as a base type.
		/// </summary>
		public static ISettingValueStorage Create(object obj, string propertyName)
		{
			Verify.Argument.IsNotNull(obj, "obj");
			Verify.Argument.IsNeitherNullNorWhitespace(propertyName, "propertyName");

			var type = obj.GetType();
			var property = type.GetProperty(propertyName);
			Verify.Argument.IsTrue(property != null, "propertyName", "Property not found.");

			return _create(obj, property);
		}
	}

	public sealed class PropertySettingValueStorage<T> : ISettingValueStorage<T>
	{
		public PropertySettingValueStorage(PropertyInfo propertyInfo)
		{
			Verify.Argument.IsNotNull(propertyInfo, "propertyInfo");

			this.PropertyInfo = propertyInfo;
		}

		public PropertySettingValueStorage(Type type, string propertyName)
		{
			Verify.Argument.IsNotNull(type, "type");
			Verify.Argument.IsNeitherNullNorWhitespace(propertyName, "propertyName");

			var property = type.GetProperty(propertyName);
			Verify.Argument.IsTrue(property != null, "propertyName", "Property not found.");
			Verify.Argument.IsTrue(property.GetGetMethod().IsStatic, "propertyName", "Property must be static.");

			this.PropertyInfo = property;
		}

		public PropertySettingValueStorage(object obj, PropertyInfo propertyInfo)
		{
			Verify.Argument.IsNotNull(propertyInfo, "propertyInfo");
			Verify.Argument.IsFalse(obj == null && propertyInfo.GetGetMethod().IsStatic == false, "obj", "Object instance is required for non-static property.");

			this.Object = obj;
			this.PropertyInfo = propertyInfo;
		}

		public PropertySettingValueStorage(object obj, string propertyName)
		{
			Verify.Argument.IsNotNull(obj, "obj");
			Verify.Argument.IsNeitherNullNorWhitespace(propertyName, "propertyName");

			this.Object = obj;

			var type = obj.GetType();
			this.PropertyInfo = type.GetProperty(propertyName);
			Verify.Argument.IsTrue(this.PropertyInfo != null, "propertyName", "Property not found.");
		}

		public object Object { get; }

		public PropertyInfo PropertyInfo { get; }

		/// <summary>
		/// The null index argument targets a non-indexed property.
		/// </summary>
		public object GetValue() => this.PropertyInfo.GetValue(this.Object, null);

		public void SetValue(object value) => this.PropertyInfo.SetValue(this.Object, value, null);

		public T Value
		{
			// Unboxes or casts the value to T, so T must match the property type; storage built by
			// the factory above matches by construction.
			get => (T)this.PropertyInfo.GetValue(this.Object, null);
			set => this.PropertyInfo.SetValue(this.Object, value, null);
		}
	}
}
