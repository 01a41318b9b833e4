using System;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls;

/// <summary>
/// Provides a base class for all setting controls.
/// </summary>
[System.ComponentModel.DesignerCategory("")]
public abstract class BaseSettingControl : UserControl
{
	/// <summary>
	/// Represents the logger, that is initialized with the <see cref="BaseSettingControl"/> type.
	/// </summary>
	protected static readonly ILog Log = LogManager.GetLog(typeof(BaseSettingControl));
	/// <summary>
	/// Nesting depth of BeginUpdate calls. While it is above zero, control changes are neither
	/// applied to the setting nor reported.
	/// </summary>
	private int _writeSetting;

	#region Methods

	/// <summary>
	/// Initializes a new instance of the <see cref="BaseSettingControl"/> control.
	/// </summary>
	/// <param name="customHeight">A height of a new control.</param>
	protected BaseSettingControl(int customHeight)
	{
		AutoScaleMode = AutoScaleMode.Inherit;
		BackColor = System.Drawing.Color.Transparent;
		// Default width is 363. The limits are assigned after Size, and assigning them adjusts the
		// current size to fit them.
		Size = new(363, customHeight);
		MaximumSize = Internals.MaximumControlSize;
		MinimumSize = Internals.MinimumControlSize;
	}

	protected BaseSettingControl() : this(21)
	{
	}

	#endregion

	#region Methods

	/// <summary>
	/// Calls the ValueChanged event.
	/// </summary>
	protected void RaiseValueChanged()
	{
		// Changes made during an update bracket, or before a setting is attached, are dropped
		// silently.
		if (_writeSetting == 0 && NamedParameter != null)
		{
			// In unbuffered mode the setting is written before ValueChanged fires, so handlers see
			// the new setting value. Buffered mode waits for an explicit ApplyValue.
			if (!BufferedMode)
			{
				ApplyValue();
			}

			ValueChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Calls the Control.ValueChanged event when the control value has been changed.
	/// </summary>
	/// <param name="sender">The object that notified about control value changing.</param>
	/// <param name="e">Empty <see cref="EventArgs"/> structure.</param>
	protected void DefaultOnChanged(object? sender, EventArgs e)
	{
		RaiseValueChanged();
	}

	protected void BeginUpdate()
	{
		// Every call must be paired with EndUpdate. An unpaired call keeps RaiseValueChanged
		// silent for the life of the control.
		_writeSetting++;
	}

	protected void EndUpdate()
	{
		_writeSetting--;
	}

	protected void DisableControls()
	{
		// Only direct children are toggled.
		foreach (var c in Controls)
		{
			((Control)c).Enabled = false;
		}
	}

	protected void EnableControls()
	{
		foreach (var c in Controls)
		{
			((Control)c).Enabled = true;
		}
	}

	/// <summary>
	/// Labeled controls override this to report the width their label needs.
	/// </summary>
	public virtual int PreferredLabelAreaWidth => 110;

	public virtual void SetLabelAreaWidth(int width)
	{
	}

	#endregion

	#region Properties

	/// <summary>
	/// False by default, so control changes reach the setting at once.
	/// </summary>
	public bool BufferedMode { get; set; } = false;

	/// <summary>
	/// Gets or sets a setting attached to the setting control.
	/// </summary>
	/// <value>A setting attached to the setting control.</value>
	public abstract INamedParameter? NamedParameter { get; set; }

	#endregion

	/// <summary>
	/// Occurs when the value property is changed, either by a call to the <see cref="SetDefaultValue">SetDefaultValue</see>
	/// method, or when the control value has been changed.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This event is very useful when programming a setting form, enabling you to control when
	/// this control should be enabled and disabled based on another control's value.
	/// </para>
	/// <para>
	/// For example, you may have a setting that is only valid when other setting control has
	/// specific value. In that case, you can use this control as the
	/// other setting control does is able to monitor the corresponding event:
	/// </para>
	/// </remarks>
	public event EventHandler? ValueChanged;

	/// <summary>
	/// Restores default setting this control is attached to.
	/// </summary>
	public virtual void SetDefaultValue()
	{
	}

	public virtual void RefreshValue()
	{
	}

	public virtual void ApplyValue()
	{
	}

	public virtual void LoadSavedValue()
	{
	}

	public virtual void SaveCurrentValue()
	{
	}

	#region Classes

	/// <summary>
	/// Provides a provider for generic setting controls.
	/// </summary>
	/// <typeparam name="TControl">Type of control to use as a provider.</typeparam>
	protected sealed class GenericSettingControlProvider<TControl> : ISettingControlProvider
		where TControl : BaseSettingControl, new()
	{
		#region ISettingControlProvider Members

		BaseSettingControl ISettingControlProvider.CreateSettingControl(INamedParameter parameter, SettingControlOptions options)
		{
			// Each call creates a new control and attaches the parameter through NamedParameter.
			return new TControl
			{
				NamedParameter = parameter
			};
		}

		#endregion
	}

	#endregion
}
