using System.Collections.Generic;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Restricted setting class
/// </summary>
public sealed class ObjectSetting<T> : BaseRestrictedSetting<T, string>
{
	#region Constructors and destructor.

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="metadata">
	/// Metadata object.
	/// </param>
	public ObjectSetting(RestrictedSettingMetadata<T> metadata)
		: base(metadata)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
    /// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="validItems">
	/// Collection of valid objects.
	/// </param>
	public ObjectSetting(string name, string displayName, SettingCategory category, T def, IEnumerable<T> validItems)
		: this(name, displayName, category, false, def, validItems)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="validItems">
	/// Collection of valid objects.
	/// </param>
	public ObjectSetting(string name, string displayName, T def, IEnumerable<T> validItems)
		: this(name, displayName, SettingCategory.Default, false, def, validItems)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="storage">
	/// Value storage for this setting.
	/// </param>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="validItems">
	/// Collection of valid objects.
	/// </param>
	public ObjectSetting(ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems)
		: base(storage, name, displayName, category, advanced, def, validItems)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="storage">
	/// Value storage for this setting.
	/// </param>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="validItems">
	/// Collection of valid objects.
	/// </param>
	public ObjectSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems)
		: base((ISettingValueStorage<T>)storage, name, displayName, category, advanced, def, validItems)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="validItems">
	/// Collection of valid objects.
	/// </param>
	public ObjectSetting(string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems)
		: base(name, displayName, category, advanced, def, validItems)
	{
	}

	#endregion

	#region BaseRestrictedSetting<string> members.

	/// <inheritdoc />
	protected override string GetIdentifier(T value)
	{
		// The identifier is the key that names a choice. An ISettingNameProvider supplies its own
		// name, and this takes precedence over ToString.
		switch (value)
		{
			case ISettingNameProvider settingNameProvider:
				return settingNameProvider.SettingName;
			default:
				// A null value and a value whose ToString returns null both yield "". They cannot
				// be told apart from an item whose text is empty.
				return value?.ToString() ?? "";
		}
	}

	#endregion
}
