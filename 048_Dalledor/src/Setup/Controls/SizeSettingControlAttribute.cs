/*
 * Gives a setting numeric up-down options from SizeSettingControl's factory, with
 * ApplyBasicOptions applied.
 */
namespace Dalledor.Setup.Controls;

using System;
using Settings;

public sealed class SizeSettingControlAttribute : SettingControlAttribute
{
	public SizeSettingControlAttribute() { }

	public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
	{
		NumericUpDownOptions transfer = SizeSettingControl.CreateSettingControlOptions();
		ApplyBasicOptions(transfer);
		return transfer;
	}
}
