using Dalledor.Setup.Controls;
using Dalledor.Storage;
using Dalledor.Verify;


namespace Dalledor.Setup.Settings;

/// <summary>
/// Represents a setting holding an <see cref="bool"/> value.
/// </summary>
public sealed class BooleanSetting :
    BaseSetting<bool>,
    IRestrictedSetting<bool>
{
    /// <summary>
    /// Used by string.Format in FormatValue, so it must contain a {0} placeholder for the value to
    /// show up.
    /// </summary>
    private readonly string _formatString;

    /// <summary>
    /// Initializes a new instance of the <see cref="BooleanSetting"/> class using specified metadata.
    /// </summary>
    /// <param name="metadata">The <see cref="SettingMetadata{T}"/> to use when initializing a new instance of the <see cref="BooleanSetting"/> class.</param>
    public BooleanSetting(SettingMetadata<bool> metadata) : base(metadata)
    {
        // Metadata without a format string falls back to "{0}", which prints the value as is.
        _formatString = metadata.FormatString ?? "{0}";
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BooleanSetting"/> class with given arguments and based on the provided storage.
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
    public BooleanSetting(ISettingValueStorage<bool> storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, bool def) : base(storage, name, displayName, category, advanced, def)
    {
        _formatString = formatString;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BooleanSetting"/> class with given arguments and based on the provided storage.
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
    public BooleanSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, bool def) : base((ISettingValueStorage<bool>)storage, name, displayName, category, advanced, def)
    {
        _formatString = formatString;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BooleanSetting"/> class with given data.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that will be displayed to users as a setting description.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public BooleanSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, bool def) : base(name, displayName, category, advanced, def)
    {
        _formatString = formatString;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BooleanSetting"/> class with given data.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that will be displayed to users as a setting description.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public BooleanSetting(string name, string displayName, SettingCategory category, string formatString, bool def) : this(name, displayName, category, false, formatString, def)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BooleanSetting"/> class with given data.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that will be displayed to users as a setting description.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public BooleanSetting(string name, string displayName, SettingCategory category, bool def) : this(name, displayName, category, false, "{0}", def)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BooleanSetting"/> class with given data.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that will be displayed to users as a setting description.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="displayName"/></exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public BooleanSetting(string name, string displayName, string formatString, bool def) : this(name, displayName, SettingCategory.Default, false, formatString, def)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BooleanSetting"/> class with given data.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that will be displayed to users as a setting description.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="displayName"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public BooleanSetting(string name, string displayName, bool def) : this(name, displayName, SettingCategory.Default, false, "{0}", def)
    {
    }

    /// <summary>
    /// Determines whether a value of this setting is valid in unified process.
    /// </summary>
    /// <param name="value">Value to validate.</param>
    /// <returns>true if <paramref name="value"/> is valid; otherwise, false.</returns>
    public override bool ValidateValue(bool value) => true;
    /// <summary>
    /// Determines whether a value of this setting is valid in two value variation.
    /// </summary>
    /// <param name="val1">First value to validate.</param>
    /// <param name="val2">Second value to validate.</param>
    /// <returns>true if <paramref name="val1"/> equals <paramref name="val2"/>; otherwise, false.</returns>
    protected override bool AreEqual(bool val1, bool val2) => val1 == val2;

    /// <summary>
    /// Creates an instance of the default <see cref="SettingControlOptions"/> that describes an appearance of a visual component for a setting.
    /// </summary>
    /// <returns>A new instance of the default <see cref="SettingControlOptions"/>.</returns>
    protected override SettingControlOptions CreateDefaultSettingControlOptions()
        => CheckBoxSettingControl.CreateSettingControlOptions();

    /// <summary>
    /// Formats given value as readable bool-based string
    /// </summary>
    /// <param name="value">A value to format.</param>
    /// <returns>A string that represents a value in this setting.</returns>
    public override string FormatValue(bool value) => string.Format(_formatString, value);

    /// <summary>
    /// The order is true then false, and GetValidValue, FillValues and GetValidValues all follow
    /// it, so an index means the same thing in each.
    /// </summary>
    IEnumerable<bool> IRestrictedSetting<bool>.ValidValues { get { yield return true; yield return false; } }
    bool IRestrictedSetting<bool>.GetValidValue(int index)
    {
        // Only indexes 0 and 1 are valid, matching ValidValuesCount of 2.
        return index switch
        {
            0 => true,
            1 => false,
            _ => throw new ArgumentOutOfRangeException(nameof(index))
        };
    }
    /// <summary>
    /// Appends to the list without clearing it, so existing entries stay in front.
    /// </summary>
    void IRestrictedSetting<bool>.FillValues(IList<bool> list)
    {
        Argument.IsNotNull(list, nameof(list));

        list.Add(true);
        list.Add(false);
    }
    /// <summary>
    /// The set of values is fixed, so handlers are dropped and the event is never raised.
    /// </summary>
    event EventHandler? IRestrictedSetting.ValidValuesUpdated { add { } remove { } }
    int IRestrictedSetting.ValidValuesCount => 2;
    IEnumerable<object?> IRestrictedSetting.GetValidValues()
    {
        yield return true;
        yield return false;
    }
}
