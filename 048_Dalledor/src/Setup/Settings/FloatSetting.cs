using Dalledor.Setup.Controls;


namespace Dalledor.Setup.Settings;

/// <summary>
/// Represents a setting holding an <see cref="float"/> value.
/// </summary>
public class FloatSetting<T> : BaseIntervalSetting<T> where T : struct, IEquatable<T>, IComparable<T>
{
    /// <summary>
    /// Builds the setting from interval metadata holding min, max, step and default.
    /// </summary>
    public FloatSetting(IntervalSettingMetadata<T> metadata) : base(metadata) { }

    /// <summary>
    /// The value must lie between min and max, and step is the increment offered by the up-down
    /// control.
    /// </summary>
    public FloatSetting(ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, T min, T max, T step, T def, bool safeMode) : base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode) { }

    /// <summary>
    /// The untyped storage is cast to ISettingValueStorage{T}; storage for any other type throws
    /// InvalidCastException.
    /// </summary>
    public FloatSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, T min, T max, T step, T def, bool safeMode) : base((ISettingValueStorage<T>)storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode) { }

    /// <summary>
    /// Creates the setting without a caller-supplied storage, leaving storage to the base class.
    /// </summary>
    public FloatSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, T min, T max, T step, T def, bool safeMode) : base(name, displayName, category, advanced, formatString, min, max, step, def, safeMode) { }

    /// <summary>
    /// Defaults safeMode to false, so illegal values read while loading are not corrected.
    /// </summary>
    public FloatSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, T min, T max, T step, T def) : this(name, displayName, category, advanced, formatString, min, max, step, def, false) { }

    /// <summary>
    /// Uses a basic setting (advanced is false) with safeMode turned off.
    /// </summary>
    public FloatSetting(string name, string displayName, SettingCategory category, string formatString, T min, T max, T step, T def) : this(name, displayName, category, false, formatString, min, max, step, def, false) { }

    /// <summary>
    /// Groups the setting under SettingCategory.Default as a basic setting with safeMode turned
    /// off.
    /// </summary>
    public FloatSetting(string name, string displayName, string formatString, T min, T max, T step, T def) : this(name, displayName, SettingCategory.Default, false, formatString, min, max, step, def, false) { }

    /// <summary>
    /// Uses a basic setting (advanced is false) and keeps the safeMode given.
    /// </summary>
    public FloatSetting(string name, string displayName, SettingCategory category, string formatString, T min, T max, T step, T def, bool safeMode) : this(name, displayName, category, false, formatString, min, max, step, def, safeMode) { }

    /// <summary>
    /// Groups the setting under SettingCategory.Default as a basic setting and keeps the safeMode
    /// given.
    /// </summary>
    public FloatSetting(string name, string displayName, string formatString, T min, T max, T step, T def, bool safeMode) : this(name, displayName, SettingCategory.Default, false, formatString, min, max, step, def, safeMode) { }
    /// <summary>
    /// The up-down control is generic over T, so float and double settings each get an editor for
    /// their own number type.
    /// </summary>
    protected override SettingControlOptions CreateDefaultSettingControlOptions() => UpDownSettingControl<T>.CreateSettingControlOptions();
}

/// <summary>
/// Represents a setting holding an <see cref="float"/> value.
/// </summary>
public sealed class FloatSetting : FloatSetting<float>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FloatSetting"/> class using specified metadata.
    /// </summary>
    /// <param name="metadata">The <see cref="IntervalSettingMetadata{T}"/> to use when initializing a new instance of the <see cref="FloatSetting"/> class.</param>
    public FloatSetting(IntervalSettingMetadata<float> metadata) : base(metadata) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatSetting"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage{T}"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FloatSetting(ISettingValueStorage<float> storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, float min, float max, float step, float def, bool safeMode) : base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatSetting"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FloatSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, float min, float max, float step, float def, bool safeMode) : base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FloatSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, float min, float max, float step, float def, bool safeMode) : base(name, displayName, category, advanced, formatString, min, max, step, def, safeMode) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FloatSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, float min, float max, float step, float def) : this(name, displayName, category, advanced, formatString, min, max, step, def, false) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FloatSetting(string name, string displayName, SettingCategory category, string formatString, float min, float max, float step, float def) : this(name, displayName, category, false, formatString, min, max, step, def, false) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="displayName"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FloatSetting(string name, string displayName, string formatString, float min, float max, float step, float def) : this(name, displayName, SettingCategory.Default, false, formatString, min, max, step, def, false) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FloatSetting(string name, string displayName, SettingCategory category, string formatString, float min, float max, float step, float def, bool safeMode) : this(name, displayName, category, false, formatString, min, max, step, def, safeMode) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="displayName"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FloatSetting(string name, string displayName, string formatString, float min, float max, float step, float def, bool safeMode) : this(name, displayName, SettingCategory.Default, false, formatString, min, max, step, def, safeMode) { }
}

/// <summary>
/// Represents a setting holding an <see cref="double"/> value.
/// </summary>
public sealed class DoubleSetting : FloatSetting<double>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleSetting"/> class using specified metadata.
    /// </summary>
    /// <param name="metadata">The <see cref="IntervalSettingMetadata{T}"/> to use when initializing a new instance of the <see cref="DoubleSetting"/> class.</param>
    public DoubleSetting(IntervalSettingMetadata<double> metadata) : base(metadata) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleSetting"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage{T}"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DoubleSetting(ISettingValueStorage<double> storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, double min, double max, double step, double def, bool safeMode) : base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleSetting"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DoubleSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, double min, double max, double step, double def, bool safeMode) : base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DoubleSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, double min, double max, double step, double def, bool safeMode) : base(name, displayName, category, advanced, formatString, min, max, step, def, safeMode) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DoubleSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, double min, double max, double step, double def) : this(name, displayName, category, advanced, formatString, min, max, step, def, false) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DoubleSetting(string name, string displayName, SettingCategory category, string formatString, double min, double max, double step, double def) : this(name, displayName, category, false, formatString, min, max, step, def, false) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="displayName"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DoubleSetting(string name, string displayName, string formatString, double min, double max, double step, double def) : this(name, displayName, SettingCategory.Default, false, formatString, min, max, step, def, false) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DoubleSetting(string name, string displayName, SettingCategory category, string formatString, double min, double max, double step, double def, bool safeMode) : this(name, displayName, category, false, formatString, min, max, step, def, safeMode) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleSetting"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="formatString">A format string that will be used to represent a values of a setting.</param>
    /// <param name="min">Minimum value for a setting.</param>
    /// <param name="max">Maximum value for a setting.</param>
    /// <param name="step">Setting's increment value.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="safeMode">
    /// Indicates whether to auto correct (clear) illegal values, that were read from
    /// <see cref="IObjectStorageReader"/> during a call to the setting's Load(...) function.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="displayName"/> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public DoubleSetting(string name, string displayName, string formatString, double min, double max, double step, double def, bool safeMode) : this(name, displayName, SettingCategory.Default, false, formatString, min, max, step, def, safeMode) { }
}
