using Dalledor.Setup.Controls;
using Dalledor.Verify;


namespace Dalledor.Setup.Settings;

/// <summary>
/// Represents a setting holding an <see cref="Enum"/> value.
/// </summary>
/// <typeparam name="T">Underlying type of this setting.</typeparam>
public sealed class EnumSetting<T> : BaseRestrictedSetting<T> where T : struct
{
    /// <summary>
    /// Holds every declared enum value, used as the list of valid items when the caller gives none.
    /// </summary>
    private readonly static T[] _defaultValidItems;
    static EnumSetting()
    {
        // A struct that is not an enum fails in the type initializer, so the first use of
        // EnumSetting{T} throws TypeInitializationException.
        Verify.State.IsTrue(typeof(T).IsEnum, typeof(T).Name + " must be enum.");
        // Enum.GetValues returns values in ascending order of their underlying value and includes
        // every named member, duplicates included.
        _defaultValidItems = (T[])Enum.GetValues(typeof(T));
    }

    // Fixes values for RestrictedSettingMetadata<T>
    private static RestrictedSettingMetadata<T> FixMetadata(RestrictedSettingMetadata<T> metadata)
    {
        // Runs inside the base(...) call, before any constructor body, so the argument is checked
        // before the base sees it.
        Argument.IsNotNull(metadata, nameof(metadata));
        // Changes the caller's metadata object in place, so the same instance now lists all enum
        // values as valid.
        if (metadata.ValidValues is null) metadata.ValidValues = _defaultValidItems;
        return metadata;
    }

    /// <summary>
    ///  Initializes a new instance of the <see cref="EnumSetting{T}"/> class with given data.
    /// </summary>
    /// <param name="metadata">The <see cref="RestrictedSettingMetadata{T}"/> to use when initializing a new instance of the <see cref="EnumSetting{T}"/> class.</param>
    public EnumSetting(RestrictedSettingMetadata<T> metadata) : base(FixMetadata(metadata))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumSetting{T}"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="validItems">Collection of valid items for a setting.</param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public EnumSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems) : base((ISettingValueStorage<T>)storage, name, displayName, category, advanced, def, validItems)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumSetting{T}"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage{T}"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="validItems">Collection of valid items for a setting.</param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public EnumSetting(ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems) : base(storage, name, displayName, category, advanced, def, validItems)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumSetting{T}"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="validItems">Collection of valid items for a setting.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public EnumSetting(string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems) : base(name, displayName, category, advanced, def, validItems)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumSetting{T}"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage{T}"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public EnumSetting(ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category, bool advanced, T def) : this(storage, name, displayName, category, advanced, def, _defaultValidItems)
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="EnumSetting{T}"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public EnumSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, T def) : this((ISettingValueStorage<T>)storage, name, displayName, category, advanced, def, _defaultValidItems)
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="EnumSetting{T}"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public EnumSetting(string name, string displayName, SettingCategory category, bool advanced, T def) : this(name, displayName, category, advanced, def, _defaultValidItems)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumSetting{T}"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="validItems">Collection of valid items for a setting.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public EnumSetting(string name, string displayName, SettingCategory category, T def, IEnumerable<T> validItems) : this(name, displayName, category, false, def, validItems)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumSetting{T}"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public EnumSetting(string name, string displayName, SettingCategory category, T def) : this(name, displayName, category, false, def, _defaultValidItems)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumSetting{T}"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="validItems">Collection of valid items for a setting.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="displayName"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public EnumSetting(string name, string displayName, T def, IEnumerable<T> validItems) : this(name, displayName, SettingCategory.Default, false, def, validItems)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumSetting{T}"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="displayName"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public EnumSetting(string name, string displayName, T def) : this(name, displayName, SettingCategory.Default, false, def, _defaultValidItems)
    {
    }
}

/// <summary>
/// Represents a setting holding an <see cref="Enum"/> value.
/// </summary>
/// <typeparam name="T">Underlying type of this setting.</typeparam>
public sealed class FlagSetting<T> : BaseSetting<T> where T : struct
{
    /// <summary>
    /// Stays null when T is not an enum, and the constructors that fall back to it then hand a null
    /// list to FlagList.
    /// </summary>
    private readonly static T[]? _defaultFlagList;
    static FlagSetting()
    {
        // Unlike EnumSetting, a non-enum struct is allowed here; it only leaves the default flag
        // list empty.
        if (typeof(T).IsEnum) _defaultFlagList = (T[])Enum.GetValues(typeof(T));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FlagSetting{T}"/> class using specified metadata.
    /// </summary>
    /// <param name="metadata">The <see cref="SettingMetadata{T}"/> to use when initializing a new instance of the <see cref="FlagSetting{T}"/> class.</param>
    public FlagSetting(RestrictedSettingMetadata<T> metadata) : base(metadata)
    {
        // Metadata without valid values uses every declared enum value.
        FlagList = metadata.ValidValues ?? _defaultFlagList!;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FlagSetting{T}"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="validItems">Collection of valid items for a setting.</param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FlagSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems) : base((ISettingValueStorage<T>)storage, name, displayName, category, advanced, def)
    {
        // The list is kept as given, not copied, so later changes to a mutable collection show up
        // in FlagList and FlagCount.
        FlagList = validItems;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FlagSetting{T}"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage{T}"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="validItems">Collection of valid items for a setting.</param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FlagSetting(ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems) : base(storage, name, displayName, category, advanced, def)
    {
        FlagList = validItems;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FlagSetting{T}"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="validItems">Collection of valid items for a setting.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FlagSetting(string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems) : base(name, displayName, category, advanced, def)
    {
        FlagList = validItems;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FlagSetting{T}"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage{T}"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FlagSetting(ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category, bool advanced, T def) : this(storage, name, displayName, category, advanced, def, _defaultFlagList!)
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="FlagSetting{T}"/> class with given arguments and based on the provided storage.
    /// </summary>
    /// <param name="storage"><see cref="ISettingValueStorage"/> that provides (gets or sets) the setting's value.</param>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="storage"/>, <paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FlagSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, T def) : this((ISettingValueStorage<T>)storage, name, displayName, category, advanced, def, _defaultFlagList!)
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="FlagSetting{T}"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="advanced">Indicates whether the setting is to be consider advanced.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FlagSetting(string name, string displayName, SettingCategory category, bool advanced, T def) : this(name, displayName, category, advanced, def, _defaultFlagList!)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FlagSetting{T}"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="validItems">Collection of valid items for a setting.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FlagSetting(string name, string displayName, SettingCategory category, T def, IEnumerable<T> validItems) : this(name, displayName, category, false, def, validItems)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FlagSetting{T}"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="category">The category in which the setting will be grouped.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/>, <paramref name="displayName"/> or <paramref name="category"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FlagSetting(string name, string displayName, SettingCategory category, T def) : this(name, displayName, category, false, def, _defaultFlagList!)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FlagSetting{T}"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <param name="validItems">Collection of valid items for a setting.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="displayName"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FlagSetting(string name, string displayName, T def, IEnumerable<T> validItems) : this(name, displayName, SettingCategory.Default, false, def, validItems)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FlagSetting{T}"/> class with given arguments.
    /// </summary>
    /// <param name="name">Unique name of the setting.</param>
    /// <param name="displayName">Text that contains a visual description of a setting.</param>
    /// <param name="def">Setting's default value.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="displayName"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> is empty; <paramref name="displayName"/> is white space.</exception>
    public FlagSetting(string name, string displayName, T def) : this(name, displayName, SettingCategory.Default, false, def, _defaultFlagList!)
    {
    }
    /// <inheritdoc/>
    public override bool ValidateValue(T value)
    {
        // Any value of T is accepted, including combinations of flags and values outside FlagList.
        return true;
    }

    /// <summary>
    /// Gets available values for the setting.
    /// </summary>
    public IEnumerable<T> FlagList { get; }
    /// <summary>
    /// Gets the number of the setting's possible values.
    /// </summary>
    public int FlagCount
    {
        get
        {
            // ICollection{T} is checked first; IList{T} derives from it, so the second test only
            // matters for types that implement IList{T} alone.
            if (FlagList is ICollection<T> coll) return coll.Count;
            if (FlagList is IList<T> list) return list.Count;

            // Other sequences are counted by a full enumeration on every call, which may be costly
            // or re-run a lazy query.
            int i = 0;
            foreach (T value in FlagList) { i++; }
            return i;
        }
    }

    /// <summary>
    /// Creates an instance of the default <see cref="SettingControlOptions"/> that describes an appearance of a visual component for a setting.
    /// </summary>
    /// <returns>A new instance of the default <see cref="SettingControlOptions"/>.</returns>
    protected override SettingControlOptions CreateDefaultSettingControlOptions()
        => FlagsControl<T>.CreateSettingControlOptions();
}
