/*
 * Builds a field-backed value storage for a field chosen at run time, by closing the generic
 * FieldSettingValueStorage<> over the field's type and invoking its matching constructor through
 * reflection. Instance fields use the constructor that takes the owning object and the FieldInfo,
 * and static fields use the one that takes only the FieldInfo. The string overloads first look the
 * field up by name with Type.GetField, which only sees public fields.
 */
using System;
using System.Reflection;

namespace Dalledor.Setup.Settings
{
	public static class FieldSettingValueStorage {

		private static ISettingValueStorage _create(object obj, FieldInfo field) {
			return (ISettingValueStorage)typeof(FieldSettingValueStorage<>).MakeGenericType(field.FieldType).GetConstructor(new Type[] { typeof(object), typeof(FieldInfo) }).Invoke(new object[] { obj, field });
		}

		private static ISettingValueStorage _create(FieldInfo field) {
			return (ISettingValueStorage)typeof(FieldSettingValueStorage<>).MakeGenericType(field.FieldType).GetConstructor(new[] { typeof(FieldInfo) }).Invoke(new object[] { field });
		}

		public static ISettingValueStorage Create(object obj, FieldInfo field) {

			Verify.Argument.IsNotNull(obj, "obj");
			Verify.Argument.IsNotNull(field, "field");
			
			return _create(obj, field);
		}

		public static ISettingValueStorage Create(FieldInfo field) {

			Verify.Argument.IsNotNull(field, "field");
			// A static storage has no owner object, so an instance field is refused here.
			Verify.Argument.IsTrue(field.IsStatic, "field", "Field must be static.");

			return _create(field);
		}

		public static ISettingValueStorage Create(Type type, string fieldName) {

			Verify.Argument.IsNotNull(type, "type");
			Verify.Argument.IsNeitherNullNorWhitespace(fieldName, "fieldName");

			FieldInfo info = type.GetField(fieldName);
			Verify.Argument.IsTrue(info != null, "fieldName", "Field not found.");
			Verify.Argument.IsTrue(info.IsStatic, "fieldName", "Field must be static.");

			return _create(info);
		}

		public static ISettingValueStorage Create<T>(string fieldName) {

			Verify.Argument.IsNeitherNullNorWhitespace(fieldName, "fieldName");

			FieldInfo info = typeof(T).GetField(fieldName);
			Verify.Argument.IsTrue(info != null, "fieldName", "Field not found.");
			Verify.Argument.IsTrue(info.IsStatic, "fieldName", "Field must be static.");

			return _create(info);
		}

		public static ISettingValueStorage Create(object obj, string fieldName) {

			Verify.Argument.IsNotNull(obj, "obj");
			Verify.Argument.IsNeitherNullNorWhitespace(fieldName, "fieldName");

			// The field is looked up on the runtime type of obj, not on a declared type.
			FieldInfo info = obj.GetType().GetField(fieldName);

			return _create(obj, info);
		}
	}
}
