using System;
using System.Drawing;
using Dalledor.Setup.Controls;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Setting that stores Point struct.
/// </summary>
public sealed class PointSetting : BaseSetting<Point>, IIntervalSetting<Point>
{
    /// <summary>
    /// When true, FixValue clamps X and Y into [Minimum, Maximum]. When false, values are returned
    /// unchanged.
    /// </summary>
    private readonly bool _safeMode;

    /// <summary>
    /// Initializes a new instance of the <see cref="PointSetting"/> class.
    /// </summary>
    /// <param name="metadata">Setting metadata.</param>
    public PointSetting(IntervalSettingMetadata<Point> metadata) : base(metadata)
    {
        // The limits are copied as given. Nothing here checks their order, and no events are
        // raised.
        Minimum = metadata.MinimumValue;
        Maximum = metadata.MaximumValue;
        Step = metadata.Step;
        _safeMode = metadata.SafeMode;
    }

    /// <summary>
	/// Initializes a new instance of the <see cref="PointSetting"/> class.
	/// </summary>
    public PointSetting(ISettingValueStorage<Point> storage, string name, string displayName, SettingCategory category, bool advanced, string? formatString, Point min, Point max, Point step, Point def, bool safeMode)
		: base(storage, name, displayName, category, advanced, def)
	{
		Minimum = min;
		Maximum = max;
		Step = step;
        _safeMode = safeMode;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PointSetting"/> class.
	/// </summary>
    public PointSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string? formatString, Point min, Point max, Point step, Point def, bool safeMode)
		: base((ISettingValueStorage<Point>)storage, name, displayName, category, advanced, def)
	{
		Minimum = min;
		Maximum = max;
		Step = step;
		_safeMode = safeMode;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PointSetting"/> class.
	/// </summary>
    public PointSetting(string name, string displayName, SettingCategory category, bool advanced, string? formatString, Point min, Point max, Point step, Point def, bool safeMode)
		: base(name, displayName, category, advanced, def)
	{
		Minimum = min;
		Maximum = max;
		Step = step;
		_safeMode = safeMode;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="PointSetting"/> class.
	/// </summary>
    public PointSetting(string name, string displayName, SettingCategory category, bool advanced, string? formatString, Point min, Point max, Point def, bool safeMode)
        : this(name, displayName, category, advanced, formatString, min, max, new Point(1, 1), def, safeMode)
    {
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="PointSetting"/> class.
	/// </summary>
    public PointSetting(string name, string displayName, SettingCategory category, bool advanced, string? formatString, Point min, Point max, Point def)
        : this(name, displayName, category, advanced, formatString, min, max, def, false)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PointSetting"/> class.
	/// </summary>
    public PointSetting(string name, string displayName, SettingCategory category, string? formatString, Point min, Point max, Point def)
        : this(name, displayName, category, false, formatString, min, max, def, false)
	{
	}

    /// <summary>
    /// Initializes a new instance of the <see cref="PointSetting"/> class.
    /// </summary>
    public PointSetting(string name, string displayName, string? formatString, Point min, Point max, Point def)
        : this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, false)
	{
	}

    /// <summary>
    /// Initializes a new instance of the <see cref="PointSetting"/> class.
    /// </summary>
    public PointSetting(string name, string displayName, SettingCategory category, string? formatString, Point min, Point max, Point def, bool safeMode)
        : this(name, displayName, category, false, formatString, min, max, def, safeMode)
	{
	}

    /// <summary>
    /// Initializes a new instance of the <see cref="PointSetting"/> class.
    /// </summary>
    public PointSetting(string name, string displayName, string? formatString, Point min, Point max, Point def, bool safeMode)
        : this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, safeMode)
	{
	}

    /// <summary>
    /// Validate the setting value.
    /// </summary>
    /// <param name="value">Value that must be verified.</param>
    /// <returns>true if value is valid.</returns>
    /// <exception cref="ObjectDisposedException">Setting instance is disposed.</exception>
    public override bool ValidateValue(Point value)
    {
        // Both axes are checked independently, with both ends inclusive. For example, with limits
        // (0,0) to (10,5), the point (10,5) passes and (11,5) fails.
        if (value.X >= Minimum.X && value.Y >= Minimum.Y && value.X <= Maximum.X && value.Y <= Maximum.Y)
            return true;
        
        return false;
    }

    /// <summary>
    /// Fixs the given value to the correct value representation.
    /// </summary>
    /// <param name="value">Value to fix.</param>
    /// <returns>Fixed value.</returns>
    public override Point FixValue(Point value)
    {
        // Clamping applies only in safe mode. Otherwise an out-of-range point is left for
        // validation to reject.
        if (_safeMode)
        {
            // Each axis is clamped on its own. For example, with limits (0,0) to (10,5), the point
            // (-4,9) becomes (0,5).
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
		// Default values are omitted unless ForceSaveDefaultValue is set, which keeps stored
		// configuration limited to values that differ from the default.
		if (((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue) ||
			!AreEqual(_valueStorage.Value, _default))
		{
			Point value = _valueStorage.Value;
			// The value is written as a child object named after the setting, with integer X and Y
			// attributes that LoadFromConfigCore reads back.
			IObjectStorageWriter wrt = writer.BeginChildObject(Name);
			wrt.WriteAttribute("X", value.X);
			wrt.WriteAttribute("Y", value.Y);
			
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
        // A missing child object is expected whenever the saved value equalled the default.
        IObjectStorageReader? rd = reader.TryGetChildStorage(Name);
        // With DoNotForceDefaultValue set, a missing entry keeps the current value.
        if (((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue) &&
            rd == null)
        {
            return;
        }

        // Without that flag, a missing entry restores the default.
        if (rd == null)
        {
            this.SetValueSafe(_default);
            return;
        }

        // Each attribute that is absent falls back to the matching default coordinate on its own.
        int x = rd.TryReadAttribute("X", Default.X);
        int y = rd.TryReadAttribute("Y", Default.Y);

        SetValueSafe(new Point(x, y));
    }

    /// <summary>
    /// Create default setting control options.
    /// </summary>
    /// <returns>Setting control options instance.</returns>
    protected override SettingControlOptions CreateDefaultSettingControlOptions()
    {
        return PointSettingControl.CreateSettingControlOptions();
    }

    /// <summary>
    /// Gets minimum value that setting can accept.
    /// </summary>
    public Point Minimum
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets maximum value that setting can accept.
    /// </summary>
    public Point Maximum
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets step value of the setting.
    /// </summary>
    public Point Step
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
	public void SetMinMaxStep(Point min, Point max, Point step)
	{
		// The limits are set before the step, and the order of the two events follows the same
		// sequence.
		SetMinMax(min, max);
		SetStep(step);
	}

	/// <summary>
	/// Sets new minimum and maximum values.
	/// </summary>
	/// <param name="min">New minimum value.</param>
	/// <param name="max">New maximum value.</param>
	public void SetMinMax(Point min, Point max)
	{
		// The check runs before any state changes, so an invalid pair leaves the setting as it
		// was.
		Argument.IsTrue(max.X >= min.X && max.Y >= min.Y, nameof(max), "max must be >= min.");

		if (!this.AreEqual(Minimum, min) || !this.AreEqual(Maximum, max))
		{
			Minimum = min;
			Maximum = max;
			// MinMaxChanged is raised before the value is re-clamped, so handlers may still
			// observe an out-of-range value.
			RaiseMinMaxChanged();
			
			// The current value is clamped regardless of safe mode. For example, (7,1) with new
			// limits (0,0) to (5,5) becomes (5,1).
			Point oldValue = _valueStorage.Value;
			int x = oldValue.X;
			int y = oldValue.Y;
			
            if (x < Minimum.X)
                x = Minimum.X;
            else if (x > Maximum.X)
                x = Maximum.X;
            
            if (y < Minimum.Y)
                y = Minimum.Y;
            else if (y > Maximum.Y)
                y = Maximum.Y;

			// The value is stored and Changed is raised only if clamping altered a coordinate.
			if (x != oldValue.X || y != oldValue.Y)
			{
				_valueStorage.Value = new Point(x, y);
				this.RaiseChanged(oldValue);
			}
		}
	}

	/// <summary>
	/// Sets new step value.
	/// </summary>
	/// <param name="step">New step value.</param>
	public void SetStep(Point step)
	{
		// Here, changing the step only raises StepChanged. The current value is not touched.
		if (!this.AreEqual(Step, step))
		{
			Step = step;
			RaiseStepChanged();
		}
	}
	
	/// <summary>
	/// These explicit interface members return Point boxed as object.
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
