using Dalledor.Setup.Controls;


namespace Dalledor.Setup.Settings;

/// <summary>
/// Represents a setting holding an <see cref="DateTime"/> value.
/// </summary>
public sealed class DateTimeSetting : BaseIntervalSetting<DateTime>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DateTimeSetting"/> class using specified metadata.
    /// </summary>
    /// <param name="metadata">The <see cref="IntervalSettingMetadata{T}"/> to use when initializing a new instance of the <see cref="DateTimeSetting"/> class.</param>
    public DateTimeSetting(IntervalSettingMetadata<DateTime> metadata) : base(metadata) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DateTimeSetting"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage{T}"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DateTimeSetting(ISettingValueStorage<DateTime> storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, DateTime min, DateTime max, DateTime def, bool safeMode) : base(storage, name, displayName, category, advanced, formatString, min, max, DateTime.MinValue, def, safeMode) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DateTimeSetting"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DateTimeSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, DateTime min, DateTime max, DateTime def, bool safeMode) : base((ISettingValueStorage<DateTime>)storage, name, displayName, category, advanced, formatString, min, max, DateTime.MinValue, def, safeMode) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DateTimeSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DateTimeSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, DateTime min, DateTime max, DateTime def, bool safeMode) : base(name, displayName, category, advanced, formatString, min, max, DateTime.MinValue, def, safeMode) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DateTimeSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DateTimeSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, DateTime min, DateTime max, DateTime def) : this(name, displayName, category, advanced, formatString, min, max, def, false) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DateTimeSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DateTimeSetting(string name, string displayName, SettingCategory category, string formatString, DateTime min, DateTime max, DateTime def) : this(name, displayName, category, false, formatString, min, max, def, false) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DateTimeSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="displayName"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DateTimeSetting(string name, string displayName, string formatString, DateTime min, DateTime max, DateTime def) : this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, false) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DateTimeSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DateTimeSetting(string name, string displayName, SettingCategory category, string formatString, DateTime min, DateTime max, DateTime def, bool safeMode) : this(name, displayName, category, false, formatString, min, max, def, safeMode) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DateTimeSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="displayName"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DateTimeSetting(string name, string displayName, string formatString, DateTime min, DateTime max, DateTime def, bool safeMode) : this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, safeMode) { }

    /// <summary>
    /// Creates an instance of the default <see cref="SettingControlOptions"/> that describes an appearance of a visual component for a setting.
    /// </summary>
    /// <returns>A new instance of the default <see cref="SettingControlOptions"/>.</returns>
    protected override SettingControlOptions CreateDefaultSettingControlOptions() => DateTimePickerSettingControl.CreateSettingControlOptions();
}
