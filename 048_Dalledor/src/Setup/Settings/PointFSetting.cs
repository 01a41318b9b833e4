using System;
using System.Drawing;
using Dalledor.Setup.Controls;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Setting that stores PointF struct.
/// </summary>
public sealed class PointFSetting : BaseSetting<PointF>, IIntervalSetting<PointF>
{
    /// <summary>
    /// When true, FixValue clamps each coordinate into [Minimum, Maximum]. When false, FixValue
    /// returns values unchanged, even ones that ValidateValue rejects.
    /// </summary>
    private readonly bool _safeMode;

    /// <summary>
    /// Initializes a new instance of the <see cref="PointFSetting"/> class.
    /// </summary>
    /// <param name="metadata">Setting metadata.</param>
    public PointFSetting(IntervalSettingMetadata<PointF> metadata) : base(metadata)
    {
        // The limits are copied as given. Unlike SetMinMax, nothing here checks that Maximum is at
        // least Minimum, and no events are raised.
        Minimum = metadata.MinimumValue;
        Maximum = metadata.MaximumValue;
        Step = metadata.Step;
        _safeMode = metadata.SafeMode;
    }

    /// <summary>
	/// Initializes a new instance of the <see cref="PointFSetting"/> class.
	/// </summary>
    public PointFSetting(ISettingValueStorage<PointF> storage, string name, string displayName, SettingCategory category, bool advanced, string? formatString, PointF min, PointF max, PointF step, PointF def, bool safeMode)
		: base(storage, name, displayName, category, advanced, def)
	{
		Minimum = min;
		Maximum = max;
		Step = step;
        _safeMode = safeMode;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PointFSetting"/> class.
	/// </summary>
    public PointFSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string? formatString, PointF min, PointF max, PointF step, PointF def, bool safeMode)
		: base((ISettingValueStorage<PointF>)storage, name, displayName, category, advanced, def)
	{
		Minimum = min;
		Maximum = max;
		Step = step;
        _safeMode = safeMode;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PointFSetting"/> class.
	/// </summary>
    public PointFSetting(string name, string displayName, SettingCategory category, bool advanced, string? formatString, PointF min, PointF max, PointF step, PointF def, bool safeMode)
		: base(name, displayName, category, advanced, def)
	{
		Minimum = min;
		Maximum = max;
		Step = step;
        _safeMode = safeMode;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="PointFSetting"/> class.
	/// </summary>
    public PointFSetting(string name, string displayName, SettingCategory category, bool advanced, string? formatString, PointF min, PointF max, PointF def, bool safeMode)
        : this(name, displayName, category, advanced, formatString, min, max, new PointF(1.0f, 1.0f), def, safeMode)
    {
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="PointFSetting"/> class.
	/// </summary>
    public PointFSetting(string name, string displayName, SettingCategory category, bool advanced, string? formatString, PointF min, PointF max, PointF def)
        : this(name, displayName, category, advanced, formatString, min, max, def, false)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PointFSetting"/> class.
	/// </summary>
    public PointFSetting(string name, string displayName, SettingCategory category, string? formatString, PointF min, PointF max, PointF def)
        : this(name, displayName, category, false, formatString, min, max, def, false)
	{
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="PointFSetting"/> class.
	/// </summary>
    public PointFSetting(string name, string displayName, string? formatString, PointF min, PointF max, PointF def)
        : this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, false)
	{
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="PointFSetting"/> class.
	/// </summary>
    public PointFSetting(string name, string displayName, SettingCategory category, string? formatString, PointF min, PointF max, PointF def, bool safeMode)
        : this(name, displayName, category, false, formatString, min, max, def, safeMode)
	{
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="PointFSetting"/> class.
	/// </summary>
    public PointFSetting(string name, string displayName, string? formatString, PointF min, PointF max, PointF def, bool safeMode)
        : this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, safeMode)
	{
	}

    /// <summary>
    /// Validate the setting value.
    /// </summary>
    /// <param name="value">Value that must be verified.</param>
    /// <returns>true if value is valid.</returns>
    /// <exception cref="ObjectDisposedException">Setting instance is disposed.</exception>
    public override bool ValidateValue(PointF value)
    {
        // Each axis is checked on its own, with both ends inclusive. For example, with Minimum
        // (0,0) and Maximum (10,5), the point (10,5) passes but (10.5,5) fails. A NaN coordinate
        // fails every comparison and is always rejected.
        if (value.X >= Minimum.X && value.Y >= Minimum.Y && value.X <= Maximum.X && value.Y <= Maximum.Y)
            return true;

        return false;
    }

    /// <summary>
    /// Fixs the given value to the correct value representation.
    /// </summary>
    /// <param name="value">Value to fix.</param>
    /// <returns>Fixed value.</returns>
    public override PointF FixValue(PointF value)
    {
        // Clamping happens only in safe mode. Otherwise the value is returned as is, and it is
        // left to validation to reject it.
        if (_safeMode)
        {
            // The else-if is enough because a coordinate cannot be both below Minimum and above
            // Maximum while Maximum is at least Minimum. For example, with limits (0,0) to (10,5),
            // the point (12,-3) becomes (10,0).
            if (value.X < Minimum.X)
                value.X = Minimum.X;
            else if (value.X > Maximum.X)
                value.X = Maximum.X;

            if (value.Y < Minimum.Y)
                value.Y = Minimum.Y;
            else if (value.Y > Maximum.Y)
                value.Y = Maximum.Y;
        }

        return value;
    }

    /// <summary>
    /// Saves the setting value to the configuration file.
    /// </summary>
    /// <param name="writer">Storage writer.</param>
    /// <param name="flags">Flags.</param>
	protected override void SaveToConfigCore(IObjectStorageWriter writer, SerializationFlags flags)
	{
		// A value equal to the default is skipped unless ForceSaveDefaultValue is set. The child
		// object is then absent, and loading falls back to the default.
		if (((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue) ||
			!AreEqual(_valueStorage.Value, _default))
		{
			PointF value = _valueStorage.Value;
			// The value is written as a child object named after the setting, holding X and Y
			// attributes. LoadFromConfigCore reads back the same names.
			IObjectStorageWriter wrt = writer.BeginChildObject(Name);
			wrt.WriteAttribute("X", value.X);
			wrt.WriteAttribute("Y", value.Y);
			
			// The child is closed on the parent writer that opened it, so begin and end calls must
			// stay paired.
			writer.EndChildObject(wrt);
		}
	}
	
    /// <summary>
    /// Loads the setting value from the configuration file.
    /// </summary>
    /// <param name="reader">Storage reader.</param>
    /// <param name="flags">Flags.</param>
    protected override void LoadFromConfigCore(IObjectStorageReader reader, DeserializationFlags flags)
    {
        // A missing child object means either that the value was equal to the default when saved,
        // or that it was never saved.
        IObjectStorageReader? rd = reader.TryGetChildStorage(Name);
        // With DoNotForceDefaultValue set, a missing entry leaves the current value untouched
        // instead of resetting it.
        if (((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue) &&
            rd == null)
        {
            return;
        }

        // Without that flag, a missing entry resets the value to the default.
        if (rd == null)
        {
            this.SetValueSafe(_default);
            return;
        }

        // Each attribute that is absent falls back to its own default coordinate. An entry holding
        // only X therefore keeps Default.Y.
        float x = rd.TryReadAttribute("X", Default.X);
        float y = rd.TryReadAttribute("Y", Default.Y);

        // Loaded values go through SetValueSafe, the same path used for the default, instead of
        // writing the storage directly.
        SetValueSafe(new PointF(x, y));
    }

    /// <summary>
    /// Create default setting control options.
    /// </summary>
    /// <returns>Setting control options instance.</returns>
    protected override SettingControlOptions CreateDefaultSettingControlOptions()
    {
        return PointFSettingControl.CreateSettingControlOptions();
    }

    /// <summary>
    /// Gets minimum value that setting can accept.
    /// </summary>
    public PointF Minimum
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets maximum value that setting can accept.
    /// </summary>
    public PointF Maximum
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets step value of the setting.
    /// </summary>
    public PointF Step
    {
        get;
        private set;
    }

    /// <summary>
    /// Occurs when minimum or maximum safe values changed.
    /// </summary>
    public event EventHandler? MinMaxChanged;

    /// <summary>
    /// Occurs when step value changed.
    /// </summary>
    public event EventHandler? StepChanged;

    /// <summary>
	/// Raises MinMaxChanged event.
	/// </summary>
	private void RaiseMinMaxChanged()
	{
		// This event is raised only after Minimum and Maximum both hold their new values, so
		// handlers see a consistent pair.
		MinMaxChanged?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// Raises StepChanged event.
	/// </summary>
	private void RaiseStepChanged()
	{
		StepChanged?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// Sets new minimum, maximum and step values.
	/// </summary>
	/// <param name="min">New minimum value.</param>
	/// <param name="max">New maximum value.</param>
	/// <param name="step">New step value.</param>
	public void SetMinMaxStep(PointF min, PointF max, PointF step)
	{
		// The limits are applied before the step, so the re-clamp done in SetStep already works
		// against the new range.
		SetMinMax(min, max);
		SetStep(step);
	}

	/// <summary>
	/// Sets new minimum and maximum values.
	/// </summary>
	/// <param name="min">New minimum value.</param>
	/// <param name="max">New maximum value.</param>
	public void SetMinMax(PointF min, PointF max)
	{
		// The check is made before any state changes, so a rejected call leaves the limits and the
		// value untouched. Equal limits are allowed, and they pin that axis to a single value.
		Argument.IsTrue(max.X >= min.X && max.Y >= min.Y, nameof(max), "max must be >= min.");
		
		// Nothing happens and no event is raised when both limits are unchanged.
		if (!AreEqual(Minimum, min) || !AreEqual(Maximum, max))
		{
			Minimum = min;
			Maximum = max;
			// MinMaxChanged fires before the current value is clamped. Handlers may therefore
			// still see a value that lies outside the new range.
			RaiseMinMaxChanged();
			
			// The stored value is clamped whether or not safe mode is on, because the new range
			// may exclude it. For example, the value (8,2) with new limits (0,0) to (5,5) becomes
			// (5,2).
			PointF oldValue = _valueStorage.Value;
			float x = oldValue.X;
			float y = oldValue.Y;
			
            if (x < Minimum.X)
                x = Minimum.X;
            else if (x > Maximum.X)
                x = Maximum.X;

            if (y < Minimum.Y)
                y = Minimum.Y;
            else if (y > Maximum.Y)
                y = Maximum.Y;

			// The value is written and Changed is raised only when clamping actually moved a
			// coordinate.
			if (x != oldValue.X || y != oldValue.Y)
			{
				_valueStorage.Value = new PointF(x, y);
				// The value from before the clamp is passed, so handlers can compare the old value
				// with the new one.
				RaiseChanged(oldValue);
			}
		}
	}

	/// <summary>
	/// Sets new step value.
	/// </summary>
	/// <param name="step">New step value.</param>
	public void SetStep(PointF step)
	{
		// An identical step is ignored, and no event is raised.
		if (!AreEqual(Step, step))
		{
			Step = step;
			RaiseStepChanged();

			// The value is clamped again against the unchanged limits, and Changed is raised only
			// if that moves it.
			PointF oldValue = _valueStorage.Value;
			float x = oldValue.X;
			float y = oldValue.Y;
			
            if (x < Minimum.X)
                x = Minimum.X;
            else if (x > Maximum.X)
                x = Maximum.X;

            if (y < Minimum.Y)
                y = Minimum.Y;
            else if (y > Maximum.Y)
                y = Maximum.Y;
                
			// The value is written only if a coordinate differs after clamping.
			if (x != oldValue.X || y != oldValue.Y)
			{
				_valueStorage.Value = new PointF(x, y);
				RaiseChanged(oldValue);
			}
		}
	}
	
	/// <summary>
	/// These non-generic accessors box the PointF, so callers must unbox it to PointF.
	/// </summary>
	object IIntervalSetting.GetMinimum()
	{
		return Minimum;
	}
	
	object IIntervalSetting.GetMaximum()
	{
		return Maximum;
	}
	
	object IIntervalSetting.GetStep()
	{
		return Step;
	}
}
