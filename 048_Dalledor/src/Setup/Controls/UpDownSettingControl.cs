/*
 * Edits a numeric interval setting with a NumericUpDown that works in decimal. Values, bounds and
 * step are converted to decimal with fallbacks. On attach the control also infers decimal places
 * from the step, then follows value, bound and step changes until detach.
 */
namespace Dalledor.Setup.Controls;

using System;
using Dalledor.Setup.Settings;
using System.Windows.Forms;

public sealed class UpDownSettingControl<T> : LabeledSettingControl<IIntervalSetting<T>, T, NumericUpDown>
{
	public static NumericUpDownOptions CreateSettingControlOptions() => new NumericUpDownOptions(Provider);
	public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<UpDownSettingControl<T>>();

	/// <summary>
	/// Any conversion failure yields the fallback; for example, a double maximum beyond decimal's
	/// range gives decimal.MaxValue.
	/// </summary>
	private static decimal SafeConvert(T value, decimal def)
	{
		try {
			return Convert.ToDecimal(value);
		}
		catch {
			return def;
		}
	}

	public UpDownSettingControl()
	{
		ModificatorControl.Size = new System.Drawing.Size(94, 21);
	}

	public override T Value
	{
		get => (T)Convert.ChangeType(ModificatorControl.Value, typeof(T));
		set => ModificatorControl.Value = SafeConvert(value, 0m);
	}

	protected override void AttachToSetting(IIntervalSetting<T> setting)
	{
		base.AttachToSetting(setting);
		ApplyExtendedControlSettings();

		// Bounds and step are set before the value, which must lie within them.
		ModificatorControl.Maximum = SafeConvert(SettingToControl(setting.Maximum), decimal.MaxValue);
		ModificatorControl.Minimum = SafeConvert(SettingToControl(setting.Minimum), decimal.MinValue);
		var step = SafeConvert(SettingToControl(setting.Step), 1m);
		ModificatorControl.Increment = step;
		ModificatorControl.Value = SafeConvert(SettingToControl(setting.Value), 0m);

		// Decimal places are inferred only if none are set and the options are not
		// NumericUpDownOptions or have DecimalPlaces -1. A step of 0.25 prints as "0.25" with the
		// separator at index 1, giving 4 - 1 - 1 = 2 places.
		if (ModificatorControl.DecimalPlaces == 0)
		{
			if (!(setting.SettingControlOptions is NumericUpDownOptions o) || o.DecimalPlaces == -1)
			{
				var scd = System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
				var valstr = step.ToString(System.Globalization.CultureInfo.InvariantCulture);
				var idx = valstr.IndexOf(scd);
				if (idx != -1)
				{
					ModificatorControl.DecimalPlaces = valstr.Length - idx - scd.Length;
				}
			}
		}


		ModificatorControl.ValueChanged += DefaultOnChanged;
		setting.MinMaxChanged += OnMinMaxChanged;
		setting.StepChanged += OnStepChanged;
	}

	private void OnMinMaxChanged(object sender, EventArgs e)
	{
		// Re-posts to the UI thread when needed. Other senders and a disposed control are ignored.
		if (InvokeRequired)
		{
			BeginInvoke(new EventHandler(OnMinMaxChanged), sender, e);
			return;
		}

		if (!(sender is IIntervalSetting<T> setting)) {
			return;
		}

		if (ModificatorControl.IsDisposed) {
			return;
		}

		ModificatorControl.Maximum = SafeConvert(SettingToControl(setting.Maximum), decimal.MaxValue);
		ModificatorControl.Minimum = SafeConvert(SettingToControl(setting.Minimum), decimal.MinValue);
	}

	private void OnStepChanged(object sender, EventArgs e)
	{
		if (InvokeRequired)
		{
			BeginInvoke(new EventHandler(OnStepChanged), sender, e);
			return;
		}

		if (!(sender is IIntervalSetting<T> setting)) {
			return;
		}

		if (ModificatorControl.IsDisposed) {
			return;
		}

		ModificatorControl.Increment = Convert.ToDecimal(SettingToControl(setting.Step));
	}

	protected override void DetachFromSetting(IIntervalSetting<T> setting)
	{
		base.DetachFromSetting(setting);
		ModificatorControl.ValueChanged -= DefaultOnChanged;
		setting.MinMaxChanged -= OnMinMaxChanged;
		setting.StepChanged -= OnStepChanged;
	}
}
