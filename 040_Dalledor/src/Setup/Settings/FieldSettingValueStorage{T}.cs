/*
 * Adapts a field, reached through reflection, to the setting storage interface, so a setting reads
 * and writes that field directly. Object holds the owning instance and stays null for static
 * fields.
 */
using System;
using System.Reflection;

namespace Dalledor.Setup.Settings
{
	public sealed class FieldSettingValueStorage<T> : ISettingValueStorage<T>
	{
		public FieldSettingValueStorage(FieldInfo fieldInfo)
		{
			Verify.Argument.IsNotNull(fieldInfo, "fieldInfo");
			// Only static fields are allowed here, because this constructor stores no instance to
			// read from.
			Verify.Argument.IsTrue(fieldInfo.IsStatic, "fieldInfo", "Field must be static.");

			this.FieldInfo = fieldInfo;
		}

		public FieldSettingValueStorage(Type type, string fieldName)
		{
			Verify.Argument.IsNotNull(type, "type");
			Verify.Argument.IsNeitherNullNorWhitespace(fieldName, "fieldName");

			// Type.GetField given only a name finds public fields, so a private field is reported
			// as "Field not found."
			var field = type.GetField(fieldName);
			Verify.Argument.IsTrue(field != null, "fieldName", "Field not found.");
			Verify.Argument.IsTrue(field.IsStatic, "fieldName", "Field must be static.");

			this.FieldInfo = field;
		}

		public FieldSettingValueStorage(object obj, FieldInfo fieldInfo)
		{
			Verify.Argument.IsNotNull(fieldInfo, "fieldInfo");
			// A null obj is accepted only for a static field; for a static field, reflection
			// ignores any instance that is passed.
			Verify.Argument.IsFalse(obj == null && fieldInfo.IsStatic == false, "obj", "Object instance required for non-static field.");

			this.Object = obj;
			this.FieldInfo = fieldInfo;
		}

		public FieldSettingValueStorage(object obj, string fieldName)
		{
			Verify.Argument.IsNotNull(obj, "obj");
			Verify.Argument.IsNeitherNullNorWhitespace(fieldName, "fieldName");

			this.Object = obj;

			var type = obj.GetType();
			this.FieldInfo = type.GetField(fieldName);
			Verify.Argument.IsTrue(this.FieldInfo != null, "fieldName", "Field not found.");
		}

		public object Object { get; }

		public FieldInfo FieldInfo { get; }

		public object GetValue() => this.FieldInfo.GetValue(this.Object);

		public void SetValue(object value) => this.FieldInfo.SetValue(this.Object, value);

		public T Value
		{
			// Unboxes the field value to T, so T must match the field type exactly; for example,
			// reading an int field as long throws InvalidCastException.
			get =>(T)this.FieldInfo.GetValue(this.Object);
			set => this.FieldInfo.SetValue(this.Object, value);
		}
	}
}
