using System;
using Dalledor.Setup.Settings;
using Dalledor.Verify;

namespace Dalledor.Setup.Controls;

/// <summary>
/// Provides a control for the <see cref="ISetting{T}">ISetting</see> implementations.
/// </summary>
/// <typeparam name="TSetting">The type of the setting that can be modified via this control.</typeparam>
public abstract class GenericSettingControl<TSetting, TValue> : BaseSettingControl
	where TSetting : class, ISetting<TValue>
{
	#region Fields

	/// <summary>
	/// A setting this control is attached to.
	/// </summary>
	protected TSetting? _setting;

	/// <summary>
	/// A last saved value of the control.
	/// </summary>
	protected TValue? _savedValue;

	/// <summary>
	/// A flag indicating whether to handle all of the setting modification events.
	/// </summary>
	private bool _watchSettingChanges;

	#endregion

	#region Methods

	/// <summary>
	/// Initializes a new instance of the <see cref="GenericSettingControl{TSetting,TValue}"/> control.
	/// </summary>
	protected GenericSettingControl()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="GenericSettingControl{TSetting,TValue}"/> control.
	/// </summary>
	/// <param name="customHeight">A height of a new control.</param>
	protected GenericSettingControl(int customHeight) : base(customHeight)
	{
	}

	/// <summary>
	/// Handles the <see cref="ISetting{T}.ValueChanged">ValueChanged</see> event of an
	/// attached setting.
	/// </summary>
	/// <param name="sender">The setting object that raises the event.</param>
	/// <param name="e">A <see cref="ValueChangedEventArgs{T}"/> object with changes details.</param>
	private void OnSettingValueChanged(object? sender, ValueChangedEventArgs<TValue> e)
	{
		// The bracket keeps the value pushed in from the setting from being written back or
		// re-reported. Without it, unbuffered mode would write the setting again from its own
		// change event.
		BeginUpdate();
		Value = SettingToControl(e.NewValue);
		EndUpdate();
	}

	private void OnSettingReadOnlyChanged(object? sender, EventArgs e)
	{
		// ReadOnlyChanged may be raised off the UI thread. The handler then re-posts itself
		// asynchronously to the control's thread.
		if (InvokeRequired)
		{
			BeginInvoke(new EventHandler(OnSettingReadOnlyChanged), sender, e);
		}
		else if (_setting != null)
		{
			if (_setting.ReadOnly)
			{
				DisableControls();
			}
			else
			{
				EnableControls();
			}
		}
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets a setting attached to the setting control.
	/// </summary>
	/// <value>A setting attached to the setting control.</value>
	public override INamedParameter? NamedParameter
	{
		get => _setting;
		// A parameter of another setting type throws InvalidCastException here. Null passes the
		// cast but is rejected by Setting.
		set { Setting = (TSetting?)value; }
	}

	/// <summary>
	/// Gets or sets a setting attached to the setting control.
	/// </summary>
	/// <value>A setting attached to the setting control.</value>
	/// <exception cref="ArgumentNullException"><paramref name="value"/> is a null reference.</exception>
	public TSetting? Setting
	{
		get => _setting;
		set
		{
			// Null is rejected, and assigning the current setting again does nothing.
			Argument.IsNotNull(value, nameof(value));
			if (_setting != value)
			{
				if (_setting != null)
				{
					// Must run before _watchSettingChanges is replaced below, so ValueChanged is
					// removed from the old setting only if it was added.
					DetachFromSetting(_setting);
					_setting.ReadOnlyChanged -= OnSettingReadOnlyChanged;
				}

				_setting = value;
				var so = _setting.SettingControlOptions;
				_watchSettingChanges = so.WatchSettingChanges;
				var validTransform1 = true;
				var validTransform2 = true;
				// Options store untyped delegates. The cast fails unless the delegate is a
				// Func<TValue, TValue>, and a failure is logged rather than thrown.
				try
				{
					if (so.SettingToControlTransform != null)
					{
						SettingToControlTransform = (Func<TValue, TValue>)so.SettingToControlTransform;
					}
				}
				catch (Exception e)
				{
					validTransform1 = false;
					Log.Warn("Unable to apply SettingToControlTransform of '" + _setting.Name + "'", e);
				}
				try
				{
					if (so.ControlToSettingTransform != null)
					{
						ControlToSettingTransform = (Func<TValue, TValue>)so.ControlToSettingTransform;
					}
				}
				catch (Exception e)
				{
					validTransform2 = false;
					Log.Warn("Unable to apply ControlToSettingTransform of '" + _setting.Name + "'", e);
				}

				// If either cast failed, both transforms are cleared, so values are never
				// converted in only one direction.
				if (!validTransform1 || !validTransform2)
				{
					ControlToSettingTransform = null;
					SettingToControlTransform = null;
				}

				// Saved values are kept in control form, so LoadSavedValue can assign them
				// straight to Value.
				_savedValue = SettingToControl(_setting.Value);
				// Attaching runs inside an update bracket, so value changes made while attaching
				// are not applied back or reported.
				BeginUpdate();
				AttachToSetting(_setting);
				EndUpdate();
				// Read-only state is checked once here. Later changes arrive through
				// ReadOnlyChanged.
				if (_setting.ReadOnly)
				{
					DisableControls();
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets a delegate that transforms a setting value to a control value.
	/// </summary>
	/// <value>The delegate that transforms a setting value to a control value.</value>
	public Func<TValue, TValue>? SettingToControlTransform { get; set; }

	/// <summary>
	/// Gets or sets a delegate that transforms a control value to a setting value.
	/// </summary>
	/// <value>The delegate that transforms a control value to a setting value.</value>
	public Func<TValue, TValue>? ControlToSettingTransform { get; set; }

	public virtual TValue SettingToControl(TValue value)
	{
		return SettingToControlTransform == null ? value : SettingToControlTransform.Invoke(value);
	}

	protected virtual TValue ControlToSetting(TValue value)
	{
		return ControlToSettingTransform == null ? value : ControlToSettingTransform.Invoke(value);
	}

	/// <summary>
	/// Gets the last saved value of the control.
	/// </summary>
	/// <value>The last saved value of the control.</value>
	public TValue? SavedValue => _savedValue;

	#endregion

	#region BaseSettingControl Members

	/// <summary>
	/// Gets or sets a value displayed on the control.
	/// </summary>
	/// <value>A value displayed on the control.</value>
	public abstract TValue Value { get; set; }

	public override void LoadSavedValue()
	{
		// Before any setting is attached, _savedValue is the default of TValue.
		Value = _savedValue!;
	}

	public override void SaveCurrentValue()
	{
		// Stores the control-side value without transforming it.
		_savedValue = Value;
	}

	public override void ApplyValue()
	{
		// A read-only setting is never written. The value is converted back to setting form first.
		if (_setting != null && !_setting.ReadOnly)
		{
			_setting.Value = ControlToSetting(Value);
		}
	}

	/// <summary>
	/// Restores default setting this control is attached to.
	/// </summary>
	public override void SetDefaultValue()
	{
		if (_setting != null && !_setting.ReadOnly)
		{
			// Only the control changes here. The setting receives the default through ApplyValue,
			// at once in unbuffered mode.
			Value = SettingToControl(_setting.Default);
		}
	}

	public override void RefreshValue()
	{
		if (_setting != null)
		{
			// The bracket keeps a refresh from being written back to the setting or raising
			// ValueChanged.
			BeginUpdate();
			Value = SettingToControl(_setting.Value);
			EndUpdate();
		}
	}

	#endregion

	#region SettingControl Members

	/// <summary>
	/// Attaches this instance to a specified setting.
	/// </summary>
	/// <param name="setting">The setting to attach to.</param>
	protected virtual void AttachToSetting(TSetting setting)
	{
		setting.ReadOnlyChanged += OnSettingReadOnlyChanged;
		// Without WatchSettingChanges, changes made to the setting elsewhere appear only after
		// RefreshValue.
		if (_watchSettingChanges)
		{
			setting.ValueChanged += OnSettingValueChanged;
		}
	}

	/// <summary>
	/// Detaches this instance from a setting its attached to.
	/// </summary>
	/// <param name="setting">The setting to detach from.</param>
	protected virtual void DetachFromSetting(TSetting setting)
	{
		setting.ReadOnlyChanged -= OnSettingReadOnlyChanged;
		if (_watchSettingChanges)
		{
			setting.ValueChanged -= OnSettingValueChanged;
		}
	}

	protected override void Dispose(bool disposing)
	{
		// Detaching removes this control's handlers from the setting's events, so the setting no
		// longer references the control.
		if (disposing && _setting != null)
		{
			DetachFromSetting(_setting);
			_setting = null;
		}

		base.Dispose(disposing);
	}

	#endregion
}
