using Dalledor.Setup.Controls;
using Dalledor.Storage;
using System.Net;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Setting class that holds IPv4/v6 address information.
/// </summary>

public sealed class IPAddressSetting : BaseSetting<IPAddress>
{
	#region Data.

	/// <summary>
	/// Composite format applied to the address in FormatValue. Constructors that take no format
	/// string pass "{0}", which shows the address's own text form.
	/// </summary>
	readonly string _formatString;

	#endregion

	#region Constructors and destructor.
	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="metadata">
	/// Metadata object.
	/// </param>
	public IPAddressSetting(SettingMetadata<IPAddress> metadata)
		: base(metadata)
	{
		_formatString = metadata.FormatString ?? "{0}";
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
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IPAddressSetting(ISettingValueStorage<IPAddress> storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, IPAddress def)
		: base(storage, name, displayName, category, advanced, def)
	{
		// The explicit constructors take this from the caller. The metadata constructor takes the
		// metadata's, or "{0}".
		_formatString = formatString;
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
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IPAddressSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, IPAddress def)
		: base((ISettingValueStorage<IPAddress>)storage, name, displayName, category, advanced, def)
	{
		_formatString = formatString;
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
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IPAddressSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, IPAddress def)
		: base(name, displayName, category, advanced, def)
	{
		_formatString = formatString;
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
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IPAddressSetting(string name, string displayName, SettingCategory category, string formatString, IPAddress def)
		: this(name, displayName, category, false, formatString, def)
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
	public IPAddressSetting(string name, string displayName, SettingCategory category, IPAddress def)
		: this(name, displayName, category, false, "{0}", def)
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
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IPAddressSetting(string name, string displayName, string formatString, IPAddress def)
		: this(name, displayName, SettingCategory.Default, false, formatString, def)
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
	public IPAddressSetting(string name, string displayName, IPAddress def)
		: this(name, displayName, SettingCategory.Default, false, "{0}", def)
	{
	}

	#endregion

	#region IValidatable.

	/// <inheritdoc />
	public override bool ValidateValue(IPAddress value)
	{
		// Any non-null address is accepted. There is no range or address-family restriction, so
		// both IPv4 and IPv6 pass.
		return (value != null);
	}

	#endregion

	#region BaseSetting members.

	/// <inheritdoc />
	protected override void SaveToConfigCore(IObjectStorageWriter writer, SerializationFlags flags)
	{
		// The value is written only when the caller forces it or it differs from the default.
		// Otherwise the key is left out, and loading then falls back to the default.
		if (((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue) || !AreEqual(_valueStorage.Value, _default))
		{
			IPAddress value = _valueStorage.Value;
			// A null address is written as an empty string rather than skipped. On load an empty
			// string counts as missing and restores the default.
			writer.WriteParameter(Name, "Value", value?.ToString() ?? string.Empty);
		}
	}

	/// <inheritdoc />
    protected override void LoadFromConfigCore(IObjectStorageReader reader, DeserializationFlags flags)
	{
		string value = reader.TryReadParameter<string>(Name, "Value", (string)null);
		// With DoNotForceDefaultValue, a missing or blank entry leaves the current value
		// untouched. Without it, the value is reset to the default.
		if (((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue) && string.IsNullOrWhiteSpace(value))
		{
			return;
		}

		// Whitespace-only text is treated the same as a missing key.
		if (string.IsNullOrWhiteSpace(value))
		{
			SetValueSafe(Default);
			return;
		}

		// IPAddress.Parse throws on text that is not a valid IPv4 or IPv6 address. Nothing here
		// catches it, so a malformed stored value ends the load with an exception.
		IPAddress ipAddress = IPAddress.Parse(value);
		// SetValueSafe is used for both parsed and default values, so the base class applies its
		// own validation and change handling.
		SetValueSafe(ipAddress);
	}

	/// <inheritdoc />
	protected override SettingControlOptions CreateDefaultSettingControlOptions()
	{
		return IPAddressSettingControl.CreateSettingControlOptions();
	}

	/// <inheritdoc />
	public override string FormatValue(IPAddress value)
	{
		// The address is passed as argument 0 to the stored format string.
		return string.Format(_formatString, value);
	}

	#endregion
}
