using System;
using System.Drawing;
using Dalledor.Setup.Controls;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Setting that stores RectangleF struct.
/// </summary>
public sealed class RectangleFSetting : BaseSetting<RectangleF>, IIntervalSetting<RectangleF>
{
    /// <summary>
    /// When true, FixValue clamps X, Y, Width and Height into [Minimum, Maximum]. When false,
    /// values pass through unchanged.
    /// </summary>
    private readonly bool _safeMode;

    /// <summary>
    /// Initializes a new instance of the <see cref="RectangleFSetting"/> class.
    /// </summary>
    /// <param name="metadata">Setting metadata.</param>
    public RectangleFSetting(IntervalSettingMetadata<RectangleF> metadata) : base(metadata)
    {
        // The limits are stored as given. Nothing here checks their order, and no events are
        // raised.
        Minimum = metadata.MinimumValue;
        Maximum = metadata.MaximumValue;
        Step = metadata.Step;
        _safeMode = metadata.SafeMode;
    }

    /// <summary>
	/// Initializes a new instance of the <see cref="RectangleFSetting"/> class.
	/// </summary>
    public RectangleFSetting(ISettingValueStorage<RectangleF> storage, string name, string displayName, SettingCategory category, bool advanced, string? formatString, RectangleF min, RectangleF max, RectangleF step, RectangleF def, bool safeMode)
		: base(storage, name, displayName, category, advanced, def)
	{
		Minimum = min;
		Maximum = max;
		Step = step;
        _safeMode = safeMode;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RectangleFSetting"/> class.
	/// </summary>
    public RectangleFSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string? formatString, RectangleF min, RectangleF max, RectangleF step, RectangleF def, bool safeMode)
		: base((ISettingValueStorage<RectangleF>)storage, name, displayName, category, advanced, def)
	{
		Minimum = min;
		Maximum = max;
        Step = step;
        _safeMode = safeMode;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RectangleFSetting"/> class.
	/// </summary>
    public RectangleFSetting(string name, string displayName, SettingCategory category, bool advanced, string? formatString, RectangleF min, RectangleF max, RectangleF step, RectangleF def, bool safeMode)
		: base(name, displayName, category, advanced, def)
	{
		Minimum = min;
		Maximum = max;
		Step = step;
        _safeMode = safeMode;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="RectangleFSetting"/> class.
	/// </summary>
    public RectangleFSetting(string name, string displayName, SettingCategory category, bool advanced, string? formatString, RectangleF min, RectangleF max, RectangleF def, bool safeMode)
        : this(name, displayName, category, advanced, formatString, min, max, new Rectangle(1, 1, 1, 1), def, safeMode)
    {
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="RectangleFSetting"/> class.
	/// </summary>
    public RectangleFSetting(string name, string displayName, SettingCategory category, bool advanced, string? formatString, RectangleF min, RectangleF max, RectangleF def)
        : this(name, displayName, category, advanced, formatString, min, max, def, false)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RectangleFSetting"/> class.
	/// </summary>
    public RectangleFSetting(string name, string displayName, SettingCategory category, string? formatString, RectangleF min, RectangleF max, RectangleF def)
        : this(name, displayName, category, false, formatString, min, max, def, false)
	{
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="RectangleFSetting"/> class.
	/// </summary>
    public RectangleFSetting(string name, string displayName, string? formatString, RectangleF min, RectangleF max, RectangleF def)
        : this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, false)
	{
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="RectangleFSetting"/> class.
	/// </summary>
    public RectangleFSetting(string name, string displayName, SettingCategory category, string? formatString, RectangleF min, RectangleF max, RectangleF def, bool safeMode)
        : this(name, displayName, category, false, formatString, min, max, def, safeMode)
	{
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="RectangleFSetting"/> class.
	/// </summary>
    public RectangleFSetting(string name, string displayName, string? formatString, RectangleF min, RectangleF max, RectangleF def, bool safeMode)
        : this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, safeMode)
	{
	}

    /// <summary>
    /// Gets minimum value that setting can accept.
    /// </summary>
    public RectangleF Minimum
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets maximum value that setting can accept.
    /// </summary>
    public RectangleF Maximum
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets step value of the setting.
    /// </summary>
    public RectangleF Step
    {
        get;
        private set;
    }

    /// <summary>
    /// Validate the setting value.
    /// </summary>
    /// <param name="value">Value that must be verified.</param>
    /// <returns>true if value is valid.</returns>
    /// <exception cref="ObjectDisposedException">Setting instance is disposed.</exception>
    public override bool ValidateValue(RectangleF value)
    {
        // All four fields are bounded independently, with both ends inclusive. Minimum and Maximum
        // act as per-field limits, not as areas, so only the corners and size of the rectangle are
        // checked, never whether one rectangle lies inside another.
        if (value.X >= Minimum.X && value.Y >= Minimum.Y && value.X <= Maximum.X && value.Y <= Maximum.Y &&
            value.Width >= Minimum.Width && value.Height >= Minimum.Height && value.Width <= Maximum.Width && value.Height <= Maximum.Height)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fixs the given value to the correct value representation.
    /// </summary>
    /// <param name="value">Value to fix.</param>
    /// <returns>Fixed value.</returns>
    public override RectangleF FixValue(RectangleF value)
    {
        // Clamping happens only in safe mode.
        if (_safeMode)
        {
            if (value.X < Minimum.X)
                value.X = Minimum.X;
            else if (value.X > Maximum.X)
                value.X = Maximum.X;

            if (value.Y < Minimum.Y)
                value.Y = Minimum.Y;
            else if (value.Y > Maximum.Y)
                value.Y = Maximum.Y;

            // Width and Height are clamped separately from position. For example, with Width
            // limits 10 to 100, a width of 250 becomes 100 while X is left unchanged.
            if (value.Width < Minimum.Width)
                value.Width = Minimum.Width;
            else if (value.Width > Maximum.Width)
                value.Width = Maximum.Width;

            if (value.Height < Minimum.Height)
                value.Height = Minimum.Height;
            else if (value.Height > Maximum.Height)
                value.Height = Maximum.Height;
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
		// A value equal to the default is not written unless ForceSaveDefaultValue is set, and
		// loading then relies on the missing entry.
		if (((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue) ||
			!AreEqual(_valueStorage.Value, _default))
		{
			RectangleF value = _valueStorage.Value;
			// The child object is named after the setting and holds four attributes, whose names
			// must match those read in LoadFromConfigCore.
			IObjectStorageWriter wrt = writer.BeginChildObject(Name);
			wrt.WriteAttribute("X", value.X);
			wrt.WriteAttribute("Y", value.Y);
			wrt.WriteAttribute("Width", value.Width);
			wrt.WriteAttribute("Height", value.Height);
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
        IObjectStorageReader? rd = reader.TryGetChildStorage(Name);
		// With DoNotForceDefaultValue set, a missing entry leaves the current value as it is.
		if (((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue) && rd == null)
			return;
		
		// Without that flag, a missing entry resets the value to the default.
		if (rd == null)
			this.SetValueSafe(_default);
		else
		{
			// Each field that is absent falls back to the matching field of the default. A partial
			// entry therefore mixes stored and default fields.
			float x = rd.TryReadAttribute("X", Default.X);
			float y = rd.TryReadAttribute("Y", Default.Y);
			float width = rd.TryReadAttribute("Width", Default.Width);
			float height = rd.TryReadAttribute("Height", Default.Height);

			// Loaded rectangles pass through SetValueSafe, the same path used for the default.
			SetValueSafe(new RectangleF(x, y, width, height));
		}			
	}

    /// <summary>
    /// Create default setting control options.
    /// </summary>
    /// <returns>Setting control options instance.</returns>
    protected override SettingControlOptions CreateDefaultSettingControlOptions()
    {
        return RectangleFSettingControl.CreateSettingControlOptions();
    }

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
	public void SetMinMaxStep(RectangleF min, RectangleF max, RectangleF step)
	{
		// The limits are applied first, and only then the step.
		SetMinMax(min, max);
		SetStep(step);
	}

	/// <summary>
	/// Sets new minimum and maximum values.
	/// </summary>
	/// <param name="min">New minimum value.</param>
	/// <param name="max">New maximum value.</param>
	public void SetMinMax(RectangleF min, RectangleF max)
	{
		// All four fields must satisfy max >= min before anything changes. A failed check leaves
		// the limits and the value unchanged.
		Argument.IsTrue(max.X >= min.X && max.Y >= min.Y && max.Width >= min.Width && max.Height >= min.Height, nameof(max), "max must be >= min.");
		
		if (!AreEqual(Minimum, min) || !AreEqual(Maximum, max))
		{
			Minimum = min;
			Maximum = max;
			// MinMaxChanged fires before the value is re-clamped, so handlers may see an
			// out-of-range rectangle.
			RaiseMinMaxChanged();
			
			// The value is clamped field by field regardless of safe mode. For example,
			// (5,5,200,50) with limits (0,0,10,10) to (100,100,150,150) becomes (5,5,150,50).
			RectangleF oldValue = _valueStorage.Value;
			float x = oldValue.X;
			float y = oldValue.Y;
			float width = oldValue.Width;
			float height = oldValue.Height;
			
            if (x < Minimum.X)
                x = Minimum.X;
            else if (x > Maximum.X)
                x = Maximum.X;

            if (y < Minimum.Y)
                y = Minimum.Y;
            else if (y > Maximum.Y)
                y = Maximum.Y;
            
            if (width < Minimum.Width)
                width = Minimum.Width;
            else if (width > Maximum.Width)
                width = Maximum.Width;

            if (height < Minimum.Height)
                height = Minimum.Height;
            else if (height > Maximum.Height)
                height = Maximum.Height;
			
			// The value is written and Changed is raised only if at least one of the four fields
			// moved.
			if (x != oldValue.X || y != oldValue.Y ||
				width != oldValue.Width || height != oldValue.Height)
			{
				_valueStorage.Value = new RectangleF(x, y, width, height);
				RaiseChanged(oldValue);
			}
		}
	}

	/// <summary>
	/// Sets new step value.
	/// </summary>
	/// <param name="step">New step value.</param>
	public void SetStep(RectangleF step)
	{
		// A new step only raises StepChanged. The current value is left as it is.
		if (!AreEqual(Step, step))
		{
			Step = step;
			RaiseStepChanged();
		}
	}
	
	/// <summary>
	/// These members return the RectangleF boxed as object for non-generic callers.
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
	
	/// <summary>
	/// Generates when minimum or maximum safe values changed.
	/// </summary>
	public event EventHandler? MinMaxChanged;
	
	/// <summary>
	/// Generates when step value changed.
	/// </summary>
	public event EventHandler? StepChanged;
}
