/*
 * Shows an action setting as a push button that runs the action when clicked. The attribute gets
 * button options from the static provider. NamedParameter forwards to Setting, which copies any
 * button-specific options, the display name and the image onto the button.
 */
namespace Dalledor.Setup.Controls;

using System;
using System.ComponentModel;
using System.Windows.Forms;
using Settings;
using System.Drawing;

public sealed class ButtonActionControlAttribute : SettingControlAttribute
{
	public ButtonActionControlAttribute() { }

	public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
	{
		ButtonOptions transfer = ButtonActionControl.CreateSettingControlOptions();


		ApplyBasicOptions(transfer);
		return transfer;
	}
}

public sealed class ButtonActionControl : BaseSettingControl
{
	public static ButtonOptions CreateSettingControlOptions() => new ButtonOptions(Provider);
	public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<ButtonActionControl>();


	private readonly Button _btnAction;
	private IAction? _setting;

	public ButtonActionControl()
	{
		_btnAction = new Button
		{
			FlatStyle = FlatStyle.System,
			ImageAlign = ContentAlignment.MiddleLeft,
			TextImageRelation = TextImageRelation.ImageBeforeText,
			Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
			Bounds = Internals.DefaultModificatorBounds,
		};
		Controls.Add(_btnAction);

		_btnAction.Click += OnClick;
	}

	public override INamedParameter NamedParameter
	{
		get => _setting!;
		set => Setting = (IAction)value;
	}

	public IAction Setting
	{
		get => _setting!;
		set
		{
			// Assigning the same instance again does nothing. Button-specific options are applied
			// first, so the text and image set after them take precedence.
			if (!ReferenceEquals(_setting, value))
			{
				_setting = value;
				if (_setting!.SettingControlOptions is SettingControlOptionsEx<Button> o) {
					o.ApplyTo(_btnAction);
				}

				_btnAction.Text = _setting.DisplayName;
				_btnAction.Image = _setting.SettingControlOptions.Image;
			}
		}
	}

	public override void SetLabelAreaWidth(int width)
	{
		base.SetLabelAreaWidth(width);
		// Moves the button's left edge to the label width, and a right-anchored button shrinks by
		// the same amount so its right edge stays put. With Left 120, width 200 and a label width
		// of 150, delta is 30, X becomes 150 and the width becomes 170.
		int delta = width - _btnAction.Left;
		var bounds = _btnAction.Bounds;
		bounds.X += delta;
		if ((_btnAction.Anchor & AnchorStyles.Right) == AnchorStyles.Right) {
			bounds.Width -= delta;
		}
		_btnAction.Bounds = bounds;
	}

	private void OnClick(object? sender, EventArgs e)
	{
		// Does nothing while no setting is attached.
		_setting?.Perform();
	}
}
