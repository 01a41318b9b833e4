/*
 * Keeps a setting value in memory. The non-generic factory closes InternalSettingValueStorage<>
 * over a type known only at run time, using either the parameterless constructor or the one that
 * takes an initial value of that type.
 */
using System;

namespace Dalledor.Setup.Settings
{
	public static class InternalSettingValueStorage {

		private static ISettingValueStorage _create(Type type) {
			return (ISettingValueStorage)typeof(InternalSettingValueStorage<>).MakeGenericType(type).GetConstructor(Type.EmptyTypes).Invoke(null);
		}

		private static ISettingValueStorage _create(Type type, object value) {
			return (ISettingValueStorage)typeof(InternalSettingValueStorage<>).MakeGenericType(type).GetConstructor(new[] { type }).Invoke(new object[] { value });
		}

		public static ISettingValueStorage Create(Type type) {
			Verify.Argument.IsNotNull(type, "type");
			return _create(type);
		}

		public static ISettingValueStorage Create(Type type, object value) {
			Verify.Argument.IsNotNull(type, "type");
			return _create(type, value);
		}
	}

	public sealed class InternalSettingValueStorage<T> : ISettingValueStorage<T> {

		public InternalSettingValueStorage() {}

		public InternalSettingValueStorage(T value) {
			Value = value;
		}

		/// <inheritdoc />
		public object GetValue() {
			return Value;
		}

		/// <inheritdoc />
		public void SetValue(object value) {
			// The cast throws when the object is not of type T.
			Value = (T)value;
		}

		/// <summary>
		/// A plain auto-property; the non-generic GetValue and SetValue read and write it boxed.
		/// </summary>
		public T Value { get; set; }
	}
}
