/*
 * Holds a typed value in a pluggable storage together with its default, and adds validation,
 * change events, a read-only state, bindings to other settings and config persistence on top.
 * Caller writes go through the Value setter, which refuses when read-only, passes the value
 * through FixValue and ValidateValue, and raises Changed then ValueChanged only on a real change.
 * Loads go through SetValueSafe instead, which skips those checks. Saving writes a value only when
 * it differs from the default or the ForceSaveDefaultValue flag is set.
 */
using System;
using System.Collections.Generic;
using Dalledor.Localization;
using Dalledor.Storage;
using Dalledor.Systems.Config;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// The base class for a setting holding a value but without specifying a control explicitly. Most commonly used setting.
	/// </summary>
	public abstract class BaseSetting<T> : BaseParameter, ISetting<T> {

		/// <summary>
		/// Default supplied at construction; SetDefault uses it, a load falls back to it when it
		/// finds no stored value, and saving compares against it to decide whether to write.
		/// </summary>
		[CLSCompliant(false)]
		protected readonly T _default;
		/// <summary>
		/// Where the current value actually lives; every read and write of the value goes through
		/// it, whether it was supplied by the caller or created internally.
		/// </summary>
		[CLSCompliant(false)]
		protected readonly ISettingValueStorage<T> _valueStorage;

		private bool _readOnly;
		/// <summary>
		/// Bindings keyed by the other setting; the dictionary is created on the first Bind and set
		/// back to null when the last binding is removed, so null means there are no bindings.
		/// </summary>
		private Dictionary<IGeneralSetting, ISettingBinding> _bindings;

		protected BaseSetting(ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category,
			bool advanced, T def) :
			base(name, displayName, category, advanced) {

			Verify.Argument.IsNotNull(storage, "storage");

			_valueStorage = storage;
			_default = def;
		}

		protected BaseSetting(string name, string displayName, SettingCategory category, bool advanced, T def) :
			base(name, displayName, category, advanced) {

			// Without a given storage the value is held in memory, starting at the default.
			_valueStorage = new InternalSettingValueStorage<T>(def);
			_default = def;
		}

		protected BaseSetting(SettingMetadata<T> metadata)
			: base(metadata) {

			// A null ValueStorage in the metadata falls back to an in-memory storage starting at
			// the default.
			_valueStorage = metadata.ValueStorage ?? new InternalSettingValueStorage<T>(metadata.DefaultValue);
			_default = metadata.DefaultValue;
		}

		/// <inheritdoc />
		public void Bind(IGeneralSetting setting) {
			Bind(setting, BindingDirection.Bidirectional);
		}

		/// <inheritdoc />
		public void Bind(IGeneralSetting setting, BindingDirection direction) {

			Verify.Argument.IsNotNull(setting, "setting");
			// Only settings of the same value type can be bound, and each other setting can be
			// bound at most once.
			Verify.Argument.IsTrue(setting is ISetting<T>, "setting", "Invalid setting type.");
			Verify.Argument.IsTrue(_bindings == null || !_bindings.ContainsKey(setting), "setting",
				string.Format("'{0}' is already bound to '{1}'", Name, setting.Name));

			if (_bindings == null) {
				_bindings = new Dictionary<IGeneralSetting, ISettingBinding>();
			}

			// Pull, Push and Bidirectional each map to their own binding class, built from this
			// setting and the other one.
			switch (direction) {
				case BindingDirection.Pull:
					_bindings.Add(setting, new PullBinding<T>(this, (ISetting<T>)setting));
					break;
				case BindingDirection.Push:
					_bindings.Add(setting, new PushBinding<T>(this, (ISetting<T>)setting));
					break;
				case BindingDirection.Bidirectional:
					_bindings.Add(setting, new BidirectionalBinding<T>(this, (ISetting<T>)setting));
					break;
				default:
					throw new ArgumentException("Invalid enum value", "direction");
			}
		}

		/// <inheritdoc />
		public void Bind<TBinding>(IGeneralSetting setting, params object[] args) where TBinding : ISettingBinding {

			Verify.Argument.IsNotNull(setting, "setting");
			Verify.Argument.IsTrue(_bindings == null || !_bindings.ContainsKey(setting), "setting",
				string.Format("'{0}' is already bound to '{1}'", Name, setting.Name));

			// The constructor looked up must accept this setting, the other setting, and then each
			// extra argument, typed by its runtime type or as object when null; e.g. args {5,
			// null} gives the types [this type, setting type, int, object].
			Type[] argTypes = new Type[2 + (args != null ? args.Length : 0)];
			object[] ctorArgs = new object[argTypes.Length];

			argTypes[0] = this.GetType();
			argTypes[1] = setting.GetType();

			ctorArgs[0] = this;
			ctorArgs[1] = setting;

			if (args != null) {
				for (int i = 0; i < args.Length; i++) {
					argTypes[i + 2] = (args[i] != null ? args[i].GetType() : typeof(object));
					ctorArgs[i + 2] = args[i];
				}
			}

			// If no public constructor accepts those types, GetConstructor returns null and the
			// call fails; the binding is added only after it was built, so a failure leaves
			// existing bindings untouched.
			ISettingBinding binding =
				(ISettingBinding)typeof(TBinding).GetConstructor(argTypes).Invoke(ctorArgs);

			if (_bindings == null) {
				_bindings = new Dictionary<IGeneralSetting, ISettingBinding>();
			}

			_bindings.Add(setting, binding);
		}

		/// <inheritdoc />
		public void Bind<TBinding>(IGeneralSetting setting) where TBinding : ISettingBinding {

			Verify.Argument.IsNotNull(setting, "setting");
			Verify.Argument.IsTrue(_bindings == null || !_bindings.ContainsKey(setting), "setting",
				string.Format("'{0}' is already bound to '{1}'", Name, setting.Name));

			Type[] argTypes = new Type[2];
			object[] ctorArgs = new object[argTypes.Length];

			argTypes[0] = this.GetType();
			argTypes[1] = setting.GetType();

			ctorArgs[0] = this;
			ctorArgs[1] = setting;

			ISettingBinding binding =
				(ISettingBinding)typeof(TBinding).GetConstructor(argTypes).Invoke(ctorArgs);

			if (_bindings == null) {
				_bindings = new Dictionary<IGeneralSetting, ISettingBinding>();
			}

			_bindings.Add(setting, binding);
		}

		/// <inheritdoc />
		public bool IsBoundTo(IGeneralSetting setting) {

			Verify.Argument.IsNotNull(setting, "setting");

			if (_bindings == null) {
				return false;
			}

			return _bindings.ContainsKey(setting);
		}

		/// <inheritdoc />
		public void Unbind(IGeneralSetting setting) {

			Verify.Argument.IsNotNull(setting, "setting");
			Verify.Argument.IsTrue(_bindings != null && _bindings.ContainsKey(setting), "setting",
				string.Format("'{0}' is not bound to '{1}'", Name, setting.Name));

			// The binding is taken out of the dictionary before it is disposed.
			ISettingBinding binding = _bindings[setting];

			if (_bindings.Count == 1) {
				_bindings = null;
			} else {
				_bindings.Remove(setting);
			}

			binding.Dispose();
		}

		/// <inheritdoc />
		public bool ReadOnly {
			get { return _readOnly; }
			set {

				// Assigning the same value again raises no ReadOnlyChanged.
				if (_readOnly != value) {
					_readOnly = value;

					var handler = ReadOnlyChanged;
					if (handler != null) { handler(this, EventArgs.Empty); }
				}
			}
		}

		/// <inheritdoc />
		public void SetDefault() {
			// Goes through the Value setter, so it throws while the setting is read-only.
			Value = _default;
		}

		/// <inheritdoc />
		public object GetDefaultValue() {
			return _default;
		}

		/// <inheritdoc />
		public void SetValue(object value) {
			// The cast throws for an object of a type other than T.
			Value = (T)value;
		}

		/// <inheritdoc />
		public object GetValue() {
			return _valueStorage.GetValue();
		}

		/// <inheritdoc />
		public Type ValueType {
			get { return typeof(T); }
		}

		#region Config Methods

		protected virtual void SaveToConfigCore(IObjectStorageWriter writer, SerializationFlags flags) {

			if ((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue
				|| !AreEqual(_valueStorage.Value, _default)) {
				writer.WriteParameter(Name, _valueStorage.Value);
			}
		}

		protected virtual void SaveToConfigCore(PropertyBag pb, SerializationFlags flags) {

			if ((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue) {

				pb.SetValue(Name, _valueStorage.Value);

			} else if (!AreEqual(_valueStorage.Value, _default)) {
				pb.SetValue(Name, _valueStorage.Value);
			}
		}

		protected virtual void SaveToConfigCore(Configuration config, string section, SerializationFlags flags) {

			// Besides writing non-default or forced values, this overload removes an entry left by
			// an earlier save once the value is back at its default, so a later load sees it as
			// absent.
			if ((SerializationFlags.ForceSaveDefaultValue & flags) == SerializationFlags.ForceSaveDefaultValue) {

				config.SetValue(section, Name, _valueStorage.Value);

			} else if (!AreEqual(_valueStorage.Value, _default)) {

				config.SetValue(section, Name, _valueStorage.Value);

			} else if (config.ParameterExists(section, Name)) {

				config.RemoveParameter(section, Name);
			}
		}

		/// <inheritdoc />
		public void SaveToConfig(IObjectStorageWriter writer) {

			Verify.Argument.IsNotNull(writer, "writer");

			SaveToConfigCore(writer, SerializationFlags.None);
		}

		/// <inheritdoc />
		public void SaveToConfig(IObjectStorageWriter writer, SerializationFlags flags) {

			Verify.Argument.IsNotNull(writer, "writer");
			SaveToConfigCore(writer, flags);
		}

		/// <inheritdoc />
		public void SaveToConfig(PropertyBag pb) {

			Verify.Argument.IsNotNull(pb, "pb");

			SaveToConfigCore(pb, SerializationFlags.None);
		}

		/// <inheritdoc />
		public void SaveToConfig(PropertyBag pb, SerializationFlags flags) {

			Verify.Argument.IsNotNull(pb, "pb");

			SaveToConfigCore(pb, flags);
		}

		/// <inheritdoc />
		public void SaveToConfig(Configuration config, string section) {

			Verify.Argument.IsNotNull(config, "config");
			Verify.Argument.IsNotNull(section, "section");

			SaveToConfigCore(config, section, SerializationFlags.None);
		}

		/// <inheritdoc />
		public void SaveToConfig(Configuration config, string section, SerializationFlags flags) {

			Verify.Argument.IsNotNull(config, "config");
			Verify.Argument.IsNotNull(section, "section");

			SaveToConfigCore(config, section, flags);
		}

		protected virtual void LoadFromConfigCore(IObjectStorageReader reader, DeserializationFlags flags) {

			// With DoNotForceDefaultValue, a missing entry leaves the current value alone; without
			// it the default is used, so loading also resets settings that are absent from the
			// store.
			if ((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue) {

				// Presence is tested by looking for a child storage named after the setting, and
				// the method returns before reading when none exists.
				IObjectStorageReader reader2 = reader.TryGetChildStorage(Name);
				if (reader2 == null) {
					return;
				}
			}

			T value = reader.TryReadParameter<T>(Name, Default);
			// Loads bypass ReadOnly, FixValue and ValidateValue, so a stored value outside the
			// valid set is taken as it is unless a derived SetValueSafe adjusts it.
			SetValueSafe(value);
		}

		protected virtual void LoadFromConfigCore(PropertyBag pb, DeserializationFlags flags) {

			// The same flag rule applies here: when TryGetValue returns false, the current value
			// stays as it is.
			if ((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue) {

				T value = _default;

				if (pb.TryGetValue(Name, ref value)) {
					SetValueSafe(value);
				}

			} else {
				SetValueSafe(pb.GetValue<T>(Name, _default));
			}
		}

		protected virtual void LoadFromConfigCore(Configuration config, string section, DeserializationFlags flags) {

			if ((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue) {

				T value = _default;

				if (config.TryGetValue(section, Name, ref value)) {
					SetValueSafe(value);
				}

			} else {
				SetValueSafe(config.GetValue(section, Name, _default));
			}
		}

		/// <inheritdoc />
		public void LoadFromConfig(IObjectStorageReader reader) {

			Verify.Argument.IsNotNull(reader, "reader");
			LoadFromConfigCore(reader, DeserializationFlags.None);
		}

		/// <inheritdoc />
		public void LoadFromConfig(IObjectStorageReader reader, DeserializationFlags flags) {

			Verify.Argument.IsNotNull(reader, "reader");
			LoadFromConfigCore(reader, flags);
		}

		/// <inheritdoc />
		public void LoadFromConfig(PropertyBag pb) {

			Verify.Argument.IsNotNull(pb, "pb");
			LoadFromConfigCore(pb, DeserializationFlags.None);
		}

		/// <inheritdoc />
		public void LoadFromConfig(PropertyBag pb, DeserializationFlags flags) {

			Verify.Argument.IsNotNull(pb, "pb");
			LoadFromConfigCore(pb, flags);
		}

		/// <inheritdoc />
		public void LoadFromConfig(Configuration config, string section) {

			Verify.Argument.IsNotNull(config, "config");
			Verify.Argument.IsNotNull(section, "section");

			LoadFromConfigCore(config, section, DeserializationFlags.None);
		}

		/// <inheritdoc />
		public void LoadFromConfig(Configuration config, string section, DeserializationFlags flags) {

			Verify.Argument.IsNotNull(config, "config");
			Verify.Argument.IsNotNull(section, "section");

			LoadFromConfigCore(config, section, flags);
		}

		#endregion

		/// <inheritdoc />
		public T Value {
			get { return _valueStorage.Value; }
			set {

				// Order matters here: FixValue may correct the value first, and only the corrected
				// value must pass ValidateValue, otherwise the write fails with an argument error
				// and nothing is stored.
				Verify.State.IsFalse(ReadOnly, "Setting is read-only.");

				T newValue = FixValue(value);
				Verify.Argument.IsTrue(ValidateValue(newValue), "value", "Invalid property value.");

				// Writing a value equal to the current one stores nothing and raises no event.
				if (!AreEqual(_valueStorage.Value, newValue)) {

					T oldValue = _valueStorage.Value;

					_valueStorage.Value = newValue;
					RaiseChanged(oldValue);
				}
			}
		}

		/// <inheritdoc />
		public T Default {
			get { return _default; }
		}

		/// <inheritdoc />
		public virtual T FixValue(T value) {
			return value;
		}

		/// <inheritdoc />
		public abstract bool ValidateValue(T value);

		/// <inheritdoc />
		public virtual string FormatValue(T value) {

			if (value == null) {
				return "null";
			}

			return value.ToString();
		}

		public event EventHandler ReadOnlyChanged;

		public event EventHandler<ValueChangedEventArgs<object>> Changed;

		public event EventHandler<ValueChangedEventArgs<T>> ValueChanged;

		protected virtual bool AreEqual(T val1, T val2) {
			// Null-safe equality: two nulls are equal and one null is not, otherwise Equals
			// decides; derived classes may override this to change what counts as a change.
			return val1 == null && val2 == null || (val1 != null && val2 != null && val1.Equals(val2));
		}

		protected virtual void SetValueSafe(T value) {

			if (!AreEqual(_valueStorage.Value, value)) {

				T oldValue = _valueStorage.Value;

				_valueStorage.Value = value;
				RaiseChanged(oldValue);
			}
		}

		protected void RaiseChanged(T oldValue) {

			var handler = Changed;
			// Changed, with boxed values, is raised before the typed ValueChanged, and both report
			// the value now in storage as NewValue.
			if (handler != null) { handler(this, new ValueChangedEventArgs<object>(oldValue, _valueStorage.Value)); }

			var handler2 = ValueChanged;
			if (handler2 != null) { handler2(this, new ValueChangedEventArgs<T>(oldValue, _valueStorage.Value)); }
		}

		public override string ToString() {
			return FormatValue(_valueStorage.Value);
		}
	}

	/// <summary>
	/// Event args of a value changed event.
	/// </summary>
	public class ValueChangedEventArgs<T> : EventArgs {

		public ValueChangedEventArgs(T oldValue, T newValue) {
			OldValue = oldValue;
			NewValue = newValue;
		}

		public T OldValue { get; }

		public T NewValue { get; }
	}
}
