/*
 * Implements a typed setting on top of BaseParameter and keeps its current value in an
 * ISettingValueStorage. That storage is either supplied by the caller or an internal one that
 * starts at the default. Assigning Value checks ReadOnly, then calls FixValue and ValidateValue,
 * and raises Changed and then ValueChanged only when the value differs. Loading from configuration
 * calls SetValueSafe instead, which skips those checks. Saving writes the value under the
 * parameter's name and leaves it out when it equals the default unless forced. Bindings are kept
 * per target setting, at most one each, and each is disposed when it is unbound.
 */
using Dalledor.Setup.Controls;
using Dalledor.Storage;

namespace Dalledor.Setup.Settings;

public abstract class BaseSetting<T> : BaseParameter, ISetting<T>
{
    /// <summary>
    /// The default is returned by Default and GetDefaultValue, compared against when saving,
    /// applied by SetDefault, and used as the fallback when loading.
    /// </summary>
    protected readonly T _default;
    /// <summary>
    /// Every read and write of the current value goes through this storage, so a value held
    /// elsewhere, such as in a field, stays in step with the setting.
    /// </summary>
    protected readonly ISettingValueStorage<T> _valueStorage;

    bool _readOnly;

    /// <summary>
    /// The dictionary is created on the first bind and set back to null when the last binding is
    /// removed.
    /// </summary>
    Dictionary<ISetting, ISettingBinding>? _bindings;

    public abstract bool ValidateValue(T value);

    protected BaseSetting(
        ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category, bool advanced, T def)
        : base(name, displayName, category, advanced)
    {
        Verify.Argument.IsNotNull(storage, nameof(storage));

        _valueStorage = storage;
        _default = def;
    }

    protected BaseSetting(
        string name, string displayName, SettingCategory category, bool advanced, T def)
        : base(name, displayName, category, advanced)
    {
        // Without external storage, the value is held internally and starts at the default.
        _valueStorage = new InternalSettingValueStorage<T>(def);
        _default = def;
    }

    protected BaseSetting(SettingMetadata<T> metadata)
        : base(metadata)
    {
        // Metadata without its own storage gets internal storage that starts at the metadata's
        // default value.
        _valueStorage = metadata.ValueStorage ?? new InternalSettingValueStorage<T>(metadata.DefaultValue);
        _default = metadata.DefaultValue;
    }

    public void Bind(ISetting setting)
    {
        Bind(setting, BindingDirection.Bidirectional);
    }

    /// <summary>
    /// The built-in directions accept only targets with the same value type, and binding the same
    /// target twice is rejected.
    /// </summary>
    public void Bind(ISetting setting, BindingDirection direction)
    {
        Verify.Argument.IsNotNull(setting, nameof(setting));
        Verify.Argument.IsTrue(setting is ISetting<T>, nameof(setting), "Invalid setting type.");
        Verify.Argument.IsTrue(_bindings == null || !_bindings.ContainsKey(setting), nameof(setting), $"'{Name}' is already bound to '{setting.Name}'");

        if (_bindings == null)
            _bindings = new Dictionary<ISetting, ISettingBinding>();

        switch (direction)
        {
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
                // An undefined direction is rejected before anything is added, so _bindings stays
                // as it was, apart from being created.
                throw new ArgumentException("Invalid enum value", nameof(direction));
        }
    }

    public void Bind<TBinding>(ISetting setting, params object?[]? args)
        where TBinding : ISettingBinding
    {
        Verify.Argument.IsNotNull(setting, nameof(setting));
        Verify.Argument.IsTrue(_bindings == null || !_bindings.ContainsKey(setting), nameof(setting), $"'{Name}' is already bound to '{setting.Name}'");

        // The arrays hold this setting, the target, and then each extra argument, in that order;
        // two extra arguments give four entries.
        var types = new Type[2 + (args != null ? args.Length : 0)];
        var objects = new object[types.Length];

        // The constructor is looked up by the runtime types of this setting and the target, not by
        // their declared types.
        types[0] = GetType();
        types[1] = setting.GetType();

        objects[0] = this;
        objects[1] = setting;

        if (args != null)
        {
            for (var i = 0; i < args.Length; i++)
            {
                // A null argument has no runtime type, so its slot is looked up as object.
                types[i + 2] = args[i]?.GetType() ?? typeof(object);
                objects[i + 2] = args[i]!;
            }
        }

        // The binding is added only after its constructor returns, so a constructor that throws
        // leaves _bindings without an entry for this target.
        var binding = (ISettingBinding)typeof(TBinding).GetConstructor(types)!.Invoke(objects);

        if (_bindings == null)
            _bindings = new Dictionary<ISetting, ISettingBinding>();

        _bindings.Add(setting, binding);
    }

    public void Bind<TBinding>(ISetting setting)
        where TBinding : ISettingBinding
    {
        Verify.Argument.IsNotNull(setting, nameof(setting));
        Verify.Argument.IsTrue(_bindings == null || !_bindings.ContainsKey(setting), nameof(setting), $"'{Name}' is already bound to '{setting.Name}'");

        var types = new Type[2];
        var objects = new object[2];

        types[0] = GetType();
        types[1] = setting.GetType();

        objects[0] = this;
        objects[1] = setting;

        var binding = (ISettingBinding)typeof(TBinding).GetConstructor(types)!.Invoke(objects);

        if (_bindings == null)
            _bindings = new Dictionary<ISetting, ISettingBinding>();

        _bindings.Add(setting, binding);
    }

    public bool IsBoundTo(ISetting setting)
    {
        Verify.Argument.IsNotNull(setting, nameof(setting));
        return _bindings != null && _bindings.ContainsKey(setting);
    }

    public void Unbind(ISetting setting)
    {
        Verify.Argument.IsNotNull(setting, nameof(setting));
        Verify.Argument.IsTrue(_bindings != null && _bindings.ContainsKey(setting), nameof(setting), $"'{Name}' is not bound to '{setting.Name}'");

        // The binding is removed before it is disposed, so while it is being disposed IsBoundTo
        // already reports false.
        var binding = _bindings![setting];

        if (_bindings.Count == 1)
            _bindings = null;
        else
            _bindings.Remove(setting);

        binding.Dispose();
    }

    public bool ReadOnly
    {
        get => _readOnly;
        set
        {
            // ReadOnlyChanged fires only when the flag actually changes.
            if (_readOnly != value)
            {
                _readOnly = value;
                ReadOnlyChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public event EventHandler? ReadOnlyChanged;
    public event EventHandler<ValueChangedEventArgs<object?>>? Changed;
    public event EventHandler<ValueChangedEventArgs<T>>? ValueChanged;

    public void SetDefault()
    {
        Value = _default;
    }

    public object? GetDefaultValue()
    {
        return _default;
    }

    public void SetValue(object? value)
    {
        // The object is cast to T, so it must be a T; null works only when T accepts null.
        Value = (T)value!;
    }

    public object? GetValue()
    {
        return _valueStorage.Value;
    }

    public Type ValueType => typeof(T);

    protected virtual void SaveToConfigCore(Dalledor.Storage.IObjectStorageWriter writer, SerializationFlags flags)
    {
        // ForceSaveDefaultValue writes even a default value; otherwise defaults are left out of
        // the configuration.
        if ((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue || !AreEqual(_valueStorage.Value, _default))
            writer.WriteParameter(Name, _valueStorage.Value);
    }

    public void SaveToConfig(IObjectStorageWriter writer)
    {
        Verify.Argument.IsNotNull(writer, nameof(writer));
        SaveToConfigCore(writer, SerializationFlags.None);
    }

    public void SaveToConfig(IObjectStorageWriter writer, SerializationFlags flags)
    {
        Verify.Argument.IsNotNull(writer, nameof(writer));
        SaveToConfigCore(writer, flags);
    }

    protected virtual void LoadFromConfigCore(IObjectStorageReader reader, DeserializationFlags flags)
    {
        // With DoNotForceDefaultValue a missing entry keeps the current value; otherwise Default
        // is passed as the fallback when reading.
        if ((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue && !reader.ChildStorageExists(Name))
            return;

        var val = reader.TryReadParameter(Name, Default);
        // Loaded values skip ReadOnly, FixValue and ValidateValue, so a subclass can override
        // SetValueSafe to apply its own limits.
        SetValueSafe(val);
    }

    public void LoadFromConfig(IObjectStorageReader reader)
    {
        Verify.Argument.IsNotNull(reader, nameof(reader));
        LoadFromConfigCore(reader, DeserializationFlags.None);
    }

    public void LoadFromConfig(IObjectStorageReader reader, DeserializationFlags flags)
    {
        Verify.Argument.IsNotNull(reader, nameof(reader));
        LoadFromConfigCore(reader, flags);
    }

    public T Value
    {
        get => _valueStorage.Value;
        set
        {
            // ReadOnly is checked first, so on a read-only setting neither FixValue nor
            // ValidateValue runs.
            Verify.State.IsFalse(ReadOnly, "Setting is read-only.");

            T fixedValue = FixValue(value);

            // Validation runs on the fixed value, so FixValue can turn an invalid input into a
            // valid one.
            Verify.Argument.IsTrue(ValidateValue(fixedValue), nameof(value), "Invalid property value.");

            // Assigning a value equal to the stored one raises no events.
            if (!AreEqual(_valueStorage.Value, fixedValue))
            {
                var old = _valueStorage.Value;
                _valueStorage.Value = fixedValue;
                RaiseChanged(old);
            }
        }
    }

    public T Default => _default;

    public virtual T FixValue(T value) => value;

    public virtual string FormatValue(T value) => value?.ToString() ?? "null";

    /// <summary>
    /// Null equals only null; otherwise the first value's Equals decides.
    /// </summary>
    protected virtual bool AreEqual(T val1, T val2)
    {
        return (val1 == null && val2 == null) || (val1 != null && val2 != null && val1.Equals(val2));
    }

    protected virtual void SetValueSafe(T value)
    {
        if (!AreEqual(_valueStorage.Value, value))
        {
            T old = _valueStorage.Value;
            _valueStorage.Value = value;
            RaiseChanged(old);
        }
    }

    protected void RaiseChanged(T oldValue)
    {
        // Both events carry the old value and the value now in storage, with Changed raised first
        // using boxed values and ValueChanged second.
        Changed?.Invoke(this, new ValueChangedEventArgs<object?>(oldValue, _valueStorage.Value));
        ValueChanged?.Invoke(this, new ValueChangedEventArgs<T>(oldValue, _valueStorage.Value));
    }

    public override string ToString()
    {
        // The current value is shown through FormatValue, so subclasses that override formatting
        // also change ToString.
        return FormatValue(_valueStorage.Value);
    }
}

/// <summary>
/// An immutable pair holding the value before a change and the value after it.
/// </summary>
public class ValueChangedEventArgs<T> : EventArgs
{
    public ValueChangedEventArgs(T oldValue, T newValue)
    {
        OldValue = oldValue;
        NewValue = newValue;
    }

    public T OldValue { get; }
    public T NewValue { get; }
}
