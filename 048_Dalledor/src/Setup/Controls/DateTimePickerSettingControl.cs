/*
 * Edits a date setting bounded by a minimum and maximum through a DateTimePicker. The attribute
 * copies its format, alignment, up-down mode and optional width into picker options. On attach the
 * control clamps the setting's bounds to the range the picker supports, loads the value and
 * subscribes to value and bound changes. Detach removes those subscriptions again.
 */
namespace Dalledor.Setup.Controls;

using System;
using Dalledor.Setup.Settings;
using System.Windows.Forms;

public sealed class DateTimePickerSettingControlAttribute : SettingControlAttribute
{
	public DateTimePickerSettingControlAttribute() { }

	#region Properties

	public bool ShowUpDown { get; set; }

	public string? CustomFormat { get; set; }

	public DateTimePickerFormat Format { get; set; } = DateTimePickerFormat.Long;

	public LeftRightAlignment DropDownAlign { get; set; }

	public int Width { get; set; }

	#endregion

	public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
	{
		DateTimePickerOptions transfer = DateTimePickerSettingControl.CreateSettingControlOptions();
		ApplyBasicOptions(transfer);

		// A width of 0 keeps the options' own width.
		if (Width != 0) {
			transfer.Width = Width;
		}

		transfer.DropDownAlign = DropDownAlign;
		transfer.Format = Format;
		transfer.CustomFormat = CustomFormat;
		transfer.ShowUpDown = ShowUpDown;
		return transfer;
	}
}



public sealed class DateTimePickerSettingControl : LabeledSettingControl<IIntervalSetting<DateTime>, DateTime, DateTimePicker>
{
	public static DateTimePickerOptions CreateSettingControlOptions() => new DateTimePickerOptions(Provider);
	public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<DateTimePickerSettingControl>();

	public DateTimePickerSettingControl()
	{ }


	public override DateTime Value
	{
		get => ModificatorControl.Value;
		set => ModificatorControl.Value = value;
	}

	protected override void AttachToSetting(IIntervalSetting<DateTime> setting)
	{
		base.AttachToSetting(setting);
		ApplyExtendedControlSettings();

		DateTime minValue = SettingToControl(setting.Minimum);
		DateTime maxValue = SettingToControl(setting.Maximum);
		// The picker rejects dates outside MinimumDateTime and MaximumDateTime, so bounds beyond
		// them are replaced by those limits. The value is assigned only after both bounds are set.
		ModificatorControl.MinDate = minValue >= DateTimePicker.MinimumDateTime ? minValue : DateTimePicker.MinimumDateTime;
		ModificatorControl.MaxDate = maxValue <= DateTimePicker.MaximumDateTime ? maxValue : DateTimePicker.MaximumDateTime;
		ModificatorControl.Value = SettingToControl(setting.Value);
		ModificatorControl.ValueChanged += DefaultOnChanged;
		setting.MinMaxChanged += OnMinMaxChanged;
	}

	private void OnMinMaxChanged(object sender, EventArgs e)
	{
		// Bound changes may be raised on another thread. In that case the call is re-posted to the
		// UI thread with BeginInvoke, and this invocation returns at once.
		if (InvokeRequired)
		{
			BeginInvoke(new EventHandler(OnMinMaxChanged), sender, e);
			return;
		}

		// Only an interval date setting can supply new bounds, so any other sender is ignored, as
		// is a call after the picker is disposed.
		if (!(sender is IIntervalSetting<DateTime> setting)) {
			return;
		}

		if (ModificatorControl.IsDisposed) {
			return;
		}

		DateTime minValue = SettingToControl(setting.Minimum);
		DateTime maxValue = SettingToControl(setting.Maximum);
		DateTime minDate = minValue >= DateTimePicker.MinimumDateTime ? minValue : DateTimePicker.MinimumDateTime;
		DateTime maxDate = maxValue <= DateTimePicker.MaximumDateTime ? maxValue : DateTimePicker.MaximumDateTime;
		// Unlike AttachToSetting, the current value is left as is here. A minimum above the old
		// maximum needs the new maximum first, as MinDate may not exceed MaxDate.
		if (minDate > ModificatorControl.MaxDate)
			ModificatorControl.MaxDate = maxDate;
		ModificatorControl.MinDate = minDate;
		ModificatorControl.MaxDate = maxDate;
	}

	protected override void DetachFromSetting(IIntervalSetting<DateTime> setting)
	{
		base.DetachFromSetting(setting);
		// Removes exactly the handlers added on attach.
		ModificatorControl.ValueChanged -= DefaultOnChanged;
		setting.MinMaxChanged -= OnMinMaxChanged;
	}
}
