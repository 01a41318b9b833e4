using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls;

/// <summary>
/// Provides a control for the <see cref="ISetting{T}">ISetting</see> implementations with respect
/// to the <see cref="GenericSettingControl{TSetting,TValue}.SettingToControl">SettingToControl</see> and
/// <see cref="GenericSettingControl{TSetting,TValue}.ControlToSetting">ControlToSetting</see> methods.
/// This is abstract class.
/// </summary>
/// <typeparam name="TSetting">The type of the setting that can be modified via this control.</typeparam>
/// <typeparam name="TModificatorControl">The base type of the modifying control.</typeparam>
public abstract class AdjustableSettingControl<TSetting, TValue, TModificatorControl> : GenericSettingControl<TSetting, TValue>
	where TSetting : class, ISetting<TValue>
	where TModificatorControl : Control, new()
{
	#region Fields

	/// <summary>
	/// Delta height of base and modificator controls.
	/// </summary>
	private readonly int _dh;

	#endregion

	#region Methods

	/// <summary>
	/// Initializes a new instance of the <see cref="AdjustableSettingControl{T, U, V}"/> class.
	/// </summary>
	/// <param name="customControlBounds">Initial bounds of the control to be initialized.</param>
	protected AdjustableSettingControl(Rectangle customControlBounds)
	{
		// Vertical space the outer control uses beyond the modificator. For example, an outer
		// height of 21 with a modificator 17 high gives 4.
		_dh = Height - customControlBounds.Height;

		ModificatorControl = new TModificatorControl
		{
			Bounds = customControlBounds,
			Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom
		};

		// Keeps the outer height equal to the modificator height plus _dh whenever the modificator
		// resizes. Height is assigned only when it differs.
		ModificatorControl.Resize += (_, _) =>
		{
			int newHeight = ModificatorControl.Height + _dh;
			if (Height != newHeight)
			{
				Height = newHeight;
			}
		};

		Controls.Add(ModificatorControl);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="AdjustableSettingControl{T, U, V}"/> class.
	/// </summary>
	protected AdjustableSettingControl() : this(Internals.DefaultModificatorBounds)
	{
	}

	protected override void OnLoad(EventArgs e)
	{
		// A modificator shorter than the 21-pixel row is centred, and an odd remainder puts the
		// extra pixel above. For example, height 16 gives dY 5 and Top 2 + 1 = 3.
		if (ModificatorControl.Height < 21)
		{
			var dY = 21 - ModificatorControl.Height;
			ModificatorControl.Top = dY / 2 + dY % 2;
		}

		base.OnLoad(e);
	}

	protected bool ApplyExtendedControlSettings()
	{
		// Applies only options built for this exact modificator type. Returns false when there is
		// no setting or the options are of another type.
		if (_setting?.SettingControlOptions is SettingControlOptionsEx<TModificatorControl> sco)
		{
			sco.ApplyTo(ModificatorControl);
			return true;
		}

		return false;
	}

	#endregion

	#region Properties

	protected TModificatorControl ModificatorControl { get; }

	#endregion
}
