using Dalledor.Setup.Controls;
using Dalledor.Storage;

using System.Drawing;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Represents a setting holding an <see cref="Color"/> value.
/// </summary>
public sealed class ColorSetting : BaseSetting<Color>
{
    /// <summary>
    /// Used by string.Format in FormatValue; "{0}" prints the Color's own string form.
    /// </summary>
    private readonly string _formatString;
    /// <summary>
    /// Initializes a new instance of the <see cref="ColorSetting"/> class using specified metadata.
    /// </summary>
    /// <param name="metadata">The <see cref="SettingMetadata{T}"/> to use when initializing a new instance of the <see cref="ColorSetting"/> class.</param>
    public ColorSetting(SettingMetadata<Color> metadata) : base(metadata)
    {
        _formatString = metadata.FormatString ?? "{0}";
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorSetting"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage{T}"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public ColorSetting(ISettingValueStorage<Color> storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, Color def) : base(storage, name, displayName, category, advanced, def)
    {
        _formatString = formatString;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorSetting"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public ColorSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, Color def) : base((ISettingValueStorage<Color>)storage, name, displayName, category, advanced, def)
    {
        _formatString = formatString;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorSetting"/> class with given data.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that will be displayed to users as a setting description.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public ColorSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, Color def) : base(name, displayName, category, advanced, def)
    {
        _formatString = formatString;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorSetting"/> class with given data.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that will be displayed to users as a setting description.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public ColorSetting(string name, string displayName, SettingCategory category, string formatString, Color def) : this(name, displayName, category, false, formatString, def)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorSetting"/> class with given data.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that will be displayed to users as a setting description.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public ColorSetting(string name, string displayName, SettingCategory category, Color def) : this(name, displayName, category, false, "{0}", def)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorSetting"/> class with given data.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that will be displayed to users as a setting description.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="displayName"/></exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public ColorSetting(string name, string displayName, string formatString, Color def) : this(name, displayName, SettingCategory.Default, false, formatString, def)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorSetting"/> class with given data.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that will be displayed to users as a setting description.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="displayName"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public ColorSetting(string name, string displayName, Color def) : this(name, displayName, SettingCategory.Default, false, "{0}", def)
    {
    }

    /// <summary>
    /// Determines whether a value of this setting is valid in unified process.
    /// </summary>
    /// <param name="value">Value to validate.</param>
    /// <returns>true if <paramref name="value"/> is valid; otherwise, false.</returns>
    public override bool ValidateValue(Color value) => true;

    /// <summary>
    /// Serializes this setting to <see cref="IObjectStorageWriter"/>.
    /// </summary>
    /// <param name="writer">The <see cref="IObjectStorageWriter"/> that will be used to serialize this setting.</param>
    /// <param name="flags"><see cref="SerializationFlags"/> that controls how setting is serialized.</param>
    protected override void SaveToConfigCore(IObjectStorageWriter writer, SerializationFlags flags)
    {
        // With the force flag the value is always written; without it, a value equal to the
        // default is left out of storage, and loading then goes back to the default.
        if ((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue || !AreEqual(_valueStorage.Value, _default))
        {
            var value = _valueStorage.Value;
            // Each channel is written as a separate attribute, so loading must read all four back
            // by the same names.
            var valueStorage = writer.BeginChildObject(Name);
            valueStorage.WriteAttribute("A", value.A);
            valueStorage.WriteAttribute("R", value.R);
            valueStorage.WriteAttribute("G", value.G);
            valueStorage.WriteAttribute("B", value.B);
            writer.EndChildObject(valueStorage);
        }
    }
    /// <summary>
    /// Deserializes this setting from <see cref="IObjectStorageReader"/>.
    /// </summary>
    /// <param name="reader">The <see cref="IObjectStorageReader"/> that will be used to deserialize this setting.</param>
    /// <param name="flags"><see cref="DeserializationFlags"/> that controls how setting is deserialized.</param>
    protected override void LoadFromConfigCore(IObjectStorageReader reader, DeserializationFlags flags)
    {
        // A missing child object means the setting was not saved, which usually means it held the
        // default.
        var valueStorage = reader.TryGetChildStorage(Name);
        // With DoNotForceDefaultValue, a missing entry leaves the current value untouched instead
        // of resetting it.
        if ((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue && valueStorage is null) return;
        if (valueStorage is null)
        {
            SetValueSafe(Default);
            return;
        }

        // All four channels are read as bytes (0 to 255), matching the byte-valued A, R, G, B
        // properties written by SaveToConfigCore.
        var a = valueStorage.ReadAttribute<byte>("A");
        var red = valueStorage.ReadAttribute<byte>("R");
        var green = valueStorage.ReadAttribute<byte>("G");
        var blue = valueStorage.ReadAttribute<byte>("B");
        // SetValueSafe is used both here and for the default, so loaded values go through the same
        // setting path as any other change.
        SetValueSafe(Color.FromArgb(a, red, green, blue));
    }
    /// <summary>
    /// Creates an instance of the default <see cref="SettingControlOptions"/> that describes an appearance of a visual component for a setting.
    /// </summary>
    /// <returns>A new instance of the default <see cref="SettingControlOptions"/>.</returns>
    protected override SettingControlOptions CreateDefaultSettingControlOptions()
        => ColorSettingControl.CreateSettingControlOptions();

    /// <summary>
    /// Formats given value as readable color-based string
    /// </summary>
    /// <param name="value">A value to format.</param>
    /// <returns>A string that represents a value in this setting.</returns>
    public override string FormatValue(Color value) => string.Format(_formatString, value);
}
