/*
 * Restricts a setting's value to the members of a supplied sequence and uses a combo box as its
 * default control. Validation scans the sequence with Equals, and null matches null. Values are
 * saved to and loaded from configuration through an identifier from GetIdentifier, so a subclass
 * can store a key instead of the value. The one-parameter variant at the end uses the value as its
 * own identifier. The sequence is kept by reference and enumerated again on every use, and
 * RaiseValidValuesUpdated lets listeners know when it has changed.
 */
using Dalledor.Setup.Controls;
using Dalledor.Storage;

namespace Dalledor.Setup.Settings;

public abstract class BaseRestrictedSetting<TValue, TIdentifier> : BaseSetting<TValue>, IRestrictedSetting<TValue>
{
    /// <summary>
    /// Each member enumerates this afresh, so a lazy sequence is evaluated again every time.
    /// </summary>
    protected readonly IEnumerable<TValue> _validItems;

    protected BaseRestrictedSetting(RestrictedSettingMetadata<TValue> metadata)
        : base(metadata)
    {
        _validItems = metadata.ValidValues ?? throw new ArgumentException("Valid values are not specified.", nameof(metadata));
    }

    protected BaseRestrictedSetting(
        ISettingValueStorage<TValue> storage, string name, string displayName, SettingCategory category,
        bool advanced, TValue def, IEnumerable<TValue> validItems)
        : base(storage, name, displayName, category, advanced, def)
    {
        Verify.Argument.IsNotNull(validItems, nameof(validItems));
        _validItems = validItems;
    }

    protected BaseRestrictedSetting(
        string name, string displayName, SettingCategory category, bool advanced, TValue def, IEnumerable<TValue> validItems)
        : base(name, displayName, category, advanced, def)
    {
        Verify.Argument.IsNotNull(validItems, nameof(validItems));
        _validItems = validItems;
    }

    /// <summary>
    /// It uses Length or Count when the sequence offers one and otherwise counts by enumerating.
    /// </summary>
    public int ValidValuesCount
    {
        get
        {
            if (_validItems is TValue[] array)
                return array.Length;
            if (_validItems is System.Collections.ICollection coll)
                return coll.Count;

            var count = 0;

            foreach (var v in _validItems)
                ++count;

            return count;
        }
    }

    /// <summary>
    /// The values are copied into a new list of boxed objects, so the result does not follow later
    /// changes to the sequence.
    /// </summary>
    public IEnumerable<object> GetValidValues()
    {
        var result = new List<object>();
        foreach (var v in _validItems)
            result.Add(v);
        return result;
    }

    public IEnumerable<TValue> ValidValues => _validItems;

    public void FillValues(IList<TValue> list)
    {
        Verify.Argument.IsNotNull(list, nameof(list));
        // A read-only list is rejected before anything is cleared, so the list keeps its contents
        // in that case.
        Verify.Argument.IsFalse(list.IsReadOnly, nameof(list), "Supplied list is read-only.");

        list.Clear();
        foreach (var v in _validItems)
            list.Add(v);
    }

    /// <summary>
    /// Arrays and lists are indexed directly and apply their own bounds checks. Any other sequence
    /// is walked, and a negative index or one past the end ends in ArgumentException.
    /// </summary>
    public TValue GetValidValue(int index)
    {
        if (_validItems is TValue[] array)
            return array[index];
        if (_validItems is IList<TValue> list)
            return list[index];

        var i = 0;
        foreach (var v in _validItems)
        {
            if (i == index)
                return v;
            ++i;
        }

        throw new ArgumentException("Index is out of bounds.", nameof(index));
    }

    public event EventHandler? ValidValuesUpdated;
    
    public void RaiseValidValuesUpdated()
    {
        ValidValuesUpdated?.Invoke(this, EventArgs.Empty);
    }

    protected override SettingControlOptions CreateDefaultSettingControlOptions()
    {
        return ComboBoxSettingControl<TValue>.CreateSettingControlOptions();
    }

    public override bool ValidateValue(TValue value)
    {
        foreach (var v in _validItems)
        {
            // The valid item's Equals is called with the candidate, so a null candidate matches
            // only a null item.
            if (value == null && v == null)
                return true;
            if (v != null && v.Equals(value))
                return true;
        }
        return false;
    }

    protected override void SaveToConfigCore(Dalledor.Storage.IObjectStorageWriter writer, SerializationFlags flags)
    {
        // Unless saving defaults is forced, nothing is written when the value equals the default.
        if ((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue || !AreEqual(_valueStorage.Value, _default))
        {
            var ident = GetIdentifier(_valueStorage.Value);
            writer.WriteParameter(Name, ident);
        }
    }

    protected override void LoadFromConfigCore(IObjectStorageReader reader, DeserializationFlags flags)
    {
        // With DoNotForceDefaultValue, a missing entry leaves the current value untouched.
        if ((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue && reader.TryGetChildStorage(Name) == null)
            return;

        // A missing or unreadable parameter falls back to the default's identifier, so the default
        // is chosen if it is in the valid set.
        if (!reader.TryReadParameter<TIdentifier?>(Name, out var ident))
            ident = GetIdentifier(Default);

        foreach (var v in _validItems)
        {
            // The first valid item whose identifier equals the stored one is selected; for
            // example, a stored key that matches the third item sets that item.
            if (object.Equals(ident, GetIdentifier(v)))
            {
                SetValueSafe(v);
                return;
            }
        }

        // An identifier that matches no valid item resets the value to the default, unless the
        // flags ask to keep the current value.
        if ((flags & DeserializationFlags.DoNotForceDefaultValue) != DeserializationFlags.DoNotForceDefaultValue)
        {
            SetValueSafe(_default);
        }
    }

    protected abstract TIdentifier GetIdentifier(TValue value);

    public override string FormatValue(TValue value)
    {
        if (value == null)
            return "null";
        else
            return value.ToString() ?? "null";
    }
}

/// <summary>
/// This variant uses each value as its own identifier, so configuration stores the values
/// themselves.
/// </summary>
public abstract class BaseRestrictedSetting<TValue> : BaseRestrictedSetting<TValue, TValue>
{
    protected BaseRestrictedSetting(RestrictedSettingMetadata<TValue> metadata)
        : base(metadata)
    {
    }

    protected BaseRestrictedSetting(
        ISettingValueStorage<TValue> storage, string name, string displayName, SettingCategory category,
        bool advanced, TValue def, IEnumerable<TValue> validItems)
        : base(storage, name, displayName, category, advanced, def, validItems)
    {
    }

    protected BaseRestrictedSetting(
        string name, string displayName, SettingCategory category, bool advanced, TValue def, IEnumerable<TValue> validItems)
        : base(name, displayName, category, advanced, def, validItems)
    {
    }

    protected override TValue GetIdentifier(TValue value)
    {
        return value;
    }
}
