/*
 * Edits a time span setting with a DateTimePicker by adding the span to a fixed base date, and
 * subtracting that date again on read. The attribute and the static factory both default to time
 * format, up-down mode and width 80, and the attribute then copies its own values over the
 * factory's. Bounds follow the setting's minimum and maximum and are refreshed when they change.
 */
namespace Dalledor.Setup.Controls;

using System;
using System.Windows.Forms;
using Settings;

public sealed class TimeSpanSettingControlAttribute : SettingControlAttribute
{
	public TimeSpanSettingControlAttribute()
	{
		DropDownAlign = LeftRightAlignment.Left;
		Format = DateTimePickerFormat.Time;
		ShowUpDown = true;
		Width = 80;
	}

	#region Properties

	public bool ShowUpDown { get; set; }

	public string? CustomFormat { get; set; }

	public DateTimePickerFormat Format { get; set; }

	public LeftRightAlignment DropDownAlign { get; set; }

	public int Width { get; set; }

	#endregion

	public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
	{
		DateTimePickerOptions transfer = TimeSpanSettingControl.CreateSettingControlOptions();
		ApplyBasicOptions(transfer);

		// A width of 0 keeps the factory's width of 80.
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


public sealed class TimeSpanSettingControl : LabeledSettingControl<IIntervalSetting<TimeSpan>, TimeSpan, DateTimePicker>
{
	public static DateTimePickerOptions CreateSettingControlOptions() => new DateTimePickerOptions(Provider)
	{
		Format = DateTimePickerFormat.Time,
		ShowUpDown = true,
		Width = 80,
	};

	public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<TimeSpanSettingControl>();

	public TimeSpanSettingControl()
	{ }

	public override TimeSpan Value
	{
		// With a span of 1 hour 30 minutes the picker holds the base date at 01:30, and reading
		// subtracts the base date to give 1:30 back.
		get => ModificatorControl.Value - new DateTime(2000, 1, 1);
		set => ModificatorControl.Value = (new DateTime(2000, 1, 1)) + value;
	}

	protected override void AttachToSetting(IIntervalSetting<TimeSpan> setting)
	{
		base.AttachToSetting(setting);
		ApplyExtendedControlSettings();

		// Minimum and maximum are set before the value, so the value lands inside the new range.
		ModificatorControl.MinDate = (new DateTime(2000, 1, 1)) + SettingToControl(setting.Minimum);
		ModificatorControl.MaxDate = (new DateTime(2000, 1, 1)) + SettingToControl(setting.Maximum);
		ModificatorControl.Value = (new DateTime(2000, 1, 1)) + SettingToControl(setting.Value);
		ModificatorControl.ValueChanged += DefaultOnChanged;
		setting.MinMaxChanged += OnMinMaxChanged;
	}

	private void OnMinMaxChanged(object sender, EventArgs e)
	{
		// Re-posts itself to the UI thread when raised elsewhere. Senders that are not interval
		// settings, and a disposed picker, are ignored.
		if (InvokeRequired)
		{
			BeginInvoke(new EventHandler(OnMinMaxChanged), sender, e);
			return;
		}

		if (!(sender is IIntervalSetting<TimeSpan> setting)) {
			return;
		}

		if (ModificatorControl.IsDisposed) {
			return;
		}

		DateTime minDate = (new DateTime(2000, 1, 1)) + SettingToControl(setting.Minimum);
		DateTime maxDate = (new DateTime(2000, 1, 1)) + SettingToControl(setting.Maximum);
		// A minimum above the old maximum needs the new maximum first, as MinDate may not exceed
		// MaxDate.
		if (minDate > ModificatorControl.MaxDate)
			ModificatorControl.MaxDate = maxDate;
		ModificatorControl.MinDate = minDate;
		ModificatorControl.MaxDate = maxDate;
	}

	protected override void DetachFromSetting(IIntervalSetting<TimeSpan> setting)
	{
		base.DetachFromSetting(setting);
		// Removes exactly the handlers added on attach.
		ModificatorControl.ValueChanged -= DefaultOnChanged;
		setting.MinMaxChanged -= OnMinMaxChanged;
	}
}
