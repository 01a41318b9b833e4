/*
 * Edits an interval setting whose values convert to Int32, using a TrackBar plus a label that
 * shows the formatted current value. The attribute closes the generic control over the parameter
 * type by reflection and passes the width reserved for the label. On attach the control resizes
 * the label area and loads the bounds, step and value. It then follows slider movement and the
 * setting's bound and step changes. On load it matches the slider's background to an enclosing tab
 * page or the parent.
 */
using Dalledor.Setup.Settings;
using System;
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace Dalledor.Setup.Controls;

[SupportedOSPlatform("windows")]
internal static class TrackBarOnTabFix
{
	/// <summary>
	/// Renders a 9×9 tab page with visual styles and samples its centre pixel. Without visual
	/// styles, or if rendering throws, the system control colour is used.
	/// </summary>
	private static System.Drawing.Color GetColor()
	{
		try
		{
			if (Application.RenderWithVisualStyles)
			{
				using var b = new System.Drawing.Bitmap(9, 9);
				using (var g = System.Drawing.Graphics.FromImage(b)) {
					TabRenderer.DrawTabPage(g, new System.Drawing.Rectangle(0, 0, 9, 9));
				}
				return b.GetPixel(4, 4);
			}

			return System.Drawing.SystemColors.Control;
		}
		catch {
			return System.Drawing.SystemColors.Control;
		}
	}

	/// <summary>
	/// Computed once, when the class is first used.
	/// </summary>
	public static readonly System.Drawing.Color Color = GetColor();
}


[SupportedOSPlatform("windows")]
public sealed class TrackBarSettingControlAttribute : SettingControlAttribute
{
	public TrackBarSettingControlAttribute()
	{
		ValueAreaWidth = 50;
	}

	#region Properties

	public int ValueAreaWidth { get; set; }

	#endregion

	public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
	{
		TrackBarOptions transfer = (TrackBarOptions)typeof(TrackBarSettingControl<>).MakeGenericType(parameterType)
				.GetMethod(nameof(TrackBarSettingControl<int>.CreateSettingControlOptions)).Invoke(null, null);
		ApplyBasicOptions(transfer);

		transfer.ValueAreaWidth = ValueAreaWidth;
		return transfer;
	}
}

[SupportedOSPlatform("windows")]
public sealed class TrackBarSettingControl<T> : LabeledSettingControl<IIntervalSetting<T>, T, TrackBar>
{
	public static TrackBarOptions CreateSettingControlOptions() => new TrackBarOptions(Provider);
	public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<TrackBarSettingControl<T>>();

	private readonly Label _lblValue;

	public TrackBarSettingControl()
	{
		ModificatorControl.AutoSize = false;
		ModificatorControl.Size = new System.Drawing.Size(197, 21);
		ModificatorControl.TickFrequency = 0;

		// The label starts at X 313 with width 50, right of a 197-pixel slider. AttachToSetting
		// resizes both from these defaults.
		_lblValue = new Label
		{
			Anchor = AnchorStyles.Top | AnchorStyles.Right,
			Bounds = new System.Drawing.Rectangle(313, 3, 50, 18),
			Text = "-",
			Parent = this
		};
	}

	void UpdateBackgroundColor()
	{
		System.Windows.Forms.Control? c = Parent;
		bool done = false;

		// Inside any TabPage ancestor the sampled tab colour is used. Otherwise the direct
		// parent's colour is copied unless it is Transparent, and a failure to assign it is
		// ignored.
		while (c != null)
		{
			if (c is TabPage)
			{
				ModificatorControl.BackColor = TrackBarOnTabFix.Color;
				done = true;
				break;
			}
			c = c.Parent;
		}

		if (!done)
		{
			c = Parent;
			if (c != null)
			{
				System.Drawing.Color bg = c.BackColor;
				if (bg != System.Drawing.Color.Transparent)
				{
					try
					{
						ModificatorControl.BackColor = bg;
					}
					catch
					{
						// не умеем так делать
					}
				}
			}
		}
	}

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
		UpdateBackgroundColor();
		var parent = Parent;
		if (parent != null)
		{
			// Re-runs the colour lookup whenever the parent present at load changes its
			// background.
			parent.BackColorChanged += (_, _) => UpdateBackgroundColor();
		}
	}

	public override T Value
	{
		get => (T)Convert.ChangeType(ModificatorControl.Value, typeof(T));
		set
		{
			// The slider holds Int32 positions, so the value is converted (a double 2.6 becomes
			// 3), while the label shows the setting's formatting of the unconverted value.
			int val = Convert.ToInt32(value);
			ModificatorControl.Value = val;
			_lblValue.Text = _setting.FormatValue(value);
		}
	}

	protected override void AttachToSetting(IIntervalSetting<T> setting)
	{
		base.AttachToSetting(setting);
		ApplyExtendedControlSettings();

		if (setting.SettingControlOptions is TrackBarOptions o)
		{
			// With ValueAreaWidth 70 and the label's default 50, the change is 20. The slider
			// narrows by 20, and the label moves 20 left and widens to 70, keeping its right edge.
			int valAreaWidthChange = o.ValueAreaWidth - _lblValue.Width;
			if (valAreaWidthChange != 0)
			{
				ModificatorControl.Width -= valAreaWidthChange;
				_lblValue.SetBounds(_lblValue.Left - valAreaWidthChange, 0, _lblValue.Width + valAreaWidthChange, 0, System.Windows.Forms.BoundsSpecified.X | System.Windows.Forms.BoundsSpecified.Width);
			}
		}

		T setValue = SettingToControl(setting.Value);
		_lblValue.Text = _setting.FormatValue(setValue);
		ModificatorControl.Maximum = Convert.ToInt32(SettingToControl(setting.Maximum));
		ModificatorControl.Minimum = Convert.ToInt32(SettingToControl(setting.Minimum));
		ModificatorControl.LargeChange = Convert.ToInt32(SettingToControl(setting.Step));
		ModificatorControl.SmallChange = Convert.ToInt32(SettingToControl(setting.Step));
		// The value is assigned after the bounds and step, so it falls within the new range.
		ModificatorControl.Value = Convert.ToInt32(setValue);

		// Both events lead to OnChanged, which raises the value change and refreshes the label.
		ModificatorControl.ValueChanged += OnChanged;
		ModificatorControl.Scroll += OnChanged;
		setting.MinMaxChanged += OnMinMaxChanged;
		setting.StepChanged += OnStepChanged;
	}

	private void OnStepChanged(object sender, EventArgs e)
	{
		if (InvokeRequired)
		{
			BeginInvoke(new EventHandler(OnStepChanged), sender, e);
			return;
		}

		if (ModificatorControl.IsDisposed) {
			return;
		}

		// Large and small change both follow the setting's step.
		int newVal = Convert.ToInt32(SettingToControl(_setting.Step));
		ModificatorControl.LargeChange = newVal;
		ModificatorControl.SmallChange = newVal;
	}

	private void OnMinMaxChanged(object sender, EventArgs e)
	{
		if (InvokeRequired)
		{
			BeginInvoke(new EventHandler(OnMinMaxChanged), sender, e);
			return;
		}

		if (ModificatorControl.IsDisposed) {
			return;
		}

		ModificatorControl.Maximum = Convert.ToInt32(SettingToControl(_setting.Maximum));
		ModificatorControl.Minimum = Convert.ToInt32(SettingToControl(_setting.Minimum));
		_lblValue.Text = _setting.FormatValue(Value);
	}

	protected override void DetachFromSetting(IIntervalSetting<T> setting)
	{
		base.DetachFromSetting(setting);
		ModificatorControl.ValueChanged -= OnChanged;
		ModificatorControl.Scroll -= OnChanged;
		setting.MinMaxChanged -= OnMinMaxChanged;
		setting.StepChanged -= OnStepChanged;
	}

	private void OnChanged(object? sender, EventArgs e)
	{
		if (_setting != null) {
			RaiseValueChanged();
			_lblValue.Text = _setting.FormatValue(Value);
		}
	}
}
