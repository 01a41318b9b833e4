using System;
using System.Drawing;
using Dalledor.Localization;
using Dalledor.Setup.Controls;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Provides options for the setting controls.
/// </summary>
public class SettingControlOptions
{
	/// <summary>
	/// Initializes a new instance of the <see cref="SettingControlOptions"/> class.
	/// </summary>
	/// <param name="settingControlProvider">The provider that will be used to create control for these options.</param>
	/// <exception cref="ArgumentNullException"><paramref name="settingControlProvider"/> is <b>null</b>.</exception>
	public SettingControlOptions(ISettingControlProvider settingControlProvider)
	{
		// Rejects a null provider with ArgumentNullException, so SettingControlProvider is never
		// null.
		Verify.Argument.IsNotNull(settingControlProvider, nameof(settingControlProvider));
		SettingControlProvider = settingControlProvider;
		// Starts with an empty constant string, so NullValueString reads as empty rather than null
		// on a new instance.
		NullValueStringSource = new ConstantString(string.Empty);
	}

	#region Properties

	/// <summary>
	/// Gets the control setting provider.
	/// </summary>
	/// <value>The control setting provider.</value>
	public ISettingControlProvider SettingControlProvider { get; }

	/// <summary>
	/// Gets or sets a <see cref="ControlBufferMode"/> value that determines when setting changes will be applied.
	/// </summary>
	/// <value>A <see cref="ControlBufferMode"/> value that determines when setting changes will be applied.</value>
	public ControlBufferMode BufferMode { get; set; }

	/// <summary>
	/// Gets or sets a <see cref="Boolean">Boolean</see> value indicating
	/// whether the controls will be aware of concurrency.
	/// </summary>
	/// <value>A <see cref="Boolean">Boolean</see> value indicating whether the control
	/// will be aware of concurrency.</value>
	public bool WatchSettingChanges { get; set; }

	/// <summary>
	/// Gets or sets the control tooltip.
	/// </summary>
	/// <value>The control tooltip.</value>
	public string? ToolTip { get; set; }

	/// <summary>
	/// Gets or sets an <see cref="System.Drawing.Image">Image</see> object that will be
	/// displayed on this control.
	/// </summary>
	/// <value>An <see cref="System.Drawing.Image">Image</see> object that will be displayed
	/// on this control.</value>
	public Image? Image { get; set; }

	/// <summary>
	/// Gets or sets the string that will be displayed when the value is <see langword="null"/>.
	/// </summary>
	/// <value>The string to be displayed when the value is <see langword="null"/>.</value>
	public string? NullValueString
	{
		// The source is nullable and can be assigned directly, so this returns null when the
		// source has been set to null.
		get => NullValueStringSource?.Value;
		// Assigning the string replaces any source assigned earlier with a constant one, null
		// included.
		set => NullValueStringSource = new ConstantString(value);
	}
	
	/// <summary>
	/// Gets the source of the string that will be displayed when the value is <see langword="null"/>.
	/// </summary>
	/// <value>The source of the string to be displayed when the value is <see langword="null"/>.</value>
	public IStringSource? NullValueStringSource { get; set; }

	/// <summary>
	/// Gets or sets the delegate that will be used to transform a setting into a control value.
	/// </summary>
	/// <value>A <see cref="Delegate">Delegate</see> that will be used to transform a setting
	/// into a control value.</value>
	public Delegate? SettingToControlTransform { get; set; }

	/// <summary>
	/// Gets or sets the delegate that will be used to transform a control value into a setting
	/// value.
	/// </summary>
	/// <value>A <see cref="Delegate">Delegate</see> that will transform a control value into a
	/// setting value.</value>
	public Delegate? ControlToSettingTransform { get; set; }

	#endregion
}

/// <summary>
/// Provides options for the setting controls.
/// </summary>
public abstract class SettingControlOptionsEx<TControl> : SettingControlOptions
{
	/// <summary>
	/// Derived options pass their provider through, and the base constructor rejects null.
	/// </summary>
	protected SettingControlOptionsEx(ISettingControlProvider provider) : base(provider)
	{
	}
	
	/// <summary>
	/// Applies these options to the specified control.
	/// </summary>
	/// <param name="control">The control to apply the options to.</param>
	public abstract void ApplyTo(TControl control);
}
