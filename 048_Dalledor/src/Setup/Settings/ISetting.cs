/*
 * Core setting contract: a named parameter holding a value with a default, a read-only state and
 * change events, able to bind to other settings and to save to or load from object storage with
 * optional flags. The non-generic ISetting passes values as object, while ISetting<T> adds a typed
 * Value, Default, ValueChanged, validation and formatting.
 */
using System;
using Dalledor.Storage;

namespace Dalledor.Setup.Settings
{
	public interface ISetting : INamedParameter
	{
		event EventHandler ReadOnlyChanged;
		event EventHandler<ValueChangedEventArgs<object>> Changed;

		void Bind(ISetting setting, BindingDirection direction = BindingDirection.Bidirectional);
		void Bind<TBinding>(ISetting setting, params object[] args) where TBinding : ISettingBinding;
		void Bind<TBinding>(ISetting setting) where TBinding : ISettingBinding;
		bool IsBoundTo(ISetting setting);
		void Unbind(ISetting setting);

		bool ReadOnly { get; set; }

		void SetDefault();
		void SetValue(object value);
		object GetValue();

		Type ValueType { get; }

		object GetDefaultValue();

		void SaveToConfig(IObjectStorageWriter writer);
		void SaveToConfig(IObjectStorageWriter writer, SerializationFlags flags);
		void LoadFromConfig(IObjectStorageReader reader);
		void LoadFromConfig(IObjectStorageReader reader, DeserializationFlags flags);
	}

	public interface ISetting<T> : ISetting
	{
		event EventHandler<ValueChangedEventArgs<T>> ValueChanged;

		T Value { get; set; }
		T Default { get; }

		bool ValidateValue(T value);
		string FormatValue(T value);
	}
}
