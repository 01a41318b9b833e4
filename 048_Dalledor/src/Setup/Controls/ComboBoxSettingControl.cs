/*
 * Presents a setting restricted to a list of valid values as a drop-down list. Each valid value is
 * wrapped in a SettingValueItem whose text comes from localization, a display-name attribute or
 * ToString. The attribute closes the generic control over the parameter type at runtime to get its
 * options. On attach the control fills the list, selects the item equal to the setting value, and
 * rebuilds the list whenever the valid values change.
 */
namespace Dalledor.Setup.Controls;

using System;
using System.Reflection;
using Settings;
using System.Windows.Forms;
using Dalledor.Localization;

/// <summary>
/// Pairs a display string with a value. ToString returns the string, which is what the combo box
/// shows, and a null string is stored as empty.
/// </summary>
public abstract class SettingValueItem
{
	public abstract object? GetValue();

	protected SettingValueItem(string? stringValue)
	{
		StringValue = stringValue ?? string.Empty;
	}

	protected SettingValueItem() { StringValue = ""; }

	public string StringValue { get; }

	public override string ToString() => StringValue;
}

public sealed class SettingValueItem<T> : SettingValueItem
{

	public SettingValueItem(string? stringValue, T value) : base(stringValue) { Value = value; }

	public SettingValueItem(string? stringValue) : this(stringValue, default)
	{ }

	public SettingValueItem(T value) : this(GetStringValue(value), value)
	{
	}

	/// <summary>
	/// For an enum value that has a matching field, a StringIdAttribute wins. The id joins the
	/// type's LocalizationScopeAttribute (else the field's, else the root scope) with the string
	/// id, and the value's name is the fallback. Otherwise the first ValueDisplayNameAttribute is
	/// used, then ToString. A null non-enum value gives an empty string.
	/// </summary>
	private static string GetStringValue(T value)
	{
		Type t = typeof(T);

		string? stringValue = null;
		if (t.IsEnum)
		{
			var fieldInf = typeof(T).GetField(value.ToString());
			if (fieldInf != null)
			{
				StringIdAttribute? strIdAttr = fieldInf.GetCustomAttribute<StringIdAttribute>(true);
				if (strIdAttr != null)
				{
					Locales.LoadFromAssembly(t.Assembly);
					LocalizationScopeAttribute? locScpAttr = t.GetCustomAttribute<LocalizationScopeAttribute>(true)
						?? fieldInf.GetCustomAttribute<LocalizationScopeAttribute>(true);

					string strID = ((locScpAttr != null) ? new LocalizationScope(locScpAttr.LocalizationScope) : LocalizationScope.Root) + strIdAttr.StringId;
					stringValue = Locale.Current.GetString(strID, value.ToString());
				}
				else
				{
					object[] info = fieldInf.GetCustomAttributes(typeof(Dalledor.Setup.Settings.ValueDisplayNameAttribute), true)!;
					if (info != null && info.Length > 0) {
						stringValue = ((Dalledor.Setup.Settings.ValueDisplayNameAttribute)info[0]).DisplayName;
					}
					else {
						stringValue = value.ToString();
					}
				}
			}
			else {
				stringValue = value.ToString();
			}
		}
		else if (value != null) {
			stringValue = value.ToString();
		}

		return stringValue ?? string.Empty;
	}

	public override object? GetValue()
	{
		return Value!;
	}

	public T? Value { get; }
}

public sealed class ComboBoxSettingControlAttribute : SettingControlAttribute
{
	public ComboBoxSettingControlAttribute()
	{
		_maxDropDownItems = 8;
	}

	#region Properties

	public int MaxDropDownItems
	{
		get => _maxDropDownItems;
		set
		{
			Verify.Argument.IsInRange(1, value, 100, nameof(value));
			_maxDropDownItems = value;
		}
	}

	private int _maxDropDownItems;

	public int Width { get; set; }

	#endregion

	public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
	{
		// The control is generic over the parameter type, which is known only at runtime, so its
		// static factory is found and invoked by reflection.
		ComboBoxOptions transfer = (ComboBoxOptions)typeof(ComboBoxSettingControl<>).MakeGenericType(parameterType)
			.GetMethod(nameof(ComboBoxSettingControl<int>.CreateSettingControlOptions)).Invoke(null, null);

		ApplyBasicOptions(transfer);

		// A width of 0 keeps the options' own width.
		if (Width != 0) {
			transfer.Width = Width;
		}

		transfer.MaxDropDownItems = _maxDropDownItems;
		return transfer;
	}
}

public sealed class ComboBoxSettingControl<T> : LabeledSettingControl<IRestrictedSetting<T>, T, ComboBox>
{

	public static ComboBoxOptions CreateSettingControlOptions() => new ComboBoxOptions(Provider);
	public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<ComboBoxSettingControl<T>>();

	public ComboBoxSettingControl()
	{
		ModificatorControl.DropDownStyle = ComboBoxStyle.DropDownList;
		ModificatorControl.FlatStyle = FlatStyle.System;
	}

	/// <summary>
	/// Two nulls count as equal and a single null as unequal; otherwise Equals decides.
	/// </summary>
	private static bool AreEqual(T? val1, T? val2) => val1 == null && val2 == null || val1 != null && val2 != null && val1.Equals(val2);

	private void RebuildList(IRestrictedSetting<T> setting)
	{
		ModificatorControl.BeginUpdate();
		ModificatorControl.Items.Clear();

		int i = 0, selIndex = -1;
		T val = SettingToControl(setting.Value);
		foreach (T sv in setting.ValidValues)
		{
			var sr = SettingToControl(sv);

			// A null value is shown with the options' null-value text, and its item is built
			// without a value, so it holds default(T).
			SettingValueItem<T>? ii = sr == null
				? new SettingValueItem<T>(_setting.SettingControlOptions.NullValueString)
				: new SettingValueItem<T>(sr);

			_ = ModificatorControl.Items.Add(ii!);

			// Only the first item equal to the setting value is selected; if none match, the list
			// stays without a selection after Clear.
			if (selIndex == -1 && AreEqual(val, sr))
			{
				selIndex = i;
			}
			++i;
		}

		if (selIndex != -1)
		{
			ModificatorControl.SelectedIndex = selIndex;
		}

		ModificatorControl.EndUpdate();
	}

	protected override void AttachToSetting(IRestrictedSetting<T> setting)
	{
		base.AttachToSetting(setting);
		ApplyExtendedControlSettings();

		// The list is filled before SelectedIndexChanged is hooked, so the initial selection does
		// not report a change.
		RebuildList(setting);
		setting.ValidValuesUpdated += OnValidValuesUpdated;
		ModificatorControl.SelectedIndexChanged += DefaultOnChanged;
	}

	private void OnValidValuesUpdated(object? sender, EventArgs e)
	{
		RebuildList((sender as IRestrictedSetting<T>)!);
	}

	protected override void DetachFromSetting(IRestrictedSetting<T> setting)
	{
		base.DetachFromSetting(setting);
		setting.ValidValuesUpdated -= OnValidValuesUpdated;
		ModificatorControl.SelectedIndexChanged -= DefaultOnChanged;
	}

	public override T? Value
	{
		get => ((SettingValueItem<T>)ModificatorControl.SelectedItem).Value;
		set
		{
			int i = -1;

			foreach (SettingValueItem<T>? svi in ModificatorControl.Items)
			{
				++i;
				// A value not found among the items leaves the selection unchanged.
				if (AreEqual(svi!.Value, value))
				{
					ModificatorControl.SelectedIndex = i;
					break;
				}
			}
		}
	}
}
