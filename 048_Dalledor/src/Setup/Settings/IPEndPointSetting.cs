using Dalledor.Setup.Controls;
using Dalledor.Storage;
using System.Net;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Setting class that stores IPv4/v6 endpoints (ip + port).
/// </summary>

public sealed class IPEndPointSetting : BaseSetting<IPEndPoint>
{
	#region Constructors and destructor.
	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="metadata">
	/// Metadata object.
	/// </param>
	public IPEndPointSetting(SettingMetadata<IPEndPoint> metadata)
		: base(metadata)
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
	public IPEndPointSetting(ISettingValueStorage<IPEndPoint> storage, string name, string displayName,
		SettingCategory category, bool advanced, IPEndPoint def)
		: base(storage, name, displayName, category, advanced, def)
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
	public IPEndPointSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category,
		bool advanced, IPEndPoint def)
		: base((ISettingValueStorage<IPEndPoint>)storage, name, displayName, category, advanced, def)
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
	public IPEndPointSetting(string name, string displayName, SettingCategory category, bool advanced, IPEndPoint def)
		: base(name, displayName, category, advanced, def)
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
	public IPEndPointSetting(string name, string displayName, SettingCategory category, IPEndPoint def)
		: this(name, displayName, category, false, def)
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
	public IPEndPointSetting(string name, string displayName, IPEndPoint def)
		: this(name, displayName, SettingCategory.Default, false, def)
	{
	}

	#endregion

	#region IValidatable.

	/// <inheritdoc />
	public override bool ValidateValue(IPEndPoint value)
	{
		// Any non-null endpoint is valid. The port range is enforced only by the IPEndPoint
		// constructor.
		return (value != null);
	}

	#endregion

	#region BaseSetting members.

	/// <inheritdoc />
	protected override void SaveToConfigCore(IObjectStorageWriter writer, SerializationFlags flags)
	{
		// Same rule as single addresses: the value is saved only if forced or different from the
		// default.
		if (((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue) || !AreEqual(_valueStorage.Value, _default))
		{
			IPEndPoint value = _valueStorage.Value;
			// The endpoint is stored as a child object named after the setting, holding Address
			// and Port attributes.
			IObjectStorageWriter settingWriter = writer.BeginChildObject(Name);
			// A null value still writes an empty child object. On load, a missing Address
			// attribute then falls back to the default.
			if (value != null)
			{
				settingWriter.WriteAttribute("Address", value.Address?.ToString() ?? string.Empty);
				settingWriter.WriteAttribute("Port", value.Port);
			}
			
			writer.EndChildObject(settingWriter);
		}
	}

	/// <inheritdoc />
    protected override void LoadFromConfigCore(IObjectStorageReader reader, DeserializationFlags flags)
	{
		// A missing child object means the setting was never saved or was at its default.
		IObjectStorageReader settingReader = reader.TryGetChildStorage(Name);
		// With DoNotForceDefaultValue, an absent entry keeps the current value instead of
		// resetting it.
		if (((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue) && (settingReader == null))
		{
			return;
		}

		if (settingReader == null)
		{
			SetValueSafe(Default);
			return;
		}

		string ipAddressString = settingReader.TryReadAttribute<string>("Address", (string)null);
		int port = settingReader.TryReadAttribute<int>("Port", 0);

		if (!string.IsNullOrWhiteSpace(ipAddressString))
		{
			// Parse throws on a malformed address. The IPEndPoint constructor throws on a port
			// outside 0..65535. Neither is caught here.
			var endPoint = new IPEndPoint(IPAddress.Parse(ipAddressString), port);
			SetValueSafe(endPoint);
		}
		else
		{
			// A blank or missing address discards any stored port and restores the whole default
			// endpoint.
			SetValueSafe(Default);
		}
	}

	/// <inheritdoc />
	protected override SettingControlOptions CreateDefaultSettingControlOptions()
	{
		return IPEndPointSettingControl.CreateSettingControlOptions();
	}

	#endregion
}
